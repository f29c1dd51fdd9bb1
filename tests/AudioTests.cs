/*
 * Tests the game's AudioManager and its sound zone scripts by building small scenes in code,
 * running EngineLoop frames and reading back AudioSource volumes, pitches and play state. Helpers
 * create objects inactive so every field and component is in place before SetActive runs their
 * Awake. Then either the target or the zone is moved and a set number of frames runs. Clips are
 * found again by name through SourceOf, so each test gives its clips distinct names. The frame
 * counts bracket fade and delay times: for example, 25 frames reach halfway through a one-second
 * music fade.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Audio: the AudioManager and the sound zones, with the players and triggers a level holds.
public class AudioTests : GameTest
{
	/// <summary>
	/// This is 60 seconds of mono audio at 44100 Hz, long enough that no source ends during a test.
	/// </summary>
	static AudioClip Clip(string name) => AudioClip.Create(name, 44100 * 60, 1, 44100, false);
	/// <summary>
	/// First throws when no source has that clip, so a missing sound fails the test right there.
	/// </summary>
	static AudioSource SourceOf(string clip) => Object.FindObjectsOfType<AudioSource>().First(s => s.clip != null && s.clip.name == clip);
	static void Frames(int n) => EngineLoop.RunFrames(n);

	// An inactive object (set it up, then SetActive) with a box when w > 0.
	internal static GameObject Box(string name, float x, float y, float w, float h = 0)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.transform.position = new Vector3(x, y, 0);
		if (w > 0)
			go.AddComponent<BoxCollider2D>().size = new Vector2(w, h > 0 ? h : w);
		return go;
	}

	static GameObject Zone(string name, float x, float y, float size)
	{
		GameObject go = Box(name, x, y, size);
		// A size of 0 adds no collider, so the trigger flag is set only when there is one.
		if (size > 0)
			go.GetComponent<BoxCollider2D>().isTrigger = true;
		return go;
	}

	// An inactive object with a looping source.
	static GameObject Sound(string name, float x = 0, float y = 0, float zone = 0)
	{
		GameObject go = Zone(name, x, y, zone);
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = Clip(name);
		source.loop = true;
		return go;
	}

	// A level's MainPlayer standing on a floor.
	internal static MainPlayer MainPlayerAt(float x)
	{
		new GameObject("LevelManager").AddComponent<LevelManager>();
		// The floor is 100 wide and 1 tall, centred at y -0.5, so its top is at 0. The 1 by 3
		// player centred at y 1.5 stands on it.
		GameObject floor = Box("Floor", 0, -0.5f, 100, 1);
		floor.layer = LayerMask.NameToLayer("Static Level");
		floor.SetActive(true);
		GameObject go = Box("MainPlayer", x, 1.5f, 1, 3);
		go.layer = LayerMask.NameToLayer("Player");
		go.AddComponent<Rigidbody2D>();
		new GameObject("Listener", typeof(AudioListener)).transform.SetParent(go.transform, false);
		MainPlayer player = go.AddComponent<MainPlayer>();
		// The visuals come from the PlayerVisuals prefab in Resources and are loaded before
		// activation.
		player.visualsPrefab = Resources.Load<GameObject>("Prefabs/PlayerVisuals").GetComponent<Animator>();
		go.SetActive(true);
		return player;
	}

	// A story level's StoryPlayer with one look; it settles within a few frames.
	static StoryPlayer StoryPlayerAt(float x)
	{
		// The 0.5 by 1 box at y 0.5 has its bottom at 0. The puppet has w 0 and so no collider.
		GameObject go = Box("StoryPlayer", x, 0.5f, 0.5f, 1);
		go.layer = LayerMask.NameToLayer("Player");
		go.AddComponent<AudioListener>();
		GameObject puppet = Box("Puppet", 0, 0, 0);
		puppet.AddComponent<Animator>();
		puppet.AddComponent<Puppet2D_GlobalControl>();
		go.AddComponent<StoryPlayerGFX>().playerGFX.Add(new StoryPlayerGFX.PlayerGFX { id = StoryPlayerGFX.GFXID.Default, puppet = puppet });
		StoryPlayer player = go.AddComponent<StoryPlayer>();
		go.SetActive(true);
		Frames(10);
		return player;
	}

	[Fact]
	public void AudioManagerPlaysNamedSoundsAndFadesMusicInByTheUserVolumes()
	{
		AudioManager audio = AudioManager.Instance();
		audio.userSoundVolume = 0.5f;
		audio.userMusicVolume = 0.5f;
		audio.Play2D("box-move", 0.8f, 1.2f);
		AudioSource sound = SourceOf("box-move");
		Assert.True(sound.isPlaying);
		// Volume is 0.8 × user volume 0.5 = 0.4, pitch is as passed, and spatialBlend is 0 for a
		// 2D sound.
		Assert.Equal(new[] { 0.4f, 1.2f, 0f }, new[] { sound.volume, sound.pitch, sound.spatialBlend });
		audio.Play3D("gravity-changed", new Vector3(3, 4, 0));
		// Adding forward × spatialBlend to the position checks in one step that the source stands
		// at (3, 4, 0) and has spatialBlend 1.
		Assert.Equal(new Vector3(3, 4, 1), SourceOf("gravity-changed").transform.position + Vector3.forward * SourceOf("gravity-changed").spatialBlend);

		audio.PlayMusic(Clip("calm"), 1f, true);
		// With a fade of 1 at user music volume 0.5, 25 frames reach 0.25, halfway, and 50 frames
		// the full 0.5.
		Frames(25);
		Assert.Equal(0.25f, SourceOf("calm").volume, 2);
		Frames(25);
		Assert.Equal(0.5f, SourceOf("calm").volume, 2);
	}

	[Fact]
	public void NewMusicFadesTheOldOutAndPitchAppliesToBoth()
	{
		AudioManager audio = AudioManager.Instance();
		AudioClip calm = Clip("calm"), storm = Clip("storm");
		audio.PlayMusic(calm, 0f, true);
		audio.SetMusicPitch(0.5f);
		audio.PlayMusic(storm, 0.5f, true);
		// The old track stops counting as playing as soon as new music starts, though its source
		// has only stopped after 26 frames. storm ends at volume 1 and keeps the pitch set before
		// the switch.
		Assert.False(audio.IsMusicPlaying(calm));
		Frames(26);
		Assert.False(SourceOf("calm").isPlaying);
		Assert.True(audio.IsMusicPlaying(storm));
		Assert.Equal(1f, SourceOf("storm").volume);
		Assert.Equal(0.5f, audio.GetMusicPitch());
	}

	[Fact]
	public void VoiceIsScaledAndFadesOutToAStop()
	{
		AudioManager audio = AudioManager.Instance();
		audio.userVoiceVolume = 0.5f;
		audio.PlayVoice(Clip("line"), 0.8f, 1f);
		Frames(1);
		// After one frame the volume is 0.8 × 0.5 = 0.4.
		Assert.Equal(0.4f, SourceOf("line").volume, 3);
		audio.FadeOutVoice();
		Frames(26);
		Assert.False(SourceOf("line").isPlaying);
	}

	static readonly Vector3 away = new Vector3(20, 0, 0);

	static void MoveTo(Component c, Vector3 position, int frames)
	{
		c.transform.position = position;
		Frames(frames);
	}

	[Theory]
	[InlineData(0.5f, 0.8f)]	// inside the box
	[InlineData(3f, 0.48f)]		// 2 past the edge of 5
	[InlineData(7f, 0f)]
	public void AreaSoundIsFullInsideItsBoxAndFallsOffOutside(float x, float volume)
	{
		// The box is 2 wide at the origin, so its edges are at ±1. At 3 the target is 2 past the
		// edge: 0.8 × (1 − 2/5) = 0.48. At 7 it is 6 past, beyond 5, so the volume is 0, yet the
		// source still plays.
		GameObject go = Sound("Area", 0, 0, 2);
		AreaSound area = go.AddComponent<AreaSound>();
		area.maxVolume = 0.8f;
		area.target = Box("Target", x, 0, 0).transform;
		go.SetActive(true);
		Frames(1);
		Assert.Equal(volume, go.GetComponent<AudioSource>().volume, 3);
		Assert.True(go.GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void AreaSoundLowersTheTargetsLowPassWhileInside()
	{
		AudioLowPassFilter filter = new GameObject("Ears").AddComponent<AudioLowPassFilter>();
		filter.cutoffFrequency = 22000;
		GameObject go = Sound("Area", 0, 0, 2);
		AreaSound area = go.AddComponent<AreaSound>();
		area.target = new GameObject("Target").transform;
		filter.transform.SetParent(area.target);
		area.enableLowpass = true;
		area.lowpassCutoff = 2000;
		go.SetActive(true);
		Frames(13);
		// The cutoff falls linearly from 22000 to 2000 over 25 frames: 22000 − 20000 × 13/25 =
		// 11600. By 26 frames it holds 2000, and moving the target away for 26 frames brings it
		// back to 22000.
		Assert.Equal(11600f, filter.cutoffFrequency, 0);
		Frames(13);
		Assert.Equal(2000f, filter.cutoffFrequency);
		MoveTo(area.target, away, 26);
		Assert.Equal(22000f, filter.cutoffFrequency);
	}

	[Fact]
	public void BargainingAndFake3DSoundsFallOffWithThePlayersDistance()
	{
		AudioManager.Instance().userSoundVolume = 0.5f;
		float x = MainPlayerAt(0).transform.position.x;
		BargainingSound b = Sound("Bargaining", 4, 1.5f).AddComponent<BargainingSound>();
		b.maxAudibleDist = 10;
		b.maxVolume = 1;
		Fake3DAudio f = Sound("Fake3D", -2, 1.5f).AddComponent<Fake3DAudio>();
		f.maxAudibleRange = new Vector2(8, 4);
		f.maxVolume = 1;
		b.gameObject.SetActive(true);
		f.gameObject.SetActive(true);
		Frames(1);
		// The player and both sources share y 1.5, so only x matters. Bargaining at 4 gives 0.5 ×
		// (10 − (4 − x)) / 10. Fake3D at -2 uses its x range of 8: 0.5 × (8 − (x + 2)) / 8. At x 0
		// these are 0.3 and 0.375.
		Assert.Equal(0.5f * (6 + x) / 10, SourceOf("Bargaining").volume, 2);
		Assert.Equal(0.5f * (6 - x) / 8, SourceOf("Fake3D").volume, 2);
		Assert.True(SourceOf("Bargaining").isPlaying && SourceOf("Fake3D").isPlaying);
	}

	[Fact]
	public void CrossfadeSwapsTheSourcesWhileTheTargetIsInside()
	{
		GameObject go = Sound("Start", 0, 0, 2);
		// The target has a box but no Rigidbody2D, and Unity reports trigger contacts only when
		// one side has a rigidbody, so the zone gets a kinematic one.
		go.AddComponent<Rigidbody2D>().isKinematic = true;
		CrossfadeAudio fade = go.AddComponent<CrossfadeAudio>();
		fade.target = Box("Target", 20, 0, 1);
		fade.target.SetActive(true);
		fade.maxVolume = 1;
		fade.startAudioSource = go.GetComponent<AudioSource>();
		fade.endAudioSource = Sound("End").GetComponent<AudioSource>();
		go.SetActive(true);
		MoveTo(fade.target.transform, Vector3.zero, 51);
		// After 51 frames inside, end is at 1 and start at 0; after leaving, they swap back.
		Assert.Equal(1f, fade.endAudioSource.volume - fade.startAudioSource.volume, 3);
		MoveTo(fade.target.transform, away, 51);
		Assert.Equal(1f, fade.startAudioSource.volume - fade.endAudioSource.volume, 3);
	}

	[Fact]
	public void FadeSoundZoneFadesInForTheStoryPlayerAndStopsAfterLeaving()
	{
		StoryPlayer player = StoryPlayerAt(0);
		AudioSource source = Sound("Zone", 20, 0, 4).GetComponent<AudioSource>();
		// The source's own volume of 0.5 is the level the zone fades up to. 26 frames of a
		// one-second fade give 0.25, and after 60 frames away it is silent and stopped.
		source.volume = 0.5f;
		source.gameObject.AddComponent<FadeSoundZone>().fadeDuration = 1;
		source.gameObject.SetActive(true);
		Frames(1);
		// The zone is moved onto the player rather than the player into the zone.
		MoveTo(source, player.transform.position, 26);
		Assert.Equal(0.25f, source.volume, 2);
		Frames(30);
		Assert.Equal(0.5f, source.volume);
		MoveTo(source, away, 60);
		Assert.Equal(0f, source.volume);
		Assert.False(source.isPlaying);
	}

	[Fact]
	public void FadeOutSoundFadesWhenTheStoryPlayerComes()
	{
		StoryPlayer player = StoryPlayerAt(0);
		GameObject go = Zone("FadeOut", 20, 0, 4);
		FadeOutSound fade = go.AddComponent<FadeOutSound>();
		fade.audioSource = Sound("Song").GetComponent<AudioSource>();
		fade.disableScript = new GameObject("Script").AddComponent<SinusSwing>();
		go.SetActive(true);
		// Two frames after the zone reaches the player, the other script is disabled and the
		// volume has begun to fall. 200 frames later it is silent.
		MoveTo(fade, player.transform.position, 2);
		Assert.False(fade.disableScript.enabled);
		Assert.InRange(fade.audioSource.volume, 0.5f, 0.99f);
		Frames(200);
		Assert.Equal(0f, fade.audioSource.volume, 2);
	}

	[Fact]
	public void PlayAudioOnTriggerPlaysEachPhasesSoundAtTheUserVolume()
	{
		AudioManager.Instance().userSoundVolume = 0.5f;
		GameObject target = Box("Target", 20, 0, 1);
		// The kinematic body lets the target's box register with the trigger zone, which has no
		// rigidbody of its own.
		target.AddComponent<Rigidbody2D>().isKinematic = true;
		target.SetActive(true);
		GameObject go = Zone("Trigger", 0, 0, 2);
		PlayAudioOnTrigger play = go.AddComponent<PlayAudioOnTrigger>();
		play.triggerObject = target.transform;
		play.onEnter = Sound("Enter").GetComponent<AudioSource>();
		play.onStay = Sound("Stay").GetComponent<AudioSource>();
		play.onExit = Sound("Exit").GetComponent<AudioSource>();
		play.onEnter.gameObject.SetActive(true);
		play.onStay.gameObject.SetActive(true);
		play.onExit.gameObject.SetActive(true);
		// With playOnExitAtStart, the exit sound plays before anything has entered.
		play.playOnExitAtStart = true;
		go.SetActive(true);
		Frames(1);
		Assert.True(play.onExit.isPlaying);
		MoveTo(target.transform, Vector3.zero, 1);
		// Entering plays onEnter at the user sound volume of 0.5 and stops onExit; leaving does
		// the reverse.
		Assert.Equal(new[] { true, false }, new[] { play.onEnter.isPlaying, play.onExit.isPlaying });
		Assert.Equal(0.5f, play.onEnter.volume);
		Frames(5);
		// After five frames onStay has run about 0.08 s, so it plays while the target stays
		// inside.
		Assert.InRange(play.onStay.time, 0.07f, 0.09f);
		MoveTo(target.transform, away, 1);
		Assert.Equal(new[] { false, true }, new[] { play.onEnter.isPlaying, play.onExit.isPlaying });
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ChangeMusicPlaysItsClipOnceForThePlayer(bool killAfterUse)
	{
		Vector3 player = MainPlayerAt(0).transform.position;
		AudioClip calm = Clip("calm");
		GameObject go = Zone("Music", 20, 0, 2);
		ChangeMusic change = go.AddComponent<ChangeMusic>();
		change.musicClip = calm;
		change.fadeDuration = 0;
		change.killAfterUse = killAfterUse;
		go.SetActive(true);
		// Entering starts calm with no fade. While calm plays, leaving and re-entering leave the
		// pitch at 0.5. With killAfterUse the component is gone after first use, so after
		// StopMusic a re-entry plays calm again only when the component was kept.
		MoveTo(change, player, 2);
		Assert.True(AudioManager.Instance().IsMusicPlaying(calm));
		AudioManager.Instance().SetMusicPitch(0.5f);
		MoveTo(go.transform, away, 2);
		MoveTo(go.transform, player, 2);
		Assert.Equal(0.5f, AudioManager.Instance().GetMusicPitch());
		Assert.Equal(killAfterUse, go.GetComponent<ChangeMusic>() == null);
		AudioManager.Instance().StopMusic(0);
		MoveTo(go.transform, away, 2);
		MoveTo(go.transform, player, 2);
		Assert.Equal(!killAfterUse, AudioManager.Instance().IsMusicPlaying(calm));
	}
}
