/*
 * Tests for components used on the title screen and in scene setup. They cover background music
 * that keeps playing through a level load while a later copy is removed, the title camera's
 * looping pan, the light and tree-collider placers, reference-helper GUIDs with the path stack,
 * and particle effects that remove themselves. Unlike the other test classes, no player is created
 * here, and each test builds only the objects it uses.
 */
using Pathfinding;
using Pathfinding.Util;
using UnityEngine;
using Xunit;

public class TitleTests : SceneTest {
	[Fact]
	public void BackgroundMusicPlaysOnThroughLoadsAndAnotherCopyGoes () {
		Level.Title();
		Engine.Frame();
		BackgroundMusic music = BackgroundMusic.instance;
		Assert.True(music.audio.isPlaying);
		Application.LoadLevel("Level");
		Engine.Frame();
		Assert.Empty(Object.FindObjectsOfType(typeof(CameraPan)));
		Assert.True(music != null && music.audio.isPlaying);

		Level.Title();
		Engine.Frames(2);
		// A second title scene is built, yet only the first BackgroundMusic instance must remain.
		Assert.Same(music, Assert.Single(Object.FindObjectsOfType(typeof(BackgroundMusic))));
		Assert.True(music.audio.isPlaying);
	}

	[Fact]
	public void TitleCameraFliesOnThroughThePanPointsAndWrapsRound () {
		CameraPan pan = Level.Title();
		int[] order = new int[5];
		int visits = 0;
		for (int i = 0; i < 1500 && visits < 5; i++) {
			Engine.Frame();
			for (int p = 0; p < 4; p++) {
				// Records a pan point when the camera comes within 3 units of it and it differs
				// from the last point recorded. Visiting the four points in order and back to 0
				// within 1500 frames fills order as 0, 1, 2, 3, 0.
				if (Vector3.Distance(pan.transform.position, pan.panPoints[p].position) < 3 && (visits == 0 || order[visits - 1] != p)) order[visits++] = p;
			}
		}
		Assert.Equal(new[] { 0, 1, 2, 3, 0 }, order);
		// A nonzero roll angle shows that the camera banks while it flies.
		Assert.NotEqual(0f, pan.transform.rotation.eulerAngles.z);
	}

	[Fact]
	public void PlaceLightsTwiceLeavesOneLightAboveEachLamp () {
		Level.Object("lamp post", new Vector3(3, 0, 4));
		Level.Object("street lamp", new Vector3(-2, 0, 1));
		Level.Object("bench", Vector3.zero);
		LanternLightPlacer placer = Level.Object("Lights", Vector3.zero).AddComponent<LanternLightPlacer>();
		placer.lightPrefab = Level.Prefab("light");
		placer.PlaceLights();
		placer.PlaceLights();
		// Calling PlaceLights twice still leaves two children, so each call replaces the lights
		// already placed. The bench gets no light, and each light sits 2 units above its lamp's
		// base.
		Assert.Equal(2, placer.transform.childCount);
		Assert.Equal(new Vector3(3, 2, 4), placer.transform.GetChild(0).position);
		Assert.Equal(new Vector3(-2, 2, 1), placer.transform.GetChild(1).position);
	}

	[Fact]
	public void TreeColliderPlacerReplacesItsCollidersWithOneAtEachTree () {
		TreeColliderPlacer placer = Level.Object("Trees", new Vector3(100, 0, 100)).AddComponent<TreeColliderPlacer>();
		placer.terrain = Level.Object("Terrain", Vector3.zero).AddComponent<Terrain>();
		placer.terrain.terrainData = new TerrainData { heightmapScale = new Vector3(1, 50, 1) };
		placer.terrain.terrainData.treeInstances = new[] { new TreeInstance { position = new Vector3(0.5f, 0.1f, 0.25f) }, new TreeInstance { position = new Vector3(0.1f, 0, 1) } };
		placer.colliderPrefab = Level.Prefab("TreeCollider");
		placer.terrainWidth = placer.terrainHeight = 1000;
		placer.offset = new Vector3(0, 1, 0);
		GameObject old = Level.Child(placer.gameObject, "old", Vector3.zero);
		placer.createNow = true;
		Engine.Frame();
		Assert.True(old == null);
		Assert.Equal(2, placer.transform.childCount);
		// A tree at normalised (0.5, 0.1, 0.25) maps to x 0.5·1000 = 500, y 0.1·50 + 1 = 6 and z
		// 0.25·1000 = 250. The second tree gives (100, 1, 1000). The placer's own position at
		// (100, 0, 100) is not added to these.
		Assert.Equal(new Vector3(500, 6, 250), placer.transform.GetChild(0).position);
		Assert.Equal(new Vector3(100, 1, 1000), placer.transform.GetChild(1).position);
		// createNow acts as a one-shot trigger: the placer clears it after rebuilding.
		Assert.False(placer.createNow);
	}

	[Fact]
	public void HelpersSharingAGuidEndWithTwoAndTheStackPopsLastInFirstOut () {
		UnityReferenceHelper first = Level.Object("Helper", Vector3.zero).AddComponent<UnityReferenceHelper>();
		UnityReferenceHelper copy = ((GameObject)Object.Instantiate(first.gameObject, Vector3.zero, Quaternion.identity)).GetComponent<UnityReferenceHelper>();
		Assert.False(string.IsNullOrEmpty(first.GetGUID()));
		// An instantiated copy of a helper must end up with a different GUID from the original.
		Assert.NotEqual(first.GetGUID(), copy.GetGUID());

		LockFreeStack stack = new LockFreeStack();
		Path a = new Path(), b = new Path();
		stack.Push(a);
		stack.Push(b);
		// PopAll takes the whole chain at once, newest first, linked through next. The earlier
		// Path ends the chain, and the stack is left empty.
		Path popped = stack.PopAll();
		Assert.Same(b, popped);
		Assert.Same(a, popped.next);
		Assert.Null(a.next);
		Assert.Null(stack.PopAll());
	}

	[Fact]
	public void ParticleEffectGoesOnceItsSystemIsNoLongerAlive () {
		GameObject effect = (GameObject)Object.Instantiate(Level.Effect("Hit", 0.5f), Vector3.zero, Quaternion.identity);
		// The effect is built with a lifetime of 0.5 s. It must still exist at 0.4 s and be gone
		// by 0.6 s.
		Seconds(0.4f);
		Assert.True(effect != null);
		Seconds(0.2f);
		Assert.True(effect == null);
	}
}
