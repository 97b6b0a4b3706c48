/*
 * Runs one player's time in a level: health, score, kill counts, timers, spawn setup, zombie wave
 * pacing, sound effects and a slow-motion camera that follows a bullet. PlayerEnterLevel resets
 * the counters and calls UpdateSpawnPositions, which places the player and, outside Zombie mode,
 * spawns every enemy at once. In Zombie mode, Update spawns zombies one by one through
 * SpawnNextPos and starts DelayedNextWave when a wave's kill quota is met. Kills come in through
 * AIKilled and damage through PlayerTakeDamage, and the display updates they trigger also decide
 * whether the level is completed or failed. Update does nothing unless GamemodeManager reports the
 * game is running, and LateUpdate overrides the camera while a bullet is followed.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class PlayerManager : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake to the most recently awakened component; other scripts reach the manager
	/// through it.
	/// </summary>
	public static PlayerManager Instance;
	
	public AudioSource SelfAudioSource;
	
	public AudioClip BulletWhistleSFX;
	
	BulletHandler FollowingBullet;
	public Vector3 PlayerPosition { get; set; }
	public bool IsFollowingBullet { get; private set; }
	/// <summary>
	/// The bullet's position when following began; LateUpdate drops time scale further once the
	/// bullet has moved away from it.
	/// </summary>
	Vector3 BulletFollowLastPos;
	Quaternion RotationBeforeBulletFollow = Quaternion.identity;
	/// <summary>
	/// True when the last clip given to PlaySFX asked not to be interrupted.
	/// </summary>
	bool LastWaitForFinish;
	/// <summary>
	/// Aim mode saved on entering bullet follow so ExitFollowBulletMode can restore it.
	/// </summary>
	bool AimModeBeforeBulletFollow;
	
	public Vector3 LevelStartPosition { get; private set; }
	public Quaternion LevelStartRotation { get; private set; }
	
	public UILabel HealthDisplay;
	public UILabel TargetsDisplay;
	/// <summary>
	/// A fraction where 1 means full health; the health display multiplies it by 100.
	/// </summary>
	public float PlayerHealth { get; private set; }
	
	/// <summary>
	/// Incremented once per spawned enemy and compared against TotalAIKilled to detect completion.
	/// </summary>
	public float TotalAITargets { get; private set; }
	/// <summary>
	/// Kills in the current zombie wave, cleared by DelayedNextWave.
	/// </summary>
	int TotalKilledCurWave;
	public int TotalAIKilled { get; private set; }
	public UILabel LevelNumberDisplay;
	
	public bool HasHintedCloseSoldiers { get; set; }
	public float TimeSinceCloseSoldiers { get; set; }
	
	public AudioClip PlayerDamaged;
	public List<AudioClip> FallDamage =  new List<AudioClip>();
	
	//stock ai prefabs
	public GameObject AIPrefab_1;
	public GameObject AIPrefab_2;
	
	public GameObject AIZombiePrefab;
	public GameObject ShipPrefab;
	
	public UIDraggableCamera DraggableCamera;
	public GameObject IngameUI;
	public Camera MainCamera;
	
	public int CurLevelScore { get; private set; }
	public int CurZombieWave { get; private set; }
	
	/// <summary>
	/// Seconds left before the map-fall message panel is hidden by Update.
	/// </summary>
	float MapFallMessageTimer;
	
	/// <summary>
	/// Once set, neither a timeout nor death can fail the level.
	/// </summary>
	bool LevelMarkedAsCompleted;
	
	/// <summary>
	/// Accumulated from Time.deltaTime, so it advances slowly while time scale is reduced.
	/// </summary>
	float TotalTimeInLevel;
	
	void Awake()
	{
		Instance = this;
	}
	
	public void AddScore(int ScoreInc)
	{
		CurLevelScore += ScoreInc;
	}
	
	/// <summary>
	/// Each manager is null-checked, so this works when any of them is absent; ResetMode also
	/// clears the game mode.
	/// </summary>
	public void PlayerExitLevel(bool ResetMode = false)
	{
		if (ResetMode && GamemodeManager.Instance != null)
			GamemodeManager.Instance.SetMode(GamemodeManager.Modes.None);
		
		if (DraggableCamera != null)
			DraggableCamera.enabled = false;		
		
		if (SetSoundscapeSFX.Instance != null)
			SetSoundscapeSFX.Instance.UpdateSFXSoundscape();
		
		if (GamemodeManager.Instance != null)
			GamemodeManager.Instance.isInGame = false;
		
		if (BloodScreenManager.Instance != null)
			BloodScreenManager.Instance.ClearScreen();
		
		if (EnemyManager.Instance != null)
			EnemyManager.Instance.ClearEnemies();
		
		if (GameCameraManager.Instance != null)
			GameCameraManager.Instance.SetAimMode(false);
			
		TotalTimeInLevel = 0;
	}
	
	/// <summary>
	/// With FullEnter false only the gun pools are left alone, the camera is reset and the player
	/// spawn is re-read, because UpdateSpawnPositions spawns enemies only on a full enter.
	/// </summary>
	public void PlayerEnterLevel(bool FullEnter = true)
	{	
		if (FullEnter)
			GunManager.Instance.RecreatePools();
		GameCameraManager.Instance.ResetCamera();
		
		if (FullEnter)
		{
			GamemodeManager.Instance.isInGame = false;
			
			// These must be zeroed before UpdateSpawnPositions, which adds one to TotalAITargets
			// per spawned enemy.
			CurLevelScore = 0;
			TotalAIKilled = 0;
			TotalAITargets = 0;
			TotalKilledCurWave = 0;
			
			if (BloodScreenManager.Instance != null)
				BloodScreenManager.Instance.ClearScreen();
			
			if (EnemyManager.Instance != null)
				EnemyManager.Instance.ClearEnemies();
		
			if (GameCameraManager.Instance != null)
				GameCameraManager.Instance.SetAimMode(false);
			
			if (RadarManager.Instance != null)
				RadarManager.Instance.SetRadarState(GamemodeManager.Instance.CurrentLevel != 11);
			
			if (TutorialManager.Instance != null)
				TutorialManager.Instance.ResetTutorial();	
			
		}
		
		UpdateSpawnPositions(FullEnter);
			
		if (FullEnter)
		{
			PlayerHealth = 1;
			CurZombieWave = 1;
			
			TotalSpawnedCurWave = 0;
			CurSpawnID = 0;
			TotalTimeInLevel = 0;
			HasHintedCloseSoldiers = false;
			TimeSinceCloseSoldiers = 0;
			LevelMarkedAsCompleted = false;
			
			// Lets Update begin spawning zombies at once in Zombie mode.
			WaveReady = true;
			
			UpdateHealthDisplay();
			UpdateLevelDisplay();
			// In Soldier or Beach mode a level with no enemy spawns gives 0 >= 0 here and starts
			// level completion.
			UpdateAIKileldDisplay();
			
			DraggableCamera.enabled = true;
			
			SetSoundscapeSFX.Instance.UpdateSFXSoundscape();
			GamemodeManager.Instance.isInGame = true;
		}
	}
	
	/// <summary>
	/// Reuses the wave countdown panel to show the message; Update hides it again after
	/// MapFallMessageTimer's 5 seconds. The analytics event carries the 1-based level number.
	/// </summary>
	public void ResetPlayerPosition()
	{		
		Instance.NewWaveCountdown.SetActive(true);
        
		Instance.NextWaveLabel.text = "You somehow fell out of the map! We've reset you back spawn and logged this event";
		MapFallMessageTimer = 5f;
		transform.position = LevelStartPosition;
		transform.rotation = LevelStartRotation;
		PlayerPosition = transform.position;
		
		if (GamemodeManager.Instance.CurrentMode == GamemodeManager.Modes.Beach)
			GoogleAnalytics.Instance.LogEvent("Fell out of map", 
											  "BeachMode Level: " + (GamemodeManager.Instance.CurrentLevel + 1) );
		else
			GoogleAnalytics.Instance.LogEvent("Fell out of map", 
											  "OtherMode Level: " + (GamemodeManager.Instance.CurrentLevel + 1) );
	}
	
	public void AIKilled()
	{
		TotalAIKilled += 1;
		TotalKilledCurWave += 1;
		UpdateAIKileldDisplay();
	}
	
	public void PlayerTakeDamage(float Amount, bool IsFallDamage = false)
	{
		// Health is not clamped and can go below zero.
		PlayerHealth -= Amount;
		UpdateHealthDisplay();
		// Fall damage picks a random clip from FallDamage; either clip is played with
		// WaitForFinish so later ordinary sounds cannot cut it off.
		PlaySFX(IsFallDamage ? FallDamage[Random.Range(0, FallDamage.Count)] : PlayerDamaged, true);
		BloodScreenManager.Instance.BloodScreenHit();
	}
	
	/// <summary>
	/// Soldier and Beach modes complete the level once kills reach the target count; Zombie mode
	/// has no completion here and shows the score instead.
	/// </summary>
	public void UpdateAIKileldDisplay()
	{		
		switch(GamemodeManager.Instance.CurrentMode)
		{
			case GamemodeManager.Modes.Soldier:
			{
				TargetsDisplay.text = "Targets: " + TotalAIKilled + " / " + TotalAITargets;
				if (TotalAIKilled >= TotalAITargets)
					StartCoroutine(DelayedLevelComplete());
			}
			break;
			case GamemodeManager.Modes.Zombie:
			{
				TargetsDisplay.text = "Undead Slain: " + TotalAIKilled + " - Score: " + CurLevelScore;
			}
			break;
			case GamemodeManager.Modes.Beach:
			{
				TargetsDisplay.text = "Targets: " + TotalAIKilled + " / " + TotalAITargets;
				if (TotalAIKilled >= TotalAITargets)
					StartCoroutine(DelayedLevelComplete());
			}
			break;
		}
	}
	
	IEnumerator DelayedLevelComplete()
	{
		// Set before the wait so a death or timeout during the 2 seconds no longer fails the
		// level; the wait uses scaled time.
		LevelMarkedAsCompleted = true;
		
		yield return new WaitForSeconds(2f);
		ScreenManager.Instance.SetScreen(ScreenManager.Screens.LevelComplete);
	}
	
	/// <summary>
	/// Beach and Soldier count down and fail the level at zero; Zombie counts up with no limit.
	/// </summary>
	public void UpdateLevelDisplay()
	{
		string Seconds = "0";
		string Minutes = "0";
		
		switch(GamemodeManager.Instance.CurrentMode)
		{
			case GamemodeManager.Modes.Beach:
			{
				// Beach allows 180 + 200 * level / 25 seconds, e.g. level 5 gives 220 s; at 40.3 s
				// elapsed, ceil(179.7) = 180 shows "03:00". A non-positive remainder shows
				// "00:00".
				int Seconds_Before = Mathf.CeilToInt(180 + (200 * (GamemodeManager.Instance.CurrentLevel / 25f)) - TotalTimeInLevel) % 60;
				int Minutes_Before = Mathf.FloorToInt(Mathf.CeilToInt(180 + (200 * (GamemodeManager.Instance.CurrentLevel / 25f)) - TotalTimeInLevel) / 60);
				
				Minutes = Minutes_Before > 0 ? Minutes_Before.ToString() : "00";
				Seconds = Seconds_Before > 0 ? Seconds_Before.ToString() : "00";
				
				if (Seconds.Length == 1)
					Seconds = "0" + Seconds;
				if (Minutes.Length == 1)
					Minutes = "0" + Minutes;
				
				LevelNumberDisplay.text = "Level " + (GamemodeManager.Instance.CurrentLevel + 1).ToString() + " - Time: " + Minutes + ":" + Seconds;
				// The failure check uses the unrounded remainder, so it fires only once time is
				// actually past the limit.
				if (!LevelMarkedAsCompleted && 180 + (200 * (GamemodeManager.Instance.CurrentLevel / 25f)) - TotalTimeInLevel < 0)
				{
					GamemodeManager.Instance.LastMissionFailedReason = "You ran out of time!";
					ScreenManager.Instance.SetScreen(ScreenManager.Screens.LevelFailed);
				}
			}
			break;
			case GamemodeManager.Modes.Soldier:
			{
				// Soldier has a fixed 120 second limit, e.g. 75.5 s elapsed gives ceil(44.5) = 45,
				// shown "00:45".
				int Seconds_Before = Mathf.CeilToInt(120 - TotalTimeInLevel) % 60;
				int Minutes_Before = Mathf.FloorToInt(Mathf.CeilToInt(120 - TotalTimeInLevel) / 60);
				
				Minutes = Minutes_Before > 0 ? Minutes_Before.ToString() : "00";
				Seconds = Seconds_Before > 0 ? Seconds_Before.ToString() : "00";
				
				if (Seconds.Length == 1)
					Seconds = "0" + Seconds;
				if (Minutes.Length == 1)
					Minutes = "0" + Minutes;
				
				LevelNumberDisplay.text = "Level " + (GamemodeManager.Instance.CurrentLevel + 1).ToString() + " - Time: " + Minutes + ":" + Seconds;
				if (!LevelMarkedAsCompleted && 120 - TotalTimeInLevel < 0)
				{
					GamemodeManager.Instance.LastMissionFailedReason = "You ran out of time!";
					
					ScreenManager.Instance.SetScreen(ScreenManager.Screens.LevelFailed);
				}		
			}
			break;
			case GamemodeManager.Modes.Zombie:
			{
				// Elapsed time rounds up, e.g. 61.2 s gives 62, shown "01:02".
				Seconds = (Mathf.CeilToInt(TotalTimeInLevel) % 60).ToString();
				Minutes = Mathf.FloorToInt(Mathf.CeilToInt(TotalTimeInLevel) / 60).ToString();
				
				if (Seconds.Length == 1)
					Seconds = "0" + Seconds;
				if (Minutes.Length == 1)
					Minutes = "0" + Minutes;
				
				LevelNumberDisplay.text = "Wave " + CurZombieWave + " - Time: " + Minutes + ":" + Seconds;
			}
			break;
		}
	}
	
	public void UpdateHealthDisplay()
	{
		// Rounding up means any positive health shows at least 1%.
		HealthDisplay.text = "Health: " + Mathf.CeilToInt(PlayerHealth * 100) + "%";
		
		if (PlayerHealth <= 0 && !LevelMarkedAsCompleted)
		{				
			GamemodeManager.Instance.LastMissionFailedReason = "You died!";
			// Death ends Zombie mode with its own end screen rather than a failure.
			switch(GamemodeManager.Instance.CurrentMode)
			{
				case GamemodeManager.Modes.Soldier:
				{
					ScreenManager.Instance.SetScreen(ScreenManager.Screens.LevelFailed);
				}
				break;
				case GamemodeManager.Modes.Zombie:
				{
					ScreenManager.Instance.SetScreen(ScreenManager.Screens.ZombieModeEnd);
				}
				break;
				case GamemodeManager.Modes.Beach:
				{
					ScreenManager.Instance.SetScreen(ScreenManager.Screens.LevelFailed);
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Created only on a full enter; each ship's ShipID equals its index in this list.
	/// </summary>
	public List<ShipHandler> ActiveShips { get; private set; }
	
	public void UpdateSpawnPositions(bool FullEnter = true)
	{
		GameObject NewSpawn;
		ShipHandler NewShip = null;
		
		// A full enter removes the last level's ships.
		if (FullEnter)
		{
			// A full enter removes the last level's ships.
			if (ActiveShips != null)
				foreach (ShipHandler OldShip in ActiveShips)
					Destroy(OldShip.gameObject);
			ActiveShips = new List<ShipHandler>();
		}
		
		switch (GamemodeManager.Instance.CurrentMode)
		{
		case GamemodeManager.Modes.Soldier:
		case GamemodeManager.Modes.Zombie:
		case GamemodeManager.Modes.Beach:
			{
				// Every level transform is either the player spawn or an enemy spawn; if several
				// are player spawns the last one wins.
				foreach (LevelDataHandler SpawnPos in LevelDataManager.Instance.GetCurrentLevelTransforms())
				{
					if (!SpawnPos.IsPlayerSpawn)
					{
						// Zombies are spawned by SpawnNextPos instead.
						if (FullEnter && GamemodeManager.Instance.CurrentMode != GamemodeManager.Modes.Zombie)
						{
							// In Beach mode each spawn gets a ship, numbered in spawn order, with the
							// soldier aboard.
							if (GamemodeManager.Instance.CurrentMode == GamemodeManager.Modes.Beach)
							{
								// ShipID is the count before adding, so ships are numbered 0, 1, 2
								// in spawn order.
								NewShip = (Instantiate(ShipPrefab, SpawnPos.transform.position, SpawnPos.transform.rotation) as GameObject).GetComponent<ShipHandler>();
								NewShip.ShipID = ActiveShips.Count;
								ActiveShips.Add(NewShip);
							}
							
							// Each soldier uses either prefab with even odds; in Beach mode it is
							// placed at and parented to its ship.
							NewSpawn = Instantiate(Random.Range(0f,1f) > 0.5f ? AIPrefab_1 : AIPrefab_2, 	 
								NewShip != null ? NewShip.transform.position : SpawnPos.transform.position,
								SpawnPos.transform.rotation) as GameObject;
							
							if (NewShip != null)
								NewSpawn.transform.parent = NewShip.transform;
						
							EnemyManager.Instance.SpawnEnemies(NewSpawn, NewShip); 
								
							TotalAITargets += 1;
						}
					}
					else
					{
						// The player starts 1.5 units along the spawn's up axis.
						PlayerPosition = SpawnPos.transform.position + SpawnPos.transform.up * 1.5f;
						LevelStartPosition = PlayerPosition;
						LevelStartRotation = SpawnPos.transform.rotation;							
						
						PlayerMovementController.Instance.SetSpawn(LevelStartPosition, LevelStartRotation);
					}
				}
			}
			break;
		}		
	}
	
	/// <summary>
	/// Cursor into the level transforms that wraps to 0 at the end.
	/// </summary>
	int CurSpawnID;
	int TotalSpawnedCurWave;
	/// <summary>
	/// Spawns one zombie at the next enemy spawn in round-robin order, recursing past player
	/// spawns; e.g. with [player, A, B] and cursor 0 it spawns at A and leaves the cursor at 2. The
	/// list needs at least one non-player spawn.
	/// </summary>
	void SpawnNextPos()
	{
		LevelDataHandler SpawnPos = LevelDataManager.Instance.GetCurrentLevelTransforms()[CurSpawnID];
		CurSpawnID += 1;
		if (CurSpawnID >= LevelDataManager.Instance.GetCurrentLevelTransforms().Count) CurSpawnID = 0;
		
		if (SpawnPos.IsPlayerSpawn)
		{
			SpawnNextPos();
			return;
		}
		GameObject NewSpawn;
		NewSpawn = Instantiate(AIZombiePrefab, 	 
						       SpawnPos.transform.position,
						       SpawnPos.transform.rotation) as GameObject;
							
		EnemyManager.Instance.SpawnEnemies(NewSpawn, null); 
		TotalSpawnedCurWave += 1;
		TotalAITargets += 1;
	}
	
	public GameObject NewWaveCountdown;
	public UILabel NextWaveLabel;
	/// <summary>
	/// Gates zombie spawning; cleared while the between-wave countdown runs.
	/// </summary>
	bool WaveReady;
	/// <summary>
	/// Shows a three-second countdown using NGUI color markup, then resets the wave counters,
	/// clears leftover enemies and lets spawning resume.
	/// </summary>
	IEnumerator DelayedNextWave()
	{
		NewWaveCountdown.SetActive(true);
		NextWaveLabel.text = "Next wave starting in [dd6666]3[-]";
		yield return new WaitForSeconds(1);
		NextWaveLabel.text = "Next wave starting in [dd6666]2[-]";
		yield return new WaitForSeconds(1);
		NextWaveLabel.text = "Next wave starting in [dd6666]1[-]";
		yield return new WaitForSeconds(1);
		GunManager.Instance.RecreatePools();
		
		WaveReady = true;
		TotalSpawnedCurWave = 0;
		TotalKilledCurWave = 0;
		
		EnemyManager.Instance.ClearEnemies();
		UpdateLevelDisplay();
		
		NewWaveCountdown.SetActive(false);
	}
	
	void Update()
	{
		if (!GamemodeManager.Instance.isInGame) return;
		
		if (MapFallMessageTimer > 0)
		{
			MapFallMessageTimer -= Time.deltaTime;
		
			if (MapFallMessageTimer <= 0)
			{
				Instance.NewWaveCountdown.SetActive(false);
			}
		}
		
		if (!IsFollowingBullet)
		{
			// While following a bullet, LateUpdate positions the camera instead.
			MainCamera.transform.position = transform.position;
		}
		
		TotalTimeInLevel += Time.deltaTime;
		UpdateLevelDisplay();
		
		if (GamemodeManager.Instance.CurrentMode == GamemodeManager.Modes.Zombie)
		{
			// Wave n ends after 2n kills, e.g. 2 for wave 1 and 4 for wave 2; after the increment
			// the new quota exceeds the kill count, so this fires once per wave.
			if (TotalKilledCurWave >= 2 * CurZombieWave)
			{				
				WaveReady = false;
				CurZombieWave += 1;
				StartCoroutine(DelayedNextWave());
			}
			// At most one zombie per frame, until 2n have spawned, with alive enemies capped at 3
			// * (1 + n / 4) using integer division and never 15 or more, e.g. 3 for waves 1 to 3
			// and 6 for waves 4 to 7.
			if (WaveReady)
			if (TotalSpawnedCurWave < 2 * CurZombieWave 
				&& EnemyManager.Instance.TotalAliveEnemies < 3 * (1 + CurZombieWave/4)
				&& EnemyManager.Instance.TotalAliveEnemies < 15)
			{
				SpawnNextPos();
			}
		}
	}
	
	/// <summary>
	/// Runs after Update, so it overrides the camera placement made there; the camera sits 0.027
	/// behind and 0.008 above the bullet, looking 0.03 ahead.
	/// </summary>
	void LateUpdate()
	{
		if (IsFollowingBullet)
		{		
			// Slow motion starts at 0.1 on entry and drops to 0.01 once the bullet has left its
			// starting point.
			if (FollowingBullet.transform.position != BulletFollowLastPos)
				Time.timeScale = 0.01f;
			
			MainCamera.transform.position = FollowingBullet.transform.position + 
										    FollowingBullet.transform.forward * -0.027f +
									  	    FollowingBullet.transform.up * 0.008f ;
			
			MainCamera.transform.LookAt(FollowingBullet.transform.position + FollowingBullet.transform.forward * 0.03f);									   
		}
	}
	
	/// <summary>
	/// A clip played with WaitForFinish cannot be replaced by a non-waiting clip while it is still
	/// playing; a waiting clip always replaces whatever plays.
	/// </summary>
	public void PlaySFX(AudioClip Clip, bool WaitForFinish = false)
	{
		if (LastWaitForFinish && !WaitForFinish)
		if (SelfAudioSource.isPlaying)
			return;
		
		LastWaitForFinish = WaitForFinish;
		
		SelfAudioSource.clip = Clip;
		SelfAudioSource.Play();
	}
	
	public IEnumerator PlaySFXDelay(AudioClip Clip, float Delay)
	{
		yield return new WaitForSeconds(Delay);
		PlaySFX(Clip);
	}
	
	public IEnumerator TakeDamageDelay(float Damage, float Delay)
	{
		yield return new WaitForSeconds(Delay);
		PlayerTakeDamage(Damage);
	}
	
	/// <summary>
	/// Aim mode and camera rotation are saved before they are changed; the near clip plane is
	/// reduced so the camera can sit close behind the bullet.
	/// </summary>
	public void EnterFollowBulletMode(BulletHandler BulletToFollow)
	{
		AimModeBeforeBulletFollow = GameCameraManager.Instance.AimMode;
		RotationBeforeBulletFollow = MainCamera.transform.rotation;
		
		GameCameraManager.Instance.SetAimMode(false);
		MainCamera.nearClipPlane = 0.01f;
		GunManager.Instance.HideGunModel(true);
		
		IsFollowingBullet = true;
		FollowingBullet = BulletToFollow;
		BulletFollowLastPos = BulletToFollow.transform.position;
		Time.timeScale = 0.1f;
		
		if (IngameUI != null)
			IngameUI.SetActive(false);
	}
	
	/// <summary>
	/// Does nothing unless a bullet is being followed; restores time scale, clip plane, UI, aim
	/// mode and gun visibility, hiding the gun again if aim mode was on before.
	/// </summary>
	public void ExitFollowBulletMode()
	{
		if (IsFollowingBullet)
		{
			IsFollowingBullet = false;
			FollowingBullet = null;
			Time.timeScale = 1f;
			MainCamera.nearClipPlane = 0.5f;
			GunManager.Instance.HideGunModel(AimModeBeforeBulletFollow);
			GameCameraManager.Instance.SetAimMode(AimModeBeforeBulletFollow);
			
			if (IngameUI != null)
				IngameUI.SetActive(true);
			
			MainCamera.transform.localPosition = Vector3.zero;
			MainCamera.transform.rotation = RotationBeforeBulletFollow;
			
			// Reapplies the camera reset at the end of the frame, after that frame's other updates
			// have run.
			StartCoroutine(SetPosRotAgain());
		}
	}
	
	IEnumerator SetPosRotAgain()
	{
		yield return new WaitForEndOfFrame();
		MainCamera.transform.localPosition = Vector3.zero;
		MainCamera.transform.rotation = RotationBeforeBulletFollow;
	}
}
