using UnityEngine;
using System.Collections.Generic;

public class ScreenManager : MonoBehaviour
{
	public static ScreenManager Instance;
	
	public enum Screens { LevelComplete, LevelFailed, ZombieModeEnd }
	
	// One panel per screen, in the order of Screens.
	public List<GameObject> ScreenPanels = new List<GameObject>();
	public UILabel FailedReasonLabel;
	
	void Awake()
	{
		Instance = this;
	}
	
	/// <summary>
	/// An end screen ends the level, then shows its panel and hides the others. The zombie
	/// highscore is saved before its panel is enabled, so the panel's labels read the new values.
	/// </summary>
	public void SetScreen(Screens Screen)
	{
		PlayerManager.Instance.PlayerExitLevel();
		
		if (Screen == Screens.LevelFailed)
			FailedReasonLabel.text = GamemodeManager.Instance.LastMissionFailedReason;
		
		if (Screen == Screens.ZombieModeEnd && PlayerManager.Instance.CurLevelScore > PlayerPrefs.GetInt("ZombieHighscore", 0))
			PlayerPrefs.SetInt("ZombieHighscore", PlayerManager.Instance.CurLevelScore);
		
		for (int i = 0; i < ScreenPanels.Count; i++)
			ScreenPanels[i].SetActive(i == (int)Screen);
	}
}
