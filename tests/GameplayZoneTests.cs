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
		Assert.Equal(Vector2.down, level.gravityVector);
		Frames(20);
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
		Frames(30);
		Assert.Equal(3.5f, box.transform.position.y, 2);
		Assert.Equal(180, player.transform.eulerAngles.z, 1);
		zone.Trigger(true);
		Frames(30);
		Assert.Equal(0.5f, box.transform.position.y, 2);
		Assert.Equal(0, player.transform.eulerAngles.z, 1);
		Assert.False(zone.transform.Find("Lines").gameObject.activeSelf);
		Assert.False(zone.GetComponentInChildren<ParticleSystem>().isPlaying);
		zone.Trigger(true);
		Frames(1);
		Assert.False(zone.transform.Find("Lines").gameObject.activeSelf);
		zone.Trigger(false);
		Frames(30);
		Assert.True(zone.transform.Find("Lines").gameObject.activeSelf);
		Assert.Equal(3.5f, box.transform.position.y, 2);
	}
}
