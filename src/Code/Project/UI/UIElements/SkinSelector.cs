/*
 * Skin picker with a title and next and previous buttons. A click calls Reaction on the UI
 * instance directly with NextSkin and a step of 1 or -1. The chosen skin comes back as a SkinSet
 * message carrying a Texture2D, and the selector shows its translated name. The selector receives
 * that message only after Start has subscribed it to UI.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace CyreLor.UI
{
    public class SkinSelector : UIBase, ISubscriber
    {
        //================================================================================
        // Variables
        //================================================================================
        #region Variables

        [SerializeField] private Text title;
        [SerializeField] private Button nextButton;
        [SerializeField] private Button previousButton;
        #endregion

        public string Description { get { return $"[UnitsLoader] {name}"; } set { name = value; } }
        //================================================================================
        // Methods
        //================================================================================
        #region Methods

        public virtual void Reaction(Message message, params object[] parameters)
        {
            if(message == Message.SkinSet)
            {
                // The skin is the first Texture2D in the parameters, and its object name is the
                // key passed to Translate.
                UpdateInfo(parameters.Get<Texture2D>(0));
            }
        }

        private void Awake()
        {
            base.Awake();
            if (nextButton != null)
            {
                nextButton.onClick.AddListener(OnNextButtonClick);
            }
            if(previousButton != null)
            {
                previousButton.onClick.AddListener(OnPreviousButtonClick);
            }
        }

        private void Start()
        {
            // Paired with OnDestroy, so the UI instance drops this selector when the selector is
            // destroyed.
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
        }

        private void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
        }

        private void OnPreviousButtonClick()
        {
            // The step goes straight to the UI instance. The title changes only when SkinSet comes
            // back.
            ExtensionsBase.Instance(StaticType.UI).Reaction(Message.NextSkin, -1);
        }

        private void OnNextButtonClick()
        {
            ExtensionsBase.Instance(StaticType.UI).Reaction(Message.NextSkin, 1);
        }

        private void UpdateInfo(Texture2D skin)
        {
            if(title == null)
            {
                return;
            }
            title.text = skin.name.Translate();
        }
        #endregion
    }
}
