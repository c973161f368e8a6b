
/*
 * Deathmatch rules, taking every behaviour of the shared rules base unchanged.
 */
namespace CyreLor
{
    public class DeathmatchProcessor : GameRulesBase
    {

    }
}
