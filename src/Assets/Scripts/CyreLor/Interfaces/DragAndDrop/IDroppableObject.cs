/*
 * Drop target that receives the dragged object.
 */
namespace CyreLor
{
    public interface IDroppableObject
    {
        void OnDropObject(IDraggableObject draggableObject);
    }
}
