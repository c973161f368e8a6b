// Stand-in for the Unity engine's animation. The Animator keeps its controller and its parameters for real (by name or
// by hash); with no skeleton to move, its inverse kinematics calls do nothing, and it sends no OnAnimatorIK. The legacy
// Animation keeps a state (layer, weight) for each clip name. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AvatarIKGoal { LeftHand = 2, RightHand = 3 }

	/// <summary>Holds a curve's place; nothing evaluates it.</summary>
	public class AnimationCurve
	{
		internal AnimationCurve() { }
	}

	public class Animator : Behaviour
	{
		RuntimeAnimatorController m_Controller;
		readonly Dictionary<int, float> floats = new Dictionary<int, float>();
		readonly Dictionary<int, int> ints = new Dictionary<int, int>();
		readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();

		public RuntimeAnimatorController runtimeAnimatorController { get => m_Controller; set => m_Controller = value; }
		/// <summary>Bound while its object is active and it is enabled.</summary>
		public bool isInitialized => isActiveAndEnabled;

		/// <summary>A stable hash of the name (FNV-1a), the key under which parameters are kept.</summary>
		public static int StringToHash(string name)
		{
			unchecked
			{
				uint h = 2166136261;
				foreach (char c in name ?? "") { h ^= c; h *= 16777619; }
				return (int)h;
			}
		}

		public void SetFloat(string name, float value) => floats[StringToHash(name)] = value;
		public void SetFloat(int id, float value) => floats[id] = value;
		public float GetFloat(string name) => floats.TryGetValue(StringToHash(name), out float v) ? v : 0f;
		public void SetInteger(string name, int value) => ints[StringToHash(name)] = value;
		public void SetBool(string name, bool value) => bools[StringToHash(name)] = value;
		/// <summary>Stays set: no state machine runs to consume it.</summary>
		public void SetTrigger(string name) => bools[StringToHash(name)] = true;

		public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { }
		public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { }
		public void SetIKPositionWeight(AvatarIKGoal goal, float value) { }
		public void SetIKRotationWeight(AvatarIKGoal goal, float value) { }
	}

	public abstract class StateMachineBehaviour : ScriptableObject { }

	public class AnimationState
	{
		internal float weight;

		internal AnimationState() { }

		public int layer { get; set; }
	}

	/// <summary>The legacy animation component: a state for each clip name, made on first use (the clips are missing art).</summary>
	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name]
		{
			get
			{
				if (!states.TryGetValue(name ?? "", out AnimationState state)) states[name ?? ""] = state = new AnimationState();
				return state;
			}
		}

		/// <summary>With nothing to blend over time, the clip takes the weight at once.</summary>
		public void Blend(string animation, float targetWeight, float fadeLength) => this[animation].weight = targetWeight;
	}
}
