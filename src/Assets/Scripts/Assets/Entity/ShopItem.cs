/*
 * Models a shop item as an asset whose purchase state is kept in storage per item ID. The State
 * property is the hub: reading it runs Load, which reads storage only on first use and caches the
 * save parameter. Writing it runs Save, so every transition is stored at once. Buy, Sell, Unlock,
 * Select and Deselect move the state between Locked, Priced, Available and Selected and adjust the
 * profile's credits. SetEntityStatus promotes items to Priced once the player's rank reaches the
 * item level.
 */
using UnityEngine;

namespace CyreLor
{
    [CreateAssetMenu(menuName = "Entity/ShopItem")]
    public class ShopEntity : ScriptableObject , IShopEntity, IEntity
    {
        [SerializeField]
        private int id = 0;
        [SerializeField]
        private bool isAvailable = true;
        [SerializeField]
        private string title = "";
        [SerializeField]
        private string description = "";
        [SerializeField]
        private int level = -1;
        [SerializeField]
        private string icon = "";
        [SerializeField]
        private UIItemType itemType = UIItemType.ItemShop;
        [SerializeField]
        private string prefabBase = "";
        [SerializeField]
        private string prefabBattle = "";
        [SerializeField]
        private Settings settings = null;
        [SerializeField]
        private ItemShopType itemShopType;
        [SerializeField]
        private Cost cost = new Cost();
        [SerializeField]
        private ItemGroup group = ItemGroup.Weapons;
        [SerializeField]
        private WeaponSlot slot = WeaponSlot.Empty;
        [SerializeField]
        private ItemShopState defaultState;
        [SerializeField]
        private ItemShopState currentState;


        /// <summary>
        /// Set by SetEntityStatus when an item goes from Locked to Priced, and cleared only through
        /// the setter.
        /// </summary>
        private bool isNew = false;
        /// <summary>
        /// The state seen before the latest transition. SetEntityStatus compares against it to
        /// detect a Locked item becoming Priced.
        /// </summary>
        private ItemShopState lastState = ItemShopState.Priced;
        /// <summary>
        /// Created on the first Load or Save and reused afterwards. Once it exists, Load stops
        /// reading storage.
        /// </summary>
        private SaveParameter saveParameter = null;

        public WeaponSlot Slot { get => slot; set => slot = value; }
        public ItemGroup Group { get => group; set => group = value; }

        public bool IsAvailable => isAvailable;
        public bool IsNew { get => isNew; set => isNew = value; }
        public string Title { get => title; set => title = value; }
        public Cost Cost { get => cost; set => cost = value; }
        public int Level { get => level; set => level = value; }

        public ItemShopState State
        {
            get
            {
                // Load returns early once saveParameter exists, so only the first read touches
                // storage.
                this.Load();
                return this.currentState;
            }
            set
            {
                this.currentState = value;
                this.Save();
            }
        }

        public UIItemType ItemType { get => itemType; set => itemType = value; }
        public ItemShopType ItemShopType { get => itemShopType; set => itemShopType = value; }
        public int ID { get => id; set => id = value; }
        public string Name { get => name; set => name = value; }
        public string Description { get => description; set => description = value; }
        public string Icon { get => icon; set => icon = value; }
        public string PrefabBase { get => prefabBase; set => prefabBase = value; }
        public string PrefabBattle { get => prefabBattle; set => prefabBattle = value; }



        /// <summary>
        /// Changes both the default and the in-memory state without writing to storage. Before the
        /// first Load, the default is also the fallback used when nothing is saved.
        /// </summary>
        public void SetDefaultState(ItemShopState state)
        {
            this.defaultState = state;
            this.currentState = state;
        }

