/*
 * Drives the loading screen shown on the way into a battle. A ToBattle message fills in the map
 * picture and title and resets the progress display, LevelLoading messages advance the fill and
 * the percentage, and SendTip messages show a tip. Tips form a chain: each tip shown starts a
 * timer that requests the next one. The chain runs only while isOnScreen is true, which ToBattle
 * sets and late loading progress clears.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    [AddComponentMenu("Bureau/UI/Window/Loading")]
    public class WindowLoading : Window
    {
        #region InspectorFields
        [SerializeField]
        private Text title;

        [SerializeField]
        private Text tip;

        [SerializeField]
        private Text percentText;

        [SerializeField]
        private Image percentImage;

        [SerializeField]
        private Image mapImage;
        #endregion

        /// <summary>
        /// True from ToBattle until progress passes 0.95. SendTip starts the next tip timer only
        /// while this is set.
        /// </summary>
        private bool isOnScreen;

        public string Description
        {
            // Reads the GameObject name with a prefix added; assigning renames the GameObject
            // without the prefix.
            get { return "[WindowLoading] " + name; }
            set { name = value; }
        }

        public override void Reaction(Message message, params object[] parameters)
        {
            base.Reaction(message, parameters);

            switch (message)
            {
                case Message.ToBattle:
                    {
                        // The tip is requested before the map check, so it is asked for even when
                        // no map arrives.
                        Event(Message.GetTip, true);
                        isOnScreen = true;
                        // Without an IMapEntity the method returns here, so the picture, title and
                        // progress display keep what the previous load left.
                        if (!(parameters.Get<IMapEntity>(0) is IMapEntity map)) return;

                        if (mapImage != null) mapImage.sprite = map.PictureSprite;

                        var mapName = map.Name;
                        // An empty or missing map name falls back to the translated "iConnection"
                        // text.
                        if (!string.IsNullOrEmpty(mapName)) title.text = mapName.Translate().ToUpper();
                        else title.text = "iConnection".Translate();

                        if (percentImage != null) percentImage.fillAmount = 0;
                        if (percentText != null) percentText.text = "0%";
                        break;
                    }
                case Message.LevelLoading:
                    {
                        var loading = parameters.Get<float>(0);

                        if (percentImage != null) percentImage.fillAmount = loading;
                        if (percentText != null) percentText.text = (loading.Round(2) * 100) + "%";

                        // For example, 0.96 exceeds 0.95 and ends the tip chain, while 0.95 itself
                        // keeps it running.
                        if (loading > 0.95f) isOnScreen = false;
                        break;
                    }
                case Message.SendTip:
                    {
                        var tip = parameters.Get<ITipEntity>(0);
                        this.tip.text = tip.Title.Translate();

                        // When not loading, or when the window is inactive, the tip text still
                        // changes but no next-tip timer starts.
                        if (isOnScreen && gameObject.activeSelf)
                        {
                            Debug.Log("[WindowLoading] Tip start coroutine with " + tip.Name);
                            gameObject.SetActive(true);
                            StartCoroutine(TipUpdate(tip.TimeToReading));
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Waits for the tip's reading time, then asks for another tip. The SendTip reply restarts
        /// this routine, so tips cycle until isOnScreen is cleared.
        /// </summary>
        private IEnumerator TipUpdate(float readTime)
        {
            yield return new WaitForSeconds(readTime);
            Event(Message.GetTip, true);
        }

        public override void Show(bool show, params object[] parameters)
        {
            base.Show(show, parameters);
        }

        protected override void Initialize()
        {
            base.Initialize();
        }
    }
}
