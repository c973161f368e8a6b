/*
 * A crosshair overlay shown while zoom is on, with an optional zoom slider and an auto-shot
 * countdown. It listens to both the UI and the Input subscriber lists. Start hides it until a Zoom
 * message shows it. A Zoom message shows or hides the panel and always hides the countdown.
 * AutoShotTimer messages carry a Clamper whose current value drives the countdown text and slider.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    public class PanelCrosshair : UIBase, ISubscriber
    {
        [SerializeField] TextMeshProUGUI timerText;
        [SerializeField] Slider timerImage;
        [SerializeField] Slider zoomValue;

        public virtual string Description { get { return "[PanelCrosshair] " + name; } set { this.name = value; } }
        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.Zoom:
                    {
                        gameObject.SetActive(parameters.Get<bool>(0));

                        if (timerImage != null)
                        {
                            timerImage.gameObject.SetActive(false);
                        }

                        // The zoom slider is seeded from the main camera's zoom FOV percent only
                        // on the first zoom-in; later zooms leave its value alone.
                        if (parameters.Get<bool>(0) && zoomValue != null && firstZoom)
                        {
                            zoomValue.value = ExtensionsBase.Instance<IMainCamera>(StaticType.MainCamera).Effecter.ZoomFOV.Percent;
                            firstZoom = false;
                        }
                        break;
                    }

                case Message.AutoShotTimer:
                    {
                        var clamper = parameters.Get<Clamper>(0);

                        // The countdown shows only while it runs, with current above 0 and below
                        // Max. At 0 or at Max it is hidden.
                        if (clamper.current != clamper.Max && clamper.current > 0)
                        {
                            if (timerImage != null)
                            {
                                timerImage.gameObject.SetActive(true);
                            }

                            if (timerText != null)
                            {
                                // Two decimal places: a current of 1.256 shows as 1.26.
                                timerText.text = clamper.current.Round(2).ToString("0.00");
                            }

                            if (timerImage != null)
                            {
                                timerImage.value = clamper.Percent;
                            }
                        }
                        else
                        {
                            if (timerImage != null)
                            {
                                timerImage.gameObject.SetActive(false);
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Cleared after the first zoom-in, so the slider is seeded once.
        /// </summary>
        bool firstZoom = true;

        void Start()
        {
            ExtensionsBase.AddSubscriber(StaticType.UI, this);
            ExtensionsBase.AddSubscriber(StaticType.Input, this);
            // The panel stays subscribed while hidden, because only OnDestroy unsubscribes, so a
            // later Zoom message can show it again.
            gameObject.SetActive(false);
            if (timerImage != null)
            {
                timerImage.gameObject.SetActive(false);
            }
        }
        void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.UI, this);
            ExtensionsBase.RemoveSubscriber(StaticType.Input, this);
        }
    }
}
