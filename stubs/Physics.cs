// Stand-in for Unity's physics (UnityEngine): box colliders as world-aligned boxes, raycasts against
// them with a layer mask, and rigidbodies whose flags the game sets (no simulation runs).
using System;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component { }

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		/// <summary>The box in world space, scaled by the object's scale; rotation is not applied.</summary>
		internal Bounds WorldBox
		{
			get
			{
				Vector3 s = transform.lossyScale;
				Vector3 scaled = Vector3.Scale(size, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
				return new Bounds(transform.position + Vector3.Scale(center, s), scaled);
			}
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public Vector3 normal;
		public float distance;
	}

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			return Raycast(origin, direction, out _, maxDistance, layerMask);
		}

		/// <summary>The nearest box hit within the distance, on a layer in the mask. Rays that start inside a box pass through it.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			float best = maxDistance;
			foreach (BoxCollider box in Host.Objects.ToList().Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
														.SelectMany(g => g.Components.OfType<BoxCollider>()))
			{
				Bounds b = box.WorldBox;
				float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
				int axis = -1;
				for (int i = 0; i < 3; i++)
				{
					if (Math.Abs(d[i]) < 1e-8f)
					{
						if (origin[i] < b.min[i] || origin[i] > b.max[i]) { exit = -1; break; }
						continue;
					}
					float t1 = (b.min[i] - origin[i]) / d[i], t2 = (b.max[i] - origin[i]) / d[i];
					if (Math.Min(t1, t2) > enter) { enter = Math.Min(t1, t2); axis = i; }
					exit = Math.Min(exit, Math.Max(t1, t2));
				}
				if (axis < 0 || enter < 0 || enter > exit || enter > best)
					continue;
				best = enter;
				Vector3 normal = Vector3.zero;
				normal[axis] = d[axis] > 0 ? -1 : 1;
				hitInfo = new RaycastHit { collider = box, point = origin + d * enter, normal = normal, distance = enter };
			}
			return hitInfo.collider != null;
		}
	}

	public class Rigidbody : Component
	{
		public bool useGravity = true;
		public bool isKinematic;
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
	}
}
