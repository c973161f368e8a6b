/*
 * Identifiers for animator logic variants; None is zero and the default.
 */
namespace CyreLor
{
    public enum AnimatorLogicType
    {
        None,
        RifleAnimsetPro,
        ToonSoldiers,
        SimplePack
    }
}
