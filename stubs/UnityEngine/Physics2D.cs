// Stand-in for Unity's 2D physics as the scripts use it: Box (turned with its object) and Circle colliders, Rigidbody2D,
// Physics2D.Raycast/RaycastAll, trigger messages, and the layer table (LayerMask).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public abstract class Collider2D : Behaviour
	{
		public Vector2 offset;
		public bool isTrigger;

		// the world centre, and the half size (box) or radius (circle), scaled with the object's lossy scale
		internal Vector2 Center { get { return transform.TransformPoint(offset); } }
		internal Vector2 Scale { get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(s.x), Math.Abs(s.y)); } }
		internal abstract bool Empty { get; }
		internal abstract Vector2 Half { get; }
		internal abstract bool Contains(Vector2 p);
		// the distance along a unit direction at which the segment enters the shape (0 if it starts inside), or -1
		internal abstract float Enter(Vector2 o, Vector2 d, float max);

		internal bool Live { get { return !_destroyed && enabled && !Empty && gameObject.InScene && gameObject.activeInHierarchy; } }

		public Bounds bounds
		{
			get
			{
				Vector2 c = Center;
				return new Bounds(new Vector3(c.x, c.y, transform.position.z), Half * 2);
			}
		}

		public bool OverlapPoint(Vector2 p) { return Live && Contains(p); }

		public bool IsTouching(Collider2D other) { return Live && other != null && other.Live && Physics2D.Overlap(this, other); }

		internal Rigidbody2D Body
		{
			get
			{
				for (Transform t = transform; t != null; t = t._parent)
				{
					Rigidbody2D r = t.gameObject.GetComponent<Rigidbody2D>();
					if (r != null) return r;
				}
				return null;
			}
		}
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);

		internal override bool Empty { get { return size.x == 0 || size.y == 0; } }

		// the world half axes of the box, turned and scaled with its object and those above it
		internal void Axes(out Vector2 a, out Vector2 b)
		{
			Vector2 c = Center;
			a = (Vector2)transform.TransformPoint(offset + new Vector2(size.x / 2, 0)) - c;
			b = (Vector2)transform.TransformPoint(offset + new Vector2(0, size.y / 2)) - c;
		}

		// the box that holds it, along x and y
		internal override Vector2 Half
		{
			get { Vector2 a, b; Axes(out a, out b); return new Vector2(Math.Abs(a.x) + Math.Abs(b.x), Math.Abs(a.y) + Math.Abs(b.y)); }
		}

		// a world point in half-axis units: inside while both are within -1..1
		Vector2 Local(Vector2 p, Vector2 a, Vector2 b)
		{
			float det = a.x * b.y - a.y * b.x;
			return new Vector2((p.x * b.y - p.y * b.x) / det, (a.x * p.y - a.y * p.x) / det);
		}

		internal override bool Contains(Vector2 p)
		{
			Vector2 a, b;
			Axes(out a, out b);
			Vector2 l = Local(p - Center, a, b);
			return Math.Abs(l.x) <= 1 && Math.Abs(l.y) <= 1;
		}

		internal override float Enter(Vector2 o, Vector2 d, float max)
		{
			if (Contains(o)) return 0;
			Vector2 a, b;
			Axes(out a, out b);
			Vector2 lo = Local(o - Center, a, b), ld = Local(d, a, b);
			float t0 = 0, t1 = max;
			float[] oo = { lo.x, lo.y }, dd = { ld.x, ld.y };
			for (int i = 0; i < 2; i++)
			{
				if (Math.Abs(dd[i]) < 1e-9f)
				{
					if (Math.Abs(oo[i]) > 1) return -1;
					continue;
				}
				float ta = (-1 - oo[i]) / dd[i], tb = (1 - oo[i]) / dd[i];
				if (ta > tb) { float x = ta; ta = tb; tb = x; }
				t0 = Math.Max(t0, ta);
				t1 = Math.Min(t1, tb);
				if (t0 > t1) return -1;
			}
			return t0;
		}
	}

	public sealed class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal override bool Empty { get { return radius == 0; } }
		internal float Radius { get { Vector2 s = Scale; return Math.Abs(radius) * Math.Max(s.x, s.y); } }
		internal override Vector2 Half { get { return new Vector2(Radius, Radius); } }

		internal override bool Contains(Vector2 p)
		{
			Vector2 d = p - Center;
			float r = Radius;
			return d.x * d.x + d.y * d.y <= r * r;
		}

		internal override float Enter(Vector2 o, Vector2 d, float max)
		{
			if (Contains(o)) return 0;
			Vector2 m = o - Center;
			float r = Radius;
			float b = m.x * d.x + m.y * d.y, c = m.x * m.x + m.y * m.y - r * r;
			float disc = b * b - c;
			if (disc < 0 || b > 0) return -1;
			float t = -b - (float)Math.Sqrt(disc);
			return (t <= max) ? Math.Max(t, 0) : -1;
		}
	}

	public sealed class Rigidbody2D : Component
	{
		public bool isKinematic;
	}

	public struct RaycastHit2D
	{
		Collider2D _collider;
		float _distance;

		internal RaycastHit2D(Collider2D c, float d) { _collider = c; _distance = d; }

		public Collider2D collider { get { return _collider; } }
		public float distance { get { return _distance; } }
		public Transform transform { get { return (_collider != null) ? _collider.transform : null; } }
	}

	public static class Physics2D
	{
		// the pairs of colliders that overlapped at the last trigger pass
		internal static HashSet<(Collider2D, Collider2D)> _touching = new HashSet<(Collider2D, Collider2D)>();

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			RaycastHit2D[] hits = RaycastAll(origin, direction, distance, layerMask);
			return (hits.Length > 0) ? hits[0] : new RaycastHit2D();
		}

		// a zero direction gives the colliders under the origin; ordered by distance, then nearest the camera (z)
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			bool point = direction.magnitude < 1e-6f;
			Vector2 d = direction.normalized;
			float max = float.IsInfinity(distance) ? 1e6f : distance;
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			foreach (Collider2D c in Colliders())
			{
				if (((layerMask >> c.gameObject.layer) & 1) == 0) continue;
				float t = point ? (c.Contains(origin) ? 0 : -1) : c.Enter(origin, d, max);
				if (t >= 0) hits.Add(new RaycastHit2D(c, t));
			}
			return hits.OrderBy(h => h.distance).ThenBy(h => h.transform.position.z).ToArray();
		}

		static List<Collider2D> Colliders()
		{
			return Engine.Components().OfType<Collider2D>().Where(c => c.Live).ToList();
		}

		internal static bool Overlap(Collider2D a, Collider2D b) { return Overlap(new Shape(a), new Shape(b)); }

		// a collider's world shape: centre, the half size of the box that holds it, radius if a circle, and a box's
		// half axes (turned with its object)
		struct Shape
		{
			internal Vector2 c, h, u, v;
			internal float r;

			internal Shape(Collider2D col)
			{
				c = col.Center;
				h = col.Half;
				r = (col is CircleCollider2D) ? h.x : -1;
				u = v = Vector2.zero;
				if (col is BoxCollider2D) ((BoxCollider2D)col).Axes(out u, out v);
			}
		}

		static bool Overlap(Shape a, Shape b)
		{
			if (a.r >= 0 && b.r >= 0)
			{
				float r = a.r + b.r, dx = a.c.x - b.c.x, dy = a.c.y - b.c.y;
				return dx * dx + dy * dy < r * r;
			}
			if (a.r >= 0 || b.r >= 0)
			{
				Shape circle = (a.r >= 0) ? a : b, box = (a.r >= 0) ? b : a;
				// the nearest point of the box to the circle's centre, along the box's own (square) axes
				Vector2 p = circle.c - box.c, n = box.c;
				foreach (Vector2 e in new[] { box.u, box.v })
				{
					float len2 = e.x * e.x + e.y * e.y;
					n += e * Math.Max(-1, Math.Min(1, (p.x * e.x + p.y * e.y) / len2));
				}
				float nx = n.x - circle.c.x, ny = n.y - circle.c.y;
				return nx * nx + ny * ny < circle.r * circle.r;
			}
			// separating axes: the normals of both boxes' sides
			foreach (Vector2 e in new[] { a.u, a.v, b.u, b.v })
			{
				Vector2 n = new Vector2(-e.y, e.x);
				float reach = Reach(a, n) + Reach(b, n), gap = Math.Abs((a.c.x - b.c.x) * n.x + (a.c.y - b.c.y) * n.y);
				if (gap >= reach) return false;
			}
			return true;
		}

		static float Reach(Shape s, Vector2 n) { return Math.Abs(s.u.x * n.x + s.u.y * n.y) + Math.Abs(s.v.x * n.x + s.v.y * n.y); }

		// after FixedUpdate: Enter/Stay/Exit to the scripts on each collider's object, for the pairs where one is a
		// trigger and one has a Rigidbody2D on its object or above
		internal static void Triggers()
		{
			List<Collider2D> cols = Colliders();
			Rigidbody2D[] bodies = cols.Select(c => c.Body).ToArray();
			Shape[] shapes = cols.Select(c => new Shape(c)).ToArray();
			// sweep along x: only shapes whose x ranges meet are tested
			int[] order = Enumerable.Range(0, cols.Count).OrderBy(i => shapes[i].c.x - shapes[i].h.x).ToArray();
			List<(Collider2D, Collider2D)> now = new List<(Collider2D, Collider2D)>();
			for (int oi = 0; oi < order.Length; oi++)
			{
				int i = order[oi];
				float right = shapes[i].c.x + shapes[i].h.x;
				for (int oj = oi + 1; oj < order.Length && shapes[order[oj]].c.x - shapes[order[oj]].h.x < right; oj++)
				{
					int j = order[oj];
					Collider2D a = cols[i], b = cols[j];
					if (!a.isTrigger && !b.isTrigger) continue;
					Rigidbody2D ra = bodies[i], rb = bodies[j];
					if (ra == null && rb == null) continue;
					if (ra != null && ra == rb) continue;
					if (!Overlap(shapes[i], shapes[j])) continue;
					now.Add((a._seq < b._seq) ? (a, b) : (b, a));
				}
			}
			now = now.OrderBy(p => p.Item1._seq).ThenBy(p => p.Item2._seq).ToList();
			HashSet<(Collider2D, Collider2D)> before = _touching;
			_touching = new HashSet<(Collider2D, Collider2D)>(now);
			foreach ((Collider2D, Collider2D) p in before.OrderBy(p => p.Item1._seq).ThenBy(p => p.Item2._seq))
			{
				if (!_touching.Contains(p)) Send(p.Item1, p.Item2, "OnTriggerExit2D");
			}
			foreach ((Collider2D, Collider2D) p in now)
			{
				Send(p.Item1, p.Item2, before.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
			}
		}

		static void Send(Collider2D a, Collider2D b, string message)
		{
			Send(a.gameObject, message, b);
			Send(b.gameObject, message, a);
		}

		// as in Unity, disabled scripts get collision messages too
		static void Send(GameObject go, string message, Collider2D other)
		{
			if (go._destroyed || !go.InScene || !go.activeInHierarchy) return;
			foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>()) Engine.Call(b, message, other);
		}
	}

	public static class LayerMask
	{
		// the project's layer table (Unity's tag manager); the start fills 8 and above
		public static string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
			null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null,
			null, null, null, null, null, null, null, null };

		public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
		public static string LayerToName(int layer) { return (layer >= 0 && layer < names.Length) ? names[layer] ?? "" : ""; }
	}
}
