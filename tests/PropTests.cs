/*
 * Tests for props and helpers around the player: the bullet-following camera, player and global
 * sound effects, cover choice, camera dragging, widget anchoring, animation queuing, skinned mesh
 * combining and rope line renderers. Each test builds a soldier scene with Play.Start and steps
 * simulated frames with Host so the components can react.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Modes = GamemodeManager.Modes;

public class PropTests
{
	static PlayerManager Player { get { return PlayerManager.Instance; } }

	[Fact]
	public void BulletCameraSlowsTimeFollowsTheBulletAndRestoresAll()
	{
		Play.Start(Modes.Soldier, 1);
		Host.Step();
		GameObject bullet = GunManager.Instance.BulletPool[0];
		bullet.SetActive(true);
		bullet.transform.position = new Vector3(0, 1.5f, 0);
		GameCameraManager.Instance.SetAimMode(true);
		Quaternion aim = Quaternion.Euler(10, 20, 0);
		Player.MainCamera.transform.rotation = aim;

		Player.EnterFollowBulletMode(bullet.GetComponent<BulletHandler>());
		Assert.False(GameCameraManager.Instance.AimMode);
		Assert.False(GunManager.Instance.GunModel.activeSelf);
		Assert.False(Player.IngameUI.activeSelf);
		// Entering slows time to 0.1 at once and to 0.01 on the next frame.
		Assert.Equal(0.1f, Time.timeScale);
		Host.Step();
		Assert.Equal(0.01f, Time.timeScale);
		// The camera sits at a fixed offset from the bullet, 0.008 up and 0.027 back.
		Assert.Equal(bullet.transform.position + new Vector3(0, 0.008f, -0.027f), Player.MainCamera.transform.position);
		Assert.All(EnemyManager.Instance.Enemies, e => Assert.False(e.SelfAnimation.enabled));

		Player.ExitFollowBulletMode();
		Host.Step();
		Assert.Equal(1f, Time.timeScale);
		Assert.True(GameCameraManager.Instance.AimMode);
		Assert.True(Player.IngameUI.activeSelf);
		Assert.Equal(0.5f, Player.MainCamera.nearClipPlane);
		// The aim rotation set before entering is restored on exit, along with a near clip of 0.5
		// and full time scale after one frame.
		Assert.Equal(aim, Player.MainCamera.transform.rotation);
		Assert.All(EnemyManager.Instance.Enemies, e => Assert.True(e.SelfAnimation.enabled));
	}

	[Fact]
	public void PlayerSoundsWaitForFinishAndDelays()
	{
		Play.Start(Modes.Soldier, 1);
		AudioClip whistle = Player.BulletWhistleSFX;

		Player.PlaySFX(Player.PlayerDamaged, true);
		// A call without the flag does not interrupt the clip that is still playing.
		Player.PlaySFX(whistle);
		Assert.Equal(Player.PlayerDamaged, Player.SelfAudioSource.clip);
		Host.Run(1.1f);
		Player.PlaySFX(whistle);
		Assert.Equal(whistle, Player.SelfAudioSource.clip);
		Player.PlaySFX(Player.FallDamage[0], true);
		// Flagged calls replace the playing clip, so the second one wins.
		Player.PlaySFX(Player.PlayerDamaged, true);
		Assert.Equal(Player.PlayerDamaged, Player.SelfAudioSource.clip);

		Host.Run(1.1f);
		Player.StartCoroutine(Player.PlaySFXDelay(whistle, 0.5f));
		Player.StartCoroutine(Player.TakeDamageDelay(0.2f, 0.5f));
		// At 0.4 s neither 0.5 s delay has run: the clip is still the one from above, and health
		// is full.
		Host.Run(0.4f);
		Assert.Equal(Player.PlayerDamaged, Player.SelfAudioSource.clip);
		Assert.Equal("Health: 100%", Player.HealthDisplay.text);
		Host.Run(0.2f);
		// Both delays have run by 0.6 s: 0.2 damage leaves 80%, and the clip is the damage sound,
		// not the whistle.
		Assert.Equal("Health: 80%", Player.HealthDisplay.text);
		Assert.Equal(Player.PlayerDamaged, Player.SelfAudioSource.clip);
	}

	[Fact]
	public void SfxSetsClipAndPitchAndRestarts()
	{
		Play.Start(Modes.Soldier, 1);
		SetSFX sfx = SetSFX.Instance;

		sfx.PlaySFX(SetSFX.AudioClips.Beep, 1.5f);
		Assert.Equal(sfx.Beep, sfx.SelfSource.clip);
		Assert.Equal(1.5f, sfx.SelfSource.pitch);
		Assert.True(sfx.SelfSource.isPlaying);
		sfx.PlaySFX(SetSFX.AudioClips.MissionStartDrum);
		Assert.Equal(sfx.MissionStartDrum, sfx.SelfSource.clip);
		Assert.Equal(1f, sfx.SelfSource.pitch);
	}

	[Fact]
	public void NearestFreeCoverForwardOfThePlayerIsChosen()
	{
		Play.Start(Modes.Soldier, 1);
		CoverManager covers = CoverManager.Instance;
		Vector3 position = new Vector3(0, 0, 55);

		// Cover 2 is nearer but farther from the player than the position.
		Assert.Equal(0, covers.GetNearestCover(position));
		// Passing false drops the forward-of-player filter, which picks cover 2.
		Assert.Equal(2, covers.GetNearestCover(position, false));
		covers.SetCoverUseState(0, true);
		Assert.Equal(1, covers.GetNearestCover(position));
		covers.SetCoverUseState(1, true);
		// With covers 0 and 1 in use, no forward cover is free, giving -1.
		Assert.Equal(-1, covers.GetNearestCover(position));

		Assert.Null(covers.GetTransformByID(-1));
		Assert.Null(covers.GetTransformByID(3));
		covers.SetCoverUseState(-1, false);
		Assert.Equal(covers.CoverInfo[2].CoverTransform, covers.GetTransformByID(2));
	}

	[Fact]
	public void DraggingTurnsTheCameraWithPitchClamped()
	{
		Scene scene = Play.Start(Modes.Soldier, 1);

		scene.UIRootObject.SendMessage("OnDrag", new Vector2(10, 20));
		// A drag of (10, 20) turns pitch by +20 and yaw by -10.
		Assert.Equal(Quaternion.Euler(20, -10, 0), Player.MainCamera.transform.rotation);
		scene.UIRootObject.SendMessage("OnDrag", new Vector2(0, 100));
		// Pitch 20 + 100 = 120 is clamped to 35.
		Assert.Equal(Quaternion.Euler(35, -10, 0), Player.MainCamera.transform.rotation);
	}

	[Fact]
	public void WidgetsAreReanchoredTwoPhysicsStepsAfterEnable()
	{
		Scene scene = Play.Start(Modes.Soldier, 1);
		UIWidget icon = scene.LevelSelect.GetComponentInChildren<UIWidget>();

		scene.LevelSelect.SetActive(true);
		Host.Step();
		// The widget is still unmoved after the first frame and reaches its anchor on the second.
		Assert.Equal(Vector3.zero, icon.transform.position);
		Host.Step();
		Assert.Equal(icon.AnchorTarget.position, icon.transform.position);
	}

	[Fact]
	public void KeyTQueuesTheRequestedClip()
	{
		Scene scene = Play.Start(Modes.Soldier, 1);
		Animation animation = scene.AnimationTester.GetComponent<Animation>();
		animation.Play("Idle");

		Host.PressKey(KeyCode.T);
		Host.Run(1);
		// After 1 s the T-pose clip has not started; it is queued behind the playing clip and has
		// begun by 2.5 s.
		Assert.Equal(0, animation["T-pose"].time);
		Host.Run(1.5f);
		Assert.True(animation["T-pose"].time > 0);
	}

	[Fact]
	public void SkinnedMeshesCombineIntoOneAtlasedRenderer()
	{
		Scene scene = Play.Start(Modes.Soldier, 1);
		scene.Character.transform.position = new Vector3(3, 0, 0);
		Host.Step();

		SkinnedMeshRenderer combined = Assert.Single(scene.Character.GetComponentsInChildren<SkinnedMeshRenderer>());
		Mesh mesh = combined.sharedMesh;
		// Body's four vertices and Head's three make seven, and their two bones each make four
		// bones and four bindposes.
		Assert.Equal(7, mesh.vertexCount);
		Assert.Equal(new Vector3(0, 2, 0), mesh.vertices[4]);
		Assert.Equal(4, combined.bones.Length);
		Assert.Equal(4, mesh.bindposes.Length);
		Assert.Equal(new[] { 0, 0, 0, 0, 2, 2, 2 }, mesh.boneWeights.Select(w => w.boneIndex0));
		// Head's weights point at bones 2 and 3, after Body's two bones.
		Assert.Equal(new[] { 1, 1, 1, 1, 3, 3, 3 }, mesh.boneWeights.Select(w => w.boneIndex1));
		// Body's texture is 64 wide and Head's 32: Body's UVs fill the first two thirds.
		Assert.All(mesh.uv.Take(4), uv => Assert.InRange(uv.x, 0, 2 / 3f));
		Assert.All(mesh.uv.Skip(4), uv => Assert.InRange(uv.x, 2 / 3f, 1));
		// 64 + 32 = 96: the atlas packs the textures side by side with no padding.
		Assert.Equal(96, combined.sharedMaterial.mainTexture.width);
		// Skinned by its bone, Head's first vertex is back where Head had it.
		Assert.Equal(new Vector3(3, 2, 0), combined.bones[2].localToWorldMatrix.MultiplyPoint3x4(mesh.bindposes[2].MultiplyPoint3x4(mesh.vertices[4])));

		// A part without a texture takes a white one in the atlas.
		scene = Play.Start(Modes.Soldier, 1);
		scene.Character.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture = null;
		Host.Step();
		combined = scene.Character.GetComponent<SkinnedMeshRenderer>();
		// The cleared part takes the 4-wide white texture, so 4 + 32 = 36, and Head's UVs start at
		// 4/36.
		Assert.Equal(36, combined.sharedMaterial.mainTexture.width);
		Assert.All(combined.sharedMesh.uv.Skip(4), uv => Assert.InRange(uv.x, 4 / 36f, 1));
	}

	[Fact]
	public void RopeFollowsItsKnotsOnlyWhileVisible()
	{
		Scene scene = Play.Start(Modes.Soldier, 1);
		Host.Step();
		Assert.Equal(Vector3.zero, scene.Rope.LeftLineRenderer.GetPosition(0));

		Host.SetVisible(scene.Rope.GetComponent<Renderer>(), true);
		Host.Step();
		Assert.Equal(new Vector3(-1, 5, 0), scene.Rope.LeftLineRenderer.GetPosition(0));
		Assert.Equal(new Vector3(1, 3, 0), scene.Rope.RightLineRenderer.GetPosition(2));

		Host.SetVisible(scene.Rope.GetComponent<Renderer>(), false);
		scene.Rope.LeftRopeTransforms[0].position = new Vector3(-1, 9, 0);
		Host.Step();
		// Once the rope is hidden, the moved knot is not picked up and the old point stays.
		Assert.Equal(new Vector3(-1, 5, 0), scene.Rope.LeftLineRenderer.GetPosition(0));
	}
}
