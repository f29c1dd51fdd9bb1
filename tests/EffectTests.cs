/*
 * Drives mind-image effects, player effects and standalone decoration scripts through the engine
 * loop, then checks what they change. Effect components are built on inactive objects and
 * activated only after their fields are set, so their Awake and OnEnable see the configured
 * values. In the mind-image cases, effects are handed to a MultipleMindImageEffects on a trigger
 * target. The target becomes seen either when the player walks through it or when Seen moves it
 * onto him. Time advances only through Frames, and each assertion reads renderer, particle,
 * animator or material state after a fixed number of frames.
 */
using UnityEngine;
using Xunit;

// Effects: mind-image effects (driven by their image target), player effects and decoration.
public class EffectTests : GameTest
{
	/// <summary>
	/// Starts inactive so that components added later are configured before they wake; x places the
	/// object along the horizontal axis.
	/// </summary>
	static GameObject Inactive(string name, float x = 0)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.transform.position = new Vector3(x, 0, 0);
		return go;
	}

	static void Frames(int n) => EngineLoop.RunFrames(n);

	// A player standing at x = 0 and, away from him, an image target (a trigger) with these effects.
	static GameObject MindImage(params MindImageEffect[] effects)
	{
		AudioTests.MainPlayerAt(0);
		// The target is a 1x3 box centred at (20, 1.5), twenty units right of the player, so it
		// starts unseen.
		GameObject image = AudioTests.Box("MindImage", 20, 1.5f, 1, 3);
		image.GetComponent<BoxCollider2D>().isTrigger = true;
		image.AddComponent<MindImageTarget>();
		// The effects array is assigned before SetActive so it is already in place when the
		// components wake.
		image.AddComponent<MultipleMindImageEffects>().effects = effects;
		image.SetActive(true);
		return image;
	}

	// Moves the image target onto the player, or back away from him.
	static void Seen(GameObject image, bool seen) => image.transform.position = new Vector3(seen ? 0 : 20, 1.5f, 0);

	// Counts what its image target hands it.
	class Watcher : MindImageEffect
	{
		/// <summary>
		/// Plain counters that the walking test reads to learn how often the target called each
		/// hook.
		/// </summary>
		public int enters, stays, exits;
		public override void OnEnter() { enters++; }
		public override void OnStay() { stays++; }
		public override void OnExit() { exits++; }
	}

	/// <summary>
	/// Adds T, runs set on it, and only then activates the object, so set runs before the
	/// component's Awake and OnEnable; an empty setter just activates it.
	/// </summary>
	static T Effect<T>(GameObject go, System.Action<T> set) where T : Component
	{
		T c = go.AddComponent<T>();
		set(c);
		go.SetActive(true);
		return c;
	}

	[Fact]
	public void WalkingThroughAMindImageShowsItAndRunsItsEffects()
	{
		RotatingObject wheel = new GameObject("Wheel").AddComponent<RotatingObject>();
		ParticleSystem dust = new GameObject("Dust").AddComponent<ParticleSystem>();
		GameObject glow = Inactive("Glow");
		MeshRenderer glowRenderer = glow.AddComponent<MeshRenderer>();
		// With shouldDisable set, the test expects the glow renderer to be off at the start, on
		// inside the image and off again after leaving.
		TiggerRenderer tigger = Effect<TiggerRenderer>(glow, t => t.shouldDisable = true);
		ChangeSpeedOfRotatingObject faster = Effect<ChangeSpeedOfRotatingObject>(Inactive("Faster"), c => c.rotatingObject = wheel);
		EnableParticleSystem particles = Effect<EnableParticleSystem>(Inactive("Particles"), c => c.ps = dust);
		Watcher watcher = Effect<Watcher>(Inactive("Watcher"), w => { });
		GameObject image = MindImage(tigger, faster, particles, watcher);
		// Moving the target to x 5 puts it in the player's path, with the picture target stacked
		// on the same spot.
		image.transform.position = new Vector3(5, 1.5f, 0);
		// The picture is a second target in the same place with only a receiver, which has no OnMindStay.
		GameObject pictureTarget = AudioTests.Box("Picture", 5, 1.5f, 1, 3);
		pictureTarget.GetComponent<BoxCollider2D>().isTrigger = true;
		pictureTarget.AddComponent<MindImageTarget>();
		MeshRenderer picture = pictureTarget.AddComponent<MeshRenderer>();
		MindImageReceiver receiver = pictureTarget.AddComponent<MindImageReceiver>();
		pictureTarget.SetActive(true);
		// Console.Error is swapped for a StringWriter so anything written there during the walk is
		// captured, and the last assert can demand that nothing was.
		System.IO.TextWriter stderr = System.Console.Error;
		System.IO.StringWriter errors = new System.IO.StringWriter();
		System.Console.SetError(errors);
		// One frame lets everything wake; all three visuals start hidden.
		Frames(1);
		Assert.Equal(new[] { false, false, false }, new[] { picture.enabled, glowRenderer.enabled, dust.emission.enabled });
		Input.SetAxis("LeftRight", 1);
		// Walks right until the watcher sees its first enter, capped at 100 frames so that a miss
		// fails at the next assert instead of looping.
		for (int i = 0; i < 100 && watcher.enters == 0; i++)
			Frames(1);
		Assert.Equal(new[] { true, true, true }, new[] { picture.enabled, glowRenderer.enabled, dust.emission.enabled });
		// Inside the image, the wheel runs at speed 40.
		Assert.Equal(40f, wheel.speed);

		// Sixty more frames carry the player past the target: exactly one enter and one exit,
		// several stays, glow and dust off again and the wheel back at 10, while the picture stays
		// shown.
		Frames(60);
		Assert.Equal(new[] { 1, 1 }, new[] { watcher.enters, watcher.exits });
		Assert.True(watcher.stays > 1);
		Assert.Equal(new[] { true, false, false }, new[] { picture.enabled, glowRenderer.enabled, dust.emission.enabled });
		Assert.Equal(10f, wheel.speed);

		// With shouldDisable now set on the receiver, walking back through the image leaves the
		// picture hidden after the second pass.
		receiver.shouldDisable = true;
		Input.SetAxis("LeftRight", -1);
		Frames(120);
		// Stderr is restored before the final checks.
		System.Console.SetError(stderr);
		Assert.Equal(new[] { 2, 2 }, new[] { watcher.enters, watcher.exits });
		Assert.False(picture.enabled);
		Assert.Equal("", errors.ToString());
	}

	[Fact]
	public void AlphaFollowsItsCurveInAndBackOut()
	{
		MeshRenderer mesh = new GameObject("Mesh").AddComponent<MeshRenderer>();
		// The curve lasts two seconds and is full after one.
		AnimateAlpha alpha = Effect<AnimateAlpha>(Inactive("Alpha"), a => { a.curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1), new Keyframe(2, 1)); a.objects = new[] { mesh }; });
		GameObject image = MindImage(alpha);
		Seen(image, true);
		// After 26 frames the curve is at its midpoint, so alpha is 0.5 to three places; 30 more
		// frames reach the flat top at 1.
		Frames(26);
		Assert.Equal(0.5f, mesh.material.color.a, 3);
		Frames(30);
		Assert.Equal(1f, mesh.material.color.a);
		// After leaving, 60 frames bring alpha back down to 0.
		Seen(image, false);
		Frames(60);
		Assert.Equal(0f, mesh.material.color.a);
	}

	[Fact]
	public void AlphaCutoffTurnsBackFromWhereItIsAndPlaysItsSound()
	{
		MeshRenderer mesh = new GameObject("Mesh").AddComponent<MeshRenderer>();
		LerpAlphaCutoff cutoff = Effect<LerpAlphaCutoff>(Inactive("Cutoff"), c => { c.objects = new[] { mesh }; c.attach2DSound = "box-spawn"; });
		GameObject image = MindImage(cutoff);
		// While unseen, the cutoff rests at 0.8.
		Frames(60);
		Assert.Equal(0.8f, mesh.material.GetFloat("_Cutoff"));
		Seen(image, true);
		Frames(1);
		// Entering plays the attached clip within one frame.
		Assert.Contains(Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying && s.clip.name == "box-spawn");
		Frames(25);
		// After 25 frames inside, the cutoff has climbed to 0.875.
		Assert.Equal(0.875f, mesh.material.GetFloat("_Cutoff"), 3);
		Seen(image, false);
		// One frame after leaving it still reads 0.875, so it turns back from its current value
		// instead of jumping, and it reaches 0.8 again within 60 frames.
		Frames(1);
		Assert.Equal(0.875f, mesh.material.GetFloat("_Cutoff"), 3);
		Frames(60);
		Assert.Equal(0.8f, mesh.material.GetFloat("_Cutoff"));
	}

	[Fact]
	public void SpeedEffectsSpeedUpInsideAndGoBackOnExit()
	{
		Animator animator = new GameObject("Animated").AddComponent<Animator>();
		GameObject scroll = Inactive("Scroll");
		scroll.AddComponent<MeshRenderer>();
		AnimateTextureOffset offset = Effect<AnimateTextureOffset>(scroll, o => o.speed = new Vector2(1, 0.5f));
		GameObject clockObject = Inactive("Clock");
		// All three hands point at the clock's own transform, so the clock has a transform to
		// turn.
		ClockAnimatior clock = Effect<ClockAnimatior>(clockObject, c => { c.hourHand = c.minuteHand = c.secondHand = c.transform; });
		ChangeSpeedOfAnimator a = Effect<ChangeSpeedOfAnimator>(Inactive("A"), c => c.animator = animator);
		ChangeSpeedOfTextureOffset t = Effect<ChangeSpeedOfTextureOffset>(Inactive("T"), c => c.animOffset = offset);
		ChangeSpeedOfClock c2 = Effect<ChangeSpeedOfClock>(Inactive("C"), c => c.clock = clock);
		GameObject image = MindImage(a, t, c2);
		// The animator is already at 0.3 before any frame runs, right after the effect objects
		// were activated.
		Assert.Equal(0.3f, animator.speed);
		Seen(image, true);
		Frames(3);
		// Inside: animator speed 1, the texture offset speed doubled from (1, 0.5) to (2, 1), and
		// the clock's additionalSeconds at -1.
		Assert.Equal(1f, animator.speed);
		Assert.Equal(new Vector2(2, 1), offset.speed);
		Assert.Equal(-1, clock.additionalSeconds);
		Seen(image, false);
		Frames(3);
		// After leaving, the offset and animator return to (1, 0.5) and 0.3, while
		// additionalSeconds reads -1 both inside and outside.
		Assert.Equal(new Vector2(1, 0.5f), offset.speed);
		Assert.Equal(new[] { 0.3f, -1f }, new[] { animator.speed, clock.additionalSeconds });
	}

	[Fact]
	public void RandomAnimationRollsOnlyInsideAtMostEveryFiveSeconds()
	{
		Animator animator = new GameObject("Lamp").AddComponent<Animator>();
		// A chance of 1 takes luck out of the test, leaving only inside versus outside to decide
		// whether the flicker starts.
		PlayAnimationRandomly flicker = Effect<PlayAnimationRandomly>(Inactive("Flicker"), f => { f.animator = animator; f.chance = 1; });
		GameObject image = MindImage(flicker);
		// Three hundred frames outside never start the flicker; one frame inside does.
		Frames(300);
		Assert.False(animator.GetCurrentAnimatorStateInfo(0).IsName("flicker"));
		Seen(image, true);
		Frames(1);
		Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("flicker"));
	}

	[Fact]
	public void PlayerEffectsFollowThePlayer()
	{
		MainPlayer player = AudioTests.MainPlayerAt(0);
		player.transform.position = new Vector3(0, 4, 0);	// a step down
		// The wall at x 20 is on the Static Level layer; the player falls onto it when gravity
		// turns sideways.
		GameObject wall = AudioTests.Box("Wall", 20, 5, 1, 10);
		wall.layer = LayerMask.NameToLayer("Static Level");
		wall.SetActive(true);
		Camera camera = new GameObject("Camera").AddComponent<Camera>();
		ParticleSystem walk = new GameObject("Walk").AddComponent<ParticleSystem>();
		ParticleSystem land = new GameObject("Land").AddComponent<ParticleSystem>();
		land.transform.SetParent(player.transform);
		player.gameObject.AddComponent<WalkingParticles>().pWalking = walk;
		player.gameObject.AddComponent<LandedParticles>().pLand = land;
		player.gameObject.AddComponent<InBetween.Effects.CameraShake>().playerCamera = camera;
		// Forty frames cover the short drop onto the floor, and that drop emits no landing
		// particle.
		Frames(40);
		Assert.Equal(0, land.particleCount);

		Assert.False(walk.emission.enabled);
		// Walking particles emit while there is horizontal input and stop when it returns to 0.
		Input.SetAxis("LeftRight", 1);
		Frames(40);
		Assert.True(walk.emission.enabled);
		Input.SetAxis("LeftRight", 0);
		Frames(40);
		Assert.False(walk.emission.enabled);

		Input.SetAxis("GravityLeftRight", 1);	// falls across the room onto the wall
		// Waits for the camera to leave identity, which marks the landing on the wall, capped at
		// 100 frames.
		for (int i = 0; i < 100 && camera.transform.rotation == Quaternion.identity; i++)
			Frames(1);
		Assert.NotEqual(Quaternion.identity, camera.transform.rotation);
		// That landing emits exactly one particle, and 12 frames later the camera is back at
		// identity.
		Assert.Equal(1, land.particleCount);
		Frames(12);
		Assert.Equal(Quaternion.identity, camera.transform.rotation);
	}

	[Fact]
	public void TransformEffectsMoveAsTheirRulesSay()
	{
		Transform ctrl = new GameObject("Bone").transform;
		// After the controller is moved to x 1, one frame is expected to leave it at 0.3.
		Effect<AnimationTransitions>(Inactive("Transitions"), a => { a.transitionControllers = new[] { ctrl }; a.reactionTime = 10; });
		Transform parent = new GameObject("Parent").transform;
		parent.rotation = Quaternion.Euler(0, 0, 30);
		GameObject child = Inactive("Upright");
		// The parent is turned 30 degrees and the child keeps an identity local rotation, so only
		// InvertRotationOfParent can make the child upright in world space.
		child.transform.SetParent(parent, false);
		Effect<InvertRotationOfParent>(child, c => { });
		SinusSwing swing = Effect<SinusSwing>(Inactive("Swing"), s => { s.maxRotation = new Vector3(0, 0, 20); s.speed = 1; });
		Frames(1);
		ctrl.localPosition = new Vector3(1, 0, 0);
		Frames(1);
		Assert.Equal(0.3f, ctrl.localPosition.x, 3);
		Assert.Equal(0f, Quaternion.Angle(Quaternion.identity, child.transform.rotation), 2);
		// The swing's local rotation is compared with 20 times sin(Time.time) about z, to two
		// places.
		Assert.Equal(0f, Quaternion.Angle(Quaternion.Euler(0, 0, 20 * Mathf.Sin(Time.time)), swing.transform.localRotation), 2);
	}

	[Fact]
	public void RandomColorFadesInOpaqueWithinItsRange()
	{
		MeshRenderer mesh = new GameObject("Mesh").AddComponent<MeshRenderer>();
		Effect<PickRandomColor>(Inactive("Colour"), p => p.objects = new[] { mesh });
		// After 8 frames the fade-in has reached full alpha, and each channel lies between 80 and
		// 200 out of 255.
		Frames(8);
		Color c = mesh.material.color;
		Assert.Equal(1f, c.a);
		Assert.All(new[] { c.r, c.g, c.b }, v => Assert.InRange(v, 80 / 255f, 200 / 255f));
	}

	[Fact]
	public void PaperStackGrowsAfterItsDelayAndTilesByScale()
	{
		GameObject paper = Inactive("Paper");
		MeshRenderer mesh = paper.AddComponent<MeshRenderer>();
		SetTilingByScale tiling = Effect<SetTilingByScale>(paper, t => { t.meshRenderer = mesh; t.scaleY = true; t.textureRatio = new Vector2(1, 0.5f); });
		Effect<PaperStack>(Inactive("Stack"), p => { p.stack = tiling; p.minStack = 1; });
		// With minStack 1, the scale stays at 1 for the first 150 frames; 60 frames later the
		// stack is 2 high.
		Frames(150);
		Assert.Equal(1f, paper.transform.localScale.y);
		Frames(60);
		Assert.Equal(2f, paper.transform.localScale.y);
		// The expected tiling (1, 4) equals the scale (1, 2) divided by textureRatio (1, 0.5).
		Assert.Equal(new Vector2(1, 4), mesh.material.GetTextureScale("_MainTex"));
	}

	[Theory]
	[InlineData(FadeByDistance.FadeType.onezero, 0.25f)]
	[InlineData(FadeByDistance.FadeType.zeroone, 0.75f)]
	public void SlidingParentFadesAndOffsetsItsElements(FadeByDistance.FadeType type, float alpha)
	{
		Transform parent = new GameObject("Page").transform;
		// A UI element with a RectTransform and a CanvasGroup, kept inactive until both scripts
		// are set.
		GameObject element = new GameObject("Element", typeof(RectTransform), typeof(CanvasGroup));
		element.SetActive(false);
		((RectTransform)element.transform).anchoredPosition = new Vector2(40, 7);
		Effect<FadeByDistance>(element, f => { f.parent = parent; f.minDistanceX = 10; f.maxRange = 20; f.cGroup = element.GetComponent<CanvasGroup>(); f.fadetype = type; });
		element.AddComponent<AnimateWithOffset>().parent = parent;
		element.GetComponent<AnimateWithOffset>().maxRange = 60;
		Frames(1);
		// The parent moves 15 left, which is 5 past minDistanceX 10 and a quarter of maxRange 20.
		// The onezero case expects alpha 0.25 and zeroone expects 0.75, and in both cases the
		// anchored x goes from 40 to 30.
		parent.localPosition = new Vector3(-15, 0, 0);
		Frames(1);
		Assert.Equal(alpha, element.GetComponent<CanvasGroup>().alpha, 3);
		Assert.Equal(new Vector2(30, 7), ((RectTransform)element.transform).anchoredPosition);
	}

	static AnimateTiledTextureAdvanced Sheet()
	{
		GameObject go = Inactive("Sheet");
		go.AddComponent<MeshRenderer>();
		return Effect<AnimateTiledTextureAdvanced>(go, s =>
		{
			s.columns = 5;
			s.rows = 2;
			s.spriteAnimations.Add(new AnimateTiledTexture.SpriteAnimation { name = "idle", startFrame = 0, endFrame = 0 });
			s.spriteAnimations.Add(new AnimateTiledTexture.SpriteAnimation { name = "open", startFrame = 0, endFrame = 9 });
		});
	}

	[Theory]
	[InlineData(PlaySpriteAnimationByDistance.Mode.forward, 6)]
	[InlineData(PlaySpriteAnimationByDistance.Mode.reverse, 2)]
	[InlineData(PlaySpriteAnimationByDistance.Mode.pingPong, 4)]
	public void SpriteAnimationFollowsThePlayersPlaceInTheTrigger(PlaySpriteAnimationByDistance.Mode mode, int frame)
	{
		// The player stands at x 2.5; the zone, 10 wide and parked at x 20, is later moved over
		// him, so he sits three quarters of the way across its span from -5 to 5.
		MainPlayer player = AudioTests.MainPlayerAt(2.5f);
		AnimateTiledTextureAdvanced sheet = Sheet();
		GameObject zone = Inactive("Zone", 20);
		zone.AddComponent<BoxCollider2D>().size = new Vector2(10, 10);
		Effect<PlaySpriteAnimationByDistance>(zone, p => { p.spriteAnimation = sheet; p.animationName = "open"; p.mode = mode; });
		Frames(2);
		zone.transform.position = Vector3.zero;
		Frames(2);
		// The cases expect frame 6 for forward, 2 for reverse and 4 for ping-pong, each alongside
		// the first component 9.
		Assert.Equal(new Vector2(9, frame), sheet.GetAnimationPosition());
		zone.transform.position = new Vector3(20, 0, 0);
		Frames(2);
		// Once the zone moves away, the sheet falls back to "idle" and keeps playing.
		Assert.Equal("idle", sheet.GetAnimation());
		Assert.True(sheet.Playing());
	}

	[Fact]
	public void SpriteAnimationOnTriggerSetsTheEnterAndExitClips()
	{
		AnimateTiledTextureAdvanced sheet = Sheet();
		GameObject target = new GameObject("Target");
		target.AddComponent<BoxCollider2D>();
		// The kinematic body gives the target what a 2D trigger needs to register it.
		target.AddComponent<Rigidbody2D>().isKinematic = true;
		GameObject zone = Inactive("Zone", 20);
		zone.AddComponent<BoxCollider2D>().size = new Vector2(4, 4);
		Effect<PlaySpriteAnimationOnTrigger>(zone, p => { p.triggerObject = target.transform; p.tiledTextureScript = sheet; p.onEnter = "open"; p.onExit = "idle"; });
		Frames(1);
		// Moving the zone over the target sets the onEnter clip within one frame; moving it away
		// sets the onExit clip.
		zone.transform.position = Vector3.zero;
		Frames(1);
		Assert.Equal("open", sheet.GetAnimation());
		zone.transform.position = new Vector3(20, 0, 0);
		Frames(1);
		Assert.Equal("idle", sheet.GetAnimation());
	}
}
