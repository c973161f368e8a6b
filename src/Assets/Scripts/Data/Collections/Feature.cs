/*
 * Saved state of one feature: whether it has been shown. Subscribe attaches to the unit whose
 * level matches the feature's requirement, and each change of that unit calls Send while Show is
 * still false. SetShow sets the flag and also sends, and Opened checks the requirement against a
 * payer.
 */
using System.Collections.Generic;

namespace CyreLor
{
	public class DataFeature : Data
	{
		public bool Show { get; set; }

		public void Subscribe()
		{
			DataUnit unit;
			// If no unit exists at the required level, no handler is attached and the feature is
			// never notified.
			if (!ReferenceType.Units.GetDatas<DataUnits>().ItemsByLevel.TryGetValue(Reference.Requirement.UnitLevel, out unit)) return;

			unit.OnChangedItem += OnChangedUnit;
		}

		private void OnChangedUnit()
		{
			if(!Show)
			{
				Send();
			}
		}

		public void SetShow()
		{
			Show = true;
			Send();
		}

		public bool Opened(IPayer payer)
		{
			return Reference.Requirement.Check(payer);
		}

		public ReferenceFeature Reference { get { return (ReferenceFeature)base.Reference; } }

        public DataFeature(Dictionary<string, object> data) : base(data)
		{ }

		public DataFeature(string id, IReference reference) : base(id, reference)
		{ }

		public override Dictionary<string, object> Serialize()
		{
			Dictionary<string, object> data = base.Serialize();
			data["show"] = Show;
			return data;
		}

		public override void Deserealize(Dictionary<string, object> data)
		{
			base.Deserealize(data);
			Show = data.Extract<bool>("show");
		}
	}
}
