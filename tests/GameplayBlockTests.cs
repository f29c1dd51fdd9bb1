/*
 * Checks block rules in small levels built in code. One test covers a big block's maximum speed
 * while the player rides it inside an inverted zone. Others cover how boxes react to spikes and
 * other death triggers, and whether a respawned box may come back where it lands.
 */
using UnityEngine;
using Xunit;

public class GameplayBlockTests : GameplayTest
{
	[Fact]
	public void ElevatorBlockSlowsWhileThePlayerRidesAgainstItsGravity()
	{
		Block("Floor", 0, -0.5f, 40, 1);
		// The zone, turned 180 degrees, covers x -3 to 3 and y 0 to 2, so the block starts inside
		// it.
		Zone(0, 1, 6, 2, 180);
		GameObject go = Body("BigBlock", 0, 0.5f, 4, 1, "Solid Objects");
		PhysicsSimulatedObject block = go.AddComponent<PhysicsSimulatedObject>();
		go.AddComponent<BigBlockElevator>();
		go.SetActive(true);
		MainPlayer player = Spawn<MainPlayer>(0, 3);
		Frames(10);
		// While the player stands on the block, maxSpeed is 2.6; once he walks past x 3 it is
		// 1000.
		Assert.Equal(2.6f, block.maxSpeed);
		Input.SetAxis("LeftRight", 1);
		Frames(40);
		Assert.True(player.transform.position.x > 3);
		Assert.Equal(1000, block.maxSpeed);
	}

	[Theory]
	[InlineData("dyn_spikes", 0, true, true)]
	[InlineData("dyn_spikes", 90, false, true)]
	[InlineData("Acid", 0, false, false)]
	public void BoxSticksOnSpikesItFallsIntoAndDiesOnOtherDeathTriggers(string name, float angle, bool stuck, bool alive)
	{
		Block("Floor", 0, -0.5f, 40, 1);
		// Upright dyn_spikes leave the box kinematic and alive, the same spikes turned 90 degrees
		// neither hold nor kill it, and Acid turns off its simulation.
		Trigger(name, 0, 0.25f, 1, 0.5f).transform.rotation = Quaternion.Euler(0, 0, angle);
		FaceBox box = Box(0, 4);
		Frames(40);
		Assert.Equal(stuck, box.Rigidbody().isKinematic);
		Assert.Equal(alive, box.Rigidbody().simulated);
	}

	[Theory]
	[InlineData(0, 8, true)]
	[InlineData(5, 0.5f, false)]
	public void BoxRespawnsWhereThereIsRoomAndDiesWhereThereIsNone(float x, float y, bool room)
	{
		Block("Floor", 0, -0.5f, 40, 1);
		FaceBox box = Box(0, 0.5f);
		// The second box fills (5, 0.5), so respawning there finds no room, while (0, 8) is open
		// air.
		Box(5, 0.5f);
		Frames(5);
		box.Respawn(new Vector2(x, y));
		Frames(10);
		Assert.Equal(room, box.Rigidbody().simulated);
		Assert.Equal(new Vector3(x, y, 0), box.transform.position);
		if (room)
		{
			// After OnFinishRespawn the box falls and rests at y 0.5, half its height above the
			// floor top at 0.
			box.OnFinishRespawn();
			Frames(40);
			Assert.Equal(0.5f, box.transform.position.y, 2);
		}
	}
}
