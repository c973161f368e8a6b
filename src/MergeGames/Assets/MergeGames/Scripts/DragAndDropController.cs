/*
 * Tracks the one object currently being dragged and announces every change to it. Each assignment
 * through DraggableObject, including clearing it, sends a DragEvent to the UI and invokes
 * OnSetDraggable with the new value or null. A drop notifies the dragged object first and then the
 * target, and the drag is cleared afterwards in every case.
 */
using System;
using UnityEngine;

namespace CyreLor
{
    public class DragAndDropController : StaticBehaviour, IDragAndDropController
    {
        public Action<IDraggableObject> OnSetDraggable { get; set; }

        private IDraggableObject draggableObject;

        public override StaticType StaticType { get => StaticType.DragAndDropController; }

        private IDraggableObject DraggableObject
        {
            get => draggableObject;
            set
            {
                draggableObject = value;

                ExtensionsBase.Reaction(StaticType.UI, Message.DragEvent, draggableObject);

                OnSetDraggable?.Invoke(draggableObject);
            }
        }

        public void StartDragObject(IDraggableObject draggableObject)
        {
            DraggableObject = draggableObject;
        }

        public void EndDragObject(IDraggableObject draggableObject)
        {
            // An end call from an object that is no longer current is ignored, so a late end
            // cannot clear a newer drag.
            if (DraggableObject != draggableObject)
                return;

            DraggableObject = null;
        }

        public void DropObject(IDroppableObject droppableObject)
        {
            if (DraggableObject != null)
            {
                DraggableObject.OnDropObject();

                if (droppableObject != null)
                {
                    droppableObject.OnDropObject(DraggableObject);
                }
            }

            // The drag is cleared even when nothing was being dragged, and that still fires both
            // notifications with null.
            DraggableObject = null;
        }
    }
}
