/*
 * Handles shop purchase requests that arrive as messages. Start subscribes to profile and UI
 * messages and creates a level helper. ProfileLoaded caches the unit, slot, permanent bonus and
 * time warp collections that the Buy methods use, so these stay null until the profile loads.
 * ItemShopBuy dispatches on the first ReferenceType parameter to one Buy method, each paying
 * through Payer. Unit, bonus and warp purchases play a sound only when Buy succeeds, while store
 * purchases play one on every call.
 */
using UnityEngine;

namespace CyreLor
{
    public class InGameShopMergeGames : StaticBehaviour, IInGameShop
    {
        /// <summary>
        /// Sound ids on the UI mixer. The unit sound is also used for time warps and permanent
        /// bonuses.
        /// </summary>
        [SerializeField, SoundMixerSelector(SoundMixer.UI)]
        private int soundUnitFastBuy = 4;

        [SerializeField, SoundMixerSelector(SoundMixer.UI)]
        private int soundBuyGems = 7;

        private ReferenceSettingsLevelHelper helper;

        private DataUnits dataUnits;
        private DataSlots dataSlots;
        private DataPermanentBonuses dataPermanentBonuses;
        private DataTimeWarps dataTimeWarps;  

        private void Start()
        {
            ExtensionsBase.AddSubscriber(StaticType.ProfileCommon, this);
            ExtensionsBase.AddSubscriber(StaticType.UI, this);

            helper = new ReferenceSettingsLevelHelper();
        }

        public override StaticType StaticType => StaticType.InGameShop;

        public override void Reaction(Message message, params object[] parameters)
        {
            base.Reaction(message, parameters);

            switch (message)
            {
                case Message.ItemShopBuy:

                    // None is handled the same way as Units.
                    switch (parameters.Get<ReferenceType>(0))
                    {
                        case ReferenceType.None:
                        case ReferenceType.Units:

                            BuyUnit(parameters.Get<string>(0), parameters.Get<bool>(0));

                            break;
                        case ReferenceType.PermatentBonuses:

                            BuyPermanentBonus(parameters.Get<string>(0));

                            break;
                        case ReferenceType.TimeWarps:

                            BuyTimeWarp(parameters.Get<string>(0));

                            break;
                        case ReferenceType.Purchases:

                            BuyPurcase(parameters.Get<string>(0));

                            break;
                    }

                    break;
                case Message.ProfileLoaded:

                    dataUnits = ExtensionsBase.GetDatas<DataUnits>(ReferenceType.Units);
                    dataSlots = ExtensionsBase.GetDatas<DataSlots>(ReferenceType.Slots);
                    dataPermanentBonuses = ExtensionsBase.GetDatas<DataPermanentBonuses>(ReferenceType.PermatentBonuses);
                    dataTimeWarps = ExtensionsBase.GetDatas<DataTimeWarps>(ReferenceType.TimeWarps);

                    break;
            }
        }

        private void BuyPurcase(string id)
        {
            // In the editor the purchase record is finalised directly with Payer; elsewhere the
            // in-app listener is asked to buy it.
            if (Application.isEditor)
            {
                ExtensionsBase.GetData<DataPurchase>(ReferenceType.Purchases, id).Final(Payer, id);
            }
            else
            {
                ExtensionsBase.Instance<IInAppListener>(StaticType.InAppListener)
                   .BuyPurchase(id);
            }

            // Played on both paths, with no success check.
            ExtensionsBase.Instance<ISounds>(StaticType.Sounds)
                .Play(soundBuyGems);
        }

        private void BuyTimeWarp(string id)
        {
            // A failed Buy logs the id and returns before the sound is played.
            if (!dataTimeWarps
                .GetItem<DataTimeWarp>(id)
                .Buy(Payer))
            {
                Debug.LogErrorFormat("Can't buy dataTimeWarp: {0}", id);
                return;
            }

            ExtensionsBase.Instance<ISounds>(StaticType.Sounds)
                  .Play(soundUnitFastBuy);
        }

        private void BuyPermanentBonus(string id)
        {
            var bonus = dataPermanentBonuses
                .GetItem<DataPermanentBonus>(id);

            if (!bonus
                .Buy(Payer))
            {
                Debug.LogErrorFormat("Can't buy dataPermanentBonus: {0}", id);
                return;
            }

            // Queues a Congratulation page for the UI. The icon and the translated description
            // come from the bonus's CurrentGrade, read after Buy has succeeded.
            ExtensionsBase.Instance<IEventsQueue>(StaticType.EventsQueue)
                .AddToQueue(StaticType.UI, Message.RequestPage, false, Page.Congratulation, new ReferencePriceResource
                {
                    ResourceType = ReferenceType.PermatentBonuses,
                    ResourceId = id,
                    Icon = bonus.CurrentGrade.Icon,
                    TextRight = bonus.CurrentGrade.Description.Translate()
                });
                
            ExtensionsBase.Instance<ISounds>(StaticType.Sounds)
                .Play(soundUnitFastBuy);
        }

        private void BuyUnit(string id, bool fastBuy)
        {
            // A free slot is required before Buy is called, so a full board stops the purchase
            // before any payment is attempted.
            var slot = dataSlots.GetFree();
            if (slot == null)
            {
                Debug.LogError("Can't get free slot!");
                return;
            }

            var unit = dataUnits.GetItem<DataUnit>(id);

            if (!unit.Buy(Payer, slot, fastBuy))
            {
                Debug.LogError("Can't buy unit!");
                return;
            }

            // After a normal buy, the free-upgrade page for the slot opens only when all three
            // checks pass. First, the unit is at most five levels below the current settings level
            // and its gold requirement is met; second, it has a LevelUpUnit; third, the ads
            // level-up price can be paid. For example, with settings level 12, units of level 7
            // and above pass the level part.
            if (!fastBuy)
            {
                bool levelCheck = unit.Reference.Level >= helper.CurrentSettings.Level - 5 && unit.Reference.RequirementGold.Check(Payer);
                bool levelUpUnit = unit.Reference.LevelUpUnit != null;
                bool levelUpPrice = unit.Reference.AdsPriceLevelUp.Check(Payer);

                Debug.LogFormat("levelCheck: {0}; levelUpUnit: {1}; levelUpPrice: {2}", levelCheck, levelUpUnit, levelUpPrice);
                if (levelCheck && levelUpUnit && levelUpPrice)
                {
                    ExtensionsBase.Reaction(StaticType.UI, Message.RequestPage, Page.UnitFreeUpgrade, slot);
                }
            }

            ExtensionsBase.Instance<ISounds>(StaticType.Sounds)
                   .Play(soundUnitFastBuy);
        }
    }
}
