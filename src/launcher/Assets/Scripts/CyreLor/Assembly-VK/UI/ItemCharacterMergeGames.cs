/*
 * Shows one character stat: a translated name, a slider value and an unavailable marker, all taken
 * from the Initialize parameters. Each UI reference is optional, and a missing one just skips its
 * part.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class ItemCharacterMergeGames : UIBase, IUIItem
    {
        [SerializeField] private TextMeshProUGUI characterName;
        [SerializeField] private Slider characterSlider;
        [SerializeField] private RectTransform unavailablePlacer;
        private float characterValue;

        public int ID { get => id; set => id = value; }
        private int id = -1;
        public UIItemType ItemType => UIItemType.ItemCharacterView;
        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        public void Initialize(object[] parameters)
        {
            if (characterName != null)
                characterName.text = parameters.Get<string>(0).Translate();
            id = parameters.Get<int>(0);
            // The float goes straight into the slider, and Unity's Slider clamps it to its min/max
            // range.
            characterValue = parameters.Get<float>(0);
            if (characterSlider != null)
                characterSlider.value = characterValue;
            if (unavailablePlacer != null)
                unavailablePlacer.gameObject.SetActive(parameters.Get<bool>(0));
        }

        public void Move(int index)
        {
        }
    }
}
