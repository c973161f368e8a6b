/*
 * Window that shows itself when the UI moves to the Base page and hides itself on the way to
 * battle or game mode.
 */
using UnityEngine;

namespace CyreLor.UI
{
	public class DelPageSwitcher : Window
	{
		public string Description
		{
			get { return "[DelPageSwitcher] " + name; }
			set { name = value; }
		}

		public override void Reaction(Message type, params object[] parameters)
		{
			switch(type)
			{
				case Message.SignIn:
				case Message.SetPage:
					// Other pages leave visibility unchanged, so the window stays up until one of
					// the hide messages arrives.
					if(parameters.Get<Page>(0) == Page.Base)
						Show(true);
					break;
				case Message.ToBattle:
				case Message.ToGameMode:
					Show(false);
					break;
			}
		}

		protected override void Start()
		{
			base.Start();
			// After the base Start, it sends its own events to the UI hub and listens to the
			// hub's.
			AddSubscriber(StaticType.UI.Instance());
			StaticType.UI.AddSubscriber(this);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			StaticType.UI.RemoveSubscriber(this);
		}
	}
}
