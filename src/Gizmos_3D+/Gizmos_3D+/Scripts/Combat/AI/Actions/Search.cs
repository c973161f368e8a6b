/*
 * Waits the given time after its first Process call. After that it calls the owner's Search with
 * the enemy flag on every Process, and ends only when that call returns true.
 */
using System;
using UnityEngine;

namespace CyreLor.BOTS
{
   public class Search : Action
   {
      private float time = 3f;
      public override AIAction ActionType
      {
         get { return AIAction.Search; }
      }

      private bool enemy;
      
      public override string ToString()
      {
         return "{Action::Search}";
      }

      public Search(float timer, AI owner, bool enemy)
      {
         time = timer;
         this.owner = owner;
         this.enemy = enemy;
      }

      public override void Process()
      {
         base.Process();
         if (Time.time - startTime >= time)
         {
            if (owner.Search(enemy))
            {
               End();
            }
         }
      }
   }
}
