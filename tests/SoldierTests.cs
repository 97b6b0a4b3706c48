/*
 * Soldier AI tests covering patrolling, the suspicion and combat states, chasing, ragdoll death,
 * taunts and tutorial behaviour. Soldier(ID) reads the enemy list in spawn order, and each test
 * runs simulated frames, often through Play.Until, to wait for a state, a destination or an
 * animation.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Modes = GamemodeManager.Modes;
using AIState = EnemyHandler.AIState;

public class SoldierTests
{
	static EnemyHandler Soldier(int ID) { return EnemyManager.Instance.Enemies[ID]; }

	[Fact]
	public void SoldiersPatrolToTheNearestUnvisitedPointAndIdleOnBuildings()
	{
		Play.Start(Modes.Soldier, 1);
		Host.Run(0.1f);

		// Soldier 0 walks to the patrol point (-30, 0, 60), while soldier 2 gets an idle clip
		// instead.
		Assert.Equal(new Vector3(-30, 0, 60), Soldier(0).SelfAgent.destination);
		Assert.True(Soldier(0).IsPlayingAnimation("Walk (gun down)"));
		Assert.True(Soldier(2).IsAnimationScheduled("Idle 1 (gun down)", false));

		// At (-30, 0, 60) the nearest point left is (0, 0, 120), not the visited one.
		Assert.True(Play.Until(() => Soldier(0).SelfAgent.destination != new Vector3(-30, 0, 60), 12));
		Assert.Equal(new Vector3(0, 0, 120), Soldier(0).SelfAgent.destination);
		Assert.Equal(AIState.Idle, Soldier(0).CurrentState);
	}

	[Fact]
	public void AlertedSoldierSuspectsThenFightsAndChasesWhenSightIsLost()
	{
		Play.Start(Modes.Soldier, 2);
		Host.Step();
		EnemyHandler soldier = Soldier(0);

		soldier.AlertEnemy();
		Assert.Equal(AIState.SuspectsPlayer, soldier.CurrentState);
		Host.Step();
		Assert.True(soldier.IsAnimationScheduled("Scratching_head", false));

		// Sight is a raycast that reaches the collider tagged "Player".
		Assert.True(Play.Until(() => soldier.CurrentState == AIState.SeenPlayer, 2));
		Assert.True(Play.Until(() => soldier.IsPlayingAnimation("Standing firing 1"), 2));
		Assert.Equal(soldier.AIGunFire, soldier.SelfGunAudioSource.clip);
		// Seeing the player marks its radar blip as aggressive and puts soldier 1 in the same
		// state.
		Assert.True(RadarManager.Instance.Blips[0].IsAggro);
		Assert.Equal(AIState.SeenPlayer, Soldier(1).CurrentState);

		// Each shot rolls to hit: damage, or a bullet whistle past the player.
		Host.Run(2);
		// Either outcome passes, since each hit is rolled.
		Assert.True(PlayerManager.Instance.PlayerHealth < 1 || PlayerManager.Instance.SelfAudioSource.clip == PlayerManager.Instance.BulletWhistleSFX);

		// After 30 shots the reload plays through before firing goes on.
		Assert.True(Play.Until(() => soldier.IsPlayingAnimation("Reload_rifle"), 40));
		Assert.Equal(soldier.AIGunReload, soldier.SelfGunAudioSource.clip);
		Host.Run(1);
		// One second in, the reload is still playing.
		Assert.True(soldier.IsPlayingAnimation("Reload_rifle"));
		Assert.True(Play.Until(() => soldier.IsPlayingAnimation("Standing firing 1"), 1));

		// Out of sight: a gesture, then after 6 s a move to 20 units from the player.
		PlayerManager.Instance.transform.position = new Vector3(0, 1.5f, -500);
		string[] gestures = { "Point_forward(gun_down)", "un-jam", "Crouch idle (gun down, knee)" };
		Assert.True(Play.Until(() => gestures.Any(soldier.IsPlayingAnimation), 3));
		Assert.True(Play.Until(() => soldier.SelfAgent.hasPath, 8));
		// The chase ends 20 units from PlayerPosition, within one unit.
		Assert.Equal(20, Vector3.Distance(soldier.SelfAgent.destination, PlayerManager.Instance.PlayerPosition), 1);
	}

	[Fact]
	public void EngagedSoldierWalksBackwardsToADestinationBehindIt()
	{
		Play.Start(Modes.Soldier, 1);
		Host.Run(0.1f);

		// Facing the player, the patrol point at (-30, 0, 60) lies behind on the left.
		PlayerManager.Instance.PlayerPosition = new Vector3(30, 1.5f, 50);
		Soldier(0).AlertEnemyFull();
		Host.Run(1);
		Assert.True(Soldier(0).IsPlayingAnimation("Walk backwards (gun up)"));
		// The backward walk began right after the alert, so about 1 s of the clip has played.
		Assert.InRange(Soldier(0).SelfAnimation["Walk backwards (gun up)"].time, 0.9f, 1.1f);
	}

	[Fact]
	public void SuspicionWithoutSightEndsAfterTenSeconds()
	{
		Play.Start(Modes.Soldier, 2);
		PlayerManager.Instance.transform.position = new Vector3(0, 1.5f, -500);
		Host.Step();

		Soldier(0).AlertEnemy();
		Host.Run(9.9f);
		// Without sight the soldier stays suspicious at 9.9 s and is back to Idle by 10.1 s.
		Assert.Equal(AIState.SuspectsPlayer, Soldier(0).CurrentState);
		Host.Run(0.2f);
		Assert.Equal(AIState.Idle, Soldier(0).CurrentState);
	}

	[Fact]
	public void DeadSoldierIsCountedOnceRagdollsAndAlertsItsNeighbours()
	{
		Play.Start(Modes.Soldier, 2);
		Host.Step();
		Rigidbody[] bodies = Soldier(0).GetComponentsInChildren<Rigidbody>();
		Assert.All(bodies, b => Assert.True(b.isKinematic));

		Soldier(0).KillAI();
		Soldier(0).KillAI();
		// The second KillAI is ignored, so the kill is counted once.
		Assert.Equal(1, PlayerManager.Instance.TotalAIKilled);
		Host.Step();
		Assert.Equal(1, EnemyManager.Instance.TotalAliveEnemies);
		// One frame later the ragdoll bodies fall under gravity, and the neighbour has seen the
		// player.
		Assert.All(bodies, b => Assert.True(b.useGravity && !b.isKinematic));
		Assert.Equal(AIState.SeenPlayer, Soldier(1).CurrentState);

		Host.Run(10);
		// After 10 s the bodies are frozen again: kinematic and without gravity.
		Assert.All(bodies, b => Assert.True(!b.useGravity && b.isKinematic));
	}

	[Fact]
	public void OnlySoldiersThatSawThePlayerTaunt()
	{
		Play.Start(Modes.Soldier, 2);
		Host.Run(21);
		// 21 s without an alert gives no taunt from either soldier.
		Assert.Null(Soldier(0).SelfAudioSource.clip);
		Assert.Null(Soldier(1).SelfAudioSource.clip);

		Soldier(0).AlertEnemyFull();
		Assert.True(Play.Until(() => Soldier(0).SelfAudioSource.clip != null || Soldier(1).SelfAudioSource.clip != null, 21));
		// Once alerted, one of the two plays Taunts[0] within 21 s.
		Assert.Contains(EnemyManager.Instance.Taunts[0], new[] { Soldier(0).SelfAudioSource.clip, Soldier(1).SelfAudioSource.clip });
	}

	[Fact]
	public void TutorialSoldiersNeverHitAndAreScaredOnce()
	{
		// Level index 0 is the tutorial; its soldier plays reload, firing and un-jam in turn, each
		// within 6 s.
		Play.Start(Modes.Soldier, 0);

		foreach (string clip in new[] { "Reload_rifle", "Standing firing 1", "un-jam" })
			Assert.True(Play.Until(() => Soldier(0).IsPlayingAnimation(clip), 6), clip);
		Host.Run(20);
		// 20 s more of firing leaves health at full.
		Assert.Equal(1f, PlayerManager.Instance.PlayerHealth);

		Soldier(0).AlertEnemyFull();
		Host.Step();
		Assert.True(Soldier(0).IsPlayingAnimation("Scared (no gun)"));
		Assert.Equal(AIState.Idle, Soldier(0).CurrentState);
		// A tutorial soldier stays Idle when alerted and does not pass the alert on to its
		// neighbour.
		Assert.Equal(AIState.Idle, Soldier(1).CurrentState);
		Soldier(0).AlertEnemyFull();
		Host.Run(0.1f);
		Soldier(1).AlertEnemyFull();
		Host.Step();
		// Three alerts log two events: soldier 0's repeat is not logged, so each soldier logs
		// once.
		Assert.Equal(2, GoogleAnalytics.Instance.Events.Count(e => e == ("Tutorial Events", "Shot near AI")));
	}
}
