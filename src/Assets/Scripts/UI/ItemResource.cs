/*
 * Displays one resource: its icon, its formatted amount, and buttons that can open the page the
 * resource names. Initialize binds the view to a DataResource and moves the OnChangedItem
 * subscription from any previous resource to the new one, so the amount redraws on every change.
 * OnDestroy removes that subscription. Clicking either button invokes the OnClick callback. When
 * the resource names a page other than Page.None, the click also requests that page from the UI
 * object and plays the click sound.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    /// <summary>
    /// Класс для показа на экране состояния аммуниции и запчастей у пользователя
    /// </summary>
    public class ItemResource : UIBase, IUIItem
    {
        private DataResource resource;

        /// <summary>
        /// Sound ID played through ISounds when a click opens a page.
        /// </summary>
        [SerializeField]
        [SoundMixerSelector(SoundMixer.UI)]
        private int soundButtonClick = 11;
        [SerializeField] private Image image;                       /// Изображение ресурса
        [SerializeField] private TextMeshProUGUI value;             /// Кол-во ресурса
        [SerializeField] private Button button;            /// Кнопка для перехода на страницу покупки ресурса
        [SerializeField] private Button buttonMain;        /// Кнопка для перехода на страницу покупки ресурса
        /// <summary>
        /// Invoked on every click of either button, before the page check.
        /// </summary>
        public Action OnClick { get; set; }

        /// <summary>
        /// Always 0; assignments are ignored.
        /// </summary>
        public int ID { get => 0; set { } }
        public UIItemType ItemType => UIItemType.ItemResource;

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Инициализация элемента
        /// </summary>
        /// <param name="parameters">0 - DataResource or null</param>
        /// <param name="parameters">1 - int - number in sibling index</param>
        public void Initialize(params object[] parameters)
        {
            // Unhooks the old resource first, so re-initializing never leaves two resources
            // redrawing this view.
            if (resource != null)
            {
                resource.OnChangedItem -= OnChanged;
            }

            resource = parameters.Get<DataResource>(0);

            // A null resource leaves the element unbound and skips the rest, including the sibling
            // index.
            if (resource == null)
            {
                return;
            }

            name = $"{nameof(ItemResource)} [{resource.ReferenceId}]";

            resource.OnChangedItem += OnChanged;

            // Draws the current amount right away instead of waiting for the first change.
            OnChanged();

            if (image != null)
            {
                image.sprite = ResourcesLoader.Load<Sprite>(resource.Reference.Icon);
            }

            if (button != null)
            {
                // The secondary button is shown only when a click can lead to a page; buttonMain
                // stays as it is.
                button.gameObject.SetActive(resource.Reference.PageOnClick != Page.None);
            }

            // The first int in the parameters sets this item's draw order among its siblings.
            transform.SetSiblingIndex((int)parameters.Get<int>(0));
        }
        #region Unity

        private void Start()
        {
            if (button != null)
            {
                // Listeners are added once, in Start, so repeated Initialize calls do not stack
                // them.
                button.onClick.AddListener(OnClickButton);
            }
            if (buttonMain != null)
            {
                buttonMain.onClick.AddListener(OnClickButton);
            }
        }

        private void OnDestroy()
        {
            // Stops the resource from calling OnChanged on a destroyed view.
            if (resource != null)
            {
                resource.OnChangedItem -= OnChanged;
            }
        }

        #endregion Unity

        private void OnChanged()
        {
            if (value != null)
            {
                value.text = resource.Value.ToFormatNumber();
            }
        }

        /// <summary>
        /// При нажатии на элемент
        /// </summary>
        private void OnClickButton()
        {
            OnClick?.Invoke();

            // For resources with Page.None a click only runs the OnClick callback, with no page
            // request and no sound.
            if (resource.Reference.PageOnClick != Page.None)
            {
                StaticType.UI.Reaction(Message.RequestPage, resource.Reference.PageOnClick);
                StaticType.Sounds.Instance<ISounds>().Play(soundButtonClick);
            }
        }

        public void Move(int index)
        { }
    }
}
