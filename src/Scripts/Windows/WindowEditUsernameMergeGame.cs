/*
 * Lets the player edit the login name held in a DataString. On show, the input field is filled
 * with the stored value. OnTextChanged enables the continue button only when the text is a real
 * change. On continue, the new name is stored and the window moves to a page.
 */
using CyreLor.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor
{
    public class WindowEditUsernameMergeGame : Window
    {
        [SerializeField]
        private string dataStringLoginId = "strings.login";

        [SerializeField]
        private TMP_InputField inputField;

        [Space, SerializeField]
        private Button continueButton;

        [SerializeField]
        private Page returnToPage;

        /// <summary>
        /// Looked up the first time the window is shown and reused for later shows.
        /// </summary>
        private DataString dataStringLogin;

        protected override void Awake()
        {
            base.Awake();
            this.continueButton.onClick.AddListener(this.TweenContinueButton);
        }

        protected override void AfterShow(object[] parameters)
        {
            base.AfterShow(parameters);

            if(this.dataStringLogin == null)
            {
                this.dataStringLogin = ExtensionsBase.GetData<DataString>(ReferenceType.Strings, this.dataStringLoginId);
            }

            // Filling the field with the stored name means the continue button has nothing to
            // confirm until the player edits it.
            this.inputField.text = this.dataStringLogin.Value;
        }

        /// <summary>
        /// The continue button becomes interactable only when the text is non-empty and differs
        /// from the stored name. For example, clearing the field or typing the same name back
        /// disables it.
        /// </summary>
        public void OnTextChanged(string arg0)
        {
            if(this.inputField.text != this.dataStringLogin.Value && !string.IsNullOrEmpty(this.inputField.text))
            {
                this.continueButton.interactable = true;
            }
            else
            {
                this.continueButton.interactable = false;
            }
        }

        private void TweenContinueButton()
        {
            this.continueButton.transform.TweenScale(this.ContinueButtonClick);
        }

        private void ContinueButtonClick()
        {
            Debug.LogError("Changed name to " + this.inputField.text);
            // Stores the name before the page change, so the next page reads the new value.
            this.dataStringLogin.Set(this.inputField.text);
            // When no return page is set, the window goes to the career page.
            if(returnToPage == Page.None)
            {
                this.Event(Message.SetPage, Page.Career);
            }
            else
            {
                this.Event(Message.SetPage, this.returnToPage);
            }
        }
    }
}
