/*
 * Each time it is enabled, fills the label with the current level score and AI kill count.
 */
using UnityEngine;

public class SetZombieFinalScores : MonoBehaviour
{
	public UILabel SelfLabel;
	
	void OnEnable()
	{
		SelfLabel.text = "Score: "+PlayerManager.Instance.CurLevelScore+"\nKilled: "+PlayerManager.Instance.TotalAIKilled;
	}
}
