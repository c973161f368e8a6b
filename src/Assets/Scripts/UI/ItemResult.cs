using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
    /// <summary>
    /// Класс элемента для показа на странице окончания уровня
    /// Информация о пройденном уровне
    /// </summary>
    public class ItemResult : UIBase, IUIItem
    {
        [SerializeField] private int id;
        [SerializeField] private StatisticParameter parameter = StatisticParameter.None;
        [SerializeField] private Text label;
        [SerializeField] private Text value;

        #region Public variable
        public int ID { get => id; set => id = value; }
        public StatisticParameter Parameter => parameter;
        public UIItemType ItemType => UIItemType.ItemResult;
        #endregion Public variable

        #region Initialization
        /// <summary>
        /// Does nothing; id, parameter and texts come from the serialized fields.
        /// </summary>
        public void Initialize(object[] parameters)
        { }
        #endregion Initialization

        /// <summary>
        /// Смещение элемента на странице
        /// </summary>
        /// <param name="index">Индекс, чем больше, тем ниже по странице</param>
        public void Move(int index)
        {
            Vector3 pos = Vector3.zero;
            // Stacks items downward by their height: index 3 with Height 40 gives y = -120. X is
            // always reset to 0.
            pos.y = -index * Height;
            rectTransform.anchoredPosition = pos;
        }

        /// <summary>
        /// Уничтожение себя
        /// </summary>
        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Записываем информацию в элемент
        /// </summary>
        /// <param name="value">Информация, записываемая в элемент</param>
        public void Set(string value)
        {
            // The label is the parameter's enum name in capitals, not a translated string.
            label.text = parameter.ToString().ToUpper();
            this.value.text = value;
        }
    }
}
