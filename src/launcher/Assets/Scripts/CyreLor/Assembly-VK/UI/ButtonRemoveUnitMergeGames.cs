/*
 * Acts as a drop target that removes a dragged unit. OnDrop passes this button to the
 * drag-and-drop controller's DropObject, and OnDropObject, when given a unit, empties that unit's
 * slot with the Removed action and plays a sound and an effect at the button's position.
 */
using CyreLor.ATTRIBUTES;
using UnityEngine;

namespace CyreLor.UI
{
    public class ButtonRemoveUnitMergeGames : UIBase, IDroppableObject
    {
        [SerializeField, SoundMixerSelector(SoundMixer.UI)] private int soundRemoveUnit = 16;
        [SerializeField, EffectSelector]private int effectRemoveUnit = 16;

        public void OnDrop()
        {
            ExtensionsBase.Instance<IDragAndDropController>(StaticType.DragAndDropController).DropObject(this);
        }

        public void OnDropObject(IDraggableObject draggableObject)
        {
            // Objects of any other type are ignored; the cast to ItemUnitMergeGames depends on the
            // Unit type tag.
            if (draggableObject.Type == DraggableObjectType.Unit)
            {
                ((ItemUnitMergeGames)draggableObject).DataSlot.SetUnit(null, UnitAction.Removed);
                ExtensionsBase.Instance<ISounds>(StaticType.Sounds).Play(soundRemoveUnit);
                ExtensionsBase.Instance<IEffects>(StaticType.Effects).Play(effectRemoveUnit, rectTransform.position, Quaternion.identity);
            }
        }
    }
}
