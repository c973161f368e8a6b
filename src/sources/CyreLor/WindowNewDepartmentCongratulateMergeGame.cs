/*
 * Shows a congratulation with a translated description and an icon. On exit, it either closes
 * itself or sends the UI to the page it came from. AfterShow reads the icon path, the description
 * and the source page from the parameters; a source page not listed in canReturnToPages falls back
 * to Main. The exit button plays a scale tween and a sound. Only when the tween ends does
 * OnExitReaction choose between closing and switching page.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

namespace CyreLor
{
    public class WindowNewDepartmentCongratulateMergeGame : UI.Window
    {
        [SerializeField]
        private Button btnExit;
        [Space]
        [SerializeField]
        private TextMeshProUGUI txtUpgradeDescription;
        [SerializeField]
        private Image imgUpgradeIcon;

        [SerializeField]
        [SoundMixerSelector(SoundMixer.UI)]
        private int soundOnExitClick = 12;

        /// <summary>
        /// Pages the exit button may return to; any other source page is treated as Main.
        /// </summary>
        [SerializeField]
        private Page[] canReturnToPages;

        private string iconPath = "";
        private string descriptionText = "";

        private Page fromPage = Page.Main;

        #region Main
        private void Awake()
        {
            base.Awake();
            if (btnExit != null)
            {
                // The listener is attached once and only when the button is assigned.
                btnExit.onClick.AddListener(OnTweenReaction);
            }
        }

        protected override void AfterShow(params object[] parameters)
        {
            base.AfterShow(parameters);

            iconPath = parameters.Get<string>(0);
            descriptionText = parameters.Get<string>(1);
            fromPage = parameters.Get<Page>(1);

            bool find = false;
            foreach (var p in canReturnToPages)
            {
                if(fromPage == p)
                {
                    find = true;
                    break;
                }
            }
            if (!find)
                fromPage = Page.Main;

            UpdateInfo();
        }
        #endregion

        #region Events
        private void OnTweenReaction()
        {
            btnExit.gameObject.transform.TweenScale(OnExitReaction);
            ExtensionsBase.Instance<ISounds>(StaticType.Sounds).Play(soundOnExitClick);
        }
        #endregion

        #region Reactions
        /// <summary>
        /// For Main, closing this window is enough; any other allowed page is set through the UI
        /// subscriber.
        /// </summary>
        private void OnExitReaction()
        {
            if(fromPage == Page.Main)
            {
                Close();
            }
            else
            {
                ExtensionsBase.Instance<ISubscriber>(StaticType.UI).Reaction(Message.SetPage, fromPage);
            }
        }
        #endregion

        private void UpdateInfo()
        {
            if(txtUpgradeDescription != null)
            {
                txtUpgradeDescription.text = descriptionText.Translate();
            }

            if(imgUpgradeIcon != null)
            {
                // If the path loads no sprite, the previous icon stays in place.
                var icon = ResourcesLoader.Load<Sprite>(iconPath);

                if(icon != null)
                {
                    imgUpgradeIcon.sprite = icon;
                }
            }
        }
    }
}
