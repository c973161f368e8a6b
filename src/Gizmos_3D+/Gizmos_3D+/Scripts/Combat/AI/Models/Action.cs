/*
 * Base class for AI actions. The first Process call runs Begin once and records the start time
 * that timed actions measure from. End reports completion to the owner and then marks the action
 * Ended.
 */
using UnityEngine;

namespace CyreLor.BOTS
{
   public abstract class Action
   {
      public int priority;
      protected AI owner;
      protected float startTime;
      private bool begun = false;
      public bool Ended { get; set; }

      public virtual AIAction ActionType { get { return AIAction.None; } }
      
      protected virtual void Begin()
      {
         begun = true;
         startTime = Time.time;
      }

      public virtual void Process()
      {
         if (!begun)
         {
            Begin();
         }
      }

      protected virtual void End()
      {
         owner.EndAction(this);
         Ended = true;
      }
   }
}