        public virtual void Load()
        {
            if (this.saveParameter != null)
                return;
            this.saveParameter = new SaveInt(SaveKey.ItemShop, ID);
            this.saveParameter.SetDepth(new SaveInt(SaveKey.Status, (int)this.defaultState));
            this.currentState = (ItemShopState)this.saveParameter.Load((int)this.defaultState);
            // A loaded state numbered above Priced, on a primary item that the stack controller
            // has in a slot (slot ID not -1), becomes Selected in memory. The stored value is not
            // rewritten here.
            if ( (int)currentState > (int)ItemShopState.Priced && this.ItemShopType == ItemShopType.ItemPrimary && ExtensionsBase.Instance<IStackController>(StaticType.StackController).GetSlotID(this.ID) != -1)
            {
                this.currentState = ItemShopState.Selected;
            }
        }
        public virtual void Save()
        {
            if (this.saveParameter == null)
            {
                this.saveParameter = new SaveInt(SaveKey.ItemShop, ID);
                this.saveParameter.SetDepth(new SaveInt(SaveKey.Status, (int)this.defaultState));
            }
            this.saveParameter.Value = (int)this.currentState;
            this.saveParameter.Save();
        }

        public bool IsBuyAvailable()
        {
            int profileCredits = ExtensionsBase.Instance<IProfile>(StaticType.Profile).Credits;

            // Buying needs the Priced state and enough credits: 100 credits buys an item costing
            // 100 but not one costing 101.
            if ((int)this.State == (int)ItemShopState.Priced &&  profileCredits >= this.Cost.GetCost(ValutaName.Credits))
            {
                return true;
            }
            return false;
        }

        public virtual void Buy()
        {
            if (this.IsBuyAvailable())
            {
                int profileCredits = ExtensionsBase.Instance<IProfile>(StaticType.Profile).Credits;
                // The credits cost is subtracted before the state changes and the change is saved.
                ExtensionsBase.Instance<IProfile>(StaticType.Profile).Credits = profileCredits - this.Cost.GetCost(ValutaName.Credits);
                this.lastState = this.State;
                this.State = ItemShopState.Available;
            }
            else
            {
                Debug.Log($"[Shop Entity] {this.title.Translate()} come to Buy with non priced state!");
            }
        }

        public virtual void Sell()
        {
            if (this.State == ItemShopState.Available || this.State == ItemShopState.Selected)
            {
                int profileCredits = ExtensionsBase.Instance<IProfile>(StaticType.Profile).Credits;
                // Selling refunds 80% of the credits cost, truncated: a cost of 125 gives 100, and
                // a cost of 99 gives 79 (79.2 truncated).
                ExtensionsBase.Instance<IProfile>(StaticType.Profile).Credits = profileCredits + (int)(this.Cost.GetCost(ValutaName.Credits) * 0.8);
                this.lastState = this.State;
                this.State = ItemShopState.Priced;
            }
            else
            {
                Debug.Log($"[Shop Entity] {this.title.Translate()} come to Sell with non priced state!");
            }
        }

        public void Unlock()
        {
            if (this.State == ItemShopState.Locked)
            {
                this.lastState = this.State;
                this.State = ItemShopState.Priced;
            }
        }
        public void Select()
        {
            // Perk items never become Selected, and only Available items can be selected.
            if (this.itemShopType != ItemShopType.Perk && this.State == ItemShopState.Available)
            {
                this.lastState = this.State;
                this.State = ItemShopState.Selected;
            }

        }
        public void Deselect()
        {
            if (this.State == ItemShopState.Selected)
            {
                this.lastState = this.State;
                this.State = ItemShopState.Available;
            }

        }

        public void SetEntityStatus()
        {
            // Any state other than Available or Selected, Locked included, is set to Priced once
            // the rank level reaches Level, which also rewrites an already Priced item. The
            // default Level of -1 qualifies at any rank of 0 or more.
            if (this.State != ItemShopState.Available && this.State != ItemShopState.Selected && ExtensionsBase.Instance<IRankSystem>(StaticType.RankSystem).Current.Level >= this.Level)
            {

                this.State = ItemShopState.Priced;
                // lastState holds the state from the previous call or transition, so an item seen
                // as Locked then and promoted now is flagged new. lastState starts as Priced, so
                // the first call on a fresh object never flags.
                if (this.lastState == ItemShopState.Locked)
                {
                    this.isNew = true;
                }
            }
            // Recorded on every call, whether or not the state changed.
            this.lastState = this.State;
        }
    }
}
