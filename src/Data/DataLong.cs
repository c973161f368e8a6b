/*
 * Holds an integer counter linked to a ReferenceLong and saves it under "value". Set, Increment
 * and rewards all change the counter and then call Send.
 */
using System.Collections.Generic;

namespace CyreLor
{
    public class DataLong : Data
    {
        public long Value { get; set; }

        public ReferenceLong Reference { get => (ReferenceLong)base.Reference; }

        public override bool Reward(IPrice price, IPayer payer)
        {
            // The price amount is cast to long, which truncates toward zero: an amount of 2.7 adds
            // 2. Reward always reports success.
            Value += (long)price.GetAmount(payer);
            Send();
            return true;
        }

        public string GetText()
        {
            // The translated description is used as a format string, with the current value as {0}
            // and the reference's MaxValue as {1}.
            return string.Format(Reference.Description.Translate(), Value, Reference.MaxValue);
        }

        public void Increment(long delta)
        {
            Value += delta;

            Send();
        }

        public void Set(long value)
        {
            Value = value;

            Send();
        }

        public DataLong(string id, IReference reference) : base(id, reference)
        {
            // Newly created counters begin at the reference default.
            Value = Reference.DefaultValue;
        }

        public DataLong(Dictionary<string, object> data) : base(data) { }

        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);

            Value = data.Extract<long>("value");
        }

        public override Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> result = base.Serialize();

            result["value"] = Value;

            return result;
        }
    }
}
