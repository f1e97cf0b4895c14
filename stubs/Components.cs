// Stand-in for the Unity engine's components and assets: camera, sound, art (blank, named
// placeholders), animation states, a rigidbody with no physics engine, and the Android player's
// Java bridge. Sounds and Java calls are printed, as the host has no speaker and no Android.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Component
	{
		/// <summary>The scene's camera.</summary>
		public static Camera main => Engine.scene.Where(go => go.activeInHierarchy)
			.Select(go => go.GetComponent<Camera>()).FirstOrDefault(camera => camera != null);
	}

	public class AudioClip : Object { }

	public class Texture : Object { }

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		public Material material = new Material();

		internal override Component Copy()
		{
			Renderer copy = (Renderer) base.Copy();
			copy.material = new Material { mainTexture = material.mainTexture };
			return copy;
		}
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		public void Play() => Console.WriteLine("sound: play " + clip.name);
		public void Stop() => Console.WriteLine("sound: stop " + clip.name);
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Console.WriteLine("sound: play " + clip.name);
	}

	public class AnimationState
	{
		public float speed = 1;
	}

	/// <summary>Named states, and which of them plays.</summary>
	public class Animation : Component
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		string playing;

		public void AddClip(string name) => states[name] = new AnimationState();
		public AnimationState this[string name] => states.TryGetValue(name, out AnimationState state) ? state : null;
		public void CrossFade(string name) => playing = name;
		public void Stop() => playing = null;
		public bool IsPlaying(string name) => playing == name;

		internal override Component Copy()
		{
			Animation copy = (Animation) base.Copy();
			copy.states = states.ToDictionary(pair => pair.Key, pair => new AnimationState { speed = pair.Value.speed });
			return copy;
		}
	}

	/// <summary>Keeps the forces added to it: there is no physics engine.</summary>
	public class Rigidbody : Component
	{
		public Vector3 force;
		public void AddForce(Vector3 added) => force = force + added;
	}

	/// <summary>The Android player's Java objects; a call is printed.</summary>
	public class AndroidJavaObject
	{
		public void Call(string methodName, params object[] args) =>
			Console.WriteLine("android: " + methodName + "(" + string.Join(", ", args) + ")");
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }
		/// <summary>The player's static fields hold Java objects, such as its currentActivity.</summary>
		public T GetStatic<T>(string fieldName) => (T) (object) new AndroidJavaObject();
	}
}
