/*
 * Lists three instantiate modes, and None, at zero, is the default an unset field holds.
 */
namespace CyreLor.UI
{
    public enum UIInstantiateMode
    {
        None,
        SceneLoading,
        PageChanging,
    }
}
