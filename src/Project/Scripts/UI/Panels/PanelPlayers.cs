/*
 * An empty panel type that adds nothing to UIBase.
 */
namespace CyreLor.UI
{
    public class PanelPlayers : UIBase
    {
        
    }
}
