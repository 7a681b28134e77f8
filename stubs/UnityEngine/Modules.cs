// A plain stand-in for the Unity engine's modules (see README.md): camera, plain physics, and
// rendering, sound, GUI and input as state only. Only the members that the game's scripts, the
// tween replacement, the host example and the tests call, written from those callers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		private const float FIELD_OF_VIEW = 60;

		/// <summary>The camera on the first active object tagged "MainCamera".</summary>
		public static Camera main => EngineHost.Live()
			.Where(o => o.tag == "MainCamera")
			.Select(o => o.GetComponent<Camera>())
			.FirstOrDefault(c => c != null);

		/// <summary>From the camera through the pixel, with a 60 degree vertical field of view.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			float tan = (float)Math.Tan(FIELD_OF_VIEW / 2 * Mathf.Deg2Rad);
			float dx = (position.x / Screen.width * 2 - 1) * tan * Screen.width / Screen.height;
			float dy = (position.y / Screen.height * 2 - 1) * tan;
			return new Ray(transform.position, transform.forward + transform.right * dx + transform.up * dy);
		}
	}

	public static class Physics
	{
		public const float GRAVITY = -9.81f;

		/// <summary>
		/// Meets the horizontal plane at the height of each active object that holds a Collider
		/// and is not on layer 2 (Ignore Raycast); the nearest within distance wins.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = default(RaycastHit);
			float best = float.MaxValue;
			foreach (GameObject o in EngineHost.Live())
			{
				if (o.layer == 2 || o.GetComponent<Collider>() == null || ray.direction.y == 0)
				{
					continue;
				}
				float t = (o.transform.position.y - ray.origin.y) / ray.direction.y;
				if (t >= 0 && t <= distance && t < best)
				{
					best = t;
					hitInfo.point = ray.origin + ray.direction * t;
				}
			}
			return best != float.MaxValue;
		}

		/// <summary>
		/// Gravity and both velocities move each body; one whose lowest point reaches the board
		/// (y = 0) comes to rest on it with its most upward local axis turned straight up.
		/// </summary>
		internal static void Step(float dt)
		{
			foreach (GameObject o in EngineHost.Live().ToArray())
			{
				Rigidbody rb = o.rigidbody;
				if (rb == null || o.destroyed)
				{
					continue;
				}
				Transform t = o.transform;
				float half = t.localScale.y / 2;
				if (rb.inContact && rb.velocity.sqrMagnitude == 0 && rb.angularVelocity.sqrMagnitude == 0
					&& t.position.y - half <= 1e-4f)
				{
					EngineHost.SendAll(o, "OnCollisionStay", new Collision());
					continue;
				}
				rb.velocity.y += GRAVITY * dt;
				t.position += rb.velocity * dt;
				float spin = rb.angularVelocity.magnitude;
				if (spin > 0)
				{
					t.rotation = Quaternion.AngleAxis(spin * dt * Mathf.Rad2Deg, rb.angularVelocity) * t.rotation;
				}
				if (t.position.y - half > 0)
				{
					rb.inContact = false;
					continue;
				}
				Vector3 p = t.position;
				t.position = new Vector3(p.x, half, p.z);
				rb.velocity = rb.angularVelocity = Vector3.zero;
				Vector3 top = new[] { t.up, -t.up, t.right, -t.right, t.forward, -t.forward }
					.OrderByDescending(a => a.y).First();
				t.rotation = Quaternion.FromToRotation(top, Vector3.up) * t.rotation;
				bool wasInContact = rb.inContact;
				rb.inContact = true;
				EngineHost.SendAll(o, wasInContact ? "OnCollisionStay" : "OnCollisionEnter", new Collision());
			}
		}
	}

	/// <summary>Unit mass: a force or torque changes the velocity at once by the vector given.</summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		internal bool inContact;

		public void AddForce(Vector3 force) => velocity += force;

		public void AddTorque(Vector3 torque) => angularVelocity += torque;
	}

	public class Collider : Component { }

	public class Collision { }

	public class Material : Object
	{
		public Color color = new Color(1, 1, 1);
	}

	public class Renderer : Component
	{
		private Material _material;

		public bool enabled { get; set; } = true;

		/// <summary>Each renderer has its own material, copies included.</summary>
		public Material material => _material ?? (_material = new Material());

		internal override Object Copy()
		{
			Renderer r = (Renderer)base.Copy();
			r._material = (Material)_material?.Copy();
			return r;
		}
	}

	public class Texture2D : Object
	{
		public Texture2D(int width, int height) { }
	}

	public class GUITexture : Behaviour
	{
		public Texture2D texture;
	}

	public class AudioClip : Object { }

	/// <summary>State only: Play marks the clip as playing until Stop; one-shots are listed.</summary>
	public class AudioSource : Behaviour
	{
		private bool _playing;

		public AudioClip clip;
		public bool loop;
		public bool isPlaying => _playing && clip != null;

		public void Play() => _playing = true;

		public void Stop() => _playing = false;

		public void PlayOneShot(AudioClip clip) => EngineHost.OneShots.Add(clip);
	}

	public class ParticleEmitter : Component
	{
		public bool emit;
	}

	public class ParticleAnimator : Component
	{
		private Color[] _colors = new Color[5];

		/// <summary>A copy in, a copy out.</summary>
		public Color[] colorAnimation
		{
			get { return (Color[])_colors.Clone(); }
			set { _colors = (Color[])value.Clone(); }
		}
	}

	public class GUIStyle { }

	public static class GUI
	{
		public static void Label(Rect position, string text, GUIStyle style) =>
			EngineHost.Labels.Add(new KeyValuePair<Rect, string>(position, text));
	}

	public static class Resources
	{
		public static Object Load(string path) => EngineHost.Prefab(path);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public enum KeyCode
	{
		Escape = 27,
		Space = 32
	}

	/// <summary>Input is state that the host sets through EngineHost.</summary>
	public static class Input
	{
		public static Vector3 mousePosition => EngineHost.MousePosition;

		public static float GetAxis(string axisName)
		{
			float value;
			return EngineHost.axes.TryGetValue(axisName, out value) ? value : 0;
		}

		public static bool GetMouseButton(int button) => button == 0 && EngineHost.MouseButton;

		public static bool GetKey(KeyCode key) => EngineHost.keys.Contains(key);

		public static bool GetKeyUp(KeyCode key) => EngineHost.keysUp.Contains(key);
	}

	public static class Screen
	{
		public static int width => 1024;
		public static int height => 768;
		public static bool fullScreen { get; set; }
	}

	public static class Time
	{
		public static float deltaTime => EngineHost.DELTA_TIME;
	}

	public static class Application
	{
		/// <summary>Takes effect at the end of the frame.</summary>
		public static void LoadLevel(string name) => EngineHost.pendingLevel = name;

		public static void Quit() => EngineHost.QuitRequested = true;

		public static void CancelQuit() { }

		public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}
}
