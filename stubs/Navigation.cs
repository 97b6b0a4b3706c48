// Stand-in for Unity's navigation (UnityEngine): navmesh areas are named boxes that the scene adds,
// and an agent moves in a straight line to its destination at its speed.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct NavMeshHit
	{
		public Vector3 position;
		public float distance;
		public bool hit;
	}

	public static class NavMesh
	{
		internal static List<string> AreaNames = new List<string>();
		internal static List<(int Layer, Bounds Box)> Areas = new List<(int, Bounds)>();

		/// <summary>The scene's part: a walkable box of the named area.</summary>
		public static void AddArea(string areaName, Bounds box)
		{
			if (!AreaNames.Contains(areaName))
				AreaNames.Add(areaName);
			Areas.Add((GetNavMeshLayerFromName(areaName), box));
		}

		public static int GetNavMeshLayerFromName(string layerName) { return AreaNames.IndexOf(layerName); }

		static IEnumerable<Bounds> Masked(int areaMask)
		{
			return Areas.Where(a => a.Layer >= 0 && (areaMask & (1 << a.Layer)) != 0).Select(a => a.Box);
		}

		/// <summary>The nearest point of a masked area, if one lies within maxDistance.</summary>
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit();
			foreach (Bounds box in Masked(areaMask))
			{
				Vector3 p = box.ClosestPoint(sourcePosition);
				float d = Vector3.Distance(p, sourcePosition);
				if (d <= maxDistance && (!hit.hit || d < hit.distance))
					hit = new NavMeshHit { position = p, distance = d, hit = true };
			}
			return hit.hit;
		}

		/// <summary>The nearest point on a side of the masked area nearest the source.</summary>
		public static bool FindClosestEdge(Vector3 sourcePosition, out NavMeshHit hit, int areaMask)
		{
			if (!SamplePosition(sourcePosition, out hit, float.MaxValue, areaMask))
				return false;
			Bounds box = Masked(areaMask).OrderBy(b => Vector3.Distance(b.ClosestPoint(sourcePosition), sourcePosition)).First();
			Vector3 p = hit.position;
			float[] sides = { p.x - box.min.x, box.max.x - p.x, p.z - box.min.z, box.max.z - p.z };
			int nearest = System.Array.IndexOf(sides, sides.Min());
			if (nearest < 2) p.x = nearest == 0 ? box.min.x : box.max.x;
			else p.z = nearest == 2 ? box.min.z : box.max.z;
			hit = new NavMeshHit { position = p, distance = Vector3.Distance(p, sourcePosition), hit = true };
			return true;
		}
	}

	/// <summary>Moves while enabled and not stopped; calls on a disabled agent do nothing.</summary>
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public float stoppingDistance;
		public float baseOffset;
		bool Stopped;
		public Vector3 destination { get; private set; }
		public bool hasPath { get; private set; }
		public bool pathPending { get { return false; } }
		public Vector3 velocity { get; private set; }
		public float remainingDistance { get { return hasPath ? Vector3.Distance(transform.position, destination) : 0f; } }

		public bool SetDestination(Vector3 target)
		{
			if (!isActiveAndEnabled)
				return false;
			destination = target;
			hasPath = true;
			return true;
		}

		public void Stop() { if (isActiveAndEnabled) Stopped = true; }
		public void Resume() { if (isActiveAndEnabled) Stopped = false; }

		internal override void Tick()
		{
			velocity = Vector3.zero;
			if (!hasPath || Stopped)
				return;
			Vector3 toGo = destination - transform.position;
			float step = speed * Time.deltaTime;
			if (toGo.magnitude <= step)
			{
				transform.position = destination;
				hasPath = false;
				return;
			}
			velocity = toGo.normalized * speed;
			transform.position += velocity * Time.deltaTime;
		}
	}
}
