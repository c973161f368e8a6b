// Stand-in for the Unity engine's Transform and RectTransform: the parent/child hierarchy with local and world
// position, rotation and scale computed for real, Find by path, sibling order. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		internal Transform parentField;
		Vector3 localPositionValue;
		Quaternion localRotationValue = Quaternion.identity;
		Vector3 localScaleValue = Vector3.one;

		public Transform parent { get => parentField; set => SetParent(value, true); }
		public Transform root { get { Transform t = this; while (t.parentField != null) t = t.parentField; return t; } }
		public int childCount => children.Count;
		public bool hasChanged { get; set; }

		public Vector3 localPosition { get => localPositionValue; set { localPositionValue = value; hasChanged = true; } }
		public Quaternion localRotation { get => localRotationValue; set { localRotationValue = value.normalized; hasChanged = true; } }
		public Vector3 localScale { get => localScaleValue; set { localScaleValue = value; hasChanged = true; } }
		public Vector3 localEulerAngles { get => localRotationValue.eulerAngles; set => localRotation = Quaternion.Euler(value); }

		public Vector3 position
		{
			get => parentField == null ? localPositionValue : parentField.TransformPoint(localPositionValue);
			set => localPosition = parentField == null ? value : parentField.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => parentField == null ? localRotationValue : parentField.rotation * localRotationValue;
			set => localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => parentField == null ? localScaleValue : Vector3.Scale(parentField.lossyScale, localScaleValue);

		public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
		public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }
		public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }

		/// <summary>
		/// Composes the point from position, rotation and lossyScale only. Under a rotated parent
		/// with non-uniform scale the result can therefore differ from Unity's, whose matrix keeps
		/// the skew that lossyScale drops.
		/// </summary>
		public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
		public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale;
			Vector3 local = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(s.x != 0 ? local.x / s.x : 0, s.y != 0 ? local.y / s.y : 0, s.z != 0 ? local.z / s.z : 0);
		}
		public Vector3 TransformDirection(Vector3 d) => rotation * d;
		public Vector3 TransformDirection(float x, float y, float z) => TransformDirection(new Vector3(x, y, z));
		public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
		public Vector3 TransformVector(Vector3 v) => rotation * Vector3.Scale(lossyScale, v);
		public Vector3 InverseTransformVector(Vector3 v) { Vector3 l = InverseTransformDirection(v), s = lossyScale; return new Vector3(l.x / s.x, l.y / s.y, l.z / s.z); }

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == this || (p != null && p.IsChildOf(this))) return;
			Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			if (parentField != null) parentField.children.Remove(this);
			parentField = p;
			if (p != null)
			{
				p.children.Add(this);
				if (!gameObject.isAsset) gameObject.scene = p.gameObject.scene;
			}
			if (worldPositionStays)
			{
				position = pos; rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(ps.x != 0 ? scale.x / ps.x : 0, ps.y != 0 ? scale.y / ps.y : 0, ps.z != 0 ? scale.z / ps.z : 0);
			}
			bool nowActive = gameObject.activeInHierarchy;
			if (wasActive != nowActive) Engine.ActivationChanged(gameObject, nowActive);
			hasChanged = true;
		}
		public void SetPositionAndRotation(Vector3 pos, Quaternion rot) { position = pos; rotation = rot; }

		public Transform GetChild(int index) => children[index];
		public int GetSiblingIndex() => parentField == null ? 0 : parentField.children.IndexOf(this);
		public void SetSiblingIndex(int index)
		{
			if (parentField == null) return;
			parentField.children.Remove(this);
			parentField.children.Insert(Mathf.Clamp(index, 0, parentField.children.Count), this);
		}
		public void SetAsFirstSibling() => SetSiblingIndex(0);
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
		public void DetachChildren() { foreach (Transform c in children.ToArray()) c.SetParent(null); }
		public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parentField) if (t == p) return true; return false; }

		public Transform Find(string n)
		{
			Transform current = this;
			foreach (string part in n.Split('/'))
			{
				if (part == "") continue;
				Transform next = null;
				foreach (Transform c in current.children)
					if (!c.destroyed && c.gameObject.name == part) { next = c; break; }
				if (next == null) return null;
				current = next;
			}
			return current;
		}
		public Transform FindChild(string n) => Find(n);

		public void Translate(Vector3 translation) => Translate(translation, Space.Self);
		public void Translate(Vector3 translation, Space relativeTo) => position += relativeTo == Space.World ? translation : TransformDirection(translation);
		public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
		public void Translate(Vector3 translation, Transform relativeTo) => position += relativeTo != null ? relativeTo.TransformDirection(translation) : translation;
		public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);
		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRotation = localRotation * q;
			else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
		public void Rotate(float x, float y, float z, Space relativeTo) => Rotate(new Vector3(x, y, z), relativeTo);
		public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);
		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			if (relativeTo == Space.Self) localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
			else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
		public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);
		public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d, worldUp);
		}

		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

		internal void CopyFrom(Transform other)
		{
			localPositionValue = other.localPositionValue;
			localRotationValue = other.localRotationValue;
			localScaleValue = other.localScaleValue;
		}
	}

	public class RectTransform : Transform
	{
		public enum Axis { Horizontal, Vertical }
		public enum Edge { Left, Right, Top, Bottom }

		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);

		/// <summary>
		/// Reads and writes localPosition directly. In Unity the anchored position is measured from
		/// the anchor reference point to the pivot, so it matches localPosition only when the
		/// anchors sit at the parent's pivot.
		/// </summary>
		public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
		public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }
		/// <summary>
		/// The offsetMin and offsetMax setters do nothing here, while Unity's move anchoredPosition
		/// and resize sizeDelta.
		/// </summary>
		public Vector2 offsetMin { get => anchoredPosition - Vector2.Scale(sizeDelta, pivot); set { } }
		public Vector2 offsetMax { get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); set { } }
		/// <summary>
		/// The rect is sizeDelta alone, whereas Unity also adds the parent's size times (anchorMax
		/// - anchorMin), so stretched anchors give a different size. With sizeDelta (100, 100) and
		/// pivot (0.5, 0.5) it runs from (-50, -50) to (50, 50).
		/// </summary>
		public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);

		/// <summary>
		/// Writes size straight into sizeDelta. Unity subtracts the parent's size times the anchor
		/// spread, so the two agree only when anchorMin equals anchorMax on that axis.
		/// </summary>
		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			if (axis == Axis.Horizontal) sizeDelta = new Vector2(size, sizeDelta.y);
			else sizeDelta = new Vector2(sizeDelta.x, size);
		}
		public void GetLocalCorners(Vector3[] corners)
		{
			Rect r = rect;
			corners[0] = new Vector3(r.xMin, r.yMin);
			corners[1] = new Vector3(r.xMin, r.yMax);
			corners[2] = new Vector3(r.xMax, r.yMax);
			corners[3] = new Vector3(r.xMax, r.yMin);
		}
		public void GetWorldCorners(Vector3[] corners)
		{
			Rect r = rect;
			corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin));
			corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
			corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax));
			corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
		}

		internal void CopyRect(RectTransform other)
		{
			anchorMin = other.anchorMin; anchorMax = other.anchorMax; sizeDelta = other.sizeDelta; pivot = other.pivot;
		}
	}
}
