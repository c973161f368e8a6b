/*
 * Holds a set of toggles of which one is selected, stores the chosen index under a save key and
 * broadcasts it with a configurable message. ReInit binds each toggle to this container and its
 * position through its ToggleReactor, then Load restores the saved index. From then on
 * ToggleReactor calls Select, which saves and broadcasts. Subclasses change how the value is
 * stored or sent by overriding Load, Save and SelectToggle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
	/// <summary>
	/// Parent of Toggles. Selects certain one and process saving
	/// </summary>
	public class ToggleContainer : UIBase, ISender, ISubscriber
	{
		[SerializeField] private Toggle[] toggles;
		[SerializeField] private bool saveToPrefs = true;
		[SerializeField] protected SaveKey saveKey;
		[SerializeField] protected Message message = Message.None;

		/// <summary>
		/// Index of the selected toggle, kept inside the toggles array by Load and Select.
		/// </summary>
		protected int current;
		protected SaveParameter parameter;

		List<ISubscriber> subscribers = new List<ISubscriber>();

		public virtual void Reaction(Message type, params object[] parameters) { }

		public string Description
		{
			get
			{
				return "[ToggleContainer] " + name;
			}
			set
			{
				name = value;
			}
		}

		public List<ISubscriber> Subscribers
		{
			get
			{
				return subscribers;
			}
		}

		public void AddSubscriber(ISubscriber subscriber)
		{
			if(subscribers.Contains(subscriber))
				return;

			subscribers.Add(subscriber);
		}

		public void RemoveSubscriber(ISubscriber subscriber)
		{
			subscribers.Remove(subscriber);
		}

		public void Event(Message type, params object[] parameters)
		{
			for(int i = 0; i<subscribers.Count; i++)
			{
				subscribers[i].Reaction(type, parameters);
			}
		}

		private IEnumerator LoadRoutine()
		{
			yield return new WaitForEndOfFrame();
			Load();
		}

		private void Start()
		{
			if(!Application.isPlaying)
				return;

			StaticType.UI.AddSubscriber(this);
			AddSubscriber(StaticType.UI.Instance());

			StaticType.UI.AddSubscriber(this);
			AddSubscriber(StaticType.UI.Instance());

			ReInit();
		}

		public void ReInit()
		{
			// With no toggles assigned, every Toggle component under this object is used, in
			// hierarchy order.
			if(toggles == null || toggles.Length == 0)
				toggles = GetComponentsInChildren<Toggle>();

			for(int i = 0; i<toggles.Length; i++)
			{
				toggles[i].group = GetComponent<ToggleGroup>();
				// Each toggle must carry a ToggleReactor, which learns its index here so clicks
				// map back to positions.
				toggles[i].GetComponent<ToggleReactor>().Container = this;
				toggles[i].GetComponent<ToggleReactor>().Index = i;
			}

			Load();
		}

		protected virtual void OnDestroy()
		{
			StaticType.UI.RemoveSubscriber(this);
		}

		/// <summary>
		/// Select one of variants, subscribe on message
		/// </summary>
		public void Select(int index)
		{
			if(toggles.Length == 0)
			{
				ColoredDebug.Log(name + " [set toggles to array]", this, "red");
				return;
			}

			if(index > toggles.Length - 1)
				index = toggles.Length - 1;

			// current only moves when the toggle at that index is on; otherwise the previous
			// selection is saved and sent again.
			if(toggles[index].isOn)
				current = index;

			Save();
			SelectToggle(current);
		}

		protected virtual void Load()
		{
			if(toggles.Length == 0)
				return;

			if(parameter == null)
				parameter = new SaveInt(saveKey, 0);

			current = (int)Saves.Get(parameter);

			// A stored value outside the range is clamped, so a saved 5 with three toggles selects
			// index 2 and a negative one selects 0.
			if(current > toggles.Length - 1)
				current = toggles.Length - 1;

			if(current < 0)
				current = 0;

			// Setting isOn to the value it already has raises no change event, so an already-on
			// toggle is selected directly here.
			if(toggles[current].isOn)
			{
				Select(current);
			}
			else toggles[current].isOn = true;
		}

		protected virtual void Save()
		{
			// The first save creates the parameter with the key; later saves only update its
			// value.
			if(parameter == null)
			{
				parameter = new SaveInt(saveKey, current);
			}else parameter.Value = current;

			Saves.Set(parameter);
		}

		protected virtual void SelectToggle(int index)
		{
			Event(message, index);
		}
	}
}
