/*
 * Receives an impact to interact with; Type tells a unit from a weapon.
 */
namespace CyreLor
{
    public interface IBuffInteractor : ISender
    {
        BuffInteractorType Type { get; }

        void Interact(IImpact impact);
    }
}
