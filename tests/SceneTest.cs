using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test begins from an empty scene and the same random seed, and plays the engine's part
/// with Engine.Step, building objects with the example's builders.
/// </summary>
public abstract class SceneTest {
	protected GameObject guardPrefab;

	protected SceneTest() {
		Engine.Clear();
		Random.seed = 0;
		// The game's static state outlives a level: a shake or text effects an earlier test left
		// running end at once.
		CameraShaker.Shake(0, false, false, false);
		TextOverlay.textEffectsActive = false;
	}

	protected static void Run(float seconds, float frame = 1 / 60f) {
		for (float t = frame; t <= seconds + 1e-4f; t += frame) {
			Engine.Step(frame);
		}
	}

	protected static void Click(int button = 0) {
		Input.SetMouseButton(button, true);
		Engine.Step(1 / 60f);
		Input.SetMouseButton(button, false);
		Engine.Step(1 / 60f);
	}

	// The example's level; the player holds forward, so time runs at its full rate, and unless
	// asked the level does not end when no guard is left.
	protected static GameObject Level(bool ends = false) {
		Input.SetAxis("Vertical", 1);
		GameObject player = Program.BuildLevel();
		GameObject.Find("ScriptsPlace").GetComponent<LevelEnder>().enabled = ends;
		return player;
	}

	// The level with a started player holding a gun; the click that locks the cursor is spent.
	protected static shootBullets ArmedPlayer() {
		shootBullets gun = Level().GetComponent<shootBullets>();
		Engine.Step(1 / 60f);
		Click();
		gun.PickupGun();
		Run(0.4f);
		return gun;
	}

	protected Enemy Guard(Vector3 at, Vector3 facing) {
		if (guardPrefab == null) {
			guardPrefab = Program.BuildGuard(LayerMask.NameToLayer("Enemy"));
		}
		return ((GameObject)Object.Instantiate(guardPrefab, at, Quaternion.LookRotation(facing, Vector3.up))).GetComponent<Enemy>();
	}

	protected static T[] Found<T>() where T : Component {
		return Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
	}

	protected static GameObject Box(string name, string layer, Vector3 at, Vector3 size) {
		GameObject box = Program.Make(name);
		box.layer = LayerMask.NameToLayer(layer);
		box.transform.position = at;
		box.AddComponent<BoxCollider>().size = size;
		return box;
	}
}
