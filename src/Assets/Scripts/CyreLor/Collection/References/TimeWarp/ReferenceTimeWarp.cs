using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// Time warp with a description key, a resource price and an earning reward.
    /// </summary>
    [Serializable]
    public class ReferenceTimeWarp : Reference
    {
        /// <summary>
        /// The default description key is shared by every time warp that does not set its own.
        /// </summary>
        [SerializeField] private string description = "timeWarps.common.description";

        [SerializeField] private ReferencePriceResource price;
        [SerializeField] private ReferenceRewardEarning reward;

        public string Description => description;
        public ReferencePriceResource Price => price;
        /// <summary>
        /// The earning reward field is exposed as ReferenceRewardResource.
        /// </summary>
        public ReferenceRewardResource Reward => reward;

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

        public ReferenceTimeWarp(Dictionary<string, object> dictionary) : base(dictionary)
        {

        }
    }
}
