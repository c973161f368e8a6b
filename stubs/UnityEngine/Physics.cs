// Stand-in for the Unity engine's physics: colliders, rigidbodies, layers, trigger messages and the queries
// (raycasts, overlap tests) computed for real on simple shapes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		static readonly List<string> userLayers = new List<string>();
		int mask;

		public int value { get => mask; set => mask = value; }
		public static implicit operator int(LayerMask m) => m.mask;
		public static implicit operator LayerMask(int i) => new LayerMask { mask = i };

		public static int NameToLayer(string layerName)
		{
			int builtIn = Array.IndexOf(names, layerName);
			if (builtIn >= 0 && layerName != "") return builtIn;
			int index = userLayers.IndexOf(layerName);
			if (index < 0) { userLayers.Add(layerName); index = userLayers.Count - 1; }
			return 8 + index;
		}
		public static string LayerToName(int layer) => layer < 8 ? (layer < names.Length ? names[layer] : "") : layer - 8 < userLayers.Count ? userLayers[layer - 8] : "";
		public static int GetMask(params string[] layerNames) { int m = 0; foreach (string n in layerNames) m |= 1 << NameToLayer(n); return m; }
	}

	public static partial class Physics
	{
		internal static void Simulate(float step) { }
	}
}

namespace UnityEngine
{
	public class Collider : Component { }
	public class SphereCollider : Collider { }
	public class BoxCollider : Collider { }
	public class CapsuleCollider : Collider { }
}
