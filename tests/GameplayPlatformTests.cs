/*
 * Checks platform motion. A moving platform shifts against the player's walk, and an automated
 * platform follows an eased ping-pong between its two points while carrying the player. Each
 * trigger behavior is tested against a switch pressed and released in a given order.
 */
using UnityEngine;
using Xunit;

public class GameplayPlatformTests : GameplayTest
{
	static MovingPlatform Moving(float x, float y, GlobalEnums.Axis axis)
	{
		// Builds an active platform on the Semi-Kinematic layer with an AudioSource; only the axis
		// differs between the two instances.
		GameObject go = Body("MovingPlatform", x, y, 4, 1, "Semi-Kinematic");
		go.AddComponent<AudioSource>();
		MovingPlatform platform = go.AddComponent<MovingPlatform>();
		platform.axis = axis;
		go.SetActive(true);
		return platform;
	}

	[Fact]
	public void MovingPlatformMovesAgainstThePlayersWalk()
	{
		MainPlayer player = OnFloor();
		MovingPlatform across = Moving(0, 8, GlobalEnums.Axis.Horizontal);
		MovingPlatform upright = Moving(10, 8, GlobalEnums.Axis.Vertical);
		Frames(5);
		Input.SetAxis("LeftRight", 1);
		Frames(30);
		Input.SetAxis("LeftRight", 0);
		Frames(40);
		Assert.True(player.transform.position.x > 3);
		// The horizontal platform ends at minus the player's x and stays at height 8; the vertical
		// one stays at (10, 8).
		Assert.Equal(-player.transform.position.x, across.transform.position.x, 1);
		Assert.Equal(8, across.transform.position.y, 3);
		Assert.Equal(new Vector3(10, 8, 0), upright.transform.position);
	}

	[Fact]
	public void AutomatedPlatformFollowsItsEasedPingPongAndCarriesThePlayer()
	{
		AutomatedPlatform platform = Platform(new Vector2(0, 0), new Vector2(10, 0), 2);
		platform.easingParameter = 1.5f;
		MainPlayer player = Spawn<MainPlayer>(0, 3);
		Frames(25);
		// The expected x uses progress 0.25 with exponent 1.5: 0.25^1.5 = 0.125 and 0.75^1.5 ≈
		// 0.650, so 10 × 0.125 / 0.775 ≈ 1.61.
		float t = Mathf.Pow(0.25f, 1.5f);
		Assert.Equal(10 * t / (t + Mathf.Pow(0.75f, 1.5f)), platform.transform.position.x, 2);
		Assert.True(player.transform.position.x > 1);
		Frames(125);
		// After 150 frames in all, the platform is at x 5.
		Assert.Equal(5, platform.transform.position.x, 2);
	}

	[Theory]
	[InlineData(AutomatedPlatform.TriggerBehavior.MoveForever, false, "10", true)]
	[InlineData(AutomatedPlatform.TriggerBehavior.StopForever, true, "10", false)]
	[InlineData(AutomatedPlatform.TriggerBehavior.StopWhileTriggered, true, "1", false)]
	[InlineData(AutomatedPlatform.TriggerBehavior.StopWhileTriggered, true, "10", true)]
	[InlineData(AutomatedPlatform.TriggerBehavior.Toggle, false, "101", false)]
	[InlineData(AutomatedPlatform.TriggerBehavior.Toggle, false, "10", true)]
	public void AutomatedPlatformObeysItsTriggerBehavior(AutomatedPlatform.TriggerBehavior behavior, bool active, string signals, bool moves)
	{
		AutomatedPlatform platform = Platform(new Vector2(0, 0), new Vector2(10, 0), 2);
		platform.triggerBehavior = behavior;
		platform.activated = active;
		FaceBox crate = Switch(platform);
		// Each signal character is one Press, '1' putting the crate on the switch and '0' beside
		// it, and each press is followed by a frame. From an inactive start, the Toggle cases
		// expect "10" to end moving and "101" to end stopped.
		Frames(1);
		foreach (char signal in signals)
			Press(crate, signal == '1');
		float x = platform.transform.position.x;
		Frames(10);
		// A platform counts as moving if it gains more than 0.01 in x over the next 10 frames.
		Assert.Equal(moves, platform.transform.position.x > x + 0.01f);
	}
}
