/*
 * Exercises level completion through scene loading. Build scenes are registered for levels 2, 3
 * and 5, and each builds a floor with the main player and a mirror player. The tests check that
 * the players meeting records progress, saves the last played level and loads the next scene, and
 * that nothing loads after the last level.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameplayCompletionTests : GameplayTest
{
	// The levels 2 (L_denial_01), 3 and the last one, 5, each a floor with the two players.
	public GameplayCompletionTests()
	{
		// Scene 0 is registered with an empty builder.
		SceneManager.RegisterScene(0, "L_Startup", () => { });
		foreach (int id in new[] { 2, 3, 5 })
		{
			// Each scene's name comes from the level collection entry with that id. Loading the
			// scene builds a LevelManager, a floor, the main player at x 0 and a mirror with
			// inverted controls at x 4.
			SceneManager.RegisterScene(id, ProgressManager.lCollection.Find(l => l.id == id).name, () =>
			{
				new GameObject("LevelManager").AddComponent<LevelManager>();
				OnFloor();
				Spawn<MirrorPlayer>(4, 2).invertedControls = true;
			});
		}
	}

	static string Guid(int id)
	{
		return ProgressManager.lCollection.Find(l => l.id == id).guid;
	}

	[Fact]
	public void MirrorTouchingThePlayerCompletesTheLevelAndLoadsTheNext()
	{
		SceneManager.LoadScene(2);
		MainPlayer player = Object.FindObjectOfType<MainPlayer>();
		Input.SetAxis("LeftRight", 1);
		Frames(40);
		// After 40 frames of walking, the two players have met and the mirror's collider is
		// disabled.
		Assert.True(Object.FindObjectOfType<MirrorPlayer>().GetComponent<Collider2D>().enabled == false);
		// Killing the player after the meeting leaves him alive.
		player.Kill(Player.CauseOfDeath.DeathTrigger);
		Assert.False(player.IsDead());
		// Level 3's guid is already in progress, and saved as the last played level, before any
		// further frame runs.
		Assert.True(ProgressManager.pCollection.Contains(Guid(3)));
		Assert.Equal(Guid(3), StorageInspector.repository.GetString("InBetweenLastPlayedLevel", ""));
		// One hundred twenty frames later, scene 3 is active with a new main player.
		Frames(120);
		Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
		Assert.NotNull(Object.FindObjectOfType<MainPlayer>());
	}

	[Fact]
	public void NothingLoadsAfterTheLastLevel()
	{
		SceneManager.LoadScene(5);
		Input.SetAxis("LeftRight", 1);
		Frames(40);
		// At level 5 the saved last played guid is level 5's own; after 120 frames the scene is
		// unchanged and objects stay frozen.
		Assert.Equal(Guid(5), StorageInspector.repository.GetString("InBetweenLastPlayedLevel", ""));
		Frames(120);
		Assert.Equal(5, SceneManager.GetActiveScene().buildIndex);
		Assert.True(LevelManager.Instance().freezeObjects);
	}
}
