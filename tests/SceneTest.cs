using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test begins from an empty scene and plays the engine's part with Engine.Step.
/// </summary>
public abstract class SceneTest {
	protected SceneTest() {
		Engine.Clear();
	}

	protected static void Run(float seconds, float frame = 1 / 60f) {
		for (float t = frame; t <= seconds + 1e-4f; t += frame) {
			Engine.Step(frame);
		}
	}

	protected static T Add<T>(string name) where T : Component {
		return new GameObject(name).AddComponent<T>();
	}

	protected static GUIText MakeTextOverlay() {
		GUIText text = Add<GUIText>("TextOverlay");
		text.gameObject.AddComponent<AudioSource>();
		text.gameObject.AddComponent<TextOverlay>();
		return text;
	}
}
