/*
 * A tutorial that holds its steps collection. The dictionary constructor passes the data to
 * ReferenceBase and sets nothing here, so steps comes from serialized data.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    [System.Serializable]
    public class ReferenceTutorial : ReferenceBase
    {
        /// <summary>
        /// Массив шагов туториала
        /// </summary>
        [SerializeField] private ReferenceTutorialSteps steps;

        public ReferenceTutorialSteps Steps => steps;

        public ReferenceTutorial(Dictionary<string, object> dictionary) : base(dictionary)
        {

        }
        public ReferenceTutorial() { }
    }
}
