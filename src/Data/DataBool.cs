/*
 * Stores a single boolean setting backed by a ReferenceBool and saves it under the "value" key.
 * Set notifies listeners through Send.
 */
using System.Collections.Generic;

namespace CyreLor
{
    public class DataBool : Data
    {
        public bool Value { get; set; }

        /// <summary>
        /// Casts the base reference. It assumes the item was created from a ReferenceBool.
        /// </summary>
        public ReferenceBool Reference { get => (ReferenceBool)base.Reference; }
        public void Set(bool value)
        {
            Value = value;

            Send();
        }

        public DataBool(string id, IReference reference) : base(id, reference)
        {
            // New items start from the reference's default value.
            Value = Reference.DefaultValue;
        }

        public DataBool(Dictionary<string, object> data) : base(data) { }

        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);

            // The saved value replaces whatever the base deserialization left.
            Value = data.Extract<bool>("value");
        }

        public override Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> result = base.Serialize();

            result["value"] = Value;

            return result;
        }
    }
}
