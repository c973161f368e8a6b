/*
 * Describes one purchasable unit per level: its icons, speed and earning settings, several prices
 * and requirements, and links to the units at the next level and at its upgrade level. Deserealize
 * rebuilds everything from a dictionary. Where the data lacks them, it fills in default icon
 * paths, settings and a gem price, and it gives each price and requirement an Id derived from the
 * unit's Id. GetPrice picks between the ad, regular and gem prices using the requirements.
 * NextUnit and LevelUpUnit resolve their neighbours lazily through the ReferenceUnits level index.
 * NewItem in that collection creates the next level's entry with default ids and icon paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public class ReferenceUnit : Reference
    {
        [SerializeField]
        private Settings settings;
        [SerializeField]
        private string iconSlot = "";
        [SerializeField]
        private string iconAction = "";
        [SerializeField]
        private string iconHidden = "";
        [SerializeField]
        private string iconBack = "";
        [SerializeField]
        private long level = 0;

        /// <summary>
        /// Level of the unit reached by upgrading, exposed as LevelOnAds. Deserealize sets it to
        /// level+1 when the data holds 0 for a unit above level 1.
        /// </summary>
        [SerializeField]
        private long levelOnUpgrade = 0;
        // цены
        [Space]
        [Header("Цены")]
        [SerializeField]
        private ReferencePriceGeometryProgression price;
        [SerializeField]
        private ReferencePriceAds priceAds;
        [SerializeField]
        private ReferencePriceAds priceLevelUpAds;
        [SerializeField]
        private ReferencePriceResource priceInGems;
        [SerializeField]
        private ReferencePriceResource priceLevelUpInGems;
        [SerializeField]
        private ReferenceRewardResource rewardOnCreate;
        [Space]
        [Header("Требования")]
        [SerializeField]
        public RequirementUnitLevel requirement;
        [SerializeField]
        private RequirementUnitLevel requirementGoldPrice;
        [SerializeField]
        private RequirementUnitLevelEqual requirementAdsPriceUnit;
        /// <summary>
        /// Lookup caches for NextUnit and LevelUpUnit, filled on first successful access and not
        /// serialized.
        /// </summary>
        [NonSerialized]
        private ReferenceUnit nextUnit;
        [NonSerialized]
        private ReferenceUnit levelUpUnit;
        public ReferenceUnit(Dictionary<string, object> dictionary) : base(dictionary)
        {
        }
        public long LevelOnAds
        {
            get
            {
                return levelOnUpgrade;
            }
        }
        public string IconSlot
        {
            get
            {
                return iconSlot;
            }
        }
        public string IconAction
        {
            get
            {
                return iconAction;
            }
        }
        public string IconHidden
        {
            get
            {
                return iconHidden;
            }
        }
        public string IconBack
        {
            get
            {
                return iconBack;
            }
        }
        public RequirementUnitLevel Requrement
        {
            get
            {
                return requirement;
            }
        }
        public RequirementUnitLevelEqual RequirementAdsPriceUnit
        {
            get
            {
                return requirementAdsPriceUnit;
            }
        }
        public ReferenceRewardResource RewardOnCreate
        {
            get
            {
                return rewardOnCreate;
            }
        }
        public ReferencePriceAds AdsPriceLevelUp
        {
            get
            {
                return priceLevelUpAds;
            }
        }
        public IPrice InGemsPriceLevelUp
        {
            get
            {
                return priceLevelUpInGems;
            }
        }

        public Settings Settings
        {
            get
            {
                return settings;
            }
        }
        public long Level
        {
            get
            {
                return level;
            }
        }
        public IRequirement RequirementGold
        {
            get
            {
                return requirementGoldPrice;
            }
        }
        public IPrice GetPrice(IPayer payer)
        {
            // Если можем расплатиться агитом - делаем это
            if(requirementAdsPriceUnit.Check(payer) && priceAds.Check(payer))
            {
                return priceAds;
            }

            // Если достигли требуемого по тысячам лвла - делаем это
            if (requirementGoldPrice.Check(payer))
            {
                return price;
            }

            // В остальных случаях покупка за гемы
            return priceInGems;
        }
        public ReferenceUnit NextUnit
        {
            get
            {
                // A failed lookup only logs a warning and leaves nextUnit null. The search is then
                // repeated on every later access, and callers get null when no unit exists at
                // Level+1.
                if(nextUnit==null)
                {
                    if(StaticType.ReferencesContainer.Instance<IReferencesContainer>().GetRefs<ReferenceUnits>(ReferenceType.Units).ItemsByLevel.TryGetValue(Level+1,out nextUnit) == false)
                    {
                        Debug.LogWarning("Next level not found: " + Id + ": " + (Level + 1));
                    }
                }
                return nextUnit;
            }
        }
        public ReferenceUnit LevelUpUnit
        {
            get
            {
                if (levelUpUnit == null)
                {
                    // Looks up levelOnUpgrade, not Level+1. A unit whose data leaves it at 0 at
                    // level 0 or 1 therefore searches for level 0.
                    if (ExtensionsBase.GetRefs<ReferenceUnits>(ReferenceType.Units).ItemsByLevel.TryGetValue(levelOnUpgrade, out levelUpUnit) == false)
                    {
                        Debug.LogWarning("LevelUpUnit level not found: " + Id + ": " + Level);
                    }
                }
                return levelUpUnit;
            }
        }
        public override Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> result = base.Serialize();
            
            result["iconSlot"] = iconSlot;
            result["iconAction"] = iconAction;
            result["iconHidden"] = iconHidden;
            result["iconBack"] = iconBack;

            // Each nested object is serialized without a null check. priceLevelUpAds is not
            // written out; on reading, Deserealize rebuilds it from the "priceAds" data whenever
            // the field is null or has no Id.
            result["settings"] = settings.Serialize();
            result["level"] = this.level;
            result["levelOnUpgrade"] = this.levelOnUpgrade;
            result["price"] = this.price.Serialize();
            result["priceAds"] = this.priceAds.Serialize();
            result["priceInGems"] = this.priceInGems.Serialize();
            result["priceLevelUpInGems"] = this.priceLevelUpInGems.Serialize();
            result["rewardOnCreate"] = this.rewardOnCreate.Serialize();
            result["requirement"] = this.requirement.Serialize();
            result["requirementGoldPrice"] = this.requirementGoldPrice.Serialize();
            result["requirementAdsPriceUnit"] = this.requirementAdsPriceUnit.Serialize();
            return result;
        }
        public override void Deserealize(Dictionary<string, object> dictionary)
        {
            base.Deserealize(dictionary);
            // Name is always derived from Id, so any name in the data is overwritten.
            Name = Id + ".name";
            iconSlot = dictionary.Extract<string>("iconSlot");
            iconAction = dictionary.Extract<string>("iconAction");
            iconHidden = dictionary.Extract<string>("iconHidden");
            iconBack = dictionary.Extract<string>("iconBack");
            this.level = dictionary.Extract<long>("level");
            // забавная связка с иконками слотов
            string levelString = "unit_" + this.level;
            // Each icon path is kept only if it is non-empty and contains the level number as a
            // substring. Otherwise it becomes a default path, so level 7 gives
            // "UI/Icons/Units/unit_7_slot" for both Icon and iconSlot.
            if(Icon.IsNullOrEmpty() || !Icon.Contains(level.ToString()))
                Icon = "UI/Icons/Units/" + levelString + "_slot";
            if (iconSlot.IsNullOrEmpty() || !iconSlot.Contains(level.ToString()))
                iconSlot = "UI/Icons/Units/" + levelString + "_slot";
            if (iconAction.IsNullOrEmpty() || !iconAction.Contains(level.ToString()))
                iconAction = "UI/Icons/Units/" + levelString + "_track";
            if (iconHidden.IsNullOrEmpty() || !iconHidden.Contains(level.ToString()))
                iconHidden = "UI/Icons/Units/" + levelString + "_hidden";
            if (iconBack.IsNullOrEmpty() || !iconBack.Contains(level.ToString()))
                iconBack = "UI/Icons/Units/" + levelString + "_back";

            // An existing settings object is refilled from the "settings" entry; otherwise a new
            // one is created from it.
            if (settings == null)
            {
                settings = new Settings(dictionary.Extract<Dictionary<string, object>>("settings"));
            }
            else
                settings.Deserealize(dictionary.Extract<Dictionary<string, object>>("settings"));
            // With fewer than two settings, the list is replaced by a speed clamper built from 1 +
            // level/10 and an earning clamper built from round(4.3*2.105^(level-1)) divided by
            // that speed. Level 1 gives 1.1 and 4/1.1, about 3.64. Level 2 gives 1.2 and
            // round(9.05)/1.2 = 7.5.
            if (settings == null || settings.Count < 2)
            {
                settings.List.Clear();
                float eff = 1 + this.level / 10f;
                settings.List.Add(new Setting(SettingName.Speed, new Clamper(eff)));
                settings.List.Add(new Setting(SettingName.Earning, new Clamper(Mathf.Round(4.3f * Mathf.Pow(2.105f, this.level - 1))/eff)));
            }
            else
            {
                // Otherwise the existing values are kept and only their caps are set: speed max 6,
                // and earning max equal to current earning times 50 divided by Level. For example,
                // earning 20 at level 4 gives a cap of 250.
                settings[SettingName.Speed].Max = 6.0f;
                settings[SettingName.Earning].Max = settings[SettingName.Earning].current * 50f / Level;
            }
            this.levelOnUpgrade = dictionary.Extract<long>("levelOnUpgrade");
            // When the data leaves levelOnUpgrade at 0, units above level 1 default to upgrading
            // into the next level, while levels 0 and 1 keep 0.
            if (this.level > 1 && this.levelOnUpgrade == 0)
                this.levelOnUpgrade = this.level + 1;
            // The price objects are always recreated from the data and then given Ids built from
            // the unit Id and the "shop_ships" category. The regular price also gets the unit
            // discount id and depends on this unit's Id.
            this.price = new ReferencePriceGeometryProgression(dictionary.Extract<Dictionary<string, object>>("price"));
            this.price.Id = Id + ".price";
            this.price.Category = "shop_ships";
            this.price.DiscountId = "permanentBonuses.unitsDiscount";
            this.price.DependenceReferenceId = Id;
            this.priceAds = new ReferencePriceAds(dictionary.Extract<Dictionary<string, object>>("priceAds"));
            this.priceAds.Id = Id + ".priceAds";
            // Amount -1 overrides whatever amount the ad price data holds; priceLevelUpAds gets
            // the same below.
            this.priceAds.Amount = -1;
            this.priceAds.Category = "shop_ships";
            // Once priceLevelUpAds has an Id, it is kept across reads. Otherwise it is built from
            // the same "priceAds" data, with its own time resource and a 300-second requirement.
            if (this.priceLevelUpAds == null || this.priceLevelUpAds.Id.IsNullOrEmpty())
            {
                this.priceLevelUpAds = new ReferencePriceAds(dictionary.Extract<Dictionary<string, object>>("priceAds"));
                this.priceLevelUpAds.Requirement.TimeResource = "resources.timeUnitLevelUpAds";
                this.priceLevelUpAds.Requirement.Seconds = 300;
            }
            this.priceLevelUpAds.Id = Id + ".priceLevelUpAds";
            this.priceLevelUpAds.Amount = -1;
            this.priceLevelUpAds.Category = "shop_ships";

            this.priceInGems = new ReferencePriceResource(dictionary.Extract<Dictionary<string, object>>("priceInGems"));
            this.priceInGems.Id = Id + ".priceInGems";
            this.priceInGems.Category = "shop_ships";

            this.priceLevelUpInGems = new ReferencePriceResource (dictionary.Extract<Dictionary<string, object>>("priceLevelUpInGems"));
            // When the data gives no resource id, the level-up gem price defaults to 3 of
            // "resources.gems", and its Id is set only in this case.
            if(this.priceLevelUpInGems.ResourceId.IsNullOrEmpty())
            {
                this.priceLevelUpInGems.Id = Id + ".priceLevelUpInGems";
                this.priceLevelUpInGems.ResourceType = ReferenceType.Resources;
                this.priceLevelUpInGems.ResourceId = "resources.gems";
                this.priceLevelUpInGems.Amount = 3;
            }
            this.priceLevelUpInGems.Category = "shop_ships";

            this.rewardOnCreate = new ReferenceRewardResource(dictionary.Extract<Dictionary<string, object>>("rewardOnCreate"));
            this.rewardOnCreate.Id = Id + ".rewardOnCreate";

            // Each requirement is recreated and given an Id derived from the unit's Id, for
            // example "units.ship005.requirement".
            this.requirement = new RequirementUnitLevel(dictionary.Extract<Dictionary<string, object>>("requirement"));
            this.requirement.Id = Id + ".requirement";
            this.requirementGoldPrice = new RequirementUnitLevel(dictionary.Extract<Dictionary<string, object>>("requirementGoldPrice"));
            this.requirementGoldPrice.Id = Id + ".requirementGoldPrice";
            this.requirementAdsPriceUnit = new RequirementUnitLevelEqual(dictionary.Extract<Dictionary<string, object>>("requirementAdsPriceUnit"));
            this.requirementAdsPriceUnit.Id = Id + ".requirementAdsPriceUnit";
        }
    }
    [Serializable]
    public class ReferenceUnits : ReferenceCollection
    {
        /// <summary>
        /// Filled once on first access from items, keyed by Level. When two units share a level,
        /// the later one in the list is kept.
        /// </summary>
        private Dictionary<long, ReferenceUnit> itemsByLevel;
        public Dictionary<long, ReferenceUnit> ItemsByLevel
        {
            get
            {
                if (itemsByLevel == null)
                {
                    itemsByLevel = new Dictionary<long, ReferenceUnit>();

                    foreach (ReferenceUnit item in items)
                    {
                        itemsByLevel[item.Level] = item;
                    }
                }
                return itemsByLevel;
            }
        }
        /// <summary>
        /// Takes the base template, raises its level by one and builds the id with at least two
        /// digits. Level 5 gives "units.ship005" and level 12 gives "units.ship012". The icon paths
        /// follow the same unit_N pattern that Deserealize uses for its defaults, except that no
        /// back icon is set here.
        /// </summary>
        public override Dictionary<string, object> NewItem()
        {
            Dictionary<string, object> result = base.NewItem();
            long level = result.Extract<long>("level") + 1;
            result["level"] = level;
            result["id"] = "units.ship0" + (level < 10 ? "0" + level : level.ToString());
            result["name"] = result["id"] + ".name";
            string unitString = "unit_" + level;
            result["icon"] = "UI/Icons/Units/" + unitString + "_slot";
            result["iconSlot"] = "UI/Icons/Units/" + unitString + "_slot";
            result["iconAction"] = "UI/Icons/Units/" + unitString + "_track";
            result["iconHidden"] = "UI/Icons/Units/" + unitString + "_hidden";
            return result;
        }
        [SerializeField]
        private List<ReferenceUnit> items;
        public override List<IReference> Items
        {
            get
            {
                return items.Convert<ReferenceUnit>();
            }
        }
        public override void Save(List<IReference> list)
        {
            items = list.Convert<ReferenceUnit>();
        }
        public override IReference CreateItem(Dictionary<string, object> dictionary)
        {
            return new ReferenceUnit(dictionary);
        }
    }
}
