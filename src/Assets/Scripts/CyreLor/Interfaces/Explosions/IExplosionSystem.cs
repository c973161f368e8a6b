/*
 * Triggers an explosion from untyped parameters.
 */
namespace CyreLor
{
    public interface IExplosionSystem : IStatic
    {
        void Explosion(params object[] parameters);
    }
}
