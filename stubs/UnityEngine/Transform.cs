// Stand-in for Unity's Transform: the hierarchy, local and world position and scale, rotation.
// World position: each level scales, turns (localEulerAngles, as the sow's colliders and teats do) and moves
// the point; lossyScale ignores rotation.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();
		Vector3 _local_position;
		Vector3 _local_scale = new Vector3(1, 1, 1);
		Quaternion _local_rotation = Quaternion.identity;

		public Vector3 localPosition { get { return _local_position; } set { _local_position = value; } }
		public Vector3 localScale { get { return _local_scale; } set { _local_scale = value; } }
		public Vector3 localEulerAngles { get { return _local_rotation.eulerAngles; } set { _local_rotation = Quaternion.Euler(value.x, value.y, value.z); } }
		public Quaternion rotation { get { return _local_rotation; } set { _local_rotation = value; } }

		public Vector3 position
		{
			get { return TransformPointOf(_parent, _local_position); }
			set { _local_position = InversePointOf(_parent, value); }
		}

		internal Vector3 lossyScale { get { return (_parent == null) ? _local_scale : Vector3.Scale(_parent.lossyScale, _local_scale); } }

		// each level scales, turns, then moves the point, as Unity's local-to-world matrix does
		static Vector3 TransformPointOf(Transform t, Vector3 p)
		{
			return (t == null) ? p : TransformPointOf(t._parent, t._local_position + t._local_rotation.Rotate(Vector3.Scale(t._local_scale, p)));
		}
		static Vector3 InversePointOf(Transform t, Vector3 p)
		{
			return (t == null) ? p : Vector3.Unscale(t._local_rotation.inverse.Rotate(InversePointOf(t._parent, p) - t._local_position), t._local_scale);
		}

		public Vector3 TransformPoint(Vector3 p) { return TransformPointOf(this, p); }
		public Vector3 InverseTransformPoint(Vector3 p) { return InversePointOf(this, p); }

		// setting it keeps the world position and scale, as Unity does
		public Transform parent
		{
			get { return _parent; }
			set
			{
				if (value == _parent) return;
				Vector3 world = position;
				Vector3 scale = lossyScale;
				if (_parent != null) _parent._children.Remove(this);
				else Engine._roots.Remove(gameObject);
				_parent = value;
				if (value != null) value._children.Add(this);
				else
				{
					gameObject._in_scene = true;
					Engine._roots.Add(gameObject);
				}
				_local_position = InversePointOf(value, world);
				_local_scale = (value == null) ? scale : Vector3.Unscale(scale, value.lossyScale);
				if (gameObject.InScene && gameObject.activeInHierarchy) Engine.AwakeTree(gameObject);
			}
		}

		internal void CopyLocal(Transform src)
		{
			_local_position = src._local_position;
			_local_scale = src._local_scale;
			_local_rotation = src._local_rotation;
		}

		internal Transform root { get { Transform t = this; while (t._parent != null) t = t._parent; return t; } }

		public Transform GetChild(int index) { return _children[index]; }

		// a relative path of child names; inactive children too
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t._children)
				{
					if (c.name == part && !c._destroyed) { next = c; break; }
				}
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		// the children, by index over the live list as Unity does
		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < _children.Count; i++) yield return _children[i];
		}
	}
}
