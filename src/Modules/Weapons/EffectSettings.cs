/*
 * Maps each EffectTarget to an effect id set in the Inspector and plays that effect through the
 * Effects singleton. The EffectRequest message and direct Play calls share the same lookup, and
 * SetEffect changes the mapping at runtime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.WEAPONS {
	public class EffectSettings : MonoBehaviour, IEffectSettings {
		[Serializable]
		private class TargetEffect {
			public EffectTarget target;
			public int effectId = -1;
		}

		[SerializeField] private List<TargetEffect> effects = new List<TargetEffect>();

		private Dictionary<EffectTarget, int> dictionary;

		private Dictionary<EffectTarget, int> Dictionary {
			get {
				// Built from the serialized list on first use; if a target is listed twice, the
				// later entry wins.
				if (this.dictionary == null) {
					this.dictionary = new Dictionary<EffectTarget, int>();
					for (int i = 0; i < this.effects.Count; i++) {
						this.dictionary[this.effects[i].target] = this.effects[i].effectId;
					}
				}

				return this.dictionary;
			}
		}

		public string Description {
			get { return "[EffectSettings] " + name; }
			set { name = value; }
		}

		public void Reaction(Message message, params object[] parameters) {
			switch (message) {
				case Message.EffectRequest:
					Transform point = parameters.Get<Transform>(0);
					// Without a given point, the effect plays at this object's own position and
					// rotation.
					if (point == null) {
						point = transform;
					}

					this.Play(parameters.Get<EffectTarget>(0), point.position, point.rotation);
					break;
			}
		}

		public void SetEffect(EffectTarget target, int effectId) {
			// Goes through the property, so the Inspector entries are loaded before the runtime
			// change is added on top.
			this.Dictionary[target] = effectId;
		}

		public Transform Play(EffectTarget target, Vector3 point, Quaternion rotation) {
			int effectId;
			// A missing target or a negative id (the default -1) means there is no effect, and
			// null is returned.
			if (!this.Dictionary.TryGetValue(target, out effectId) || effectId < 0) {
				return null;
			}

			if (!StaticType.Effects.Exists()) {
				Debug.LogWarningFormat(this, "{0} has no effects container for '{1}'", name, target);
				return null;
			}

			// Returns whatever Transform the Effects singleton gives for the played effect.
			return StaticType.Effects.Instance<IEffects>().Play(effectId, point, rotation);
		}
	}
}
