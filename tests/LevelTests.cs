/*
 * Level-flow tests that start a mode and level through Play.Start, advance simulated time with
 * Host.Run or Host.Step, then check the player HUD texts, the result screens and the manager
 * singletons. Scene.Screens[0] acts as the completion screen and Screens[1] as the failure screen,
 * and the level index passed in is displayed one higher, so index 1 reads "Level 2".
 */
using UnityEngine;
using Xunit;
using Modes = GamemodeManager.Modes;

public class LevelTests
{
	static PlayerManager Player { get { return PlayerManager.Instance; } }

	[Fact]
	public void SoldierLevelStartPlacesSoldiersPlayerAndHud()
	{
		Play.Start(Modes.Soldier, 1);

		Assert.Equal(3, EnemyManager.Instance.Enemies.Count);
		Assert.Equal(new Vector3(0, 1.5f, 0), Player.transform.position);
		Assert.Equal("Health: 100%", Player.HealthDisplay.text);
		Assert.Equal("Targets: 0 / 3", Player.TargetsDisplay.text);
		// Soldier level index 1 gets 120 s, shown as 02:00.
		Assert.Equal("Level 2 - Time: 02:00", Player.LevelNumberDisplay.text);
		Assert.True(RadarManager.Instance.RadarPanel.activeSelf);
		Assert.False(TutorialManager.Instance.TutorialPanel.activeSelf);
		Assert.Equal(GunManager.Instance.BulletPoolSize, GunManager.Instance.BulletPool.Count);
		Assert.True(GamemodeManager.Instance.isInGame);

		// 2.1 s covers the soundscape's fade out, clip switch and fade back to full volume.
		Host.Run(2.1f);
		Assert.Equal(SetSoundscapeSFX.Instance.SoldierModeSFX, SetSoundscapeSFX.Instance.SelfSource.clip);
		Assert.Equal(1f, SetSoundscapeSFX.Instance.SelfSource.volume);
	}

	[Fact]
	public void RunningOutOfTimeFailsTheLevelAndStopsTheClock()
	{
		Scene scene = Play.Start(Modes.Soldier, 1);

		// 120 - 61.3 leaves 58.7 s, displayed as 00:59, so partial seconds round up.
		Host.Run(61.3f);
		Assert.Equal("Level 2 - Time: 00:59", Player.LevelNumberDisplay.text);
		// Elapsed time is now 119.9 s, 0.1 s short of the limit, so the failure screen is still
		// hidden.
		Host.Run(58.6f);
		Assert.False(scene.Screens[1].activeSelf);
		Host.Run(0.2f);
		Assert.True(scene.Screens[1].activeSelf);
		Assert.Equal("You ran out of time!", ScreenManager.Instance.FailedReasonLabel.text);
		Assert.Equal("Level 2 - Time: 00:00", Player.LevelNumberDisplay.text);
		Assert.False(GamemodeManager.Instance.isInGame);
		Assert.Empty(EnemyManager.Instance.Enemies);

		// Beach levels get 180 s plus 8 s a level.
		scene = Play.Start(Modes.Beach, 1);
		// Index 1 gives 180 + 8 = 188 s; 187.9 s leaves 0.1 s, shown as 00:01.
		Host.Run(187.9f);
		Assert.Equal("Level 2 - Time: 00:01", Player.LevelNumberDisplay.text);
		Assert.False(scene.Screens[1].activeSelf);
		Host.Run(0.2f);
		Assert.True(scene.Screens[1].activeSelf);
	}

	[Fact]
	public void LastKillCompletesTheLevelTwoSecondsLater()
	{
		Scene scene = Play.Start(Modes.Soldier, 2);
		Host.Step();

		EnemyManager.Instance.Enemies[0].KillAI();
		// Soldier level index 2 has two targets, and each KillAI updates the count at once.
		Assert.Equal("Targets: 1 / 2", Player.TargetsDisplay.text);
		EnemyManager.Instance.Enemies[1].KillAI();
		Assert.Equal("Targets: 2 / 2", Player.TargetsDisplay.text);

		// The completion screen appears between 1.9 and 2.1 s after the last kill.
		Host.Run(1.9f);
		Assert.False(scene.Screens[0].activeSelf);
		Host.Run(0.2f);
		Assert.True(scene.Screens[0].activeSelf);
		Assert.False(GamemodeManager.Instance.isInGame);

		// Dying after the level is complete fails nothing.
		Player.PlayerTakeDamage(2);
		Assert.False(scene.Screens[1].activeSelf);
	}

