/*
 * Target kinds returned by IBuffInteractor.Type; None is zero, the default.
 */
namespace CyreLor
{
    public enum BuffInteractorType
    {
        None,
        Unit,
        Weapon
    }
}
