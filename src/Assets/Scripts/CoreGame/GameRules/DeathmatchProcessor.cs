using static ExtensionMethods;

namespace CyreLor
{
    public class DeathmatchProcessor : GameRulesBase
    {

    }
}
