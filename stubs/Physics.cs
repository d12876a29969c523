// Stand-in for Unity's physics (UnityEngine), plain: a collider is a box round its transform, a rigidbody only holds its values.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum RigidbodyConstraints { None, FreezeAll }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public RigidbodyConstraints constraints;
		public bool isKinematic;
	}

	public class Collider : Component
	{
		public Vector3 size = new Vector3(1, 1, 1);
		public bool isTrigger;

		/// <summary>
		/// The box is aligned to the world axes and ignores the transform's rotation, unlike
		/// Unity's colliders.
		/// </summary>
		internal Vector3 min { get { return transform.position - size * 0.5f; } }
		internal Vector3 max { get { return transform.position + size * 0.5f; } }
	}

	public struct ContactPoint
	{
		public Vector3 point;
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
	}

	public class Collision
	{
		public Collider collider;
		public ContactPoint[] contacts;

		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public static class Physics
	{
		internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static List<Collider> Colliders()
		{
			return Engine.scene.Where(g => g.activeInHierarchy && g.collider != null).Select(g => g.collider).ToList();
		}

		// The nearest box that the ray enters: one holding the origin is not hit.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit();
			foreach (Collider c in Colliders())
			{
				float near = float.MinValue, far = float.MaxValue;
				Vector3 min = c.min, max = c.max;
				for (int i = 0; i < 3; i++)
				{
					if (direction[i] == 0)
					{
						if (origin[i] < min[i] || origin[i] > max[i])
							far = -1;
						continue;
					}
					float t1 = (min[i] - origin[i]) / direction[i], t2 = (max[i] - origin[i]) / direction[i];
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (near > 0 && near <= far && near <= maxDistance)
				{
					maxDistance = near;
					hit.collider = c;
					hit.point = origin + direction * near;
				}
			}
			return hit.collider != null;
		}

		internal static void Step()
		{
			List<Collider> colliders = Colliders();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
					if (Overlap(colliders[i], colliders[j]))
						now.Add((colliders[i], colliders[j]));
			foreach ((Collider a, Collider b) in now.Except(touching))
				Touch(a, b, "Enter");
			foreach ((Collider a, Collider b) in touching.Except(now))
				Touch(a, b, "Exit");
			touching = now;
		}

		static bool Overlap(Collider a, Collider b)
		{
			for (int i = 0; i < 3; i++)
				if (a.min[i] >= b.max[i] || b.min[i] >= a.max[i])
					return false;
			return true;
		}

		static void Touch(Collider a, Collider b, string phase)
		{
			// Any two overlapping colliders get messages here, even when neither has a Rigidbody.
			// Unity sends trigger and collision messages only when one of the pair has a
			// Rigidbody.
			if (a.isTrigger || b.isTrigger)
			{
				Engine.Send(a.gameObject, "OnTrigger" + phase, b);
				Engine.Send(b.gameObject, "OnTrigger" + phase, a);
				return;
			}
			Vector3 low = new Vector3(Math.Max(a.min.x, b.min.x), Math.Max(a.min.y, b.min.y), Math.Max(a.min.z, b.min.z));
			Vector3 high = new Vector3(Math.Min(a.max.x, b.max.x), Math.Min(a.max.y, b.max.y), Math.Min(a.max.z, b.max.z));
			// A single contact is given, at the centre of the overlap box.
			ContactPoint[] contacts = { new ContactPoint { point = (low + high) * 0.5f } };
			Engine.Send(a.gameObject, "OnCollision" + phase, new Collision { collider = b, contacts = contacts });
			Engine.Send(b.gameObject, "OnCollision" + phase, new Collision { collider = a, contacts = contacts });
		}
	}
}
