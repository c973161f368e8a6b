/*
 * A collectible gift that shows one random visual variant. When picked up it hides itself and, for
 * the local player, adds one to its data counter and asks the UI to show a congratulation page
 * with that data's text.
 */
using UnityEngine;

namespace CyreLor
{
    public class UnitGift : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] variants;

        private DataLong dataLong;

        public void Init(DataLong dataLong)
        {
            this.dataLong = dataLong;

            name = "gift[" + dataLong.ReferenceId + "]";
            variants.RandomElement().SetActive(true);
        }

        public void Get(bool isMine)
        {
            gameObject.SetActive(false);

            if (isMine)
            {
                dataLong.Increment(1);

                StaticType.UI.Reaction(Message.RequestPage, Page.Congratulation, dataLong.GetText(), Color.white);
            }
        }
    }
}
