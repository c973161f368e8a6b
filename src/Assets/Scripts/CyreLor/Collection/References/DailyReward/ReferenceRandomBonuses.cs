/*
 * Collection of random bonus references. CreateItem builds a ReferenceRandomBonus from a
 * dictionary, and Period holds a Clamper that defaults to the bounds 90 and 120.
 */
namespace CyreLor
{
    using System.Collections.Generic;
    using UnityEngine;

    [System.Serializable]
    public class ReferenceRandomBonuses : ReferenceCollection
    {
        [SerializeField] private List<ReferenceRandomBonus> items;

        [SerializeField] private Clamper period = new Clamper(90, 120);

        public override List<IReference> Items => items.Convert<IReference>();

        public Clamper Period => period;
        public override IReference CreateItem(Dictionary<string, object> dictionary)
        {
            return new ReferenceRandomBonus(dictionary);
        }
    }
}
