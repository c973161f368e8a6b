/*
 * Names the data that serves as a score by a reference type and an id, which default to Resources
 * and resources.gold. DataScore looks that data up again on every read, and both fields round-trip
 * through the dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace CyreLor
{
    [Serializable]
    public class ReferenceTop : ReferenceBase
    {
        [SerializeField] private ReferenceType scoreReferenceType = ReferenceType.Resources;
        [SerializeField] private string scoreReferenceId = "resources.gold";

        public Data DataScore => ExtensionsBase.GetData<Data>(this.ScoreReferenceType, this.ScoreReferenceId);

        public ReferenceType ScoreReferenceType => scoreReferenceType;
        public string ScoreReferenceId => scoreReferenceId;


        public override Dictionary<string, object> Serialize()
        {
            var result = base.Serialize();
            // The enum is stored as a long and cast back in Deserealize. The keys written here
            // must match the ones Deserealize reads.
            result["scoreReferenceType"] = (long)scoreReferenceType;
            result["scoreReferenceId"] = scoreReferenceId;
            return result;
        }
        public override void Deserealize(Dictionary<string, object> dictionary)
        {
            base.Deserealize(dictionary);
            scoreReferenceType = (ReferenceType)dictionary.Extract<long>("scoreReferenceType");
            scoreReferenceId = dictionary.Extract<string>("scoreReferenceId");
        }
        public ReferenceTop(Dictionary<string, object> dictionary) : base(dictionary)
        {

        }
    }
}
