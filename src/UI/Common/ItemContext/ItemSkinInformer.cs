/*
 * Shows details for one crowd skin. While the skin is unavailable, it shows the requirement's
 * progress, description and caption; otherwise it shows a selected container. A toggle switches
 * between the select and selected captions. Turning the toggle on makes the skin current, both on
 * the skin itself and on the units collection. UpdateItem rebinds the row and sets the toggle from
 * the skin's Used flag before redrawing.
 */
using UnityEngine;
using UnityEngine.UI;
using CyreLor;
using TMPro;

namespace CyreLor.UI
{
    public class ItemSkinInformer : UIBase, IUIItem
    {
        [SerializeField]
        private RectTransform selectedContainer;
        [SerializeField]
        private RectTransform unawailableContainer;

        [Space]
        [SerializeField]
        private Slider progressSlider;
        [SerializeField]
        private TextMeshProUGUI progressText;
        [SerializeField]
        private TextMeshProUGUI taskCaptionText;

        [SerializeField]
        private Toggle selectionToggle;
        [SerializeField]
        private RectTransform selectCaption;
        [SerializeField]
        private RectTransform selectedCaption;

        private DataUnitCrowd dataUnit;

        private void SelectSkin() 
        {
            dataUnit.SetCurrent(true);
            GetDatas<DataUnitsCrowd>(ReferenceType.Units).Current = dataUnit;
        }

        /// <summary>
        /// Runs on every refresh, so while the toggle is on, each redraw selects the skin again.
        /// </summary>
        public void ChangeSelectionText() 
        {
            if (selectionToggle.isOn)
            {
                selectCaption.gameObject.SetActive(false);
                selectedCaption.gameObject.SetActive(true);
                SelectSkin();
            }
            else
            {
                selectCaption.gameObject.SetActive(true);
                selectedCaption.gameObject.SetActive(false);
            }
        }

        #region IUIItem
        public int ID
        {
            get { return gameObject.GetInstanceID(); }
            set { }
        }

        public void UpdateItem(DataUnitCrowd skinData) 
        {
            dataUnit = skinData;
            // A used skin is shown as selected and cannot be toggled off; changing isOn here also
            // raises the toggle's value-changed event.
            selectionToggle.isOn = dataUnit.Used;
            selectionToggle.interactable = !dataUnit.Used;
            UpdateData();
        }

        private void UpdateData()
        {
            if (dataUnit != null)
            {
                if (unawailableContainer != null)
                {
                    this.unawailableContainer.gameObject.SetActive(!dataUnit.Available(Payer));
                }

                // unawailableContainer is used without a null check from here on, so it must be
                // assigned; the selected container is always shown opposite to it.
                if (selectedContainer != null)
                {
                    selectedContainer.gameObject.SetActive(!unawailableContainer.gameObject.activeSelf);
                }

                if (unawailableContainer.gameObject.activeSelf)
                {
                    if (progressSlider != null)
                    {
                        // Requirement details are filled in only while the skin is unavailable;
                        // the progress percent is cast to float for the slider.
                        progressSlider.value = (float)dataUnit.Reference.Requirement.Percent(Payer);
                    }
                    if (progressText != null)
                    {
                        progressText.text = dataUnit.Reference.Requirement.Text(Payer);
                    }

                    if(taskCaptionText != null)
                    {
                        taskCaptionText.text = dataUnit.Reference.Requirement.Description;
                    }
                }

                ChangeSelectionText();
            }
        }

        public UIItemType ItemType { get { return UIItemType.ItemSkinInformer; } }

        public void Initialize(object[] parameters)
        {
            this.dataUnit = parameters.Get<DataUnitCrowd>(0);

            UpdateData();
        }

        public void Move(int index)
        { }

        public void DestroySelf()
        {
            Destroy(gameObject);
        }
        #endregion
    }
}
