/*
 * Keeps the actions for one AI status in a list sorted by priority, with the lowest priority
 * number first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.BOTS
{
   [System.Serializable]
   public class AIBehaviour
   {
      [SerializeField] private AIStatus status;
      [SerializeField] private SortedList<int, Action> actions;

      public AIBehaviour(AIStatus status)
      {
         this.status = status;
      }

      /// <summary>
      /// A taken priority is bumped until a free one is found, and this changes the action's own
      /// field. For example, with 0 and 1 taken, an action at 0 is stored at 2. RemoveAction relies
      /// on that updated value.
      /// </summary>
      public void AddAction(Action action)
      {
         if (actions == null) //create new list
         {  
            actions = new SortedList<int, Action>();
         }

         while (actions.ContainsKey(action.priority))
         {
            action.priority++;
         }
         actions.Add(action.priority, action);
      }

      /// <summary>
      /// AddAction must have been called at least once first, because the list is created there.
      /// The same holds for ClearActions and PriorityAction.
      /// </summary>
      public void RemoveAction(Action action)
      {
         actions.Remove(action.priority);
      }

      public void ClearActions()
      {
         actions.Clear();
      }

      public Action PriorityAction
      {
         get
         {
            if (actions.Count == 0)
            {
               return null;
            }
            
            return actions.Values[0];
         }
      }

      public override string ToString()
      {
         return "{Behavior for " + status + ", Actions: " + (actions == null ? "null" : actions.Count.ToString()) +
                "}";
      }
   }
}
