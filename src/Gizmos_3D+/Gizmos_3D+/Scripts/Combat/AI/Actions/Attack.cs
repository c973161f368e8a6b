/*
 * An action that only identifies itself as Attack and adds no processing of its own.
 */
namespace CyreLor.BOTS
{
   public class Attack : Action
   {
      public override AIAction ActionType
      {
         get { return AIAction.Attack; }
      }

      public override string ToString()
      {
         return "{Action::Attack}";
      }
   }
}
