/*
 * Checks gravity zones in a corridor with a floor and a ceiling: a 180-degree zone flips the
 * player onto the ceiling and lets it fall back on leaving, a switch can turn a zone off, and a
 * switch-driven zone and platform stop after a gravity turn and restart after a death resets them.
 * The loops wait frame by frame for the player's gravity angle to change.
 */
using UnityEngine;
using Xunit;

public class GameplayZoneTests : GameplayTest
{
	[Fact]
	public void ZoneTurnsThePlayerInAndBackOut()
	{
		MainPlayer player = OnFloor();
		Block("Ceiling", 0, 4.5f, 40, 1);
		Zone(5, 2, 4, 4, 180);
		Input.SetAxis("LeftRight", 1);
		for (int i = 0; i < 100 && player.GetGravityAngle() == 0; i++)
			Frames(1);
		Assert.Equal(180, player.transform.eulerAngles.z, 1);
		Assert.InRange(player.GetCenter().x, 3.2f, 3.6f);
		// The zone turns only the player; the level's own gravity stays down.
		Assert.Equal(Vector2.down, level.gravityVector);
		Frames(20);
		// Flipped, the player's centre settles at y 2.5 on the ceiling side; after leaving it
		// returns to 1.5 on the floor.
		Assert.Equal(2.5f, player.GetCenter().y, 2);
		for (int i = 0; i < 100 && player.GetGravityAngle() == 180; i++)
			Frames(1);
		Assert.Equal(0, player.transform.eulerAngles.z, 1);
		Assert.InRange(player.GetCenter().x, 7, 7.5f);
		Frames(30);
		Assert.Equal(1.5f, player.GetCenter().y, 2);
	}

	[Fact]
	public void SwitchedOffZoneLetsGoAndHidesItsVisuals()
	{
		Block("Floor", 0, -0.5f, 40, 1);
		Block("Ceiling", 0, 4.5f, 40, 1);
		GravityZone zone = Zone(5, 2, 8, 4, 180);
		FaceBox box = Box(7, 1);
		MainPlayer player = Spawn<MainPlayer>(4, 2);
		FaceBox crate = Switch(zone);
		Frames(30);
		// Inside the zone the box rests at y 3.5 against the ceiling and the player is turned;
		// pressing the crate drops the box to 0.5, turns the player back, hides Lines and stops
		// the particles.
		Assert.Equal(3.5f, box.transform.position.y, 2);
		Assert.Equal(180, player.transform.eulerAngles.z, 1);
		Press(crate, true);
		Frames(30);
		Assert.Equal(0.5f, box.transform.position.y, 2);
		Assert.Equal(0, player.transform.eulerAngles.z, 1);
		Assert.False(zone.transform.Find("Lines").gameObject.activeSelf);
		Assert.False(zone.GetComponentInChildren<ParticleSystem>().isPlaying);
		Press(crate, false);
		Frames(30);
		// Releasing the crate shows the zone's Lines again and lifts the box back to 3.5.
		Assert.True(zone.transform.Find("Lines").gameObject.activeSelf);
		Assert.Equal(3.5f, box.transform.position.y, 2);
	}

	[Fact]
	public void CrateOnASwitchRunsAZoneAndAPlatformTillAGravityTurnAndADeathResetsThem()
	{
		MainPlayer player = OnFloor();
		GravityZone zone = Zone(10, 5, 2, 2, 0);
		zone.isActive = false;
		AutomatedPlatform platform = Platform(new Vector2(20, 10), new Vector2(25, 10), 2);
		platform.triggerBehavior = AutomatedPlatform.TriggerBehavior.MoveWhileTriggered;
		platform.activated = false;
		Switch(zone, platform).transform.position = new Vector3(-30, 3, 0);
		// Within 30 frames of the crate's placement at x -30 the zone is on and the platform has
		// left x 20.
		Frames(30);
		Assert.True(zone.isActive);
		Assert.True(platform.transform.position.x > 20);
		Input.SetAxis("GravityUpDown", 1);
		Frames(1);
		Input.SetAxis("GravityUpDown", 0);
		Frames(20);
		// Sampling x and again five frames later shows the platform stopped after the gravity
		// turn, not merely slowed.
		float x = platform.transform.position.x;
		Frames(5);
		Assert.False(zone.isActive);
		Assert.Equal(x, platform.transform.position.x);
		player.Kill(Player.CauseOfDeath.DeathTrigger);
		while (level.freezeObjects)
			Frames(1);
		// Right after the death freeze both are reset, zone off and platform back at 20; 30 frames
		// later the crate runs them again.
		Assert.False(zone.isActive);
		Assert.Equal(20, platform.transform.position.x);
		Frames(30);
		Assert.True(zone.isActive);
		Assert.True(platform.transform.position.x > 20);
	}
}
