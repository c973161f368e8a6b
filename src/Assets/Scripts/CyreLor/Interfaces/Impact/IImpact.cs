/*
 * Effect run through Begin with parameters, then Apply and End.
 */
namespace CyreLor
{
    public interface IImpact
    {
        void Begin(params object[] parameters);
        void Apply();
        void End();
    }
}
