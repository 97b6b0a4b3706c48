using UnityEngine;

/// <summary>
/// A spawn point of a level: the player's, or else a soldier's (a ship's in Beach mode).
/// </summary>
public class LevelDataHandler : MonoBehaviour
{
	public bool IsPlayerSpawn;
}
