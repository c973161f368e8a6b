/*
 * Expands a waypoint route into queued calm-state actions. On its first Process call it ends
 * itself, adds a Movement to each waypoint (sometimes followed by a Rest), and then may queue
 * another Patrol so the route repeats.
 */
using UnityEngine;

namespace CyreLor.BOTS
{
   public class Patrol : Action
   {
      private Way way;
      private int startIndex;
      private bool reverse;

      public override AIAction ActionType
      {
         get { return AIAction.Patrol; }
      }

      public Patrol(Way way, AI owner, int startIndex, bool reverse)
      {
         this.way = way;
         this.owner = owner;
         this.startIndex = startIndex;
         this.reverse = reverse;
      }

      protected override void Begin()
      {
         base.Begin();
         End();
         int index = startIndex;
         // Reverse mode stops before index 0: with four waypoints and start index 3 it visits 3, 2
         // and 1, while forward mode from 0 visits 0 through 3. After each move, a coin flip adds
         // a 5-second rest.
         while (reverse ? index > 0 : index < way.Waypoints.Length)
         {
            owner.AddAction(AIStatus.Calmness, ActionsFactory.CreateAction(AIAction.Movement, way.Waypoints[index].Position,
               0.25f, owner));
            if (Random.Range(0, 2) > 0)
            {
               owner.AddAction(AIStatus.Calmness, ActionsFactory.CreateAction(AIAction.Rest, 5f, owner));   
            }

            index += reverse ? -1 : 1;
         }

         if (way.Mode == PatrolMode.Cycle)
         {
            owner.AddAction(AIStatus.Calmness, ActionsFactory.CreateAction(AIAction.Patrol, way, owner, 0, reverse));
         }

         // PingPong flips direction: a forward pass queues a reverse one from the last waypoint,
         // and a reverse pass queues a forward one from index 0.
         if (way.Mode == PatrolMode.PingPong)
         {
            owner.AddAction(AIStatus.Calmness, ActionsFactory.CreateAction(AIAction.Patrol, way, owner, reverse ? 0 : way.Waypoints.Length - 1, !reverse));
         }
      }

      public override string ToString()
      {
         return "{Action::Patrol; Way::" + way + "; Start Index::" + startIndex + "}";
      }
   }
}
