/*
 * Runs a player through simulated frames and scripted axis input, then checks walking, gravity
 * turns made together with a mirror, a blocked turn, no turning in mid-air and stepping onto
 * ledges. Each test lets the scene settle for a few frames, sets an axis, then asserts on
 * transforms and the level's gravity vector.
 */
using UnityEngine;
using Xunit;

public class GameplayPlayerTests : GameplayTest
{
	[Fact]
	public void PlayerWalksAndTurnsGravityWithItsMirror()
	{
		MainPlayer player = OnFloor();
		MirrorPlayer mirror = Spawn<MirrorPlayer>(10, 2);
		Frames(5);
		Input.SetAxis("LeftRight", 1);
		Frames(30);
		Input.SetAxis("LeftRight", 0);
		Frames(40);
		Assert.True(player.transform.position.x > 3);
		Vector2 center = player.GetCenter();
		Input.SetAxis("GravityUpDown", 1);
		Frames(1);
		Assert.Equal(Vector2.up, level.gravityVector);
		Assert.Equal(180, player.transform.eulerAngles.z, 1);
		Assert.Equal(180, mirror.transform.eulerAngles.z, 1);
		// The turn pivots on the player's centre: after 180 degrees the centre is within 0.01 of
		// where it was.
		Assert.True((player.GetCenter() - center).magnitude < 0.01f);
		Assert.True(Played("gravity-changed"));
	}

	/// <summary>
	/// An input of 1 turns gravity to +x and the player to 90 degrees; -1 turns it to -x and 270.
	/// </summary>
	[Theory]
	[InlineData("GravityLeftRight", 1, 1, 0, 90)]
	[InlineData("GravityLeftRight", -1, -1, 0, 270)]
	public void TurnsToTheGravityOfTheInput(string axis, float input, float gx, float gy, float angle)
	{
		MainPlayer player = OnFloor();
		Frames(5);
		Input.SetAxis(axis, input);
		Frames(1);
		Assert.Equal(new Vector2(gx, gy), level.gravityVector);
		Assert.Equal(angle, player.transform.eulerAngles.z, 1);
	}

	[Fact]
	public void WithoutRoomToTurnGravityStaysAndTheMirrorIsRolledBack()
	{
		MainPlayer player = OnFloor();
		Block("WallL", -1.25f, 2, 1, 4);
		Block("WallR", 1.25f, 2, 1, 4);
		MirrorPlayer mirror = Spawn<MirrorPlayer>(10, 2);
		Block("MirrorWall", 11.5f, 2, 1, 4);
		Frames(5);
		Vector3 mirrorAt = mirror.transform.position;
		Input.SetAxis("GravityLeftRight", 1);
		Frames(2);
		Assert.Equal(Vector2.down, level.gravityVector);
		Assert.Equal(0, player.transform.eulerAngles.z, 1);
		Assert.Equal(0, mirror.transform.eulerAngles.z, 1);
		// Walls on both sides of the player and one beside the mirror leave no room, so the mirror
		// ends exactly where it stood before the input.
		Assert.Equal(mirrorAt, mirror.transform.position);
	}

	[Fact]
	public void DoesNotTurnInTheAir()
	{
		MainPlayer player = Spawn<MainPlayer>(0, 20);
		Input.SetAxis("GravityUpDown", 1);
		Frames(3);
		Assert.Equal(Vector2.down, level.gravityVector);
		Assert.True(player.transform.position.y < 20);
	}

	[Theory]
	[InlineData(0.2f, true)]
	[InlineData(0.5f, false)]
	public void StepsUpOnlyLowLedges(float height, bool climbs)
	{
		MainPlayer player = OnFloor();
		Block("Step", 5, height / 2, 4, height);
		Frames(5);
		Input.SetAxis("LeftRight", 1);
		Frames(40);
		Assert.Equal(climbs, player.transform.position.x > 3.5f);
		// Standing on the step raises y by its height, so 0.2 gives 1.7; at 0.5 the player stays
		// at 1.5 in front of the ledge.
		Assert.Equal(climbs ? 1.5f + height : 1.5f, player.transform.position.y, 2);
	}
}
