/*
 * An action that only identifies itself as Alarm and adds no processing of its own.
 */
namespace CyreLor.BOTS
{
   public class Alarm : Action
   {
      public override AIAction ActionType
      {
         get { return AIAction.Alarm;}
      }

      public override string ToString()
      {
         return "{Action::Alarm}";
      }
   }
}
