/*
 * Names the console cheat identifiers, where None holds the zero default and Slomo is seven.
 */
namespace CyreLor.CONSOLE
{
    public enum Cheat
    {
        None,
        Debug,
        Credits,
        Expa,
        Suicide,
        GameType,
        SetMap,
        Slomo,
    }
}
