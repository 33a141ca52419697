// Stand-in for the Unity engine's built-in components and assets (renderers, rigidbody, camera,
// animation, navigation agent, audio, GUI elements, textures, materials): they keep what is set
// on them; there is no renderer, audio or physics solver behind them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		Material shared;
		int owner;

		// Each renderer gets its own copy of its material on first use, as in the engine.
		public Material material
		{
			get
			{
				if (owner != id)
				{
					shared = shared == null ? new Material() : shared.Copy();
					owner = id;
				}
				return shared;
			}
			set { shared = value; owner = id; }
		}
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public enum ForceMode { Force, Impulse, VelocityChange }

	// Moved by its velocity each frame; no gravity, no drag.
	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1, drag;
		public bool freezeRotation;

		static Vector3 Change(Vector3 force, ForceMode mode, float mass)
		{
			if (mode == ForceMode.VelocityChange) return force;
			if (mode == ForceMode.Impulse) return force / mass;
			return force * Time.fixedDeltaTime / mass;
		}

		public void AddForce(Vector3 force, ForceMode mode) { velocity += Change(force, mode, mass); }
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { angularVelocity += Change(torque, mode, mass); }
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) { AddForce(force, mode); }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		public static Camera main
		{
			get
			{
				foreach (GameObject g in Engine.SceneObjects())
					if (g.tag == "MainCamera" && g.camera != null && g.camera.enabled) return g.camera;
				return null;
			}
		}

		// Viewport (0,0) is the bottom left, (1,1) the top right.
		public Ray ViewportPointToRay(Vector3 point)
		{
			float t = (float)Math.Tan(fieldOfView * Math.PI / 360);
			Vector3 d = new Vector3((point.x * 2 - 1) * t * Screen.width / Screen.height, (point.y * 2 - 1) * t, 1);
			return new Ray(transform.position, transform.rotation * d);
		}
	}

	public class Light : Behaviour { }

	// Remembers the clip it plays; with no animation to sample, a rewind has nothing to reset.
	public class Animation : Behaviour
	{
		public string clip;
		public string playing;

		public void Play() { Play(clip); }
		public void Play(string animation) { playing = animation; }
		public void Rewind() { }
		public void Rewind(string animation) { }
		public void Stop() { playing = null; }
	}

	public class Animator : Behaviour
	{
		public Dictionary<string, object> parameters = new Dictionary<string, object>();

		public void SetFloat(string name, float value) { parameters[name] = value; }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public void ForceStateNormalizedTime(float time) { }
	}

	// Walks straight toward its destination at speed, facing where it walks; every point is walkable.
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public Vector3 velocity { get; private set; }
		Vector3 destination;
		bool moving;

		public bool SetDestination(Vector3 target)
		{
			destination = target;
			moving = true;
			return true;
		}

		public void Stop() { moving = false; }

		internal void Move(float deltaTime)
		{
			velocity = Vector3.zero;
			if (!moving || deltaTime <= 0) return;
			Vector3 way = destination - transform.position;
			Vector3 step = way.normalized * Math.Min(speed * deltaTime, way.magnitude);
			transform.position += step;
			// Faces where it walks, turning about the vertical axis only.
			if (step.x != 0 || step.z != 0) transform.rotation = Quaternion.LookRotation(new Vector3(step.x, 0, step.z), Vector3.up);
			velocity = step / deltaTime;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1, volume = 1;
		public bool isPlaying { get; private set; }
		public AudioClip lastOneShot { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip, float volumeScale) { lastOneShot = clip; }
	}

	public class AudioReverbFilter : Behaviour
	{
		public float dryLevel, decayTime = 1, reverbLevel, roomHF;
	}

	public class ParticleSystem : Component
	{
		public float emissionRate = 10;
	}

	public enum TextAnchor { UpperLeft, MiddleCenter }

	public class GUIText : Behaviour
	{
		public string text = "";
		public Color color = new Color(1, 1, 1, 1);
		public Font font;
		public int fontSize;
		public TextAnchor anchor;
		public Vector2 pixelOffset;
	}

	public class GUITexture : Behaviour
	{
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Texture texture;
		public Rect pixelInset;
	}

	public enum TextureWrapMode { Clamp, Repeat }

	public class Texture : Object
	{
		public TextureWrapMode wrapMode;
	}

	// Plays for its duration (set by the host) on real time.
	public class MovieTexture : Texture
	{
		public float duration = 1;
		float started = -1;

		public bool isPlaying { get { return started >= 0 && Time.realtimeSinceStartup - started < duration; } }
		public void Play() { started = Time.realtimeSinceStartup; }
		public void Stop() { started = -1; }
	}

	public enum RenderTextureFormat { ARGB32 }

	// Nothing is drawn here, so it holds no pixels.
	public class RenderTexture : Texture
	{
		public static RenderTexture active;

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { }
	}

	public class Material : Object
	{
		public Color color = new Color(1, 1, 1, 1);
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		internal Material Copy()
		{
			return new Material
			{
				name = name, color = color, floats = new Dictionary<string, float>(floats),
				textures = new Dictionary<string, Texture>(textures), offsets = new Dictionary<string, Vector2>(offsets)
			};
		}

		public Texture mainTexture
		{
			get { Texture t; textures.TryGetValue("_MainTex", out t); return t; }
			set { textures["_MainTex"] = value; }
		}

		public Vector2 mainTextureOffset
		{
			get { return GetTextureOffset("_MainTex"); }
			set { SetTextureOffset("_MainTex", value); }
		}

		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
		public float GetFloat(string propertyName) { float f; floats.TryGetValue(propertyName, out f); return f; }
		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
		public Vector2 GetTextureOffset(string propertyName) { Vector2 v; offsets.TryGetValue(propertyName, out v); return v; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
	}

	public class Font : Object { }
	public class AudioClip : Object { }
}
