using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// Action whose price is a resource price held in its own serialized field; the reward comes
    /// from ReferenceActionBase.
    /// </summary>
    [Serializable]
    public class ReferenceAction : ReferenceActionBase
    {
        [SerializeField] private ReferencePriceResource price;

        /// <summary>
        /// Returns this class's serialized price field, not a value assigned through the base Price
        /// setter.
        /// </summary>
        public override ReferencePriceResource Price => price;

        /// <summary>
        /// Вывод данных в виде ассоциативного массива. Используется при сериализации в json
        /// </summary>
        /// <returns></returns>
        public override Dictionary<string, object> Serialize()
        {
            var result = base.Serialize();
            return result;
        }

        /// <summary>
        /// Чтение данных из ассоциативного массива Используется при десериализации из json
        /// </summary>
        /// <param name="dictionary"></param>
        public override void Deserealize(Dictionary<string, object> dictionary)
        {
            base.Deserealize(dictionary);
        }

        public ReferenceAction(Dictionary<string, object> dictionary) : base(dictionary)
        {

        }
    }
}
