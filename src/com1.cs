/*
 * UI components for a game: a loading window that routes through privacy consent to the base page
 * and may follow with offline-earning and rate-us pages, a window choosing between server and
 * local data, a tournament window, HUD widgets for item counts, ammo, the battle timer and team
 * scores, a battle start button, and overlays (ItemContext and its subclasses) that follow a 3D
 * target on screen. Many components talk over a message bus. They register with shared instances
 * through ExtensionsBase.AddSubscriber keyed by StaticType, handle Message values in Reaction, and
 * send through Event to their own subscriber lists. Several of them put the UI instance into that
 * list in Start so their events reach the UI. Registration happens in Start, Awake or Initialize
 * and is undone in OnDestroy, and parameters travel as object arrays read with Get<T>(index).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CyreLor;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CyreLor
{
    namespace UI
    {
        /// <summary>
        /// Serializable helper embedded in a window; each Init call decides anew whether to queue
        /// the rate-us page.
        /// </summary>
        [Serializable]
        public class RateUsHelper
        {
            /// <summary>
            /// Time requirement that Init checks and, after queueing, updates for the payer passed
            /// in.
            /// </summary>
            [SerializeField]
            private RequirementTimeResource refRateUsTime;
            [SerializeField]
            private string rateUsKey = "strings.rateUs";

            private DataString dataRateUs;
            private ReferenceSettingsLevelHelper levelHelper;

            /// <summary>
            /// Queues the RateUs page only when all three hold: the profile settings level is 5 or
            /// more, the stored rate-us string is not exactly "True", and the time requirement
            /// passes for the payer. Example: level 4 never queues, whatever the timer says.
            /// Because &amp;&amp; short-circuits, Check is not evaluated when the level or flag
            /// test already fails. After queueing, Update is called on the time requirement so the
            /// next Check is measured against it.
            /// </summary>
            public void Init(IPayer payer)
            {
                levelHelper = new ReferenceSettingsLevelHelper();
                dataRateUs = ExtensionsBase.GetData<DataString> (ReferenceType.Strings, rateUsKey);
                if (levelHelper.CurrentSettings.Level >= 5 && dataRateUs.Value != "True" && refRateUsTime.Check (payer))
                {
                    ExtensionsBase.Instance<IEventsQueue>(StaticType.EventsQueue).AddToQueue(StaticType.UI, Message.RequestPage, false, new object[] {Page.RateUs });
                    refRateUsTime.Update(payer);
                }
            }
        }

        /// <summary>
        /// Loading window that moves the flow on when the profile has loaded or the privacy policy
        /// is agreed to, and mirrors loading progress on an optional slider.
        /// </summary>
        public class WindowLoadingScreen : Window
        {
            [SerializeField]
            private string privatePolicyKey = "strings.privatePolicy";

            [SerializeField]
            private global::UnityEngine.UI.Slider loadingProgressSlider;
            [SerializeField]
            private RateUsHelper rateUsHelper;

            /// <summary>
            /// Reloaded on every ToNext; the PrivatePolicyAgreed case writes to the instance loaded
            /// by an earlier ToNext, so that case relies on ToNext having run first, as it does
            /// after ProfileLoaded.
            /// </summary>
            private DataString dataPrivatePolicy;

            public override void Reaction(Message message, params object[] parameters)
            {
                base.Reaction(message, parameters);

                switch (message)
                {
                    case Message.ProfileLoaded:
                        ToNext();
                        break;
                    // Agreement stores "yes", so the repeated ToNext finds a non-empty value and
                    // goes on to the base page instead of showing the policy page again.
                    case Message.PrivatePolicyAgreed:
                        dataPrivatePolicy.Set("yes");
                        ToNext();
                        break;
                    case Message.LoadingProgress:
                        // The slider is optional; the first float parameter goes straight to its
                        // value, so the sender's range has to match the slider's min and max.
                        if (loadingProgressSlider != null)
                        {
                            loadingProgressSlider.value = parameters.Get<float>(0);
                        }
                        break;
                }
            }

            /// <summary>
            /// An empty policy value requests the policy page and stops here, while a null data
            /// object skips the policy check entirely. Otherwise the base page is requested, and
            /// when the main tutorial is completed and the slots report offline earnings above
            /// zero, a coroutine follows up with the offline earning page.
            /// </summary>
            private void ToNext()
            {
                dataPrivatePolicy = ExtensionsBase.GetData<DataString>(ReferenceType.Strings, privatePolicyKey);
                if (dataPrivatePolicy != null && dataPrivatePolicy.Value.IsNullOrEmpty ())
                {
                    Event(Message.RequestPage, Page.PrivatePolicy);
                    return;
                }

                Event(Message.RequestPage, Page.Base);

                var dataTutMain = ExtensionsBase.GetData<DataTutorial>(ReferenceType.Tutorials, "tutorials.main");
                if (dataTutMain.IsCompleted && ExtensionsBase.GetDatas<DataSlots>(ReferenceType.Slots).GetOfflineEarningValue() > 0)
                {
                    ExtensionsBase.Instance<ICoroutines>(StaticType.Coroutines).StartStaticCoroutine(this, OfflineEarningRoutine());
                }
            }

            /// <summary>
            /// Yields one frame, so both steps run after the base page request made in ToNext; the
            /// rate-us page goes into the event queue while the offline earning page is sent to the
            /// UI directly.
            /// </summary>
            private IEnumerator OfflineEarningRoutine()
            {
                yield return null;
                rateUsHelper.Init(Payer);
                ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, Page.OfflineEarning);
            }
        }


        /// <summary>
        /// Serializable view block: a list of text fields filled from a dictionary and a button
        /// whose click plays a scale tween before raising OnClick.
        /// </summary>
        [Serializable]
        public class DataView
        {
            public Action OnClick { get; set; }

            [SerializeField]
            private List<TextMeshProUGUI> dataTexts;
            [SerializeField]
            private Button button;

            /// <summary>
            /// Must be called once before clicks do anything; calling it again adds the listener a
            /// second time, and OnClickMethod would then run twice per click.
            /// </summary>
            public void Attach()
            {
                button.onClick.AddListener(OnClickMethod);
            }

            /// <summary>
            /// Writes each value's ToString into the text at the same position, in the dictionary's
            /// enumeration order; keys are ignored. The dictionary must not have more entries than
            /// dataTexts, and texts past the last entry keep their old content. Example: three
            /// entries fill texts 0, 1 and 2.
            /// </summary>
            public void Set(Dictionary<string, object> values)
            {
                int index = 0;

                foreach (var item in values)
                {
                    dataTexts[index].text = item.Value.ToString();
                    index++;
                }
            }

            /// <summary>
            /// OnClick is raised only from the tween's completion callback, so listeners fire after
            /// the ping-pong scale, not at the moment of the press.
            /// </summary>
            private void OnClickMethod()
            {
                button.transform.TweenScale(AfterTween, TweenMode.PingPong);
            }

            private void AfterTween()
            {
                // OnClick may be unset; the check lets an unbound view still play its tween.
                if (OnClick != null)
                {
                    OnClick();
                }
            }
        }

        /// <summary>
        /// Window that shows two data sets, one filling the server view and one the local view, and
        /// reports which of them the user picks.
        /// </summary>
        public class WindowServerData : Window
        {
            [SerializeField]
            private DataView serverView;
            [SerializeField]
            private DataView localView;

            /// <summary>
            /// Attach wires each view's button first, then the window's handlers are added to the
            /// views' OnClick.
            /// </summary>
            private void Awake()
            {
                base.Awake();
                serverView.Attach();
                localView.Attach();
                serverView.OnClick += OnServerClick;
                localView.OnClick += OnLocalClick;
            }

            /// <summary>
            /// Both choices notify the UI and close the window with -1; the two handlers differ
            /// only in the message sent.
            /// </summary>
            private void OnServerClick()
            {
                ExtensionsBase.Reaction(StaticType.UI, Message.ServerClick, new object[] {  });
                Close(-1);
            }

            private void OnLocalClick()
            {
                ExtensionsBase.Reaction(StaticType.UI, Message.LocalClick, new object[] {  });
                Close(-1);
            }

            /// <summary>
            /// The first dictionary parameter fills the server view and the second the local view,
            /// so callers must pass them in that order.
            /// </summary>
            protected override void AfterShow(params object[] parameters)
            {
                base.AfterShow(parameters);

                serverView.Set(parameters.Get<Dictionary<string, object>>(0));
                localView.Set(parameters.Get<Dictionary<string, object>>(1));
            }

            protected override void AfterHide(params object[] parameters)
            {
                base.AfterHide(parameters);

            }
        }

        /// <summary>
        /// Window for a top list: before the player has entered it shows the enter tab, and after
        /// entering it shows the members as ItemTop items under root.
        /// </summary>
        public class WindowTournament : Window
        {
            [SerializeField]
            private string topId = "tops.earnings";

            [SerializeField]
            private RectTransform root;
            [SerializeField]
            private GameObject enterTab;
            [SerializeField]
            private GameObject topTab;
            [SerializeField]
            private Button buttonEnter;

            /// <summary>
            /// Loaded on first show and kept; Enter and UpdateInfo rely on AfterShow having run at
            /// least once.
            /// </summary>
            private DataTop dataTop;
            /// <summary>
            /// Item views currently under root, one per member when the counts match.
            /// </summary>
            private List<ItemTop> items;

            protected override void Awake()
            {
                base.Awake();

                buttonEnter.onClick.AddListener(OnEnterClick);        
            }

            protected override void AfterShow(params object[] parameters)
            {
                base.AfterShow(parameters);

                if (dataTop == null)
                {
                    dataTop = ExtensionsBase.GetData<DataTop>(ReferenceType.Tops, topId);
                }
                UpdateInfo();
            }

            /// <summary>
            /// The window's own transform plays a ping-pong scale, and entering happens in the
            /// tween's completion callback.
            /// </summary>
            private void OnEnterClick()
            {
                transform.TweenScale(Enter, TweenMode.PingPong);
            }

            private void Enter()
            {
                dataTop.Enter();

                UpdateInfo();
            }

            /// <summary>
            /// Shows exactly one of the two tabs according to dataTop.Entered. When entered, the
            /// item list is rebuilt only if its length differs from the member count; otherwise
            /// each existing item refreshes itself. Example: 10 items and 12 members destroys all
            /// 10 and creates 12, while 12 and 12 only calls UpdateInfo on each, so a change of
            /// members at the same count is shown through the existing items.
            /// </summary>
            private void UpdateInfo()
            {
                enterTab.SetActive(!dataTop.Entered);
                topTab.SetActive(dataTop.Entered);

                if (dataTop.Entered)
                {
                    if (items == null)
                        items = new List<ItemTop>();

                    if (items.Count != dataTop.Members.Items.Count)
                    {
                        foreach (var item in items)
                        {
                            item.DestroySelf();
                        }

                        items.Clear();
                        foreach (var item in dataTop.Members.Items)
                        {
                            // Each ItemTop is created under root with its member as the only
                            // initialization parameter.
                            items.Add(ExtensionMethods.Create<ItemTop>(UIItemType.ItemTop, root, new object[] { item }));
                        }
                    } 
                    else
                    {
                        foreach (var item in items)
                        {
                            item.UpdateInfo();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// HUD counter for two usable items, grenades and turrets: use messages update the count
        /// text, the tint and an optional timer item.
        /// </summary>
        public class InteractiveItemController : MonoBehaviour, ISender, ISubscriber
        {
            [SerializeField]
            private Image grenadeImage;
            [SerializeField]
            private Text grenadeCount;
            [SerializeField]
            private Image turretImage;
            [SerializeField]
            private Text turretCount;

            /// <summary>
            /// Fixed label; the setter discards the value.
            /// </summary>
            public string Description
            {
                get
                {
                    return "[InteractiveItemController] ";
                }
                set
                {

                }
            }

            private List<ISubscriber> subscribers;
            /// <summary>
            /// Created on first access, so Event and the subscribe methods work even before Start.
            /// </summary>
            public List<ISubscriber> Subscribers
            {
                get
                {
                    return subscribers != null
                        ? subscribers
                        : subscribers = new List<ISubscriber>();
                }
            }

            /// <summary>
            /// Duplicates are ignored, so a subscriber added twice still gets each event once.
            /// </summary>
            public void AddSubscriber(ISubscriber subscriber)
            {
                if (Subscribers.Contains(subscriber))
                    return;

                Subscribers.Add(subscriber);
            }

            public void RemoveSubscriber(ISubscriber subscriber)
            {
                Subscribers.Remove(subscriber);
            }

            /// <summary>
            /// Passes the message and the same parameter array to every subscriber in the order
            /// they were added.
            /// </summary>
            public void Event(Message type, params object[] parameters)
            {
                for (int i = 0; i < Subscribers.Count; i++)
                {
                    Subscribers[i].Reaction(type, parameters);
                }
            }

            /// <summary>
            /// Count, time, id and parent are read up front for both messages. count is the amount
            /// before this use, so the shown number is count minus one: count 3 shows "2" in white,
            /// count 1 shows "0" in red. A count of zero or less shows "0" in red without
            /// activating the image or creating a timer.
            /// </summary>
            public virtual void Reaction(Message message, params object[] parameters)
            {
                int count = parameters.Get<int>(0);
                int time = parameters.Get<int>(1);
                string id = parameters.Get<string>(0);
                Transform parent = parameters.Get<Transform>(0);

                switch (message)
                {
                    case Message.GrenadesUse:
                        if (count > 0)
                        {
                            grenadeImage.gameObject.SetActive(true);
                            // A timer item is created under this controller only when a parent
                            // transform came with the message; it receives the parent, time and
                            // id.
                            if (parent != null)
                            {
                                ExtensionMethods.Create(UIItemType.InteractiveTimer, transform, new object[] { parent, time, id });
                            }
                            count = count - 1;
                            grenadeCount.text = count.ToString();
                            if (count <= 0)
                            {
                                grenadeImage.color = Color.red;
                            }
                            else
                            {
                                grenadeImage.color = Color.white;
                            }
                        } else
                        {
                            grenadeCount.text = "0";
                            grenadeImage.color = Color.red;
                        }
                        break;
                    case Message.TurretUse:
                        if (count > 0)
                        {
                            turretImage.gameObject.SetActive(true);
                            if (parent != null)
                            {
                                ExtensionMethods.Create(UIItemType.InteractiveTimer, transform, new object[] { parent, time, id });
                            }

                            count = count - 1;
                            turretCount.text = count.ToString();
                            if (count <= 0)
                            {
                                turretImage.color = Color.red;
                            }
                            else
                            {
                                turretImage.color = Color.white;                                
                            }
                        } else
                        {
                            turretCount.text = "0";
                            turretImage.color = Color.red;
                        }
                        break;
                }
            }

            /// <summary>
            /// Registers with the UI instance as a subscriber and adds that instance to its own
            /// list, so events from this controller reach the UI. The UI is added through
            /// Subscribers.Add directly, without the duplicate check in AddSubscriber.
            /// </summary>
            void Start()
            {
                ExtensionsBase.AddSubscriber
                    (StaticType.UI, 
                    this);
                Subscribers.Add(ExtensionsBase.Instance(StaticType.UI));
            }

            /// <summary>
            /// Undoes only the registration with the UI instance.
            /// </summary>
            void OnDestroy()
            {
                ExtensionsBase.RemoveSubscriber
                    (StaticType.UI, this);
            }
        }

        /// <summary>
        /// Holds the serialized cloak sets and can register itself in StaticContainer under
        /// StaticType.SetsContainer; it also joins the UI message exchange but ignores incoming
        /// messages.
        /// </summary>
        public class SetsContainer : 
            MonoBehaviour, 
            ISetsContainer
        {
            [SerializeField]
            private CloakSet[] sets;
            /// <summary>
            /// Returns the serialized array itself, typed as the interface. Its runtime type stays
            /// CloakSet[], so storing an element that is not a CloakSet throws
            /// ArrayTypeMismatchException.
            /// </summary>
            public ICloakSet[] Sets
            {
                get
                {
                    return sets;
                }
            }

            public string Description
            {
                get
                {
                    return "[SetsContainer] ";
                }
                set
                {

                }
            }

            private readonly List<ISubscriber> subscribers = new List<ISubscriber>();
            public List<ISubscriber> Subscribers
            {
                get { return subscribers; }
            }

            /// <summary>
            /// The parameter shadows the field, so this.subscribers names the list.
            /// </summary>
            public void AddSubscriber(ISubscriber subscribers)
            {
                if (this.subscribers.Contains(subscribers))
                    return;

                this.subscribers.Add(subscribers);
            }

            public void RemoveSubscriber(ISubscriber observer)
            {
                subscribers.Remove(observer);
            }

            public void Event(Message type, params object[] parameters)
            {
                for (int i = 0; i < subscribers.Count; i++)
                {
                    subscribers[i].Reaction(type, parameters);
                }
            }

            /// <summary>
            /// Accepts every message and does nothing with it.
            /// </summary>
            public void Reaction(Message type, params object[] parameters)
            {
            }

            /// <summary>
            /// Registers with the UI and adds the UI to its own list through AddSubscriber, which
            /// skips duplicates.
            /// </summary>
            protected void Start()
            {
                ExtensionsBase.AddSubscriber(StaticType.UI, this);
                AddSubscriber(ExtensionsBase.Instance(StaticType.UI));
            }

            protected void OnDestroy()
            {
                ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
            }

            /// <summary>
            /// Always reports that the container is not empty.
            /// </summary>
            public bool IsEmpty
            {
                get
                {
                    return false;
                }
            }

            public StaticType StaticType
            {
                get
                {
                    return StaticType.SetsContainer;
                }
            }

            /// <summary>
            /// SaveInstance and DeleteInstance store this object, or null, in StaticContainer under
            /// its StaticType; neither is called from within this class.
            /// </summary>
            public void SaveInstance()
            {
                StaticContainer.Set(this.StaticType, this);
            }

            public void DeleteInstance()
            {
                StaticContainer.Set(this.StaticType, null);
            }
        }

        /// <summary>
        /// Text that shows two values from the current unit's weapon settings.
        /// </summary>
        public class Ammunition : MonoBehaviour, ISubscriber
        {
            [SerializeField]
            private Text shells;

            /// <summary>
            /// Listens to both the game manager and Master; when a game manager already exists, it
            /// attaches at once to the current unit's weapons instead of waiting for a Choose
            /// message.
            /// </summary>
            private void Start()
            {
                ExtensionsBase.AddSubscriber(StaticType.GameManager, this);
                ExtensionsBase.AddSubscriber(StaticType.Master, this);
                if (ExtensionsBase.Exists(StaticType.GameManager))
                    SetCurrent(ExtensionsBase.Instance<IGameManager>(StaticType.GameManager).Current);
            }

            private void OnDestroy()
            {
                ExtensionsBase.RemoveSubscriber(StaticType.GameManager, this);
                ExtensionsBase.RemoveSubscriber(StaticType.Master, this);
            }

            /// <summary>
            /// A null unit is ignored, so the text keeps its content until a later Choose supplies
            /// one.
            /// </summary>
            private void SetCurrent(IUnitController current)
            {
                if (current != null)
                {
                    current.AddSubscriberToWeapons(this);
                }
            }

            /// <summary>
            /// Reads and writes the GameObject's name.
            /// </summary>
            public string Description
            {
                get
                {
                    return name;
                }
                set
                {
                    name = value;
                }
            }

            /// <summary>
            /// Shows the Cage setting's current value over the Ammunition setting's current value,
            /// so 12 and 90 give "12/90"; the yellow debug log runs on every update.
            /// </summary>
            void UpdateAmmo(Settings settings)
            {
                ColoredDebug.Log(name + " [Update Ammo:] " + settings, this, new string[] { "yellow" });
                
                shells.text = settings[SettingName.Cage].current + "/" + settings[SettingName.Ammunition].current;
            }

            public void Reaction(Message type, params object[] parameters)
            {
                switch (type)
                {
                    case Message.Choose:
                        // Choose attaches this text to the chosen PController's weapons.
                        SetCurrent(parameters.Get<PController>(0));
                        break;
                    case Message.UpdateAmmo:
                        UpdateAmmo(parameters.Get<Settings>(0));
                        break;
                }
            }
        }

        /// <summary>
        /// Pairs a team number with the text that shows its score.
        /// </summary>
        [Serializable]
        public class TeamScore
        {
            [SerializeField]
            private int team;
            [SerializeField]
            private TextMeshProUGUI text;

            public int Team
            {
                get
                {
                    return team;
                }
            }

            public void SetScore(int score)
            {
                text.text = score.ToString();
            }
        }

        /// <summary>
        /// Battle HUD for the remaining time and the per-team scores; each timer tick is also
        /// passed on as a formatted BattleTime message to its own subscribers.
        /// </summary>
        public class BattleInfo : MonoBehaviour, ISubscriber, ISender
        {
            [SerializeField]
            private TextMeshProUGUI timer;
            [SerializeField]
            private TeamScore[] teamScores;

            private Dictionary<int, TeamScore> dictionary;
            /// <summary>
            /// Built on first use from teamScores, keyed by team; if two entries share a team, the
            /// later one wins, and changes to teamScores after the first access are not picked up.
            /// </summary>
            private Dictionary<int, TeamScore> Dictionary
            {
                get
                {
                    if (dictionary == null)
                    {
                        dictionary = new Dictionary<int, TeamScore>();
                        for (int i = 0; i < teamScores.Length; i++)
                        {
                            dictionary[teamScores[i].Team] = teamScores[i];
                        }
                    }

                    return dictionary;
                }
            }

            private List<ISubscriber> subscribers = new List<ISubscriber>();
            /// <summary>
            /// The field is initialized at construction, and the add, remove and Event methods use
            /// it directly rather than through this getter.
            /// </summary>
            public List<ISubscriber> Subscribers
            {
                get
                {
                    return subscribers != null 
                        ? subscribers 
                        : subscribers = new List<ISubscriber>();
                }
            }

            public void AddSubscriber(ISubscriber subscriber)
            {
                if (subscribers.Contains(subscriber))
                    return;

                subscribers.Add(subscriber);
            }

            public void RemoveSubscriber(ISubscriber observer)
            {
                subscribers.Remove(observer);
            }

            public void Event(Message type, params object[] parameters)
            {
                for (int i = 0; i < subscribers.Count; i++)
                {
                    subscribers[i].Reaction(type, parameters);
                }
            }

            public string Description
            {
                get
                {
                    return "BattleInfo";
                }
                set
                {
                    name = value;
                }
            }

            /// <summary>
            /// Timer: negative seconds are clamped to 0 before formatting, and the formatted string
            /// and the GamePhase parameter are sent on as BattleTime. SetTeamScore: the first int
            /// is the team and the second the score; a team with no TeamScore entry makes the
            /// dictionary indexer throw KeyNotFoundException.
            /// </summary>
            public void Reaction(Message type, params object[] parameters)
            {
                switch (type)
                {
                    case Message.Timer:
                        var time = ExtensionMethods.ToTime(Mathf.Max(0, parameters.Get<int>(0)));
                        timer.text = time;
                        Event(Message.BattleTime, new object[] { time, parameters.Get<GamePhase>(0) });
                        break;
                    case Message.SetTeamScore:
                        int team = parameters.Get<int>(0);
                        int score = parameters.Get<int>(1);
                        Dictionary[team].SetScore(score);
                        break;
                }
            }

            /// <summary>
            /// Registers with the UI and resets every score text to 0. Unlike the other senders in
            /// this file, it does not add the UI to its own subscribers, so BattleTime reaches only
            /// subscribers added from outside.
            /// </summary>
            void Start()
            {
                ExtensionsBase.AddSubscriber(StaticType.UI, this);

                for (int i = 0; i < teamScores.Length; i++)
                {
                    teamScores[i].SetScore(0);
                }
            }

            void OnDestroy()
            {
                ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
            }
        }

        /// <summary>
        /// Battle start button: hidden on start if configured, shown and re-enabled when the UI
        /// reports the base page, and disabled when pressed while it sends ToBattle.
        /// </summary>
        public class ButtonToBattle : UIBase, ISender, ISubscriber
        {
            [SerializeField]
            private Button button;
            [SerializeField]
            private bool hideOnStart = true;
            [SerializeField]
            private GameMode gameMode;

            /// <summary>
            /// Both SignIn and SetPage carry a Page; only Page.Base shows the button, and other
            /// pages leave it as it is.
            /// </summary>
            public virtual void Reaction(Message type, params object[] parameters)
            {
                if (type == Message.SignIn || type == Message.SetPage)
                {
                    if (parameters.Get<Page>(0) == Page.Base)
                    {
                        gameObject.SetActive(true);
                        button.interactable = true;
                    }
                }
            }

            public string Description
            {
                get
                {
                    return "[ButtonToBattle] " + name;
                }
                set
                {
                    name = value;
                }
            }

            private readonly List<ISubscriber> subscribers = new List<ISubscriber>();
            public List<ISubscriber> Subscribers
            {
                get
                {
                    return subscribers;
                }
            }

            public void AddSubscriber(ISubscriber subscriber)
            {
                if (subscribers.Contains(subscriber))
                    return;

                subscribers.Add(subscriber);
            }

            public void RemoveSubscriber(ISubscriber observer)
            {
                subscribers.Remove(observer);
            }

            public void Event(Message type, params object[] parameters)
            {
                for (int i = 0; i < subscribers.Count; i++)
                {
                    subscribers[i].Reaction(type, parameters);
                }
            }

            /// <summary>
            /// Skips all setup outside play mode. The button is hidden before subscribing and stays
            /// hidden until a SignIn or SetPage naming the base page arrives.
            /// </summary>
            void Start()
            {
                if (!Application.isPlaying)
                    return;

                if (hideOnStart)
                {
                    gameObject.SetActive(false);
                }

                ExtensionsBase.AddSubscriber(StaticType.UI, this);
                AddSubscriber(ExtensionsBase.Instance(StaticType.UI));
            }

            void OnDestroy()
            {
                ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
            }

            /// <summary>
            /// The button stays disabled until a later base-page message re-enables it. This
            /// message carries the game mode and true, while the overload below puts the player
            /// count first, so receivers see two parameter layouts.
            /// </summary>
            public void ToBattle()
            {
                button.interactable = false;
                Event(Message.ToBattle, gameMode, true);
            }

            public void ToBattle(int players)
            {
                button.interactable = false;
                Event(Message.ToBattle, players, gameMode, true);
            }
        }

        /// <summary>
        /// Overlay button for a weapon slot: it follows a world transform, shows a sprite, and on
        /// click asks the UI to select the shop entity of the weapon in that slot.
        /// </summary>
        public class ButtonContext : ItemContext, IUIItem
        {
            [SerializeField]
            private Image image;

            /// <summary>
            /// Always 0, and setting it has no effect; ItemType reports ItemLoginContext.
            /// </summary>
            public int ID
            {
                get
                {
                    return 0;
                }
                set
                {
                }
            }

            public UIItemType ItemType
            {
                get
                {
                    return UIItemType.ItemLoginContext;
                }
            }

            public void Move(int index)
            {
            }

            /// <summary>
            /// -1 until Initialize asks the profile for the weapon in the slot.
            /// </summary>
            private int itemId = -1;
            private ItemShopType itemType;
            private WeaponSlot slot;
            /// <summary>
            /// Reads the target transform, sprite, shop item type and slot from the parameters,
            /// then resolves the weapon id once; a later change of the weapon in the slot is not
            /// seen until Initialize runs again.
            /// </summary>
            public void Initialize(object[] parameters)
            {
                SetTarget(parameters.Get<Transform>(0));
                image.sprite = parameters.Get<Sprite>(0);
                itemType = parameters.Get<ItemShopType>(0);
                slot = parameters.Get<WeaponSlot>(0);
                itemId = ExtensionsBase.Instance<IProfile>(StaticType.Profile).GetWeaponIdInSlot(slot);
            }

            public void DestroySelf()
            {
                Destroy(gameObject);
            }

            /// <summary>
            /// Sends the UI a SelectItem request with the item type, 0, true and the looked-up shop
            /// entity, by calling the UI's Reaction directly rather than through an Event list.
            /// </summary>
            public void Click()
            {
                IShopEntity shopEntity = ExtensionsBase.Instance<IEntitiesContainer>(StaticType.Entities).GetShopEntityByID(itemId);
                ((ISubscriber)ExtensionsBase.Instance(StaticType.UI)).Reaction(Message.SelectItem, new object[] { MessageType.Request, itemType, 0, true, shopEntity });
            }

            /// <summary>
            /// Hover on and off send HighlightItem with the slot and true or false.
            /// </summary>
            public void OnHover()
            {
                ((ISubscriber)ExtensionsBase.Instance(StaticType.UI)).Reaction(Message.HighlightItem, new object[] { slot, true });
            }

            public void OffHover()
            {
                ((ISubscriber)ExtensionsBase.Instance(StaticType.UI)).Reaction(Message.HighlightItem, new object[] { slot, false });
            }
        }

        /// <summary>
        /// Health bar fill driven by messages from a damage handler.
        /// </summary>
        public class HitPointsContext : MonoBehaviour, ISubscriber
        {
            [SerializeField]
            private Image hp;

            public string Description
            {
                get
                {
                    return "[HitPointsContext] " + name;
                }
                set
                {
                    name = value;
                }
            }

            /// <summary>
            /// Hit sets the fill to the Clamper's Percent, which the Image keeps within 0 to 1;
            /// Respawn fills the bar back to 1.
            /// </summary>
            public virtual void Reaction(Message message, params object[] parameters)
            {
                switch (message)
                {
                    case Message.Hit:
                        hp.fillAmount = parameters.Get<Clamper>(0).Percent;
                        break;
                    case Message.Respawn:
                        hp.fillAmount = 1;
                        break;
                }
            }

            /// <summary>
            /// Null handlers are ignored. Otherwise the bar is filled, the object is renamed after
            /// the handler's Description, for example "Info_Item(Tank)", and this component
            /// subscribes to the handler.
            /// </summary>
            public void Init(IDamageHandler damageHandler)
            {
                if (damageHandler == null)
                    return;

                hp.fillAmount = 1.0f;
                name = string.Format("Info_Item({0})", damageHandler.Description);
                damageHandler.AddSubscriber(this);
            }
        }

        /// <summary>
        /// Overlay that follows the current interactive object: hidden at start and shown over
        /// whatever transform the interactive container sends with SetCurrentInteract.
        /// </summary>
        public class InteractiveButtonContext : ItemContext, ISubscriber, IUIItem
        {
            public string Description
            {
                get
                {
                    return "[InteractiveContainer] " + name;
                }
                set
                {
                    name = value;
                }
            }

            /// <summary>
            /// A null transform hides the overlay, since SetTarget activates the object only for a
            /// non-null target.
            /// </summary>
            public virtual void Reaction(Message type, params object[] parameters)
            {
                if (type == Message.SetCurrentInteract)
                {
                    SetTarget(parameters.Get<Transform>(0));
                }
            }

            public int ID
            {
                get;
                set;
            }

            public UIItemType ItemType
            {
                get
                {
                    return UIItemType.ItemButtonContext;
                }
            }

            public void DestroySelf()
            {
                Destroy(gameObject);
            }

            public void Initialize(object[] parameters)
            {
            }

            public void Move(int index)
            {
            }

            /// <summary>
            /// In play mode it subscribes to the interactive container when one exists and then
            /// hides itself; if the container does not exist yet, no subscription is made and the
            /// overlay stays hidden.
            /// </summary>
            void Awake()
            {
                base.Awake();
                if (Application.isPlaying)
                {
                    if (ExtensionsBase.Exists(StaticType.InteractiveContainer))
                    {
                        ExtensionsBase.AddSubscriber(StaticType.InteractiveContainer, this);
                    }

                    gameObject.SetActive(false);
                }
            }

            /// <summary>
            /// Unsubscribes only if the container still exists; ItemContext's OnDestroy is empty,
            /// so it is not called.
            /// </summary>
            protected override void OnDestroy()
            {
                if (ExtensionsBase.Exists(StaticType.InteractiveContainer))
                {
                    ExtensionsBase.RemoveSubscriber(StaticType.InteractiveContainer, this);
                }
            }
        }

        /// <summary>
        /// Base for UI items that track a 3D target: each frame the target's world position is
        /// turned into canvas coordinates, the rect moves toward it, and the optional canvas group
        /// fades by how far the target lies from the camera's forward direction.
        /// </summary>
        public class ItemContext : UIBase
        {
            [SerializeField]
            private CanvasGroup canvasGroup;

            /// <summary>
            /// World-space offset added to the target position before projection; the default is
            /// one unit up.
            /// </summary>
            [SerializeField]
            protected Vector3 localOffset = Vector3.up;
            public Vector3 LocalOffset
            {
                get
                {
                    return localOffset;
                }
                set
                {
                    localOffset = value;
                }
            }

            protected Camera mainCamera;
            protected CanvasScaler canvasScaler;
            [SerializeField]
            protected Transform target;

            /// <summary>
            /// Returns early while there is no target. When neither is cached yet, the camera and
            /// the CanvasScaler are each fetched in a frame of their own, so positioning starts on
            /// the third frame at the earliest; a missing scaler is searched for again every frame.
            /// </summary>
            void Update()
            {
                if (target == null)
                    return;

                if (mainCamera == null)
                {
                    mainCamera = ExtensionsBase.Instance<IMainCamera>(StaticType.MainCamera).Camera;
                    return;
                }

                if (canvasScaler == null)
                {
                    canvasScaler = FindObjectOfType<CanvasScaler>();
                    return;
                }

                var refRes = canvasScaler.referenceResolution;
                var toPos = rectTransform.anchoredPosition3D;
                var tempPos = (Vector2)mainCamera.WorldToScreenPoint(target.position + LocalOffset);
                // Screen pixels are scaled by the reference width over the screen width, on both
                // axes. Example: reference width 1080 on a 2160-pixel screen gives 0.5, so screen
                // point (1000, 600) becomes (500, 300).
                tempPos *= refRes.x / Screen.width;

                // Jumps of more than 200 units snap; smaller ones ease in with a factor of
                // deltaTime times 15, about 0.25 at 60 frames per second, so a quarter of the gap
                // closes each frame.
                if (Vector2.Distance(toPos, tempPos) > 200.0f)
                {
                    toPos = tempPos;
                }
                else
                {
                    toPos = Vector2.Lerp(toPos, tempPos, Time.deltaTime * 15f);
                }

                // Changes of 0.25 units or less are not written, so a settled item stops being
                // moved.
                if (Vector2.Distance(toPos, rectTransform.anchoredPosition) > 0.25f)
                {
                    rectTransform.anchoredPosition = toPos;
                }

                // Alpha falls linearly with the angle between the camera's forward and the
                // direction to the target: 0 degrees gives 1, 45 gives 0.5, and 90 or more gives
                // 0, so targets beside or behind the camera are invisible.
                if (canvasGroup != null)
                {
                    float angle = Vector3.Angle(target.position - mainCamera.transform.position
                        , mainCamera.transform.forward);

                    canvasGroup.alpha = Mathf.Clamp01(1 - angle / 90);
                }
            }

            /// <summary>
            /// A non-null target shows the item and null hides it; subclasses switch their overlays
            /// on and off this way.
            /// </summary>
            protected virtual void SetTarget(Transform target)
            {
                this.target = target;
                gameObject.SetActive(target != null);
            }

            /// <summary>
            /// Empty virtual so subclasses can add their own cleanup.
            /// </summary>
            protected virtual void OnDestroy()
            {
            }
        }

        /// <summary>
        /// Switches all ButtonContext overlays on or off together, starting with all of them off.
        /// </summary>
        public class ItemContextEnabler : MonoBehaviour
        {
            [SerializeField]
            private Toggle toggle;
            private ButtonContext[] buttons;

            void Start()
            {
                Check(false);
            }

            /// <summary>
            /// The array is found once and reused. FindObjectsOfType returns only active objects,
            /// so the list taken in Start is what lets Check(true) reach overlays it has hidden; if
            /// nothing was found, the search is repeated on the next call.
            /// </summary>
            public void Check(bool value)
            {
                if (buttons == null || buttons.Length == 0)
                    buttons = FindObjectsOfType<ButtonContext>();

                for (int i = 0; i < buttons.Length; i++)
                {
                    buttons[i].gameObject.SetActive(value);
                }
            }
        }

        /// <summary>
        /// Name plate over a highlightable unit: shows its label in team color and a health bar,
        /// appears when that unit is highlighted unless always shown, and flashes the label on
        /// hits.
        /// </summary>
        public class LoginContext : ItemContext, ISubscriber, IUIItem
        {
            [SerializeField]
            private Text label;
            [SerializeField]
            private Text level;
            [SerializeField]
            private CanvasGroup invisibleGroup;

            private IHighlightable highlightable;
            private Coroutine animationHit;
            private Color hitBaseColor;
            private bool alwaysShow;

            /// <summary>
            /// Fixed at 0, with ItemType ItemLoginContext, the same values ButtonContext reports.
            /// </summary>
            public int ID
            {
                get
                {
                    return 0;
                }
                set
                {
                }
            }

            public UIItemType ItemType
            {
                get
                {
                    return UIItemType.ItemLoginContext;
                }
            }

            public void Move(int index)
            {
            }

            /// <summary>
            /// Parameters: the highlightable target, the damage handler for the HitPointsContext on
            /// this same object, and whether to always show. The plate subscribes to the UI here
            /// rather than in Start, and it is hidden unless alwaysShow is set.
            /// </summary>
            public void Initialize(object[] parameters)
            {
                SetTarget(parameters.Get<IHighlightable>(0));
                GetComponent<HitPointsContext>().Init(parameters.Get<IDamageHandler>(0));

                alwaysShow = parameters.Get<bool>(0);
                ExtensionsBase.AddSubscriber(StaticType.UI, this);

                if (!alwaysShow)
                    gameObject.SetActive(false);
            }

            public void DestroySelf()
            {
                Destroy(gameObject);
            }

            public string Description
            {
                get
                {
                    return "[LoginContext] " + rectTransform.GetName();
                }
                set
                {
                    name = value;
                }
            }

            /// <summary>
            /// Highlighted is ignored when the plate is always shown; otherwise the plate is
            /// visible only while the highlighted object is its own target, and a null highlight
            /// hides it. Turning it off mid-flash stops the flash and restores the stored label
            /// color. Hit starts a 0.1 second flash only if none is running and the object is
            /// active, since an inactive object cannot start a coroutine.
            /// </summary>
            public virtual void Reaction(Message message, params object[] parameters)
            {
                switch (message)
                {
                    case Message.Highlighted:

                        if (alwaysShow)
                            return;

                        IHighlightable t = parameters.Get<IHighlightable>(0);
                        bool isOn = t != null && highlightable == t;
                        Debug.LogFormat(this, "{0}::Highlighted - {1}, {2} (3)", name, isOn, t == null ? "NULL" : t.Label, highlightable.Label);
                        if (!isOn && animationHit != null)
                        {
                            StopCoroutine(animationHit);
                            animationHit = null;
                            label.color = hitBaseColor;
                        }
                        gameObject.SetActive(isOn);
                        break;
                    case Message.Hit:
                        if (animationHit == null)
                        {
                            Debug.Log(name + " start animation hit!");
                            if (gameObject.activeInHierarchy)
                            {
                                animationHit = StartCoroutine(AnimationHit(0.1f));
                            }
                        }
                        break;
                }
            }

            protected virtual void OnDestroy()
            {
                ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
            }

            /// <summary>
            /// Overload taking the highlightable: the plate follows its Pivot and takes its label
            /// and a team color from the team manager; a null target clears the tracking and hides
            /// the plate.
            /// </summary>
            protected void SetTarget(IHighlightable target)
            {
                highlightable = target;
                if (target != null)
                {
                    base.SetTarget(target.Pivot);
                    label.text = target.Label;
                    label.color = ExtensionsBase.Instance<ITeamManager>(StaticType.TeamManager).GetColor(target.Team);
                }
                else
                {
                    base.SetTarget(null);
                }
            }

            /// <summary>
            /// Lerps the label toward white with factor deltaTime divided by time, which is
            /// deltaTime times 10 for 0.1 s, until timer reaches time, then snaps to white and runs
            /// about as long back toward the starting color before snapping to it. hitBaseColor
            /// keeps the starting color so Reaction can restore it if the flash is stopped, and
            /// clearing animationHit at the end lets the next hit start a new flash.
            /// </summary>
            private IEnumerator AnimationHit(float time)
            {
                float timer = 0;
                Color currentColor = label.color;
                hitBaseColor = currentColor;
                Color targetColor = Color.white;

                while (timer < time)
                {
                    timer += Time.deltaTime;
                    label.color = Color.Lerp(label.color, targetColor, Time.deltaTime * (1 / time));
                    yield return null;
                }
                label.color = targetColor;

                while (timer > 0)
                {
                    timer -= Time.deltaTime;
                    label.color = Color.Lerp(label.color, currentColor, Time.deltaTime * (1 / time));
                    yield return null;
                }

                label.color = currentColor;
                animationHit = null;
            }
        }
    }
}
