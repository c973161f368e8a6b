/*
 * A state enumeration with one value, Inactive.
 */
namespace CyreLor
{
    public enum State
    {
        Inactive,
    }
}
