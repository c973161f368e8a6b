/*
 * Empty interface with no base interface and no members.
 */
namespace CyreLor
{
    public interface IFactory
    {
    }
}
