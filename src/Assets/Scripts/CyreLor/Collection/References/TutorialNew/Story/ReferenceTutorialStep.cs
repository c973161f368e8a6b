/*
 * One tutorial step: flags for what the player has to do, a message, a count, a scale, a save step
 * value and whether the hand is shown. Level returns the base Order, and ReferenceTutorialSteps
 * uses it as the step's key.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace CyreLor
{
    [Serializable]
    public class ReferenceTutorialStep : ReferenceBase
    {

        [SerializeField] private string item;
        [SerializeField] private bool getCase = false;
        [SerializeField] private bool findUnit = false;
        [SerializeField] private bool findBox = false;
        [SerializeField] private bool merge = false;
        [SerializeField] private bool putIntoWay = false;

        [SerializeField] private Message message = Message.None;
        [SerializeField] private long count = 1;
        [SerializeField] private float scale = 1f;
        /// <summary>
        /// Defaults to -1 unless it is set in serialized data.
        /// </summary>
        [SerializeField] private long stepToSave = -1;
        [SerializeField] private bool showHand = true;

        public bool ShowHand => showHand;
        public bool PutIntoWay => putIntoWay;
        public bool Merge => merge;
        public long StepToSave => stepToSave;
        public bool FindUnit => findUnit;
        public bool FindBox => findBox;
        public bool GetCase => getCase;
        public float Scale => scale;
        public long Level => this.Order;
        public string Item => item;
        public Message Message => message;
        public long Count => count;

        public ReferenceTutorialStep() { }
        /// <summary>
        /// This constructor does not pass the dictionary to the base class; it uses the base's
        /// parameterless constructor and reads nothing from the dictionary.
        /// </summary>
        public ReferenceTutorialStep(Dictionary<string, object> dictionary)
        {

        }
    }
}
