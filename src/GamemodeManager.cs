using UnityEngine;
using System.Collections.Generic;

public class GamemodeManager : MonoBehaviour
{
	public static GamemodeManager Instance;
	
	public enum Modes { None, Soldier, Zombie, Beach }
	
	public Modes CurrentMode { get; private set; }
	public int CurrentLevel { get; set; }
	public bool isInGame;
	public string LastMissionFailedReason;
	
	// Levels (0 based) whose ships take the unshuffled landing slots.
	public List<int> BossLevels = new List<int>();
	
	public bool IsBossLevel { get { return BossLevels.Contains(CurrentLevel); } }
	
	void Awake()
	{
		Instance = this;
	}
	
	public void SetMode(Modes NewMode)
	{
		CurrentMode = NewMode;
		SkyboxManager.Instance.SetSkybox(NewMode == Modes.Zombie ? SkyboxManager.SkyboxModes.Spooky : 
										  NewMode == Modes.Beach ? SkyboxManager.SkyboxModes.Beach : SkyboxManager.SkyboxModes.Normal);
	}
}
