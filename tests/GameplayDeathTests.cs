/*
 * Checks death and the level restore that follows it: what dying freezes and counts, which
 * triggers and crushes kill, and whether the restore puts back positions, gravity, zone
 * membership, switch state and objects that were inactive. A death comes either from level
 * geometry or from a direct call to Kill, and frames are then run until freezeObjects clears.
 */
using UnityEngine;
using Xunit;

public class GameplayDeathTests : GameplayTest
{
	[Fact]
	public void DeathFreezesCountsAndRestoresTheLevel()
	{
		MainPlayer player = OnFloor();
		Block("Wall", 3.5f, 5, 1, 10);
		// Acid stands in front of the wall at x 3.5, where the player lands once gravity turns
		// right.
		Trigger("Acid", 2.75f, 1.5f, 0.5f, 1);
		// The box drops onto its own acid at x -5.
		FaceBox box = Box(-5, 3);
		Trigger("Acid", -5, 0.25f, 1, 0.5f);
		ParticleSystem spiritLight = Spirit(1.5f, 1.5f).GetComponentInChildren<ParticleSystem>();
		AutomatedPlatform platform = Platform(new Vector2(20, 10), new Vector2(25, 10), 2);
		Frames(2);
		// Reference state is taken after two frames; the restore must bring these values back
		// exactly.
		Vector3 boxAt = box.transform.position, playerAt = player.transform.position;
		float platformTime = platform.currentTime;
		int deaths = InBetween.Achievements.A13_DeathCount.currentProgress;
		Frames(20);
		// OnFinishKilled deactivates the dead box.
		box.OnFinishKilled();
		Assert.False(box.gameObject.activeSelf);
		Input.SetAxis("GravityLeftRight", 1);
		// Gravity to the right sends the player into the acid; the wait is capped at 60 frames.
		for (int i = 0; i < 60 && !player.IsDead(); i++)
			Frames(1);
		Assert.True(player.IsDead());
		Assert.False(spiritLight.isPlaying);
		Assert.True(level.freezeObjects);
		Assert.False(player.Rigidbody().simulated);
		Assert.Equal(deaths + 1, InBetween.Achievements.A13_DeathCount.currentProgress);
		Assert.Equal("true", StorageInspector.repository.GetString("HasDied", ""));
		int frames = 0;
		// Counts the frozen frames, which must come to between 99 and 101.
		for (; level.freezeObjects; frames++)
			Frames(1);
		Assert.InRange(frames, 99, 101);
		Assert.False(player.IsDead());
		Assert.True(player.Rigidbody().simulated);
		// After the restore, gravity points down again, the player stands where he was with no
		// tilt, the box is back and active, the spirit light plays and the platform's time is
		// where it was.
		Assert.Equal(Vector2.down, level.gravityVector);
		Assert.Equal(playerAt, player.transform.position);
		Assert.Equal(0, player.transform.eulerAngles.z, 1);
		Assert.Equal(boxAt, box.transform.position);
		Assert.True(box.gameObject.activeSelf);
		Assert.True(box.Rigidbody().simulated);
		Assert.True(spiritLight.isPlaying);
		Assert.Equal(platformTime, platform.currentTime);
	}

	[Theory]
	[InlineData("spikes", 0, true)]
	[InlineData("dyn_spikes", 180, false)]
	[InlineData("Acid", 180, true)]
	public void SpikesKillUnlessLandedOnFromBehind(string name, float angle, bool dies)
	{
		Block("Floor", 0, -0.5f, 40, 1);
		// Upright spikes kill from above, dyn_spikes turned 180 degrees do not kill when landed on
		// from behind, and Acid turned 180 degrees still kills.
		Trigger(name, 0, 0.25f, 1, 0.5f).transform.rotation = Quaternion.Euler(0, 0, angle);
		MainPlayer player = Spawn<MainPlayer>(0, 8);
		Frames(40);
		Assert.Equal(dies, player.IsDead());
	}

	[Fact]
	public void PlatformPushingThePlayerAgainstAWallCrushesIt()
	{
		MainPlayer player = OnFloor();
		Block("Wall", -1, 2, 1, 4);
		// The platform sweeps from x 3 to -10 and pins the player at x 0 against the wall at -1.
		Platform(new Vector2(3, 1.5f), new Vector2(-10, 1.5f), 4);
		Frames(60);
		Assert.True(player.IsDead());
	}

	[Theory]
	[InlineData(2, true)]
	[InlineData(1, false)]
	public void BoxOnTheHeadCrushesThePlayerOnlyWhenHeavy(float mass, bool dies)
	{
		MainPlayer player = OnFloor();
		// A box of mass 2 on the player's head kills him; a box of mass 1 does not.
		Box(0, 8).Rigidbody().mass = mass;
		Frames(60);
		Assert.Equal(dies, player.IsDead());
	}

	[Fact]
	public void RestoreGivesTheZoneItsEnteredObjectsBack()
	{
		MainPlayer player = OnFloor(-10);
		GravityZone zone = Zone(5, 2, 4, 4, 180);
		FaceBox box = Box(5, 1);
		Frames(60);
		// After 60 frames the box is no longer under the 180-degree zone.
		Assert.False(box.HasGravityController(zone));
		player.Kill(Player.CauseOfDeath.DeathTrigger);
		// The 101 frames span the restore, which puts the box back under the zone; moved to x 10,
		// it drops the zone and settles at y 0.5.
		Frames(101);
		Assert.True(box.HasGravityController(zone));
		box.transform.position = new Vector3(10, 1, 0);
		Frames(30);
		Assert.False(box.HasGravityController(zone));
		Assert.Equal(0.5f, box.transform.position.y, 2);
	}

	[Fact]
	public void SwitchHeldAtTheStartIsHeldAgainAfterARestoreWithoutTogglingTwice()
	{
		MainPlayer player = OnFloor();
		GravityZone zone = Zone(10, 5, 2, 2, 0);
		zone.isActive = false;
		AutomatedPlatform platform = Platform(new Vector2(20, 10), new Vector2(25, 10), 2);
		platform.triggerBehavior = AutomatedPlatform.TriggerBehavior.Toggle;
		platform.activated = false;
		// The crate sits on the switch from the start, so the zone and the toggle platform turn
		// on, and after the restore both are still on.
		Press(Switch(zone, platform), true);
		Frames(5);
		Assert.True(zone.isActive && platform.activated);
		player.Kill(Player.CauseOfDeath.DeathTrigger);
		Frames(105);
		Assert.True(zone.isActive && platform.activated);
	}

	[Fact]
	public void RestoreFindsTheSavedZoneAmongSameNamedOnesAndInactiveObjects()
	{
		MainPlayer player = OnFloor();
		// Both zones are named "Zone"; the one at x -15 is only a decoy.
		Zone(-15, 2, 4, 4, 180);
		GravityZone zone = Zone(0, 2, 8, 6, 0);
		FaceBox box = Box(2, 1);
		Frames(5);
		// The box is inactive when the player dies, and the restore reactivates it.
		box.gameObject.SetActive(false);
		player.Kill(Player.CauseOfDeath.DeathTrigger);
		while (level.freezeObjects)
			Frames(1);
		Assert.True(player.HasGravityController(zone));
		Assert.Equal(Vector2.down, player.GetGravityVector());
		Assert.True(box.gameObject.activeSelf);
		box.transform.position = new Vector3(10, 1, 0);
		Frames(5);
		Assert.False(box.HasGravityController(zone));
	}
}
