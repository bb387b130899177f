// Stand-in for Unity's UnityEngine.Transform and RectTransform (engine stand-in): hierarchy, local and world position / rotation / scale.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentField;
		Vector3 localPositionField = Vector3.zero;
		Quaternion localRotationField = Quaternion.identity;
		Vector3 localScaleField = Vector3.one;

		public Transform parent { get { return parentField; } set { SetParent(value, true); } }
		public Transform root { get { var t = this; while (t.parentField != null) t = t.parentField; return t; } }
		public int childCount { get { return children.Count; } }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		public Vector3 localPosition { get { return localPositionField; } set { localPositionField = value; } }
		public Quaternion localRotation { get { return localRotationField; } set { localRotationField = value; } }
		public Vector3 localScale { get { return localScaleField; } set { localScaleField = value; } }
		public Vector3 localEulerAngles { get { return localRotationField.eulerAngles; } set { localRotationField = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return parentField == null ? localPositionField : parentField.TransformPoint(localPositionField); }
			set { localPositionField = parentField == null ? value : parentField.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentField == null ? localRotationField : parentField.rotation * localRotationField; }
			set { localRotationField = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return parentField == null ? localScaleField : Vector3.Scale(parentField.lossyScale, localScaleField); } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(rotation) * (p - position);
			Vector3 s = lossyScale;
			return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
		}

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentField) return;
			bool was = gameObject.activeInHierarchy;
			Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
			DetachFromParent();
			if (p != null) AttachTo(p);
			else if (!gameObject.isAsset && !World.Roots.Contains(gameObject)) World.Roots.Add(gameObject);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScaleField = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
			}
			parentChanged(was);
		}

		internal void parentChanged(bool was)
		{
			bool now = gameObject.activeInHierarchy;
			if (was != now) Messages.ActivationChanged(gameObject, now);
		}

		internal void AttachTo(Transform p)
		{
			parentField = p;
			p.children.Add(this);
			World.Roots.Remove(gameObject);
			if (p.gameObject.isAsset) gameObject.isAsset = true;
			else if (gameObject.isAsset) foreach (var go in gameObject.SelfAndDescendants()) { go.isAsset = false; go.scene = p.gameObject.scene; }
		}

		internal void DetachFromParent()
		{
			if (parentField == null) return;
			parentField.children.Remove(this);
			parentField = null;
		}

		internal void CopyLocal(Transform other)
		{
			localPositionField = other.localPositionField;
			localRotationField = other.localRotationField;
			localScaleField = other.localScaleField;
			if (this is RectTransform rt && other is RectTransform o) rt.CopyRect(o);
		}

		/// <summary>This transform replaces another on the same object (a Transform turned RectTransform).</summary>
		internal void TakeOver(Transform old)
		{
			parentField = old.parentField;
			if (parentField != null) parentField.children[parentField.children.IndexOf(old)] = this;
			foreach (var c in old.children) { children.Add(c); c.parentField = this; }
		}

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (var part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.gameObject.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public void SetAsLastSibling()
		{
			if (parentField == null) return;
			parentField.children.Remove(this);
			parentField.children.Add(this);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);

		/// <summary>With the anchors together, the anchored position is the local position's x and y.</summary>
		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		internal void CopyRect(RectTransform o)
		{
			sizeDelta = o.sizeDelta;
		}
	}
}
