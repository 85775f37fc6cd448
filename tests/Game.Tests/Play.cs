// Test helpers: start the game from the placeholder scene, as the host does, in a fresh data folder.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	public static string NewDir()
	{
		return Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
	}

	// A start on a save where the tutorial is done, unless fresh; a few frames for the sheets and the menus.
	public static string Start(string dir = null, bool fresh = false)
	{
		dir = dir ?? NewDir();
		Directory.CreateDirectory(dir);
		Application.persistentDataPath = dir;
		if (!fresh) GE_GameSettings.hasPlayedTutorial = true;
		Host.Start(dir);
		Host.Frames(10);
		return dir;
	}

	public static string Screen()
	{
		return MGMenuSystem.instance.getCurrentScreen().GetType().Name;
	}
}
