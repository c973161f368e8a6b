/*
 * A window with three tabs: quests, boosts and member. Each tab has a button, an active image, a
 * passive image and a content container. A click on a tab button, or showing the window, goes
 * through SetActiveTab. SetActiveTab switches every tab at once, so exactly one tab's active image
 * and content are visible, and the other two show their passive image. The window has no other
 * state besides these serialized references.
 */
using CyreLor;
using CyreLor.UI;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor
{
    public class WindowAchievmentMergeGame : Window
    {
        /// <summary>
        /// Used only inside this window to choose which of the three tab groups SetActiveTab turns
        /// on.
        /// </summary>
        private enum TabType
        {
            Quests,
            Boosts,
            Member,
        }

        [SerializeField]
        private Button btnQuests;

        [SerializeField]
        private Image imgTabQuestsActive;

        [SerializeField]
        private Image imgTabQuestsPassive;

        [SerializeField]
        private Button btnBoosts;

        [SerializeField]
        private Image imgTabBoostsActive;

        [SerializeField]
        private Image imgTabBoostsPassive;

        [SerializeField]
        private Button btnMember;

        [SerializeField]
        private Image imgTabMemberActive;

        [SerializeField]
        private Image imgTabMemberPassive;

        /// <summary>
        /// Root of the quests tab content. SetTabQuestsState shows or hides this whole container,
        /// together with its daily quest and achievement placers.
        /// </summary>
        [Space(), SerializeField]
        private RectTransform ctrQuestsElements;

        [SerializeField]
        private RectTransform ctrDailyQuestsPlacer;

        [SerializeField]
        private RectTransform ctrAchievmentsPlacer;

        [Space(), SerializeField]
        private RectTransform ctrBoostsElements;

        [SerializeField]
        private RectTransform ctrBoostItemsPlacer;

        /// <summary>
        /// Root of the member tab content. Its gift placers and btnGetFree are shown or hidden
        /// along with it.
        /// </summary>
        [Space(), SerializeField]
        private RectTransform ctrMemberElements;

        [SerializeField]
        private RectTransform ctrLeftGiftPlacer;

        [SerializeField]
        private RectTransform ctrMiddleGiftPlacer;

        [SerializeField]
        private RectTransform ctrRightGiftPlacer;

        [SerializeField]
        private Button btnGetFree;

        /// <summary>
        /// Each listener only forwards to SetActiveTab, so a click on the tab that is already open
        /// just applies the same state again.
        /// </summary>
        private void Awake()
        {
            base.Awake();
            this.btnBoosts.onClick.AddListener(this.OnBoostsTabClick);
            this.btnQuests.onClick.AddListener(this.OnQuestsTabClick);
            this.btnMember.onClick.AddListener(this.OnMemberTabClick);
        }

        /// <summary>
        /// Every time the window opens it goes back to the member tab, whichever tab was open when
        /// it was last shown.
        /// </summary>
        protected override void AfterShow(object[] parameters)
        {
            base.AfterShow(parameters);
            this.SetActiveTab(TabType.Member);
        }

        private void OnBoostsTabClick()
        {
            this.SetActiveTab(TabType.Boosts);
        }

        private void OnQuestsTabClick()
        {
            this.SetActiveTab(TabType.Quests);
        }
        
        private void OnMemberTabClick()
        {
            this.SetActiveTab(TabType.Member);
        }

        /// <summary>
        /// Every case calls all three state setters, so the previous tab is always turned off. For
        /// example, choosing Quests hides the boosts and member content, shows their passive
        /// images, and turns on only the quests active image and container.
        /// </summary>
        private void SetActiveTab(TabType type)
        {
            switch (type)
            {
            case TabType.Boosts:
                this.SetTabBoostsState(true);
                this.SetTabMemberState(false);
                this.SetTabQuestsState(false);
                break;
            case TabType.Member:
                this.SetTabBoostsState(false);
                this.SetTabMemberState(true);
                this.SetTabQuestsState(false);
                break;
            case TabType.Quests:
                this.SetTabBoostsState(false);
                this.SetTabMemberState(false);
                this.SetTabQuestsState(true);
                break;
            }
        }

        /// <summary>
        /// The passive image always gets the opposite of state, so a tab never shows both images or
        /// neither of them.
        /// </summary>
        private void SetTabBoostsState(bool state)
        {
            this.imgTabBoostsActive.gameObject.SetActive(state);
            this.imgTabBoostsPassive.gameObject.SetActive(!state);
            this.ctrBoostsElements.gameObject.SetActive(state);
        }

        private void SetTabQuestsState(bool state)
        {
            this.imgTabQuestsActive.gameObject.SetActive(state);
            this.imgTabQuestsPassive.gameObject.SetActive(!state);
            this.ctrQuestsElements.gameObject.SetActive(state);
        }

        private void SetTabMemberState(bool state)
        {
            this.imgTabMemberActive.gameObject.SetActive(state);
            this.imgTabMemberPassive.gameObject.SetActive(!state);
            this.ctrMemberElements.gameObject.SetActive(state);
        }
    }
}
