/*
 * Runs an onboarding overlay: a highlight image and a pointing hand placed over the current step's
 * target. Setup waits one frame and then finds the track and slots panels under the scene root. If
 * more than five slots exist it marks the tutorial done; otherwise it subscribes to tutorial
 * changes and UI messages. Each UI message equal to the current step's message increments its
 * progress. Each tutorial change triggers a redraw one frame later, which picks the target, moves
 * the overlay, reports to analytics and starts the hand animation.
 */
using System.Collections;
using System.Collections.Generic;
using CyreLor.ATTRIBUTES;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    /// <summary>
    /// Панель туториала.
    /// </summary>
    public class PanelTutorial : UIBase, ISubscriber
    {
        [SerializeField] private string tutorialId = "tutorials.main";
        /// <summary>
        /// Effect played at the hand's position each time a hand tween calls OnEndTweenHand.
        /// </summary>
        [SerializeField, EffectSelector] private int effectTutorialAttention = 1;

        [SerializeField] private Image image;
        [SerializeField] private Image hand;
        private PanelTrack panelTrack;
        private PanelSlots panelSlots;

        private DataSlots dataSlots;
        private DataTutorial dataTutorial;

        #region Implementation of ISubscriber
        /// <summary>
        /// описание.
        /// </summary>
        public virtual string Description
        {
            get => $"[PanelTutorial] {this.name}";
            set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// реакция на сообщение.
        /// </summary>
        /// <param name="message">сообщение.</param>
        /// <param name="parameters">параметры сообщения.</param>
        public virtual void Reaction(Message message, params object[] parameters)
        {
            // Once the tutorial is complete, messages are ignored, though the panel stays
            // subscribed until it is destroyed.
            if (dataTutorial.IsCompleted)
            {
                return;
            }

            if (message == dataTutorial.CurrentStep.Message)
            {
                dataTutorial.IncrementAmount();
            }
        }
        #endregion

        private void Start()
        {
            if (Application.isPlaying)
            {
                StartCoroutine(InitRoutine());
            }
        }

        private void OnDestroy()
        {
            // Removal runs even if setup never subscribed this panel.
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
            if (dataTutorial != null)
            {
                dataTutorial.OnChangedItem -= OnUpdateTutorial;
            }
            // Stops hand tweens so none keep driving the transform after destruction.
            hand.transform.StopAllTweens();
        }

        private IEnumerator InitRoutine()
        {
            // A one-frame delay lets other objects run their own Start before they are looked up
            // here.
            yield return null;

            // Both panels are searched from the scene root, so they must sit under the same root
            // as this one.
            panelTrack = transform.root.GetComponentInChildren<PanelTrack>();
            panelSlots = transform.root.GetComponentInChildren<PanelSlots>();
            dataSlots = ExtensionsBase.GetDatas<DataSlots>(ReferenceType.Slots);
            dataTutorial = ExtensionsBase.GetData<DataTutorial>(ReferenceType.Tutorials, tutorialId);

            // More than five slots counts as past the tutorial; e.g. 6 slots marks it completed
            // before anything is shown.
            if (dataTutorial != null && dataSlots.Items.Count > 5)
            {
                dataTutorial.IsCompleted = true;
            }

            if (dataTutorial != null && !dataTutorial.IsCompleted)
            {
                dataTutorial.OnChangedItem += OnUpdateTutorial;
                OnUpdateTutorial();

                // Drawn last so the overlay covers sibling UI.
                transform.SetAsLastSibling();
                ExtensionsBase.AddSubscriber(StaticType.UI, this);
            }
            else
            {
                image.gameObject.SetActive(false);
                hand.gameObject.SetActive(false);
            }
        }

        private void OnEndTweenHand()
        {
            ExtensionsBase.Instance<IEffects>(StaticType.Effects).Play(effectTutorialAttention, hand.transform.position, Quaternion.identity);
        }

        /// <summary>
        /// обновить туториал.
        /// </summary>
        private void OnUpdateTutorial()
        {
            // The redraw is deferred one frame through WaitForFrame instead of running inside the
            // change callback.
            StartCoroutine(WaitForFrame());
        }

        /// <summary>
        /// обновить туториал.
        /// </summary>
        private void UpdateTutorial()
        {
            if (dataTutorial.IsCompleted)
            {
                image.gameObject.SetActive(false);
                hand.gameObject.SetActive(false);
                hand.transform.StopAllTweens();
                return;
            }

            ReferenceTutorialStep currentStep = dataTutorial.CurrentStep;

            // With no current step, the overlay keeps its previous state.
            if (currentStep == null)
            {
                return;
            }


            // Steps flagged GetCase ask the case generator for a case on every redraw of that
            // step.
            if (currentStep.GetCase)
            {
                ExtensionsBase.Instance<ICaseGenerator>(StaticType.CaseGenerator).Generate();
            }

            image.gameObject.SetActive(true);
            // The target is chosen in this order: FindUnit takes the first Busy unit view, else
            // FindBox takes the first Hidden one, else it is the transform at path Item under the
            // scene root. The target must exist for the redraw to continue.
            var target = currentStep.FindUnit ? GetUnit(UnitState.Busy) : currentStep.FindBox ? GetUnit(UnitState.Hidden) : transform.root.Find(currentStep.Item);
            
            image.transform.position = target.position;
            image.transform.localScale = Vector3.one * currentStep.Scale;

            hand.gameObject.SetActive(currentStep.ShowHand);
            hand.transform.position = target.position;

            // Each redraw sends a "tutorial" event carrying the step id and its order.
            var parameters = new Dictionary<string, object>() { { "step", currentStep.Id }, { "step_number", currentStep.Order } };
            ExtensionsBase.Instance<IAnalitycs>(StaticType.Analitycs).SendEvent("tutorial", parameters);
            // Earlier hand tweens are stopped so only the animation chosen below runs.
            hand.transform.StopAllTweens();

            // A zero step scale hides the hand by shrinking it to nothing, even when ShowHand is
            // set.
            if (currentStep.Scale == 0f)
            {
                hand.transform.StopAllTweens();
                hand.transform.localScale = Vector3.zero;
            } 
            else if (currentStep.Merge)
            {
                // Merge steps move the hand from the first Normal unit view to the second one.
                var startPosition = GetUnit(UnitState.Normal).position;
                var endPosition = GetUnit(UnitState.Normal, 1).position;


                // The endpoints are converted into this panel's local space before going to the
                // tween.
                var positionStart = transform.InverseTransformPoint(startPosition);
                var positionEnd = transform.InverseTransformPoint(endPosition);

                Debug.LogFormat("Start: {0}, End: {1}", positionStart, positionEnd);

                hand.transform.localScale = Vector3.one;
                hand.transform.position = startPosition;

                hand.transform.TweenPosition(OnEndTweenHand, positionStart, positionEnd, 1.1f, TweenMode.OneWay, -1, 0.4f);
            } 
            else if (currentStep.PutIntoWay)
            {
                // PutIntoWay steps move the hand from the first Normal unit view to the track
                // panel's child named TutorialArrow.
                var start = GetUnit(UnitState.Normal);
                var startPosition = start.position;
                var endPosition = panelTrack.transform.Find("TutorialArrow").position;


                var positionStart = transform.InverseTransformPoint(startPosition);
                var positionEnd = transform.InverseTransformPoint(endPosition);


                hand.transform.localScale = Vector3.one;
                hand.transform.position = startPosition;

                hand.transform.TweenPosition(OnEndTweenHand, positionStart, positionEnd, 1.1f, TweenMode.OneWay, -1, 0.4f);
            }
            else
            {
                // Any other step pulses the hand in place between scale 1 and 1.2.
                hand.transform.localScale = Vector3.one;
                hand.transform.TweenScale(OnEndTweenHand, Vector3.one, Vector3.one * 1.2f, 0.5f, TweenMode.PingPong);
            }
        }

        /// <summary>
        /// ждёт следующего кадра.
        /// </summary>
        private IEnumerator WaitForFrame()
        {
            yield return null;

            UpdateTutorial();
        }

        /// <summary>
        /// Returns the view of the index-th slot (zero-based) that has a unit in the given state;
        /// e.g. index 1 skips the first match. Returns null when fewer slots match. Views are
        /// looked up in the slots panel's dictionary by slot.
        /// </summary>
        private Transform GetUnit(UnitState state, int index = 0)
        {
            int count = 0;
            foreach (DataSlot item in dataSlots.Items)
            {
                if (!item.UnitId.IsNullOrEmpty() && item.State == state)
                {
                    if (index == count)
                    {
                        return panelSlots.Dictionary[item].transform;
                    }
                    count++;
                }
            }

            return null;
        }
    }
}
