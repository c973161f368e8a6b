using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// The settings of a unit or a weapon on its game object
    /// </summary>
    public class SettingsContainer : MonoBehaviour, ISettingsContainer
    {
        [SerializeField] private Settings settings = new Settings();

        public Clamper GetSetting(SettingName name)
        {
            return settings[name];
        }

        public void SetSetting(SettingName name, Clamper value)
        {
            settings[name] = value;
        }

        public Settings GetSettings()
        {
            return settings;
        }

        public void SetSettings(Settings settings)
        {
            this.settings = settings;
        }
    }
}
