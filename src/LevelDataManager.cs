using UnityEngine;
using System.Collections.Generic;

public class LevelDataManager : MonoBehaviour
{
	public static LevelDataManager Instance;
	
	[System.Serializable]
	public class LevelData
	{
		public List<LevelDataHandler> SpawnPoints = new List<LevelDataHandler>();
		public List<Transform> PatrolPoints = new List<Transform>();
	}
	
	// Indexed by level number.
	public List<LevelData> Levels = new List<LevelData>();
	
	void Awake()
	{
		Instance = this;
	}
	
	public List<LevelDataHandler> GetCurrentLevelTransforms()
	{
		return Levels[GamemodeManager.Instance.CurrentLevel].SpawnPoints;
	}
	
	public bool HasLevelPatrolPoints()
	{
		return Levels[GamemodeManager.Instance.CurrentLevel].PatrolPoints.Count > 0;
	}
	
	/// <summary>
	/// The nearest patrol point not in Visited, or a zero vector when every point was visited.
	/// </summary>
	public Vector3 GetNearestPatrolPoint(Vector3 Position, List<Vector3> Visited)
	{
		Vector3 Nearest = Vector3.zero;
		float NearestDistance = float.MaxValue;
		
		foreach (Transform Point in Levels[GamemodeManager.Instance.CurrentLevel].PatrolPoints)
		{
			if (Visited.Contains(Point.position))
				continue;
			
			float Distance = Vector3.Distance(Position, Point.position);
			if (Distance < NearestDistance)
			{
				Nearest = Point.position;
				NearestDistance = Distance;
			}
		}
		
		return Nearest;
	}
}
