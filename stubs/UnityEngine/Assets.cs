// Stand-ins for Unity's assets and devices (textures, fonts, GUI textures, animations, particles,
// audio, camera and physics), which are not available here. Art is blank placeholders named after
// their role; audio prints the clip it plays; the camera is orthographic; colliders are boxes.
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width = 64, height = 64;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Font : Object { }

	public class GUITexture : Behaviour
	{
		public Texture texture;
	}

	public enum WrapMode { Default = 0, Loop = 2 }

	public class Animation : Behaviour
	{
		public WrapMode wrapMode;
		/// <summary>The clip last played.</summary>
		public string clip;
		public bool Play(string animation) { clip = animation; return true; }
		public void CrossFade(string animation) => clip = animation;
	}

	public class ParticleEmitter : Component
	{
		public bool emit;
	}

	public class EllipsoidParticleEmitter : ParticleEmitter { }

	public class ParticleAnimator : Component
	{
		public Vector3 force;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
			Announce(clip, loop ? " (loop)" : "");
		}
		public void Stop() => isPlaying = false;
		public void PlayOneShot(AudioClip oneShot) => Announce(oneShot, "");

		static void Announce(AudioClip c, string how) =>
			Engine.log((AudioListener.volume == 0 ? "[sound muted] " : "[sound] ") + (c == null ? "(no clip)" : c.name) + how);
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Transform transform;
	}

	public class BoxCollider : Component
	{
		public Vector3 size = Vector3.one;
	}

	/// <summary>An orthographic camera looking along +z.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

		public Ray ScreenPointToRay(Vector3 position)
		{
			float unit = 2 * orthographicSize / Screen.height;
			var p = transform.position;
			return new Ray(new Vector3(p.x + (position.x - Screen.width / 2f) * unit, p.y + (position.y - Screen.height / 2f) * unit, p.z), Vector3.forward);
		}
	}

	public static class Physics
	{
		/// <summary>Finds the nearest box collider in front of the ray's origin.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			var hits = Engine.Live().Select(g => g.GetComponent<BoxCollider>()).Where(c => c != null && Holds(c, ray.origin))
				.OrderBy(c => c.transform.position.z).ToList();
			if (hits.Count == 0) return false;
			hitInfo.transform = hits[0].transform;
			return true;
		}

		static bool Holds(BoxCollider c, Vector3 p)
		{
			var t = c.transform;
			float halfW = c.size.x * t.localScale.x / 2, halfH = c.size.y * t.localScale.y / 2;
			return t.position.z > p.z && System.Math.Abs(p.x - t.position.x) <= halfW && System.Math.Abs(p.y - t.position.y) <= halfH;
		}
	}
}
