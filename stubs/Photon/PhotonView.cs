// Stand-in for Photon PUN classic's networked objects (PhotonView, Photon.MonoBehaviour, [PunRPC], PhotonStream,
// PhotonMessageInfo) on the loopback server: a view's ID and owner, isMine, the instantiation data, and RPCs invoked
// by name on the view's behaviours where the targets include this machine's player. Only the members src uses.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		[NonSerialized] PhotonView viewCache;

		public PhotonView photonView
		{
			get
			{
				if (viewCache == null) viewCache = GetComponent<PhotonView>();
				return viewCache;
			}
		}
	}
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public class PhotonView : Photon.MonoBehaviour
{
	const BindingFlags Methods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	// Kept in the serialized state, so that a copy made by Instantiate has them before its Awake.
	int viewIdField;
	object[] instantiationDataField;

	public int ownerId;
	public ViewSynchronization synchronization;
	public List<Component> ObservedComponents;

	/// <summary>Setting the ID also sets the owner: the player whose range of IDs it falls in (0 is the scene's).</summary>
	public int viewID
	{
		get => viewIdField;
		set
		{
			ownerId = value / PhotonNetwork.MaxViewIds;
			viewIdField = value;
		}
	}

	public object[] instantiationData
	{
		get => instantiationDataField;
		set => instantiationDataField = value;
	}

	public PhotonPlayer owner => PhotonNetwork.FindPlayer(ownerId);

	/// <summary>The local player owns it, or it is the scene's (or its owner has left) and the local player is master.</summary>
	public bool isMine => ownerId == PhotonNetwork.player.ID || (PhotonNetwork.FindPlayer(ownerId) == null && PhotonNetwork.isMasterClient);

	public void TransferOwnership(int newOwnerId)
	{
		ownerId = newOwnerId;
	}

	public static PhotonView Find(int viewID)
	{
		if (viewID == 0) return null;
		foreach (GameObject go in Engine.SceneObjects())
			foreach (PhotonView view in go.GetComponents<PhotonView>())
				if (view.viewID == viewID) return view;
		return null;
	}

	/// <summary>All: the local player is among the targets, so the [PunRPC] methods run here at once.</summary>
	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		if (!PhotonNetwork.connected)
		{
			Debug.LogError("PhotonView.RPC(\"" + methodName + "\"): not connected, and not in offline mode.");
			return;
		}
		if (PhotonNetwork.room == null)
		{
			Debug.LogWarning("PhotonView.RPC(\"" + methodName + "\"): RPCs are sent in a room only; not sent.");
			return;
		}
		if (viewID == 0)
		{
			Debug.LogError("PhotonView.RPC(\"" + methodName + "\"): the view on " + name + " has no view ID.");
			return;
		}
		if (target == PhotonTargets.All) Execute(methodName, parameters ?? new object[] { null });
	}

	void Execute(string methodName, object[] parameters)
	{
		bool found = false;
		foreach (UnityEngine.MonoBehaviour behaviour in GetComponents<UnityEngine.MonoBehaviour>())
		{
			MethodInfo method = FindRpc(behaviour.GetType(), methodName, parameters);
			if (method == null) continue;
			found = true;
			try
			{
				method.Invoke(behaviour, parameters);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e, behaviour);
			}
		}
		if (!found)
			Debug.LogError("PhotonView " + viewID + " (" + name + ") has no method \"" + methodName + "\" marked [PunRPC] that takes " + parameters.Length + " such arguments.");
	}

	static MethodInfo FindRpc(Type type, string methodName, object[] parameters)
	{
		for (Type t = type; t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
			foreach (MethodInfo m in t.GetMethods(Methods))
				if (m.Name == methodName && m.IsDefined(typeof(PunRPC), true) && Accepts(m.GetParameters(), parameters))
					return m;
		return null;
	}

	static bool Accepts(ParameterInfo[] declared, object[] parameters)
	{
		if (declared.Length != parameters.Length) return false;
		for (int i = 0; i < declared.Length; i++)
		{
			Type type = declared[i].ParameterType;
			object value = parameters[i];
			if (value == null ? type.IsValueType && Nullable.GetUnderlyingType(type) == null : !type.IsInstanceOfType(value)) return false;
		}
		return true;
	}
}

/// <summary>The stream of OnPhotonSerializeView. Alone in a room there is nobody to write to or read from, so the loopback
/// calls no OnPhotonSerializeView (as Photon sends no updates while a player is alone).</summary>
public class PhotonStream
{
	readonly List<object> values = new List<object>();
	int read;

	internal PhotonStream(bool write)
	{
		isWriting = write;
	}

	public bool isWriting { get; }

	public void SendNext(object value)
	{
		values.Add(value);
	}

	public object ReceiveNext()
	{
		return read < values.Count ? values[read++] : null;
	}
}

public struct PhotonMessageInfo
{
}
