/*
 * Tests the black wall, the story pushback zone, the anger spot's pulsing collider and animation,
 * and the shatter effects that write _Shatter* properties into renderer materials. Components are
 * added to inactive GameObjects and their fields set before SetActive(true), so the values are in
 * place when Unity's activation callbacks run. Most checks read the properties back from the
 * renderers' materials after a given number of frames.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameplayWallTests : GameplayTest
{
	/// <summary>
	/// Gives each renderer its own new material, so properties written to one piece can be read
	/// back on its own; a null parent makes a root object.
	/// </summary>
	static Renderer Visual(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		Renderer renderer = go.AddComponent<MeshRenderer>();
		renderer.sharedMaterial = new Material();
		return renderer;
	}

	[Fact]
	public void BlackWallAdvancesRetreatsKillsAndRestores()
	{
		MainPlayer player = OnFloor();
		GameObject go = new GameObject("BlackWall");
		// The wall stays inactive while its MeshRenderer and AudioSource are added, so both exist
		// before BlackWall is enabled.
		go.SetActive(false);
		go.transform.position = new Vector3(-8, 2, 0);
		go.AddComponent<MeshRenderer>();
		go.AddComponent<AudioSource>();
		BlackWall wall = go.AddComponent<BlackWall>();
		go.SetActive(true);
		Frames(50);
		float advanced = wall.transform.position.x;
		// After 50 frames the wall has crept right from its start at -8 to past -7.
		Assert.True(advanced > -7);
		Input.SetAxis("LeftRight", -1);
		Frames(3);
		Input.SetAxis("LeftRight", 0);
		Frames(50);
		// A three-frame step left followed by 50 idle frames leaves the wall further left than
		// where it had advanced to.
		Assert.True(wall.transform.position.x < advanced);
		Input.SetAxis("LeftRight", 1);
		Frames(3);
		Input.SetAxis("LeftRight", 0);
		// Polls one frame at a time, up to 300, until the player dies; at that moment the wall's x
		// is 3 to 3.2 above the player's.
		for (int i = 0; i < 300 && !player.IsDead(); i++)
			Frames(1);
		Assert.True(player.IsDead());
		Assert.InRange(wall.transform.position.x - player.transform.position.x, 3, 3.2f);
		// The level freezes objects after the death; once the freeze ends the wall is back at its
		// start x of -8.
		while (level.freezeObjects)
			Frames(1);
		Assert.Equal(-8, wall.transform.position.x, 1);
		Frames(1);
		// One more frame passes before the wall material's _HoleParameters x reads 2.75.
		Assert.Equal(2.75f, wall.GetComponent<Renderer>().material.GetVector("_HoleParameters").x, 2);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void PushbackZoneSetsWhetherTheWallRetreats(bool pushback)
	{
		StoryBlackWall wall = new GameObject("StoryBlackWall").AddComponent<StoryBlackWall>();
		// doesRetreat starts opposite to enablePushback so a change shows: the untagged block's
		// collider leaves it alone, and the Player-tagged StoryPlayer's collider sets it equal to
		// enablePushback.
		wall.doesRetreat = !pushback;
		StoryBlackWallPushback zone = Trigger("Pushback", 0, 0, 2, 2, "Untagged").AddComponent<StoryBlackWallPushback>();
		zone.blackWall = wall;
		zone.enablePushback = pushback;
		GameObject story = Body("StoryPlayer", 0, 0, 1, 1, "Player");
		story.AddComponent<StoryPlayer>();
		zone.SendMessage("OnTriggerEnter2D", Block("Other", 0, 0, 1, 1).GetComponent<Collider2D>());
		Assert.Equal(!pushback, wall.doesRetreat);
		zone.SendMessage("OnTriggerEnter2D", story.GetComponent<Collider2D>());
		Assert.Equal(pushback, wall.doesRetreat);
	}

	/// <summary>
	/// Builds an inactive spot with a one-second pulse clip and a Visuals_Radius child, pulsing
	/// between radius 2 and 6 over a 4-second cycle, and activates it last.
	/// </summary>
	static LocalAngerSpot AngerSpot(LocalAngerSpot.StartSize size, LocalAngerSpot.AnimationBehavior behavior)
	{
		GameObject go = new GameObject("AngerSpot");
		go.SetActive(false);
		go.AddComponent<CircleCollider2D>();
		Animation anim = go.AddComponent<Animation>();
		anim.clip = new AnimationClip { name = "pulse", length = 1 };
		Visual("Visuals_Radius", go.transform);
		LocalAngerSpot spot = go.AddComponent<LocalAngerSpot>();
		spot.minRadius = 2;
		spot.maxRadius = 6;
		spot.pulsateCycleDuration = 4;
		spot.simpleStartSize = size;
		spot.animationBehavior = behavior;
		go.SetActive(true);
		return spot;
	}

	/// <summary>
	/// Small starts at minRadius 2 and grows, Big at maxRadius 6 and shrinks, and the medium sizes
	/// start at the midpoint 4, growing or shrinking.
	/// </summary>
	[Theory]
	[InlineData(LocalAngerSpot.StartSize.Small, 2, 1)]
	[InlineData(LocalAngerSpot.StartSize.Big, 6, -1)]
	[InlineData(LocalAngerSpot.StartSize.MediumAndGrowing, 4, 1)]
	[InlineData(LocalAngerSpot.StartSize.MediumAndShrinking, 4, -1)]
	public void AngerSpotPulsesFromItsStartSize(LocalAngerSpot.StartSize size, float radius, int growth)
	{
		CircleCollider2D circle = AngerSpot(size, LocalAngerSpot.AnimationBehavior.AlwaysPlay).GetComponent<CircleCollider2D>();
		Frames(1);
		float first = circle.radius;
		Assert.InRange(first - radius, -0.1f, 0.1f);
		Frames(5);
		Assert.Equal(growth, System.Math.Sign(circle.radius - first));
		// After 200 more frames the radius is back at its first sample, to two decimals.
		Frames(195);
		Assert.Equal(first, circle.radius, 2);
	}

	/// <summary>
	/// Speed 1 plays the pulse and 0 holds it: AlwaysPlay plays in both states, PlayWhenTriggered
	/// only while the crate presses the switch, PauseWhenTriggered stops while it does.
	/// </summary>
	[Theory]
	[InlineData(LocalAngerSpot.AnimationBehavior.AlwaysPlay, 1, 1)]
	[InlineData(LocalAngerSpot.AnimationBehavior.PlayWhenTriggered, 0, 1)]
	[InlineData(LocalAngerSpot.AnimationBehavior.PauseWhenTriggered, 1, 0)]
	public void AngerSpotAnimationFollowsItsBehavior(LocalAngerSpot.AnimationBehavior behavior, float idle, float triggered)
	{
		LocalAngerSpot spot = AngerSpot(LocalAngerSpot.StartSize.Small, behavior);
		AnimationState state = spot.GetComponent<Animation>()["pulse"];
		FaceBox crate = Switch(spot);
		Frames(2);
		Assert.Equal(idle, state.speed);
		Press(crate, true);
		Frames(2);
		Assert.Equal(triggered, state.speed);
		Press(crate, false);
		Frames(2);
		Assert.Equal(idle, state.speed);
	}

	[Fact]
	public void AngerSpotShattersTheMeshesInItsCircleOnly()
	{
		LocalAngerSpot spot = AngerSpot(LocalAngerSpot.StartSize.Small, LocalAngerSpot.AnimationBehavior.AlwaysPlay);
		spot.transform.position = new Vector3(1, 1, 0);
		Renderer inside = Visual("Inside", null), outside = Visual("Outside", null);
		outside.transform.position = new Vector3(20, 0, 0);
		Frames(30);
		// Inside sits at the origin, within the radius-2 circle around (1,1), and gets the spot's
		// position, strength 5 and the collider's radius as falloff; Outside at x 20 gets the
		// far-off position (-1000,-1000).
		Assert.Equal(new Vector4(1, 1, 0, 0), inside.sharedMaterial.GetVector("_ShatterPosition"));
		Assert.Equal(5, inside.sharedMaterial.GetFloat("_ShatterStrength"));
		Assert.Equal(spot.GetComponent<CircleCollider2D>().radius, inside.sharedMaterial.GetFloat("_ShatterFalloffSize"));
		Assert.Equal(new Vector4(-1000, -1000, 0, 0), outside.sharedMaterial.GetVector("_ShatterPosition"));
	}

	[Theory]
	[InlineData(Shatterizer.ShatterMode.Destroy)]
	[InlineData(Shatterizer.ShatterMode.Create)]
	public void ShatterRunsGrowOrShrinkAndFinishWithTheCallback(Shatterizer.ShatterMode mode)
	{
		Renderer piece = Visual("Piece", null);
		Material shared = new Material();
		piece.sharedMaterial = shared;
		Shatterizer shatter = Shatterizer.New(mode);
		bool called = false;
		shatter.callback = () => called = true;
		shatter.AddObject(piece.gameObject);
		shatter.Run();
		// Run replaces the piece's shared material with a different one that has SHATTER_ON
		// enabled.
		Assert.NotSame(shared, piece.sharedMaterial);
		Assert.True(piece.sharedMaterial.IsKeywordEnabled("SHATTER_ON"));
		Frames(75);
		// Both modes reach falloff 30 by frame 75 with the callback still pending; by frame 155
		// the callback has run, the keyword is off and no Shatterizer object remains.
		Assert.Equal(30, piece.sharedMaterial.GetFloat("_ShatterFalloffSize"), 0);
		Assert.False(called);
		Frames(80);
		Assert.True(called);
		Assert.False(piece.sharedMaterial.IsKeywordEnabled("SHATTER_ON"));
		Assert.Null(Object.FindObjectOfType<Shatterizer>());
	}

	[Theory]
	[InlineData(-3, 1)]
	[InlineData(17, -1)]
	public void FadeShatterizerRadiusFollowsThePlayerAcrossItsZone(float start, float walk)
	{
		MainPlayer player = OnFloor(start);
		GameObject go = Trigger("FadeZone", 7, 2, 10, 4, "Untagged");
		go.SetActive(false);
		FadeShatterizer fade = go.AddComponent<FadeShatterizer>();
		fade.trackObject = player.transform;
		fade.optionalShatterPosition = player.transform;
		fade.minRadius = 1;
		fade.radius = 11;
		Renderer piece = Visual("Piece", null);
		fade.shatterObjects.Add(piece.gameObject);
		go.SetActive(true);
		Input.SetAxis("LeftRight", walk);
		for (int i = 0; i < 100 && Mathf.Abs(player.transform.position.x - 7) > 2; i++)
			Frames(1);
		float entered = (player.transform.position.x - 2) / 10;
		float expected = 1 + 10 * (walk > 0 ? entered : 1 - entered);
		Assert.Equal(expected, piece.sharedMaterial.GetFloat("_ShatterFalloffSize"), 1);
		Assert.Equal(player.transform.position.x, piece.sharedMaterial.GetVector("_ShatterPosition").x, 1);
	}
}