	[Fact]
	public void DamageShowsHealthSoundAndBloodUntilDeath()
	{
		Scene scene = Play.Start(Modes.Soldier, 1);

		// Health runs down from 1; 0.255 leaves 0.745, displayed as 75%.
		Player.PlayerTakeDamage(0.255f);
		Assert.Equal("Health: 75%", Player.HealthDisplay.text);
		Assert.Equal(Player.PlayerDamaged, Player.SelfAudioSource.clip);
		Assert.Equal(1f, BloodScreenManager.Instance.BloodOverlay.alpha);
		Host.Run(0.5f);
		Assert.InRange(BloodScreenManager.Instance.BloodOverlay.alpha, 0.4f, 0.6f);

		Player.PlayerTakeDamage(0.1f, true);
		// The fall flag plays FallDamage[0] instead of PlayerDamaged; total damage of 0.355 is not
		// fatal.
		Assert.Equal(Player.FallDamage[0], Player.SelfAudioSource.clip);
		Assert.False(scene.Screens[1].activeSelf);

		// Another 0.7 brings damage to 1.055, past full health, so the level fails with the death
		// reason.
		Player.PlayerTakeDamage(0.7f);
		Assert.True(scene.Screens[1].activeSelf);
		Assert.Equal("You died!", ScreenManager.Instance.FailedReasonLabel.text);
	}

	[Fact]
	public void FallingOutOfTheMapResetsThePlayerAndLogsTheEvent()
	{
		Play.Start(Modes.Soldier, 1);
		Player.transform.position = new Vector3(5, -300, 5);

		Player.ResetPlayerPosition();
		Assert.Equal(new Vector3(0, 1.5f, 0), Player.transform.position);
		Assert.Equal(Player.PlayerPosition, Player.transform.position);
		Assert.True(Player.NewWaveCountdown.activeSelf);
		Assert.StartsWith("You somehow fell out of the map!", Player.NextWaveLabel.text);
		// The analytics label names soldier mode as OtherMode and carries the displayed level
		// number.
		Assert.Equal(("Fell out of map", "OtherMode Level: 2"), GoogleAnalytics.Instance.Events[0]);
		Host.Run(4.9f);
		Assert.True(Player.NewWaveCountdown.activeSelf);
		Host.Run(0.2f);
		Assert.False(Player.NewWaveCountdown.activeSelf);

		Play.Start(Modes.Beach, 0);
		Player.ResetPlayerPosition();
		Assert.Equal(new Vector3(0, 1.5f, -950), Player.transform.position);
		// Events[0] is the beach event, so the earlier event does not carry over through
		// Play.Start.
		Assert.Equal(("Fell out of map", "BeachMode Level: 1"), GoogleAnalytics.Instance.Events[0]);
	}

	[Fact]
	public void ExitingKeepsTheModeUnlessReset()
	{
		Play.Start(Modes.Soldier, 1);
		GameCameraManager.Instance.SetAimMode(true);

		// Without an argument the exit clears enemies, aim mode and camera dragging but keeps
		// CurrentMode.
		Player.PlayerExitLevel();
		Host.Step();
		Assert.False(GamemodeManager.Instance.isInGame);
		Assert.Equal(Modes.Soldier, GamemodeManager.Instance.CurrentMode);
		Assert.Empty(EnemyManager.Instance.Enemies);
		Assert.False(GameCameraManager.Instance.AimMode);
		Assert.False(Player.DraggableCamera.enabled);

		// Passing true resets the mode to None, which brings back the Normal skybox and, after the
		// fade, the menu soundscape.
		Player.PlayerExitLevel(true);
		Assert.Equal(Modes.None, GamemodeManager.Instance.CurrentMode);
		Assert.Equal("Normal", SkyboxManager.Instance.Skybox.material.name);
		Host.Run(2.1f);
		Assert.Equal(SetSoundscapeSFX.Instance.MenuSFX, SetSoundscapeSFX.Instance.SelfSource.clip);
	}
}
