/*
 * Shows one setting as a translated key and its value, placed in a vertical list by index.
 * Initialize picks one of two Init overloads. With a non-empty first string it shows that key and
 * the second string as the value. Otherwise it builds the key from a SettingName and formats a
 * Clamper for that setting.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    /// <summary>
    /// Класс для отображения названия настройки и её значения
    /// </summary>
    public class ItemSetting : UIBase, IUIItem
    {
        [SerializeField] private int id;

        [SerializeField] private Text key;
        [SerializeField] private Text value;

        public int ID { get => id; set => id = value; }
        public UIItemType ItemType => UIItemType.ItemSetting;

        #region Initialization
      

        public void Initialize(object[] parameters)
        {
            string key_string = parameters.Get<string>(0);
            // An empty or missing key string selects the SettingName/Clamper form.
            if (key_string.IsNullOrEmpty())
            {
                Init(parameters.Get<int>(0), parameters.Get<SettingName>(0), parameters.Get<Clamper>(0));
            }
            else
            {
                Init(parameters.Get<int>(0), key_string, parameters.Get<string>(1));
            }

        }
        #endregion Initialization
        public void Move(int index)
        {
            Vector3 pos = Vector3.zero;
            // Each index moves the row one Height further down, e.g. index 3 with Height 40 sits
            // at y = -120.
            pos.y = -(index) * Height;
            rectTransform.anchoredPosition = pos;
        }
        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Устанавливает значения
        /// </summary>
        /// <param name="index"></param>
        private void Init(int index, string key, string value)
        {
            Move(index);
            // The key is translated; the value is shown as given.
            this.key.text = key.Translate();
            this.value.text = value;
        }

        /// <summary>
        /// Устанавливает значения
        /// </summary>
        /// <param name="index"></param>
        private void Init(int index, SettingName key, Clamper value)
        {
            Move(index);
            // The translation key is the setting name with 'i' in front.
            this.key.text = ('i' + key.ToString()).Translate();
            // The Clamper formats its value using the setting name.
            this.value.text = value.ToString(key);
        }
    }
}
