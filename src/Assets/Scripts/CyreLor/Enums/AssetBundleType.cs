/*
 * Bundle categories passed to the asset-bundle loader methods; None is zero, the default.
 */
namespace CyreLor
{
    public enum AssetBundleType
    {
        None,
        Sounds,
        Effects,
        Scenes,
        Units,
        Materials,
        Weapons,
        SkinsUnits,
        PickUps,
        WeaponsTextures
    }
}
