using UnityEngine;
using Xunit;

// The engine stand-in's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on an empty scene.</summary>
public abstract class SceneTest {
	protected SceneTest () { Engine.Reset(); }

	protected static void Seconds (float seconds) { Engine.Frames((int)System.Math.Round(seconds / Engine.frameTime)); }

	/// <summary>Presses a button of the input for one frame, then lets it go.</summary>
	protected static void Tap (string button) {
		Input.SetButton(button, true);
		Engine.Frame();
		Input.SetButton(button, false);
	}
}
