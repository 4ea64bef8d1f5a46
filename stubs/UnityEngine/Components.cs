// Stand-in for the Unity engine: cameras, colliders and plain physics, display, sound and effects.
// No rendering, sound or real physics: each keeps the state the game reads and sets.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>An orthographic projection from orthographicSize and the screen's aspect.</summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60, orthographicSize = 5;
		public static Camera main
		{
			get { return Array.Find(FindObjectsOfType<Camera>(), c => c.tag == "MainCamera" && c.enabled); }
		}
		float halfWidth { get { return orthographicSize * Screen.width / Screen.height; } }
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			return transform.position + transform.right * ((v.x - .5f) * 2 * halfWidth) + transform.up * ((v.y - .5f) * 2 * orthographicSize) + transform.forward * v.z;
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 d = p - transform.position;
			return new Vector3((Vector3.Dot(d, transform.right) / (2 * halfWidth) + .5f) * Screen.width,
				(Vector3.Dot(d, transform.up) / (2 * orthographicSize) + .5f) * Screen.height, Vector3.Dot(d, transform.forward));
		}
		public Ray ScreenPointToRay(Vector3 p)
		{
			return new Ray(ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, 0)), transform.forward);
		}
	}

	public class Collider : Component
	{
		public Vector3 center, size = Vector3.one;
		public bool isTrigger;
		/// <summary>The world box from the transform's position and lossy scale; rotation is ignored.</summary>
		public Bounds bounds
		{
			get { Vector3 s = transform.lossyScale; return new Bounds(transform.position + Vector3.Scale(s, center), Vector3.Scale(s, size)); }
		}
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			Bounds b = bounds;
			float d;
			if (!b.IntersectRay(ray, out d) || d > maxDistance) return false;
			Vector3 p = ray.origin + ray.direction * d, q = p - b.center, e = b.extents;
			float[] r = { Math.Abs(q.x / e.x), Math.Abs(q.y / e.y), Math.Abs(q.z / e.z) };
			int axis = r[0] >= r[1] && r[0] >= r[2] ? 0 : r[1] >= r[2] ? 1 : 2;
			hitInfo.normal = axis == 0 ? new Vector3(Math.Sign(q.x), 0, 0) : axis == 1 ? new Vector3(0, Math.Sign(q.y), 0) : new Vector3(0, 0, Math.Sign(q.z));
			hitInfo.point = p;
			hitInfo.distance = d;
			hitInfo.collider = this;
			hitInfo.lightmapCoord = new Vector2((p.x - b.min.x) / b.size.x, (p.z - b.min.z) / b.size.z);
			return true;
		}
	}
	public class BoxCollider : Collider { }
	public class MeshCollider : Collider { }

	public struct WheelHit
	{
		public Vector3 point, normal;
		public float forwardSlip, sidewaysSlip;
	}
	public class WheelCollider : Collider
	{
		public float rpm, motorTorque, brakeTorque, steerAngle;
		/// <summary>Set by the host or a test; no ground contact while null.</summary>
		public WheelHit? groundHit;
		public bool GetGroundHit(out WheelHit hit)
		{
			hit = groundHit ?? new WheelHit();
			return groundHit.HasValue;
		}
	}

	/// <summary>velocity moves its object every step; no gravity and no response.</summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity, centerOfMass;
		public void MovePosition(Vector3 position) { transform.position = position; }
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
	}

	public struct ContactPoint
	{
		public Collider thisCollider, otherCollider;
	}
	public class Collision
	{
		public GameObject gameObject;
		public Collider collider;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts;
	}

	public static class Physics
	{
		internal static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			RaycastHit hit;
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
				if (((1 << c.gameObject.layer) & layerMask) != 0 && c.Raycast(new Ray(origin, direction), out hit, maxDistance)
					&& (!found || hit.distance < hitInfo.distance)) { hitInfo = hit; found = true; }
			return found;
		}
		static Rigidbody body(Collider c)
		{
			Rigidbody found = null;
			for (Transform t = c.transform; t != null && found == null; t = t.parent) found = t.GetComponent<Rigidbody>();
			return found;
		}

		/// <summary>Moves bodies by their velocity, then sends enter, stay and exit for overlapping pairs of which one has a body.</summary>
		internal static void step(float dt)
		{
			foreach (GameObject g in Host.objects.ToArray())
				if (g.activeInHierarchy && g.rigidbody != null) g.transform.position += g.rigidbody.velocity * dt;
			Collider[] list = Object.FindObjectsOfType<Collider>();
			HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
			for (int i = 0; i < list.Length; i++)
				for (int j = i + 1; j < list.Length; j++)
				{
					Rigidbody a = body(list[i]), b = body(list[j]);
					if (a == b || !list[i].bounds.Intersects(list[j].bounds)) continue;
					Tuple<Collider, Collider> pair = Tuple.Create(list[i], list[j]);
					now.Add(pair);
					send(pair, a, b, touching.Contains(pair) ? "Stay" : "Enter");
				}
			foreach (Tuple<Collider, Collider> pair in touching)
				if (!now.Contains(pair) && pair.Item1 != null && pair.Item2 != null) send(pair, body(pair.Item1), body(pair.Item2), "Exit");
			touching = now;
		}
		static void send(Tuple<Collider, Collider> pair, Rigidbody b1, Rigidbody b2, string phase)
		{
			Collider c1 = pair.Item1, c2 = pair.Item2;
			if (c1.isTrigger || c2.isTrigger)
			{
				if (phase == "Stay") return;
				deliver(c1, b1, "OnTrigger" + phase, c2);
				deliver(c2, b2, "OnTrigger" + phase, c1);
				return;
			}
			Vector3 v = (b1 == null ? Vector3.zero : b1.velocity) - (b2 == null ? Vector3.zero : b2.velocity);
			deliver(c1, b1, "OnCollision" + phase, collision(c2, c1, v));
			deliver(c2, b2, "OnCollision" + phase, collision(c1, c2, -v));
		}
		static Collision collision(Collider other, Collider own, Vector3 velocity)
		{
			ContactPoint p = new ContactPoint();
			p.thisCollider = own; p.otherCollider = other;
			return new Collision { gameObject = other.gameObject, collider = other, relativeVelocity = velocity, contacts = new ContactPoint[] { p } };
		}
		static void deliver(Collider c, Rigidbody b, string message, object arg)
		{
			Host.sendAll(c.gameObject, message, arg);
			if (b != null && b.gameObject != c.gameObject) Host.sendAll(b.gameObject, message, arg);
		}
	}

	public class Material
	{
		public Color color = Color.white;
		public Vector2 mainTextureOffset;
	}
	public class Renderer : Component
	{
		public bool enabled = true;
		public int lightmapIndex = 255;
		Material _material;
		public Material material { get { return _material ?? (_material = new Material()); } set { _material = value; } }
		internal void ownMaterial() { if (_material != null) _material = new Material { color = _material.color, mainTextureOffset = _material.mainTextureOffset }; }
		/// <summary>The transform's box.</summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}
	/// <summary>Beside a TextMesh it measures the text: 0.1 a character of the longest line wide, 0.15 a line high, times the lossy scale.</summary>
	public class MeshRenderer : Renderer
	{
		public override Bounds bounds
		{
			get
			{
				TextMesh text = GetComponent<TextMesh>();
				if (text == null) return base.bounds;
				string[] lines = (text.text ?? "").Split('\n');
				int longest = 0;
				foreach (string line in lines) longest = Math.Max(longest, line.Length);
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(longest * .1f * s.x, lines.Length * .15f * s.y, 0));
			}
		}
	}
	public class TextMesh : Component
	{
		public string text = "";
	}

	public class Font : Object { }
	public class GUIText : Behaviour
	{
		public string text = "";
		public Vector2 pixelOffset;
		public Font font;
		public Color color = Color.white;
	}
	public class GUITexture : Behaviour
	{
		public Rect pixelInset;
		public Color color = Color.white;
		/// <summary>The rect at the transform's viewport position times the screen, sized by localScale times the screen, centred, plus pixelInset.</summary>
		public bool HitTest(Vector3 screenPosition)
		{
			Vector3 p = transform.position, s = transform.localScale;
			float w = s.x * Screen.width, h = s.y * Screen.height;
			float x = p.x * Screen.width - w / 2 + pixelInset.x, y = p.y * Screen.height - h / 2 + pixelInset.y;
			return screenPosition.x >= x && screenPosition.x <= x + w + pixelInset.width
				&& screenPosition.y >= y && screenPosition.y <= y + h + pixelInset.height;
		}
	}

	public class Texture2D : Object
	{
		Color[] _pixels;
		public int width { get; private set; }
		public int height { get; private set; }
		public Texture2D(int width, int height) { this.width = width; this.height = height; _pixels = new Color[width * height]; }
		int index(int x, int y) { return Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1); }
		public Color GetPixel(int x, int y) { return _pixels[index(x, y)]; }
		public void SetPixel(int x, int y, Color color) { _pixels[index(x, y)] = color; }
	}
	public class LightmapData
	{
		public Texture2D lightmapFar;
	}
	public static class LightmapSettings
	{
		public static LightmapData[] lightmaps = new LightmapData[0];
	}
	public class Light : Behaviour
	{
		public float intensity = 1;
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1, pitch = 1;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
	public class AnimationState
	{
		public string name;
		public float speed = 1, normalizedTime;
	}
	public class Animation : Behaviour, IEnumerable
	{
		public List<AnimationState> states = new List<AnimationState>();
		public IEnumerator GetEnumerator() { return states.GetEnumerator(); }
		public int GetClipCount() { return states.Count; }
	}
	public class ParticleSystem : Component
	{
		public bool loop = true;
		public float duration = 5;
	}
	/// <summary>No network here: a request is never made.</summary>
	public class WWW : IDisposable
	{
		public string text = "", error = "no network";
		public void Dispose() { }
	}
}
