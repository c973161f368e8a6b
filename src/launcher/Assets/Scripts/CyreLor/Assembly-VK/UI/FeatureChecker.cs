/*
 * Shows a target object once the feature named by dataId is opened for the payer, and queues a
 * one-time congratulation page for it. Awake listens for changes only while the feature's Show
 * flag is false. OnChanged queues the page, sets the flag and then unsubscribes, so the
 * congratulation is requested once per feature.
 */
using UnityEngine;

namespace CyreLor.UI
{
    public class FeatureChecker : UIBase
    {
        [SerializeField] private string dataId = "features.randomBonuses";
        [SerializeField] private GameObject gameObjectActivate;
        private DataFeature dataFeature;
        private DataUnit dataUnit;

        protected override void Awake()
        {
            base.Awake();
            dataFeature = ExtensionsBase.GetData<DataFeature>(ReferenceType.Features, dataId);
            if (dataFeature != null)
            {
                // When the feature was already shown, no listener is added and gameObjectActivate
                // keeps the state it has in the scene.
                if (!dataFeature.Show)
                {
                    dataFeature.Subscribe();
                    dataFeature.OnChangedItem += OnChanged;
                    OnChanged();
                }
            }
        }

        private void OnDestroy()
        {
            if (dataFeature != null)
                dataFeature.OnChangedItem -= OnChanged;
        }

        private void OnChanged()
        {
            bool opened = dataFeature.Opened(Payer);
            gameObjectActivate.SetActive(opened);
            if (opened && !dataFeature.Show)
            {
                ExtensionsBase.Instance<IEventsQueue>(StaticType.EventsQueue).AddToQueue(StaticType.UI,
                    Message.RequestPage, false,
                    Page.CongratulationFeature, dataFeature.Reference.Icon, dataFeature.Reference.Name);
                dataFeature.SetShow();
                dataFeature.OnChangedItem -= OnChanged;
            }
        }
    }
}
