/*
 * Mode tests for zombie waves and scoring, beach landing ships and ramps, skybox and light
 * settings, and the soundscape. Each starts a scene with Play.Start and advances simulated frames;
 * Play.Until steps until a condition holds and returns false if time runs out. Scene.Screens[2]
 * acts as the zombie end screen.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Modes = GamemodeManager.Modes;

public class ModeTests
{
	static PlayerManager Player { get { return PlayerManager.Instance; } }

	[Fact]
	public void ZombieWavesSpawnRoundRobinAndCountDownBetweenWaves()
	{
		Play.Start(Modes.Zombie, 1);
		Assert.Equal("Spooky", SkyboxManager.Instance.Skybox.material.name);
		Assert.Equal(new Vector3(0, 1.5f, 0), Player.transform.position);
		Assert.Empty(EnemyManager.Instance.Enemies);

		Host.Step();
		// One zombie appears on the first frame and a second within a second, at entries 1 and 2
		// of the level's transforms.
		Assert.Single(EnemyManager.Instance.Enemies);
		Host.Run(1);
		Assert.Equal(new[] { new Vector3(0, 0, 60), new Vector3(20, 0, 80) },
					 LevelDataManager.Instance.GetCurrentLevelTransforms().Skip(1).Take(2).Select(p => p.transform.position));
		Assert.Equal(2, EnemyManager.Instance.Enemies.Count);
		Assert.Equal("Wave 1 - Time: 00:02", Player.LevelNumberDisplay.text);

		Player.AddScore(25);
		EnemyManager.Instance.Enemies[0].KillAI();
		EnemyManager.Instance.Enemies[1].KillAI();
		// Kills raise the slain count but add nothing to the score set by AddScore.
		Assert.Equal("Undead Slain: 2 - Score: 25", Player.TargetsDisplay.text);
		Host.Step();
		Assert.True(Player.NewWaveCountdown.activeSelf);
		// The countdown starts at 3 and reads 1 two seconds later.
		Assert.Equal("Next wave starting in [dd6666]3[-]", Player.NextWaveLabel.text);
		Host.Run(2);
		Assert.Equal("Next wave starting in [dd6666]1[-]", Player.NextWaveLabel.text);
		Assert.Empty(EnemyManager.Instance.Enemies.Skip(2));

		// The third spawn point is next; wave 2 spawns 4, but no more than 3 are alive at once.
		Assert.True(Play.Until(() => EnemyManager.Instance.Enemies.Count == 1, 1.1f));
		Assert.False(Player.NewWaveCountdown.activeSelf);
		Assert.StartsWith("Wave 2 - Time: 00:0", Player.LevelNumberDisplay.text);
		Assert.Equal(new Vector3(40, 4, 40), EnemyManager.Instance.Enemies[0].transform.position);
		Host.Run(1);
		// After one more second three are alive, the cap, though wave 2 has four to spawn.
		Assert.Equal(3, EnemyManager.Instance.Enemies.Count);

		// Level 0 has fewer spawn points; its spawning starts again from its first.
		Scene.EnterLevel(Modes.Zombie, 0);
		Host.Step();
		Assert.Equal(new Vector3(0, 0, 30), EnemyManager.Instance.Enemies[0].transform.position);
	}

	[Fact]
	public void ZombieRunEndsWithScoresAndKeepsTheBestHighscore()
	{
		Scene scene = Play.Start(Modes.Zombie, 1);
		Host.Step();
		Player.AddScore(30);
		EnemyManager.Instance.Enemies[0].KillAI();

		Player.PlayerTakeDamage(1);
		// Dying in zombie mode shows the end screen instead of the failure screen.
		Assert.True(scene.Screens[2].activeSelf);
		Assert.False(scene.Screens[1].activeSelf);
		Assert.Equal("Score: 30\nKilled: 1", scene.Labels.Find(l => l.name == "ZombieFinalScores").text);
		Assert.Equal("Highscore: 30", scene.Labels.Find(l => l.name == "ZombieHighscore").text);

		// The end screen is hidden by hand; EnterLevel keeps the scene, so the stored highscore of
		// 30 survives and stays above the new 10.
		scene.Screens[2].SetActive(false);
		Scene.EnterLevel(Modes.Zombie, 1);
		Player.AddScore(10);
		Player.PlayerTakeDamage(1);
		Assert.Equal("Score: 10\nKilled: 0", scene.Labels.Find(l => l.name == "ZombieFinalScores").text);
		Assert.Equal("Highscore: 30", scene.Labels.Find(l => l.name == "ZombieHighscore").text);
	}

	[Fact]
	public void BeachShipsCarrySoldiersLeaveInTurnAndLandWithRampsDown()
	{
		Play.Start(Modes.Beach, 1);
		Assert.Equal("Targets: 0 / 3", Player.TargetsDisplay.text);
		Assert.Equal("Level 2 - Time: 03:08", Player.LevelNumberDisplay.text);
		// Level index 1 has three ships, IDs 0 to 2, each carrying one soldier whose nav agent is
		// off.
		Assert.Equal(new[] { 0, 1, 2 }, Player.ActiveShips.Select(s => s.ShipID));
		for (int i = 0; i < 3; i++)
		{
			Assert.Equal(Player.ActiveShips[i].transform, EnemyManager.Instance.Enemies[i].transform.parent);
			Assert.False(EnemyManager.Instance.Enemies[i].SelfAgent.enabled);
		}

		// Ship 1 starts between 9.9 and 10.1 s, after ship 0 and before ship 2.
		Host.Run(9.9f);
		Assert.True(Player.ActiveShips[0].IsShipMoving);
		Assert.False(Player.ActiveShips[1].IsShipMoving);
		Host.Run(0.2f);
		Assert.True(Player.ActiveShips[1].IsShipMoving);
		Assert.False(Player.ActiveShips[2].IsShipMoving);

		ShipHandler ship = Player.ActiveShips[0];
		Assert.True(Play.Until(() => ship.HasReachedDestination, 30));
		// The water's edge is at z = -1000; ships aim 25 past it.
		Assert.Equal(new Vector3(ShipDestinationManager.Instance.GetXCoord(0), 0, -975), ship.SelfNavAgent.destination);
		// The ship comes within one unit of its destination and stops; later its nav agent is off
		// with both ramps open.
		Assert.InRange(Vector3.Distance(ship.transform.position, ship.SelfNavAgent.destination), 0, 1);
		Assert.False(ship.IsShipMoving);
		Assert.True(Play.Until(() => !ship.SelfNavAgent.enabled, 10));
		Assert.True(ship.AreRampsFullyOpen());
		// The main ramp stopped on the ground short of its open angle.
		Assert.InRange(ship.MainRampController.transform.localEulerAngles.x, 1, 19);
		Assert.Equal(0, ship.GetExitPosition().y);
		Assert.InRange(ship.GetExitPosition().z, -1000, 1000);

		// Boss levels take the slots in order.
		GamemodeManager.Instance.CurrentLevel = 2;
		Assert.Equal(20, ShipDestinationManager.Instance.GetXCoord(1));
	}

	[Fact]
	public void RampsMoveAtTheirRateWithinTheirAnglesOnTestKeys()
	{
		RampController ramp = Play.Start(Modes.Beach, 1).TestRamp;
		Host.Step();
		Assert.True(ramp.IsFullyClosed);

		Host.PressKey(KeyCode.DownArrow);
		Host.Run(1);
		// Down arrow opens at about 25 degrees a second: 285 + 25 = 310 after 1 s, between both
		// ends.
		Assert.Equal(310, ramp.transform.localEulerAngles.x, 0);
		Assert.False(ramp.IsFullyClosed || ramp.IsFullyOpen);
		Host.PressKey(KeyCode.Space);
		Host.Run(1);
		Assert.Equal(310, ramp.transform.localEulerAngles.x, 0);

		Host.PressKey(KeyCode.DownArrow);
		// Three more seconds would reach 385; the ramp stops at its open angle of 380, read back
		// as 20.
		Host.Run(3);
		Assert.True(ramp.IsFullyOpen);
		Assert.Equal(20, ramp.transform.localEulerAngles.x, 3);
		Host.PressKey(KeyCode.UpArrow);
		// Closing the 95-degree sweep takes 3.8 s, so 4 s ends at 285.
		Host.Run(4);
		Assert.True(ramp.IsFullyClosed);
		Assert.Equal(285, ramp.transform.localEulerAngles.x, 3);

		// Near the ground it stops where its tip meets it, and still closes from there.
		ramp.transform.position = new Vector3(5, 1, 0);
		Host.PressKey(KeyCode.DownArrow);
		Host.Run(4);
		Assert.True(ramp.IsFullyOpen);
		// At y = 1 the ramp stops between 1 and 19 degrees, short of 20, yet still reports fully
		// open.
		Assert.InRange(ramp.transform.localEulerAngles.x, 1, 19);
		Host.PressKey(KeyCode.UpArrow);
		Host.Run(4);
		Assert.True(ramp.IsFullyClosed && !ramp.IsFullyOpen);
	}

	[Fact]
	public void ModesSetSkyboxAndScaleLightsFromTheirBase()
	{
		Scene scene = Play.Start(Modes.Soldier, 1);
		Assert.Equal("Normal", SkyboxManager.Instance.Skybox.material.name);

		GamemodeManager.Instance.SetMode(Modes.Zombie);
		Assert.Equal("Spooky", SkyboxManager.Instance.Skybox.material.name);
		// Zombie mode scales each light's base intensity by 0.6: the sun from 1 to 0.6, and
		// Lights[1] from 0.5 to 0.3.
		Assert.Equal(0.6f, scene.Sun.intensity, 4);
		Assert.Equal(0.3f, SkyboxManager.Instance.Lights[1].intensity, 4);

		GamemodeManager.Instance.SetMode(Modes.Beach);
		Assert.Equal("Beach", SkyboxManager.Instance.Skybox.material.name);
		// Beach mode brings back the bases, so scaling starts from the base each time and does not
		// compound.
		Assert.Equal(1f, scene.Sun.intensity, 4);
		Assert.Equal(0.5f, SkyboxManager.Instance.Lights[1].intensity, 4);
	}

	[Fact]
	public void SoundscapeFadesOutSwitchesClipAndFadesIn()
	{
		Play.Start(Modes.Soldier, 1);
		SetSoundscapeSFX soundscape = SetSoundscapeSFX.Instance;

		Host.Run(0.5f);
		// Volume is about half 0.5 s into the fade out, with no clip set yet.
		Assert.InRange(soundscape.SelfSource.volume, 0.4f, 0.6f);
		Assert.Null(soundscape.SelfSource.clip);
		Host.Run(0.6f);
		Assert.Equal(soundscape.SoldierModeSFX, soundscape.SelfSource.clip);
		Assert.Equal(soundscape.SoliderModeTransform.position, soundscape.transform.position);
		Assert.True(soundscape.SelfSource.isPlaying);
		Host.Run(1);
		Assert.Equal(1f, soundscape.SelfSource.volume);

		GamemodeManager.Instance.SetMode(Modes.Beach);
		// The test calls UpdateSFXSoundscape after SetMode; 1.1 s later the beach clip and
		// position are set.
		soundscape.UpdateSFXSoundscape();
		Host.Run(1.1f);
		Assert.Equal(soundscape.BeachModeSFX, soundscape.SelfSource.clip);
		Assert.Equal(soundscape.BeachModeTransform.position, soundscape.transform.position);
	}
}
