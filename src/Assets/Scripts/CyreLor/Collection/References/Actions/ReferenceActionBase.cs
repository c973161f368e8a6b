using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// Base for actions: holds the reward and leaves Price to subclasses, which replace it with
    /// their own serialized field.
    /// </summary>
    [Serializable]
    public class ReferenceActionBase : Reference
    {
        [SerializeField] private ReferenceRewardUniversal reward;

        public virtual IPrice Price { get; set; }
        public virtual ReferenceRewardUniversal Reward => reward;

        public ReferenceActionBase(Dictionary<string, object> dictionary) : base(dictionary)
        {

        }

        /// <summary>
        /// Вывод данных в виде ассоциативного массива. Используется при сериализации в json
        /// </summary>
        /// <returns></returns>
        public override Dictionary<string, object> Serialize()
        {
            // The reward is written as a nested dictionary under "reward", which Deserealize reads
            // back.
            var result = base.Serialize();
            result["reward"] = reward.Serialize();
            return result;
        }

        /// <summary>
        /// Чтение данных из ассоциативного массива Используется при десериализации из json
        /// </summary>
        /// <param name="dictionary"></param>
        public override void Deserealize(Dictionary<string, object> dictionary)
        {
            base.Deserealize(dictionary);
            // Requires a "reward" entry; a new reward object replaces the old one on every call.
            reward = new ReferenceRewardUniversal(dictionary.Extract<Dictionary<string, object>>("reward"));
        }


    }
}
