/*
 * Each time it is enabled, shows the stored zombie highscore, or 0 if none is saved.
 */
using UnityEngine;

public class SetZombieHighscore : MonoBehaviour
{
	private UILabel SelfLabel;
	
	void Awake()
	{
		SelfLabel = GetComponent<UILabel>();
	}
	
	void OnEnable()
	{
		SelfLabel.text = "Highscore: "+PlayerPrefs.GetInt("ZombieHighscore", 0);
	}
}
