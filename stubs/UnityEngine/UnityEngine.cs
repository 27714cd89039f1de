// A plain stand-in for the Unity engine: the members the game's scripts call, and Engine, the host's player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {

	public enum KeyCode { UpArrow, DownArrow, RightArrow, LeftArrow }
	public enum ForceMode { Force, Acceleration }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public struct Vector3(float x, float y, float z) {
		public float x = x, y = y, z = z;
		public static Vector3 zero => new(0, 0, 0);
		public static Vector3 up => new(0, 1, 0);
		public static Vector3 left => new(-1, 0, 0);
		public static Vector3 forward => new(0, 0, 1);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => a * d;
		public static Vector3 Min(Vector3 a, Vector3 b) => new(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
		public static Vector3 Max(Vector3 a, Vector3 b) => new(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));
		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}

	public struct Vector2 { }
	public struct Matrix4x4 { }
	public struct BoneWeight { }

	public struct Bounds(Vector3 center, Vector3 size) {
		public Vector3 center = center, size = size;
		public Vector3 extents => size * 0.5f;
		public void Encapsulate(Bounds b) {
			Vector3 min = Vector3.Min(center - extents, b.center - b.extents), max = Vector3.Max(center + extents, b.center + b.extents);
			center = (min + max) * 0.5f;
			size = max - min;
		}
	}

	public struct Keyframe(float time, float value) {
		public float time = time, value = value;
	}

	public class AnimationCurve(params Keyframe[] keys) {
		public float Evaluate(float t) {
			if (t <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++) {
				Keyframe a = keys[i - 1], b = keys[i];
				if (t <= b.time) return a.value + (b.value - a.value) * (t - a.time) / (b.time - a.time);
			}
			return keys[keys.Length - 1].value;
		}
	}

	public static class Time {
		public static float time, deltaTime, timeScale = 1;
	}

	public static class Input {
		internal static KeyCode[] held = { }, last = { };
		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !last.Contains(key);
		public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && last.Contains(key);
		/// <summary>
		/// axisName is ignored here and every axis reads the left and right arrows, while Unity
		/// looks the axis up in its input settings.
		/// </summary>
		public static float GetAxisRaw(string axisName) => (GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) ? 1 : 0);
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class LayerMask {
		public static int NameToLayer(string layerName) => layerName == "Default" ? 0 : layerName == "UI" ? 5 : -1;
	}

	public class WaitForSeconds(float seconds) {
		internal float seconds = seconds;
	}

	public class Object {
		public string name;
		/// <summary>
		/// Removes the object and its children and calls OnDestroy at once, and accepts only a
		/// GameObject. Unity delays destruction to the end of the frame and also destroys
		/// components.
		/// </summary>
		public static void Destroy(Object obj) {
			foreach (Transform t in ((GameObject)obj).GetComponentsInChildren<Transform>()) {
				t.gameObject.SendMessage("OnDestroy", null, SendMessageOptions.DontRequireReceiver);
				Engine.scene.Remove(t.gameObject);
			}
		}
		public static void DontDestroyOnLoad(Object target) { ((GameObject)target).kept = true; }
		/// <summary>
		/// Searches inactive objects too, while Unity's FindObjectOfType returns only active ones.
		/// </summary>
		public static Object FindObjectOfType(Type type) => Engine.scene.SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
	}

	public class GameObject : Object {
		internal List<Component> components = new();
		internal bool kept, active = true;
		public string tag = "Untagged";
		public Transform transform;
		public GameObject(string name) {
			this.name = name;
			Engine.scene.Add(this);
			transform = AddComponent<Transform>();
		}
		public void SetActive(bool value) {
			active = value;
			if (value) foreach (Component c in components.ToArray()) Engine.Awake(c);
		}
		public T AddComponent<T>() where T : Component, new() {
			T component = new T { gameObject = this };
			components.Add(component);
			if (active) Engine.Awake(component);
			return component;
		}
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponentsInChildren<T>() => Engine.scene.Where(g => g.transform.IsChildOf(transform)).SelectMany(g => g.components.OfType<T>()).ToArray();
		/// <summary>
		/// options is ignored. With RequireReceiver, Unity reports an error when no method receives
		/// the message.
		/// </summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			foreach (Component c in components.ToArray()) Engine.Call(c, methodName, value);
		}
	}

	public class Component : Object {
		internal bool awoken;
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public Collider collider => GetComponent<Collider>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		public void StartCoroutine(IEnumerator routine) { Engine.Run(routine); }
	}

	public class Transform : Component {
		Transform parentTransform;
		public Vector3 localPosition, eulerAngles;
		public Vector3 position {
			get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
			set => localPosition = parentTransform == null ? value : value - parentTransform.position;
		}
		public Transform parent {
			set { Vector3 world = position; parentTransform = value; position = world; }
		}
		/// <summary>
		/// Angles add without wrapping, while Unity reads eulerAngles back within 0 to 360.
		/// </summary>
		public void Rotate(Vector3 eulers) { eulerAngles += eulers; }
		internal bool IsChildOf(Transform t) => this == t || parentTransform != null && parentTransform.IsChildOf(t);
	}

	public class Camera : Behaviour {
		public float orthographicSize = 5, aspect = 1;
		/// <summary>
		/// Treats every camera as orthographic with a fixed aspect of 1, while Unity uses the
		/// camera's projection and the screen's aspect.
		/// </summary>
		public Vector3 ViewportToWorldPoint(Vector3 v) => transform.position + new Vector3((v.x * 2 - 1) * orthographicSize * aspect, (v.y * 2 - 1) * orthographicSize, v.z);
	}

	public class Renderer : Component {
		public Vector3 size;
		public Bounds bounds => new Bounds(transform.position, size);
	}

	public class Mesh : Object {
		Dictionary<string, Array> arrays = new();
		// Each get hands out a copy, so a change lands only when it is set back.
		T[] Get<T>([CallerMemberName] string key = null) => arrays.TryGetValue(key, out Array a) ? (T[])a.Clone() : new T[0];
		void Set(Array value, [CallerMemberName] string key = null) { arrays[key] = value; }
		public Vector3[] vertices { get => Get<Vector3>(); set => Set(value); }
		public Vector3[] normals { get => Get<Vector3>(); set => Set(value); }
		public int[] triangles { get => Get<int>(); set => Set(value); }
		public Vector2[] uv { get => Get<Vector2>(); set => Set(value); }
		public Matrix4x4[] bindposes { get => Get<Matrix4x4>(); set => Set(value); }
		public BoneWeight[] boneWeights { get => Get<BoneWeight>(); set => Set(value); }
		internal Mesh Copy() => new Mesh { arrays = new(arrays) };
	}

	public class MeshFilter : Component {
		bool ownMesh;
		public Mesh sharedMesh;
		public Mesh mesh {
			get {
				if (!ownMesh) sharedMesh = sharedMesh.Copy();
				ownMesh = true;
				return sharedMesh;
			}
		}
	}

	public class SkinnedMeshRenderer : Renderer {
		public Mesh sharedMesh;
	}

	public class AudioClip : Object {
		public float length;
	}

	public class AudioSource : Behaviour {
		bool played;
		float end;
		public AudioClip clip;
		/// <summary>
		/// playOnAwake is never acted on here, while Unity starts the clip when such a source
		/// awakes.
		/// </summary>
		public bool loop, playOnAwake = true;
		public float volume = 1, pitch = 1;
		public bool isPlaying => played && (loop || Time.time < end);
		public void Play() {
			played = true;
			end = Time.time + clip.length;
		}
	}

	public class AnimationState {
		public float speed = 1, length;
	}

	public class Animation : Behaviour {
		Dictionary<string, AnimationState> states = new();
		string playing;
		public AnimationState this[string name] => states.TryGetValue(name, out AnimationState state) ? state : states[name] = new AnimationState();
		/// <summary>
		/// Switches at once with no fade, while Unity blends the clips over a fade time.
		/// </summary>
		public void CrossFade(string animation) { playing = animation; }
		public bool IsPlaying(string name) => playing == name;
	}

	public class Collider : Component { }

	public class CapsuleCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f, height = 2;
		public int direction = 1;
	}

	public class Collision {
		public GameObject gameObject;
	}

	public class Rigidbody : Component {
		Vector3 force;
		public Vector3 velocity;
		// With a mass of 1, force and acceleration act alike.
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { this.force += force; }
		internal void Move() {
			velocity += (force + new Vector3(0, -9.81f, 0)) * Time.deltaTime;
			transform.position += velocity * Time.deltaTime;
			force = Vector3.zero;
		}
	}

	// The host's side: Unity's player loop. Contacts come from the caller by SendMessage.
	public static class Engine {
		internal static List<GameObject> scene = new();
		static List<(IEnumerator routine, float at)> coroutines = new();

		/// <summary>
		/// FixedUpdate runs once per step with the step's own length, not at Unity's fixed
		/// timestep. Start, OnEnable and LateUpdate are never called here.
		/// </summary>
		public static void Step(float seconds, params KeyCode[] held) {
			Input.last = Input.held;
			Input.held = held;
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			var waiting = coroutines.ToArray();
			if (Time.deltaTime > 0) {
				Each("FixedUpdate");
				foreach (Rigidbody body in scene.SelectMany(g => g.components).OfType<Rigidbody>().ToArray()) body.Move();
			}
			Each("Update");
			foreach (var c in waiting) {
				if (c.at > Time.time) continue;
				coroutines.Remove(c);
				Run(c.routine);
			}
		}

		public static void LoadLevel(int index) {
			foreach (GameObject go in scene.Where(g => !g.kept).ToArray()) Object.Destroy(go);
			foreach (GameObject go in scene.ToArray()) go.SendMessage("OnLevelWasLoaded", index, SendMessageOptions.DontRequireReceiver);
		}

		public static void Reset() {
			foreach (GameObject go in scene.ToArray()) Object.Destroy(go);
			coroutines.Clear();
			Time.time = 0;
			Time.timeScale = 1;
			Input.held = Input.last = new KeyCode[0];
		}

		static void Each(string methodName) {
			foreach (GameObject go in scene.ToArray()) {
				if (!go.active || !scene.Contains(go)) continue;
				foreach (Behaviour b in go.components.OfType<Behaviour>().ToArray()) if (b.enabled) Call(b, methodName, null);
			}
		}

		internal static void Run(IEnumerator routine) {
			if (routine.MoveNext()) coroutines.Add((routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
		}

		internal static void Awake(Component c) {
			if (c.awoken) return;
			c.awoken = true;
			Call(c, "Awake", null);
		}

		internal static void Call(Component target, string methodName, object value) {
			MethodInfo method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length < 2 && m.GetParameters().All(p => p.ParameterType.IsInstanceOfType(value)));
			method?.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { value });
		}
	}
}
