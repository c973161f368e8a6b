/*
 * Idles the owner and does nothing meanwhile. It ends itself once the given number of seconds has
 * passed since its first Process call.
 */
using UnityEngine;

namespace CyreLor.BOTS
{
   public class Rest : Action
   {
      private float time = 3f;
      public override AIAction ActionType
      {
         get { return AIAction.Rest; }
      }

      public Rest(float time, AI owner)
      {
         this.time = time;
         this.owner = owner;
      }

      public override void Process()
      {
         base.Process();
         if (Time.time - startTime >= time)
         {
            End();
         } 
      }

      public override string ToString()
      {
         return "{Action::Rest}";
      }
   }
}
