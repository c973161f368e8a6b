/*
 * Shows one merge-board slot and lets the player drag it onto another slot to swap or merge units,
 * mirroring its DataSlot's unit, state and box type on screen. A Hidden slot drops in as a case,
 * lands, then opens on click or after a timer into Normal, where it can be dragged and shows its
 * level. PutIntoWay makes it Busy: faded, with a return button. The drag-and-drop controller calls
 * the drag and drop methods and broadcasts the dragged object to OnSetDraggable. A same-level drop
 * runs OnDropObject, two icon tweens, then OnMerge, which writes the next unit and fires rewards,
 * pages, analytics and effects.
 */
using CyreLor.ATTRIBUTES;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace CyreLor.UI
{
    public class ItemUnitMergeGames : UIBase, IUIItem, IDraggableObject, IDroppableObject
    {
        [SerializeField][SoundMixerSelector(SoundMixer.UI)] private int soundMerge = 1;
        [SerializeField][EffectSelector] private int effectMerge = 1;
        [SerializeField][EffectSelector] private int effectMergeHighlighter = 13;
        [SerializeField][SoundMixerSelector(SoundMixer.UI)] private int soundOpenCase = 5;
        [SerializeField][EffectSelector] private int effectOpenCase = 5;
        [SerializeField][SoundMixerSelector(SoundMixer.UI)] private int soundLandingCase = 8;
        [SerializeField][EffectSelector] private int effectLandingCase = 8;
        [SerializeField][SoundMixerSelector(SoundMixer.UI)] private int soundReturnUnit = 9;
        [SerializeField][SoundMixerSelector(SoundMixer.UI)] private int soundPutUnitToWay = 2;
        [SerializeField] private Image caseImage = default;
        [SerializeField] private Image icon0 = default;
        [SerializeField] private Image icon1 = default;
        [SerializeField] private TextMeshProUGUI level = default;
        [SerializeField] private GameObject levelGameObject = default;
        [SerializeField] private Button mainButton = default;
        [SerializeField] private Button returnButton = default;
        [SerializeField] private CanvasGroup canvasGroup = default;
        [SerializeField] private Image caseItege = default;
        [SerializeField] private Sprite caseUsual = default;
        [SerializeField] private Sprite caseShop = default;
        [SerializeField] private Sprite caseGold = default;
        /// <summary>
        /// Unit levels at which OnMerge queues the VIP page, only when the merged unit's OwnNumber
        /// is 1 and the VIP purchase count is 0.
        /// </summary>
        [SerializeField] private List<long> levelsOffer = new List<long> { 10, 20, 28, 35, 40, 45 };
        [SerializeField] private string dataVipId = "zalrarel.mergeship.puchases.vip";
        [SerializeField] private Canvas canvas = default;
        [SerializeField] private RateUsHelper rateUsHelper = default;

        private DataPurchase dataVip;
        private DataSlot dataSlot;
        /// <summary>
        /// Handle of the running NormalTimer coroutine, kept so StartToNormal can stop an earlier
        /// timer before it starts a new one.
        /// </summary>
        private Coroutine timer = default;
        /// <summary>
        /// Last level written to the label, so UpdateInfo rewrites the text only when the level
        /// changes; it starts at 0.
        /// </summary>
        private long currentLevel = 0;
        /// <summary>
        /// Pooled particle effect created in Initialize and parented to this item. OnSetDraggable
        /// toggles it, and OnDestroy hands it back to the pool.
        /// </summary>
        private ParticleSystem highlighter;

        /// <summary>
        /// Looks up the purchase by dataVipId on first access and caches it; while the lookup
        /// returns null it is retried on every access.
        /// </summary>
        protected DataPurchase DataVip { get
            {
                if (dataVip == null)
                {
                    dataVip = ReferenceType.Purchases.GetData<DataPurchase>(dataVipId);
                }

                return dataVip;
            }
        }

        /// <summary>
        /// Set by OnLanding when the falling case finishes its tween; until then SetNormal ignores
        /// clicks and timers.
        /// </summary>
        private bool landed;
        public string Icon => DataSlot.DataUnit.Reference.IconSlot;
        public DataSlot DataSlot => dataSlot;
        public string UnitId { get; private set; } = default;
        public int ID { get; set; }
        public UIItemType ItemType => UIItemType.ItemUnit;
        public DraggableObjectType Type => DraggableObjectType.Unit;

        public void DestroySelf() => Destroy(gameObject);

        /// <summary>
        /// Stops every tween on this item so no callback fires on a destroyed object. The Exists
        /// checks keep teardown from touching services that are already gone.
        /// </summary>
        private void OnDestroy()
        {
            rectTransform.StopAllTweens();
            icon0.transform.StopAllTweens();
            icon1.transform.StopAllTweens();
            caseImage.transform.StopAllTweens();

            if (StaticType.DragAndDropController.Exists())
            {
                IDragAndDropController dragAndDropController = StaticType.DragAndDropController.Instance<IDragAndDropController>();
                dragAndDropController.OnSetDraggable -= OnSetDraggable;

                // Ends any drag still in progress with this item, so the controller is not left
                // holding a destroyed object.
                StaticType.DragAndDropController.Instance<IDragAndDropController>().EndDragObject(this);
            }

            if (StaticType.Effects.Exists())
            {
                StaticType.Effects.Instance<IEffects>().PutIntoPool(effectMergeHighlighter, highlighter);
            }
        }

        /// <summary>
        /// Expects a DataSlot as parameter 0. Both the main button and the return button go to
        /// OnReturnClick, which acts only on a Busy slot.
        /// </summary>
        public void Initialize(params object[] parameters)
        {
            dataSlot = parameters.Get<DataSlot>(0);

            returnButton.onClick.AddListener(OnReturnClick);
            mainButton.onClick.AddListener(OnReturnClick);
            name = "ItemUnitMergeGames";
            // The highlighter is played from the effect pool, then kept inactive and parented
            // under this item at local z of -1 until a matching drag starts.
            highlighter = StaticType.Effects.Instance<IEffects>().Play(effectMergeHighlighter, rectTransform.position, Quaternion.identity).GetComponent<ParticleSystem>();
            highlighter.gameObject.SetActive(false);
            highlighter.transform.SetParent(rectTransform, false);
            highlighter.transform.localPosition = new Vector3(0, 0, -1);

            // UpdateInfo runs before the OnSetDraggable subscription, so the slot's state is
            // already shown when the first broadcast arrives.
            UpdateInfo();

            IDragAndDropController dragAndDropController = StaticType.DragAndDropController.Instance<IDragAndDropController>();
            dragAndDropController.OnSetDraggable += OnSetDraggable;
        }

        /// <summary>
        /// Called with null when a drag ends and with the dragged object when one starts. Only
        /// Normal slots react, and the dragged item never highlights itself.
        /// </summary>
        private void OnSetDraggable(IDraggableObject draggableObject)
        {
            if (highlighter == null) return;

            if(DataSlot.State != UnitState.Normal)
            {
                return;
            }

            if (draggableObject == null)
            {
                highlighter.gameObject.SetActive(false);
            }
            else if (draggableObject.Type == DraggableObjectType.Unit)
            {
                // The cast relies on every Unit-typed draggable being an ItemUnitMergeGames.
                ItemUnitMergeGames draggableItem = (ItemUnitMergeGames)draggableObject;

                if(draggableItem == this)
                {
                    return;
                }

                // This local hides the field: it holds the dragged item's slot. The next line
                // therefore compares the dragged unit's level with this slot's level, and only
                // equal levels, which can merge, light the highlighter.
                DataSlot dataSlot = draggableItem.DataSlot;

                highlighter.gameObject.SetActive(dataSlot.DataUnit.Reference.Level == DataSlot.DataUnit.Reference.Level);
                highlighter.Play();
            }
        }

        /// <summary>
        /// Marks the slot Busy. UpdateInfo then fades it to 0.3 alpha and shows the return button,
        /// and drag handlers ignore it.
        /// </summary>
        public void PutIntoWay()
        {
            DataSlot.SetState(UnitState.Busy);
            StaticType.Sounds.Instance<ISounds>().Play(soundPutUnitToWay);
            StaticType.UI.Reaction(Message.PutUnitToWay);
        } 

        /// <summary>
        /// Syncs visuals with dataSlot. Hidden shows the case and hides both icons. Busy fades the
        /// item and shows the return button. Only Normal shows the level.
        /// </summary>
        public void UpdateInfo()
        {
            UnitId = dataSlot.UnitId;

            ReferenceUnit reference = dataSlot.DataUnit.Reference;

            if (currentLevel != reference.Level)
            {
                currentLevel = reference.Level;
                level.text = currentLevel.ToString();
            }

            bool hidden = dataSlot.State == UnitState.Hidden;

            if (caseImage.gameObject.activeSelf != hidden)
            {
                caseImage.gameObject.SetActive(hidden);
            }

            bool opened = !hidden;

            if (icon0.gameObject.activeSelf != opened)
            {
                icon0.gameObject.SetActive(opened);
            }

            if (icon1.gameObject.activeSelf != opened)
            {
                icon1.gameObject.SetActive(opened);
            }

            // A box type outside these three leaves the case sprite as it was.
            switch (dataSlot.BoxType)
            {
                case UnitBoxType.Usual:
                    caseImage.sprite = caseUsual;
                    break;
                case UnitBoxType.Shop:
                    caseImage.sprite = caseShop;
                    break;
                case UnitBoxType.Gold:
                    caseImage.sprite = caseGold;
                    break;
                default:
                    break;
            }

            // If the icon sprite fails to load, both icons keep their previous sprite.
            Sprite icon = ResourcesLoader.Load<Sprite>(reference.IconSlot);

            if (icon != null)
            {
                icon0.sprite = icon;
                icon1.sprite = icon;
            }

            canvasGroup.alpha = dataSlot.State == UnitState.Busy ? 0.3f : 1;

            bool choice = dataSlot.State == UnitState.Busy;

            if (returnButton.gameObject.activeSelf != choice)
            {
                returnButton.gameObject.SetActive(choice);
            }

            choice = dataSlot.State == UnitState.Normal;

            if (levelGameObject.activeSelf != choice)
            {
                levelGameObject.SetActive(choice);
            }

            // A Hidden slot starts its case one screen height above its current position and
            // tweens it toward zero over a duration of 2, with StartToNormal as the callback.
            if (dataSlot.State == UnitState.Hidden)
            {
                caseImage.transform.TweenPosition(StartToNormal, caseImage.transform.position + Vector3.up * Screen.height,
                    Vector3.zero, 2);
            }
        }

        /// <summary>
        /// Runs when the case tween ends: it stops any earlier timer and marks the case as landed.
        /// </summary>
        private void StartToNormal()
        {
            if (timer != null)
            {
                StopCoroutine(timer);
            }

            OnLanding();

            // Once the main tutorial is completed, the case opens by itself after 4.5 seconds;
            // before that, only a click on the item opens it.
            if (ReferenceType.Tutorials.GetData<DataTutorial>("tutorials.main").IsCompleted)
            {
                timer = StartCoroutine(NormalTimer());
            }
        }

        private IEnumerator NormalTimer()
        {
            yield return new WaitForSeconds(4.5f);

            SetNormal();
        }

        /// <summary>
        /// Returns a Busy unit from its way to Normal; in any other state it does nothing.
        /// </summary>
        private void OnReturnClick()
        {
            if (dataSlot.State == UnitState.Busy)
            {
                StaticType.Sounds.Instance<ISounds>().Play(soundReturnUnit);
                dataSlot.SetState(UnitState.Normal);
                StaticType.UI.Reaction(Message.ReturnUnit);
            }
        }

        public void OnPointerClick(int mouseButton)
        {
            SetNormal();
        }

        /// <summary>
        /// Opens a landed Hidden case into Normal and plays the open sound and effect; it does
        /// nothing if the case has not landed or the slot is not Hidden.
        /// </summary>
        private void SetNormal()
        {
            if (!landed) return;

            if (dataSlot.State == UnitState.Hidden)
            {
                dataSlot.SetState(UnitState.Normal);
                StaticType.Sounds.Instance<ISounds>().Play(soundOpenCase);
                StaticType.Effects.Instance<IEffects>().Play(effectOpenCase, rectTransform.position, Quaternion.identity);
                StaticType.UI.Reaction(Message.OpenBox);
            }
        }

        private void OnLanding()
        {
            landed = true;
            StaticType.UI.Reaction(Message.LandingBox);
            StaticType.Sounds.Instance<ISounds>().Play(soundLandingCase);
            StaticType.Effects.Instance<IEffects>().Play(effectLandingCase, rectTransform.position, Quaternion.identity);
        }

        public void OnPointerDown(int mouseButton)
        {
            Debug.Log(name + " on mouse click!");
        }

        public void OnPointerUp(int mouseButton)
        {
            Debug.Log(name + " OnPointerUp!");
        }

        /// <summary>
        /// Only Normal slots can be dragged, so Hidden and Busy units stay in place.
        /// </summary>
        public void OnStartDrag()
        {
            if (dataSlot.State != UnitState.Normal)
            {
                return;
            }

            OnStartDragObject();
        }

        /// <summary>
        /// Restores full alpha after the 0.5 drag fade and tells the controller the drag is over.
        /// </summary>
        public void OnEndDrag()
        {
            if (dataSlot.State != UnitState.Normal)
            {
                return;
            }

            canvasGroup.alpha = 1;
            StaticType.DragAndDropController.Instance<IDragAndDropController>().EndDragObject(this);
        }

        public void OnDrop()
        {
            if (dataSlot.State != UnitState.Normal)
            {
                return;
            }

            StaticType.DragAndDropController.Instance<IDragAndDropController>().DropObject(this);
        }

        public void Move(int index)
        {

        }

        public void OnStartDragObject()
        {
            StaticType.DragAndDropController.Instance<IDragAndDropController>().StartDragObject(this);
            canvasGroup.alpha = 0.5f;
        }

        public void OnDropObject()
        {
            canvasGroup.alpha = 1f;
        }

        /// <summary>
        /// Called on the drop target with the dragged item. Units of different levels swap places;
        /// units of equal level merge into this slot.
        /// </summary>
        public void OnDropObject(IDraggableObject draggableObject)
        {
            if (draggableObject.Type != DraggableObjectType.Unit)
            {
                return;
            }

            ItemUnitMergeGames draggableItemUnit = (ItemUnitMergeGames)draggableObject;
            DataUnit dataUnit = draggableItemUnit.DataSlot.DataUnit;

            if (dataUnit.Reference.Level != dataSlot.DataUnit.Reference.Level)
            {
                // Swap example: this slot holds A (level 2), the dragged one holds B (level 3).
                // B's id is saved, the dragged slot is set to A, then this slot is set to B.
                string id = dataUnit.ReferenceId;

                draggableItemUnit.DataSlot.SetUnit(dataSlot.UnitId, UnitAction.Moved);
                dataSlot.SetUnit(id, UnitAction.Moved);
                return;
            }

            ReferenceUnit nextUnit = dataUnit.Reference.NextUnit;

            // A unit with no NextUnit is at the top level, so an equal-level drop leaves both
            // slots unchanged.
            if (nextUnit == null)
            {
                return;
            }

            // The dragged slot is cleared before the animation, so its unit is gone from the data
            // during the tweens.
            draggableItemUnit.DataSlot.SetUnit(null, UnitAction.Removed);

            // The sorting order is raised to 3 while the icons animate and set back to 2 in
            // OnMerge.
            canvas.sortingOrder = 3;
            // Each icon ping-pongs sideways by 0.75 of its width over 0.15, in opposite
            // directions; the merge itself is done by OnMerge, passed as icon0's tween callback.
            icon0.transform.TweenPosition(() => OnMerge(nextUnit, draggableItemUnit), icon0.transform.localPosition + new Vector3(-icon0.rectTransform.rect.size.x * 0.75f, 0, 0), 0.15f, TweenMode.PingPong);
            icon1.transform.TweenPosition(null, icon1.transform.localPosition + new Vector3(icon1.rectTransform.rect.size.x * 0.75f, 0, 0), 0.15f, TweenMode.PingPong);
        }

        private void OnMerge(ReferenceUnit nextUnit, ItemUnitMergeGames draggableItemUnit)
        {
            canvas.sortingOrder = 2;
            // The next unit replaces this slot's unit, and its creation reward is paid.
            dataSlot.SetUnit(nextUnit.Id, UnitAction.Merged);

            nextUnit.RewardOnCreate.Pay(Payer);

            // Runs only when the merged unit's OwnNumber is 1. It queues the research page, starts
            // the rate-us helper from level 5 up, may queue the VIP offer, and sends an unlock
            // analytics event with the unit's id and level.
            if (dataSlot.DataUnit.OwnNumber == 1)
            {
                StaticType.EventsQueue.Instance<IEventsQueue>().AddToQueue(StaticType.UI, Message.RequestPage, true, Page.NewResearch, dataSlot.DataUnit.Reference);

                if(DataSlot.DataUnit.Reference.Level >= 5)
                {
                    rateUsHelper.Init(Payer);
                }

                if (levelsOffer.Contains(DataSlot.DataUnit.Reference.Level) && DataVip != null && DataVip.Count == 0)
                {
                    StaticType.EventsQueue.Instance<IEventsQueue>().AddToQueue(StaticType.UI, Message.RequestPage, false, Page.VIP);
                }

                Dictionary<string, object> analitycsParameters = new Dictionary<string, object>();
                string eventName = "ship_unlock";
                analitycsParameters["ship_id"] = dataSlot.DataUnit.ReferenceId;
                analitycsParameters["ship_rank"] = dataSlot.DataUnit.Reference.Level;
                StaticType.Analitycs.Instance<IAnalitycs>().SendEvent(eventName, analitycsParameters);
            }

            StaticType.Effects.Instance<IEffects>().Play(effectMerge, rectTransform.position, Quaternion.identity);
            StaticType.Sounds.Instance<ISounds>().Play(soundMerge);
            StaticType.UI.Reaction(Message.MergeUnit, rectTransform);
        }
    }
}
