/*
 * Sends the owner toward a fixed point with a stop distance. On each Process call it asks
 * MoveToPoint again, and it ends on the first call that returns true.
 */
using UnityEngine;

namespace CyreLor.BOTS
{
   public class Movement : Action
   {
      private Vector3 point;
      private float stopDistance = 2;

      public override AIAction ActionType
      {
         get { return AIAction.Movement; }
      }

      public Movement(Vector3 point, float stopDistance, AI owner)
      {
         this.point = point;
         this.stopDistance = stopDistance;
         this.owner = owner;

      }

      public override void Process()
      {
         base.Process();
         if (owner.MoveToPoint(point, stopDistance))
         {
            End();
         }
      }

      public override string ToString()
      {
         return "{Action::Movement; Point::" + point + "; Distance::" + stopDistance + "}";
      }
   }
}
