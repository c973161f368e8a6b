/*
 * Spawns random bonus items under root at random intervals. Start fetches the random bonus table
 * and starts Timer. Timer repeatedly waits a random time drawn from the table's Period, then
 * creates an ItemRandomBonus UI item from a weighted pick.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class PanelRandomBonus : MonoBehaviour
    {
        [SerializeField] private Way way;
        [SerializeField] private RectTransform root;

        private ReferenceRandomBonuses referenceRandomBonuses;

        void Start()
        {
            referenceRandomBonuses = ExtensionsBase.Instance<IReferencesContainer>(StaticType.ReferencesContainer)
                .GetRefs<ReferenceRandomBonuses>(ReferenceType.RandomBonuses);
            StartCoroutine(Timer());
        }

        IEnumerator Timer()
        {
            while (true)
            {
                yield return new WaitForSeconds(referenceRandomBonuses.Period.RandomValue());
                Spawn();
            }
        }

        private void Spawn()
        {
            ExtensionMethods.Create(UIItemType.ItemRandomBonus, root, GetBonus().Data, way);
        }

        /// <summary>
        /// Weighted pick example: with weights 1, 3 and 6, max is 10. A draw of 2.5 becomes 1.5
        /// after the first item and -1.5 after the second, so the second item is chosen.
        /// </summary>
        private ReferenceRandomBonus GetBonus()
        {
            float max = 0;

            foreach(ReferenceRandomBonus bonus in referenceRandomBonuses.Items)
            {
                max += bonus.Weight;
            }

            float random = Random.Range(0, max);

            foreach (ReferenceRandomBonus bonus in referenceRandomBonuses.Items)
            {
                random -= bonus.Weight;
                if(random <= 0)
                {
                    return bonus;
                }
            }

            // Reached when the table has no items.
            return null;
        }
    }
}
