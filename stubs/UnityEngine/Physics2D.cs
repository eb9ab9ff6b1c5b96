// Stand-in for the Unity engine's 2D physics: bodies move by their velocity, colliders are world AABBs,
// overlaps raise the trigger messages, and the collision ones where a body is dynamic. No collision response.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum ForceMode2D { Force, Impulse }
	public enum RigidbodyType2D { Dynamic, Kinematic, Static }

	public struct LayerMask {
		public int value;
		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int value) => new LayerMask { value = value };
	}

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float mass = 1;
		public RigidbodyType2D bodyType;
		Vector2 force;

		public Vector2 position {
			get => transform.position;
			set => transform.position = new Vector3(value.x, value.y, transform.position.z);
		}

		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) {
			if (mode == ForceMode2D.Impulse) velocity += force / mass;
			else this.force += force;
		}

		/// <summary>
		/// This stub adds no gravity. Unity pulls dynamic bodies by Physics2D.gravity times
		/// gravityScale. The stub also moves static bodies by their velocity, and AddForce changes
		/// bodies of any type. Unity never moves static bodies and applies forces only to dynamic
		/// ones.
		/// </summary>
		internal void Step(float dt) {
			velocity += force / mass * dt;
			force = Vector2.zero;
			position += velocity * dt;
		}
	}

	public abstract class Collider2D : Behaviour {
		public bool isTrigger, usedByComposite;
		public Vector2 offset;
		internal abstract Vector2 Size { get; }

		/// <summary>World AABB from position, offset and lossyScale (rotation ignored).</summary>
		public Bounds bounds { get {
				Vector3 s = transform.lossyScale, p = transform.position;
				return new Bounds(new Vector3(p.x + offset.x * s.x, p.y + offset.y * s.y, p.z),
					new Vector3(Mathf.Abs(Size.x * s.x), Mathf.Abs(Size.y * s.y), 0));
			}
		}

		public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

		/// <summary>Sweeps these bounds; fills results nearest first and returns how many.</summary>
		public int Cast(Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance = Mathf.Infinity) {
			Bounds b = bounds;
			Rigidbody2D body = attachedRigidbody;
			List<RaycastHit2D> hits = Physics2D.Sweep(b.center, b.extents, direction, distance,
				c => c != this && (!body || c.attachedRigidbody != body) && contactFilter.Accepts(c));
			int n = Math.Min(hits.Count, results.Length);
			hits.CopyTo(0, results, 0, n);
			return n;
		}
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size = Vector2.one;
		internal override Vector2 Size => size;
	}

	public struct ContactFilter2D {
		public bool useLayerMask, useTriggers;
		public LayerMask layerMask;

		public void SetLayerMask(LayerMask mask) { layerMask = mask; useLayerMask = true; }
		internal bool Accepts(Collider2D c) => (!useLayerMask || (layerMask & 1 << c.gameObject.layer) != 0) && (useTriggers || !c.isTrigger);
	}

	public struct RaycastHit2D {
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		/// <summary>Where the cast shape's centre is at the hit.</summary>
		public Vector2 centroid { get; internal set; }
		public Vector2 normal { get; internal set; }
		public float distance { get; internal set; }
		public Rigidbody2D rigidbody => collider ? collider.attachedRigidbody : null;
		public static implicit operator bool(RaycastHit2D hit) => hit.collider;
	}

	public struct ContactPoint2D {
		public Vector2 point { get; internal set; }
		public Vector2 normal { get; internal set; }
	}

	public class Collision2D {
		/// <summary>The other collider; otherCollider is the receiver's own.</summary>
		public Collider2D collider { get; }
		public Collider2D otherCollider { get; }
		public Rigidbody2D rigidbody { get; }
		public Rigidbody2D otherRigidbody { get; }
		public Vector2 relativeVelocity { get; }
		readonly ContactPoint2D[] contacts;
		public ContactPoint2D GetContact(int index) => contacts[index];

		internal Collision2D(Collider2D self, Collider2D other, bool exit) {
			collider = other;
			otherCollider = self;
			rigidbody = other ? other.attachedRigidbody : null;
			otherRigidbody = self.attachedRigidbody;
			relativeVelocity = (rigidbody ? rigidbody.velocity : Vector2.zero) - (otherRigidbody ? otherRigidbody.velocity : Vector2.zero);
			contacts = exit || !other ? new ContactPoint2D[0] : new[] { Contact(self.bounds, other.bounds) };
		}

		/// <summary>Middle of the overlap; normal from b toward a on the axis of least penetration.</summary>
		static ContactPoint2D Contact(Bounds a, Bounds b) {
			float x0 = Mathf.Max(a.min.x, b.min.x), x1 = Mathf.Min(a.max.x, b.max.x);
			float y0 = Mathf.Max(a.min.y, b.min.y), y1 = Mathf.Min(a.max.y, b.max.y);
			Vector2 n = x1 - x0 < y1 - y0 ? new Vector2(Mathf.Sign(a.center.x - b.center.x), 0) : new Vector2(0, Mathf.Sign(a.center.y - b.center.y));
			return new ContactPoint2D { point = new Vector2((x0 + x1) / 2, (y0 + y1) / 2), normal = n };
		}
	}

	public static class Physics2D {
		public static bool queriesHitTriggers = true, queriesStartInColliders = true;
		static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
		static readonly int[] layerMasks = NewMasks();
		static Dictionary<(int, int), (Collider2D a, Collider2D b, bool trigger)> touching = new Dictionary<(int, int), (Collider2D, Collider2D, bool)>();

		static int[] NewMasks() { int[] m = new int[32]; Array.Fill(m, -1); return m; }
		static (int, int) Key(Collider2D a, Collider2D b) {
			int x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? (x, y) : (y, x);
		}

		public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true) {
			if (ignore) ignored.Add(Key(collider1, collider2));
			else ignored.Remove(Key(collider1, collider2));
		}

		/// <summary>The layer collision matrix: every layer collides with every layer until told otherwise.</summary>
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) {
			if (ignore) { layerMasks[layer1] &= ~(1 << layer2); layerMasks[layer2] &= ~(1 << layer1); }
			else { layerMasks[layer1] |= 1 << layer2; layerMasks[layer2] |= 1 << layer1; }
		}
		public static int GetLayerCollisionMask(int layer) => layerMasks[layer];

		/// <summary>
		/// The default mask of -1 hits every layer here. Unity's default leaves out the Ignore
		/// Raycast layer. The swept shape is a square of half size radius, not a circle, so near
		/// collider corners it hits sooner than a true circle cast in Unity would.
		/// </summary>
		public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance = Mathf.Infinity, int layerMask = -1) {
			RaycastHit2D[] hits = CircleCastAll(origin, radius, direction, distance, layerMask);
			return hits.Length > 0 ? hits[0] : default;
		}
		/// <summary>A circle swept against collider bounds grown by the radius.</summary>
		public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance = Mathf.Infinity, int layerMask = -1) =>
			Sweep(origin, new Vector2(radius, radius), direction, distance,
				c => (layerMask & 1 << c.gameObject.layer) != 0 && (queriesHitTriggers || !c.isTrigger)).ToArray();

		/// <summary>
		/// Slab test of a box of half size `half` moving from origin against each accepted collider's bounds;
		/// a start inside hits at distance 0 unless queriesStartInColliders is off.
		/// </summary>
		internal static List<RaycastHit2D> Sweep(Vector2 origin, Vector2 half, Vector2 direction, float distance, Func<Collider2D, bool> accept) {
			Vector2 d = direction.normalized;
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>()) {
				if (!c.enabled || !accept(c)) continue;
				Bounds b = c.bounds;
				float t0 = 0, t1 = distance;
				Vector2 n = -d;
				if (!Slab(origin.x, d.x, b.min.x - half.x, b.max.x + half.x, new Vector2(-Mathf.Sign(d.x), 0), ref t0, ref t1, ref n)
					|| !Slab(origin.y, d.y, b.min.y - half.y, b.max.y + half.y, new Vector2(0, -Mathf.Sign(d.y)), ref t0, ref t1, ref n)
					|| t0 > t1 || t0 == 0 && !queriesStartInColliders) continue;
				Vector2 p = origin + d * t0;
				hits.Add(new RaycastHit2D {
					collider = c, distance = t0, normal = n, centroid = p,
					point = new Vector2(Mathf.Clamp(p.x, b.min.x, b.max.x), Mathf.Clamp(p.y, b.min.y, b.max.y))
				});
			}
			hits.Sort((p, q) => p.distance.CompareTo(q.distance));
			return hits;
		}

		static bool Slab(float o, float d, float min, float max, Vector2 face, ref float t0, ref float t1, ref Vector2 n) {
			if (Mathf.Abs(d) < 1e-9f) return o >= min && o <= max;
			float ta = (min - o) / d, tb = (max - o) / d;
			if (ta > tb) (ta, tb) = (tb, ta);
			if (ta > t0) { t0 = ta; n = face; }
			t1 = Mathf.Min(t1, tb);
			return true;
		}

		/// <summary>
		/// One fixed step: moves the bodies, then sends enter, stay and exit messages for overlapping bounds;
		/// two colliders of which neither has a dynamic body exchange trigger messages only.
		/// </summary>
		public static bool Simulate(float step) {
			foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>()) body.Step(step);

			List<Collider2D> cols = new List<Collider2D>(Object.FindObjectsOfType<Collider2D>());
			cols.RemoveAll(c => !c.enabled);
			var now = new Dictionary<(int, int), (Collider2D a, Collider2D b, bool trigger)>();
			for (int i = 0; i < cols.Count; i++) {
				Collider2D a = cols[i];
				Bounds ba = a.bounds;
				Rigidbody2D ra = a.attachedRigidbody;
				for (int j = i + 1; j < cols.Count; j++) {
					Collider2D b = cols[j];
					Bounds bb = b.bounds;
					(int, int) k = Key(a, b);
					if (ra == b.attachedRigidbody || ignored.Contains(k) || (layerMasks[a.gameObject.layer] & 1 << b.gameObject.layer) == 0
						|| !a.isTrigger && !b.isTrigger && !Dynamic(ra) && !Dynamic(b.attachedRigidbody)
						|| ba.min.x >= bb.max.x || bb.min.x >= ba.max.x || ba.min.y >= bb.max.y || bb.min.y >= ba.max.y) continue;
					now[k] = touching.TryGetValue(k, out var old) ? old : (a, b, a.isTrigger || b.isTrigger);
				}
			}

			var before = touching;
			touching = now;
			foreach (var p in before)
				if (!now.ContainsKey(p.Key)) Both(p.Value, p.Value.trigger ? "OnTriggerExit2D" : "OnCollisionExit2D", true);
			// OnCollisionStay2D is never sent here. Pairs that keep touching get only
			// OnTriggerStay2D. Unity also sends OnCollisionStay2D on each step of a continuing
			// collision.
			foreach (var p in now)
				if (!before.ContainsKey(p.Key)) Both(p.Value, p.Value.trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", false);
				else if (p.Value.trigger) Both(p.Value, "OnTriggerStay2D", false);
			return true;
		}

		static bool Dynamic(Rigidbody2D body) => body && body.bodyType == RigidbodyType2D.Dynamic;

		static void Both((Collider2D a, Collider2D b, bool trigger) pair, string message, bool exit) {
			Send(pair.a, pair.b, message, pair.trigger, exit);
			Send(pair.b, pair.a, message, pair.trigger, exit);
		}

		/// <summary>Sends to the collider's object and, when different, to its rigidbody's object.</summary>
		static void Send(Collider2D self, Collider2D other, string message, bool trigger, bool exit) {
			if (!self || !self.gameObject.activeInHierarchy) return;
			object arg = trigger ? other : new Collision2D(self, other, exit);
			self.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody2D body = self.attachedRigidbody;
			if (body && body.gameObject != self.gameObject) body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		internal static void ResetState() {
			ignored.Clear();
			touching.Clear();
			Array.Fill(layerMasks, -1);
			queriesHitTriggers = queriesStartInColliders = true;
		}
	}
}
