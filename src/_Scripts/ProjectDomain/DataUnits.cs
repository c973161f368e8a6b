/*
 * Collection of units that adds a lookup by reference level and relays each unit's OnMerge to one
 * collection-level OnMerge event. Both Load overloads attach the relay to every loaded unit.
 */
using System;
using System.Collections.Generic;

namespace CyreLor
{
    public class DataUnits : DataCollection {
		protected override ReferenceType ReferenceType { get { return ReferenceType.Units; } }
        protected override Data Create(Dictionary<string, object> dictionary) { return new DataUnit(dictionary); }
        protected override Data Create(IReference reference) { return new DataUnit(Items.Count.ToString(), reference); }

        private Dictionary<long, DataUnit> itemsByLevel;
        /// <summary>
        /// Built on first access from the items present at that time, so units added afterwards are
        /// not included. When several units share a level, the later one in the collection wins.
        /// </summary>
        public Dictionary<long, DataUnit> ItemsByLevel {
            get {
                if (itemsByLevel == null) {
                    itemsByLevel = new Dictionary<long, DataUnit>();
                    foreach (DataUnit dataUnit in Items) {
                        itemsByLevel[dataUnit.Reference.Level] = dataUnit;
                    }
                }
                return itemsByLevel;
            }
        }
        public Action OnMerge { get; set; }

        public override void Load(string key, Dictionary<string, object> data) {
            base.Load(key, data);
            foreach (DataUnit dataUnit in Items) {
                dataUnit.OnMerge += OnMergeMethod;
            }
        }
        public override void Load() {
            base.Load();
            foreach (DataUnit dataUnit in Items) {
                dataUnit.OnMerge += OnMergeMethod;
            }
        }

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        private void OnMergeMethod() {
            if (OnMerge != null) {
                OnMerge();
            }
        }
    }
}
