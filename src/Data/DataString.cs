using System.Collections.Generic;

namespace CyreLor
{
    public class DataString : Data
    {
        public string Value { get; set; }

        public ReferenceString Reference { get => (ReferenceString)base.Reference; }

        /// <summary>
        /// Replaces the value and notifies listeners through Send.
        /// </summary>
        public void Set(string value)
        {
            Value = value;

            Send();
        }

        public DataString(string id, IReference reference) : base(id, reference)
        {
            // The reference default becomes the start value. A default of "Player" also gets "_"
            // plus the current time appended, so new default names differ by creation time.
            Value = Reference.DefaultValue;

            if (Value == "Player")
            {
                Value += "_" + ExtensionMethods.CurrentTime();
            }
        }
        public DataString(Dictionary<string, object> data) : base(data) { }

        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);

            // The saved text under "value" replaces the current value, including any name
            // generated at construction.
            Value = data.Extract<string>("value");
        }

        public override Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> result = base.Serialize();

            result["value"] = Value;

            return result;
        }
    }
}
