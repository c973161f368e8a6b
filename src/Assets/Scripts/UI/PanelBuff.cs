/*
 * Shows the multiplier for one bonus setting as text like "x1.5". It subscribes to that setting's
 * summary so the label refreshes on each change, and it hides itself while the bonus is 1 or less.
 */
using TMPro;
using UnityEngine;

namespace CyreLor.UI
{
    /// <summary>
    /// Панель бонуса.
    /// </summary>
    public class PanelBuff : UIBase
    {
        [SerializeField] private SettingName settingName = SettingName.Speed;

        [SerializeField] private TextMeshProUGUI value;

        private DataBonusSummary summary;

        private void Start()
        {
            // The summary service is looked up only in play mode.
            if (Application.isPlaying)
            {
                summary = ExtensionsBase.Instance<ISummaryInfo>(StaticType.SummaryInfo).GetSummary(settingName);
                if (summary != null)
                {
                    summary.OnChanged += UpdateInfo;
                    UpdateInfo();
                }
            }
        }

        private void OnDestroy()
        {
            if (summary != null)
            {
                // Releases the handler added in Start so the summary no longer calls into a
                // destroyed panel.
                summary.OnChanged -= UpdateInfo;
            }
        }

        /// <summary>
        /// обновить информацию.
        /// </summary>
        private void UpdateInfo()
        {
            // The handler stays subscribed while the panel is inactive, so a later rise above 1
            // shows the panel again.
            gameObject.SetActive(summary.Bonus > 1f);
            value.text = $"x{summary.Bonus.Round(2)}";
        }
    }
}
