/*
 * Names the unit control kinds, where None is zero and AI is three.
 */
namespace CyreLor
{
    public enum UnitControlType
    {
        None,
        Local,
        Remote,
        AI,
    }
}
