/*
 * Produces new units in free board slots on timers once the profile has loaded. Start subscribes
 * to profile messages, and the ProfileLoaded reaction runs Init, which looks up settings and
 * tutorial data and starts two coroutines. Timer waits the current level's UsualTimer and, once
 * the tutorial step is high enough, queues an ordinary request. QueueTick tries to place the head
 * of the queue every 0.667 seconds and removes it only when Generate reports the request finished.
 * unitsQueue is shared between the public AddToQueue, which also accepts golden-box requests, and
 * QueueTick.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class CaseGenerator : StaticBehaviour, ICaseGenerator
    {

        /// <summary>
        /// Timer queues nothing while the main tutorial's Step is below this value: with the
        /// default 6, step 5 produces no timed units, and step 6 onward does.
        /// </summary>
        [SerializeField] private int minTutorialStep = 6;

        private ReferenceSettingsLevelHelper settingsLevelHelper;
        private ReferenceRandomBonuses settingsRandomBonuses;
        private DataSlots slots;

        /// <summary>
        /// Pending requests, oldest first: 0 is an ordinary unit and 1 is a golden box. AddToQueue
        /// creates the list lazily, so QueueTick does nothing while it is still null.
        /// </summary>
        private List<int> unitsQueue;

        private ReferenceUnits units;
        private DataTutorial dataTutorial;

        /// <summary>
        /// Guards Init so that a repeated ProfileLoaded message does not start a second pair of
        /// coroutines.
        /// </summary>
        private bool inited;

        public override StaticType StaticType => StaticType.CaseGenerator;

        public override string Description
        {
            get => "[StaticPattern] " + name;
            set => name = value;
        }

        public override void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.ProfileLoaded:

                    Init();

                    break;
            }
        }

        private void Start()
        {
            ExtensionsBase.AddSubscriber(StaticType.ProfileCommon, this);
        }

        protected override void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.ProfileCommon, this);

            base.OnDestroy();
        }

        private void Init()
        {
            if (inited)
                return;

            settingsRandomBonuses = ExtensionsBase.GetRefs<ReferenceRandomBonuses>(ReferenceType.RandomBonuses);
            settingsLevelHelper = new ReferenceSettingsLevelHelper();
            dataTutorial = ExtensionsBase.GetData<DataTutorial>(ReferenceType.Tutorials, "tutorials.main");

            // Timer assigns units and slots before its first yield, so both are set before
            // QueueTick's first attempt 0.667 seconds later. The public Generate() also relies on
            // them and needs Init to have run.
            StartCoroutine(Timer());

            StartCoroutine(QueueTick());

            inited = true;

            Debug.LogWarningFormat("Case generator inited!");
        }

        private IEnumerator Timer()
        {
            units = ExtensionsBase.Instance<IReferencesContainer>(StaticType.ReferencesContainer).GetRefs<ReferenceUnits>(ReferenceType.Units);

            slots = ExtensionsBase.GetDatas<DataSlots>(ReferenceType.Slots);

            while (true)
            {
                // The delay is read again on each pass, so a change in the highest owned unit
                // level changes the next interval.
                yield return new WaitForSeconds(settingsLevelHelper.CurrentSettings.UsualTimer);

                if (minTutorialStep <= dataTutorial.Step)
                {
                    // AddToQueue(0) keeps at most one ordinary request pending, so ticks that
                    // happen while the board is full do not pile up.
                    AddToQueue(0);
                }
            }
        }

        private IEnumerator QueueTick()
        {
            while (true)
            {
                yield return new WaitForSeconds(0.667f);

                if (unitsQueue != null)
                {
                    if (unitsQueue.Count != 0)
                    {
                        // A false result (generator disabled, no free slot, or no unit for the
                        // chosen level) leaves the entry at the head for a retry. A queued golden
                        // box therefore holds back every entry behind it until it is placed.
                        if (Generate(units.ItemsByLevel, unitsQueue[0] == 1))
                        {
                            unitsQueue.RemoveAt(0);
                        }
                    }
                }
            }
        }

        public void Generate()
        {
            Generate(units.ItemsByLevel, false);
        }

        /// <summary>
        /// Returns true when the request is done and can leave the queue, and false when it should
        /// be retried later.
        /// </summary>
        private bool Generate(Dictionary<long, ReferenceUnit> unitsDictionary, bool goldenBox)
        {
            if (!settingsLevelHelper.CurrentSettings.GeneratorEnabled)
                return false;

            // The level settings choose a CaseItemGenerationSettings, and its Level is the key
            // looked up in unitsDictionary.
            CaseItemGenerationSettings generationSettings = settingsLevelHelper.CurrentSettings.Generate(goldenBox);

            if (generationSettings == null)
            {
                Debug.LogError("Case is null!");
                // Returning true here drops the request instead of retrying a settings pick that
                // produced nothing.
                return true;
            }

            var slot = slots.GetFree();

            if (slot != null)
            {
                ReferenceUnit referenceUnit = null;

                if (unitsDictionary.TryGetValue(generationSettings.Level, out referenceUnit))
                {
                    // Golden boxes are placed with a different UnitAction from ordinary generated
                    // units.
                    slot.SetUnit(referenceUnit.Id, goldenBox ? UnitAction.GeneratedGold : UnitAction.Generated);
                    return true;
                }
            }

            return false;
        }

        public void AddToQueue(int unitType)
        {
            if (unitsQueue == null)
            {
                unitsQueue = new List<int>();
            }

            switch (unitType)
            {
                // вообще обычные юниты не надо объединять, 
                // а вот голден бокс очереди на сутки может быть нормальный
                case 0:
                    // An ordinary request joins only an empty queue: with [1] pending,
                    // AddToQueue(0) is ignored; with [] the queue becomes [0].
                    if (unitsQueue.Count == 0)
                    {
                        unitsQueue.Add(unitType);
                    }
                    break;
                case 1:
                    // Golden boxes always append, so [0] followed by AddToQueue(1) twice gives
                    // [0,1,1]. Any other unitType is ignored.
                    unitsQueue.Add(unitType);
                    break;
            }
        }
    }
}
