/*
 * Holds a spendable resource amount along with a running Score. Score is raised by every gain and
 * is never below the current Value after an Increment. Rewards and payments go through Increment,
 * so both update Score and send.
 */
using System.Collections.Generic;

namespace CyreLor
{
    [System.Serializable]
    public class DataResource : Data
    {
        public double Value { get; set; }

        /// <summary>
        /// Example: Value 10 and Score 10, then Increment(5) gives 15 and 15. Increment(-3) then
        /// gives Value 12 while Score stays 15.
        /// </summary>
        public void Increment(double delta)
        {
            Value += delta;

            if (delta > 0)
            {
                Score += delta;
            }

            // Also lifts Score when Set pushed Value above it earlier. With Score 8 and Value 10,
            // Increment(1) makes Score 9, and this step then raises it to 11.
            if (Score < Value)
            {
                Score = Value;
            }

            Send();
        }

        public void Set(double value)
        {
            Value = value;

            Send();
        }

        public override bool Reward(IPrice price, IPayer payer)
        {
            Increment(price.GetAmount(payer));
            return true;
        }

        public ReferenceResource Reference { get => (ReferenceResource)base.Reference; }

        public DataResource(string id, IReference reference) : base(id, reference)
        {
            Value = Reference.DefaultValue;
        }

        public DataResource(Dictionary<string, object> data) : base(data) { }

        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);

            Value = data.Extract<double>("value");
        }

        public override bool CheckPay(IPrice price, IPayer payer)
        {
            // Payment is possible when the held amount is at least the price, so paying the exact
            // amount is allowed.
            return Value >= price.GetAmount(payer);
        }

        public override bool Pay(IPrice price, IPayer payer)
        {
            // The base check runs first. Only if it passes is the amount taken off, and that
            // passes a negative delta, which leaves Score alone.
            if (!base.Pay(price, payer))
            {
                return false;
            }

            Increment(-price.GetAmount(payer));

            return true;
        }

        public override Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> result = base.Serialize();

            result["value"] = Value;

            return result;
        }
    }
}
