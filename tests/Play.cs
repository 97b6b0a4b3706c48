using System;
using UnityEngine;

// Engine state is static: the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a level as the example does, and runs frames until something happens.</summary>
static class Play
{
	public static Scene Start(GamemodeManager.Modes Mode, int Level)
	{
		Host.Reset();
		Scene scene = Scene.Build(Mode);
		Scene.EnterLevel(Mode, Level);
		return scene;
	}

	public static bool Until(Func<bool> Done, float Seconds)
	{
		for (float t = 0; t < Seconds && !Done(); t += Host.FrameTime)
			Host.Step();
		return Done();
	}
}
