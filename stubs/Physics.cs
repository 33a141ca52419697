// Stand-in for the Unity engine's physics queries (colliders, Physics.Raycast, layers) and the
// contact data a host delivers (Collision, ContactPoint). No contact detection, no solver.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		public bool enabled = true;

		// Distance along the ray to the surface and the normal there; the ray starts outside.
		internal abstract bool Intersect(Ray ray, out float distance, out Vector3 normal);

		internal static bool Sphere(Ray ray, Vector3 centre, float radius, out float distance, out Vector3 normal)
		{
			Vector3 oc = ray.origin - centre;
			float b = Vector3.Dot(oc, ray.direction), c = Vector3.Dot(oc, oc) - radius * radius;
			float h = b * b - c;
			distance = h < 0 ? -1 : -b - (float)Math.Sqrt(h);
			normal = (ray.origin + ray.direction * distance - centre).normalized;
			return h >= 0 && distance >= 0;
		}
	}

	// Axis-aligned box around the object's position.
	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;

		internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
		{
			Vector3 c = transform.position + center;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { c.x - size.x / 2, c.y - size.y / 2, c.z - size.z / 2 }, hi = { c.x + size.x / 2, c.y + size.y / 2, c.z + size.z / 2 };
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			float[] n = new float[3];
			normal = Vector3.zero;
			distance = -1;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-8f)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				if (Math.Min(t1, t2) > near)
				{
					near = Math.Min(t1, t2);
					n = new float[3];
					n[i] = d[i] > 0 ? -1 : 1;
				}
				far = Math.Min(far, Math.Max(t1, t2));
			}
			if (near > far || near < 0) return false;
			distance = near;
			normal = new Vector3(n[0], n[1], n[2]);
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
		{
			return Sphere(ray, transform.position + center, radius, out distance, out normal);
		}
	}

	// Upright capsule; its velocity is how far it moved in the last frame, per second.
	public class CharacterController : Collider
	{
		public float radius = 0.5f, height = 2;
		public Vector3 velocity { get; private set; }
		Vector3? last;

		internal void Track(float seconds)
		{
			if (last.HasValue && seconds > 0) velocity = (transform.position - last.Value) / seconds;
			last = transform.position;
		}

		internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
		{
			Vector3 half = Vector3.up * Math.Max(height / 2 - radius, 0);
			Vector3 a = transform.position - half, b = transform.position + half;
			// The side: closest approach of the ray to the axis, within the segment.
			Vector3 ba = b - a, oa = ray.origin - a, d = ray.direction;
			float baba = Vector3.Dot(ba, ba), bard = Vector3.Dot(ba, d), baoa = Vector3.Dot(ba, oa);
			float k2 = baba - bard * bard, k1 = baba * Vector3.Dot(oa, d) - baoa * bard;
			float k0 = baba * Vector3.Dot(oa, oa) - baoa * baoa - radius * radius * baba;
			float h = k1 * k1 - k2 * k0;
			if (h >= 0 && k2 > 1e-8f)
			{
				float t = (-k1 - (float)Math.Sqrt(h)) / k2, y = baoa + t * bard;
				if (t >= 0 && y > 0 && y < baba)
				{
					distance = t;
					Vector3 p = ray.origin + d * t;
					normal = (p - (a + ba * (y / baba))).normalized;
					return true;
				}
			}
			// The round ends.
			float da, db;
			Vector3 na, nb;
			bool ha = Sphere(ray, a, radius, out da, out na), hb = Sphere(ray, b, radius, out db, out nb);
			distance = ha && (!hb || da < db) ? da : db;
			normal = ha && (!hb || da < db) ? na : nb;
			return ha || hb;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics
	{
		// The nearest enabled collider of an active object on a layer in the mask.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			Ray ray = new Ray(origin, direction);
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider c in Engine.SceneObjects().Where(g => (layerMask & (1 << g.layer)) != 0).SelectMany(g => g.components.OfType<Collider>()))
			{
				float distance;
				Vector3 normal;
				if (c.enabled && c.Intersect(ray, out distance, out normal) && distance <= maxDistance && (!found || distance < hitInfo.distance))
				{
					hitInfo = new RaycastHit { point = ray.origin + ray.direction * distance, normal = normal, distance = distance, collider = c };
					found = true;
				}
			}
			return found;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}

		// Contacts are not detected here, so there is nothing to ignore.
		public static void IgnoreCollision(Collider collider1, Collider collider2) { }
	}

	public struct LayerMask
	{
		internal static readonly List<string> names = new List<string>();
		int mask;

		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int i) { return new LayerMask { mask = i }; }

		// The project's layers are numbered from 8 up, in the order their names are first asked for.
		public static int NameToLayer(string layerName)
		{
			if (!names.Contains(layerName)) names.Add(layerName);
			return names.IndexOf(layerName) + 8;
		}
	}

	public struct ContactPoint
	{
		public ContactPoint(Vector3 point, Vector3 normal) { this.point = point; this.normal = normal; }
		public Vector3 point { get; private set; }
		public Vector3 normal { get; private set; }
	}

	// Built by whoever plays the physics engine, and delivered with SendMessage("OnCollisionEnter").
	public class Collision
	{
		public Collision(GameObject other, Vector3 relativeVelocity, params ContactPoint[] contacts)
		{
			gameObject = other;
			this.relativeVelocity = relativeVelocity;
			this.contacts = contacts;
		}

		public GameObject gameObject { get; private set; }
		public Vector3 relativeVelocity { get; private set; }
		public ContactPoint[] contacts { get; private set; }
	}

	public struct NavMeshHit
	{
		public bool hit { get; internal set; }
	}

	// Every point is walkable: the hit is the point itself.
	public static class NavMesh
	{
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit { hit = true };
			return true;
		}
	}
}
