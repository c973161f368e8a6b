/*
 * Draggable item with an icon and type, told when dragging starts and when dropped.
 */
namespace CyreLor
{
    public interface IDraggableObject
    {
        string Icon { get; }
        DraggableObjectType Type { get; }
        void OnStartDragObject();
        void OnDropObject();
    }
}
