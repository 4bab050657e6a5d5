// A stand-in for the Unity engine, with only the members the game calls and no renderer or sound device.
// A host loads Application.levels, runs frames with Application.Step and sets Input and Screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => new Vector2();
		public float sqrMagnitude => x * x + y * y;
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
		public static bool operator ==(Vector2 a, Vector2 b) => (a - b).sqrMagnitude < 1e-10f;
		public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public static float Angle(Vector2 a, Vector2 b)
		{
			float d = (float)Math.Sqrt(a.sqrMagnitude * b.sqrMagnitude);
			return d == 0 ? 0 : (float)Math.Acos(Math.Clamp((a.x * b.x + a.y * b.y) / d, -1, 1)) * Mathf.Rad2Deg;
		}
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public static Vector3 one => new Vector3(1, 1, 1);
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color black => new Color(0, 0, 0);
		public static Color operator +(Color x, Color y) => new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a);
		public static Color operator *(Color c, float f) => new Color(c.r * f, c.g * f, c.b * f, c.a * f);
		public static Color operator /(Color c, float f) => c * (1 / f);
		public static Color Lerp(Color x, Color y, float t) => x * (1 - Math.Clamp(t, 0f, 1f)) + y * Math.Clamp(t, 0f, 1f);
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI, Rad2Deg = 180 / PI;
		public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
		public static float Cos(float f) => (float)Math.Cos(f);
		public static float Sin(float f) => (float)Math.Sin(f);
		public static float Round(float f) => (float)Math.Round(f);
		public static float Max(float a, float b) => Math.Max(a, b);
		public static float Min(float a, float b) => Math.Min(a, b);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
	}

	public static class Random
	{
		static System.Random random = new System.Random();
		public static void InitState(int seed) => random = new System.Random(seed);
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
		public static int Range(int min, int max) => random.Next(min, max);
	}

	public struct Bounds
	{
		public Vector3 center, extents;
		public Vector3 size => extents * 2;
		public void Expand(float amount) => extents += Vector3.one * (amount / 2);
		public void Encapsulate(Vector3 p)
		{
			Vector3 min = center - extents, max = center + extents;
			min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
			max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
			center = (min + max) * 0.5f;
			extents = (max - min) * 0.5f;
		}
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			float half = angle / Mathf.Rad2Deg / 2, s = (float)Math.Sin(half) / axis.magnitude;
			return new Quaternion { x = axis.x * s, y = axis.y * s, z = axis.z * s, w = (float)Math.Cos(half) };
		}
	}

	public struct Matrix4x4
	{
		float[,] m;
		public static Matrix4x4 TRS(Vector3 p, Quaternion q, Vector3 s)
		{
			float x = q.x, y = q.y, z = q.z, w = q.w;
			return new Matrix4x4 { m = new float[,] {
				{ (1 - 2 * (y * y + z * z)) * s.x, 2 * (x * y - z * w) * s.y, 2 * (x * z + y * w) * s.z, p.x },
				{ 2 * (x * y + z * w) * s.x, (1 - 2 * (x * x + z * z)) * s.y, 2 * (y * z - x * w) * s.z, p.y },
				{ 2 * (x * z - y * w) * s.x, 2 * (y * z + x * w) * s.y, (1 - 2 * (x * x + y * y)) * s.z, p.z } } };
		}
		public Vector3 MultiplyPoint(Vector3 v) => new Vector3(Row(0, v), Row(1, v), Row(2, v));
		float Row(int i, Vector3 v) => m[i, 0] * v.x + m[i, 1] * v.y + m[i, 2] * v.z + m[i, 3];
	}

	public struct Rect
	{
		public float x, y, width, height;
		public bool Contains(Vector2 p) => p.x >= x && p.x < x + width && p.y >= y && p.y < y + height;
	}

	public class Object
	{
		public string name;

		public static T Instantiate<T>(T original) where T : Object
		{
			// The copy keeps the source's name, where Unity adds a (Clone) suffix.
			GameObject source = original as GameObject ?? (original as Component).gameObject, copy = new GameObject(source.name);
			copy.components = source.components.Select(c => (Component)c.MemberwiseClone()).ToList();
			copy.components.ForEach(c => c.gameObject = copy);
			copy.components.OfType<MonoBehaviour>().ToList().ForEach(b => b.Call("Awake"));
			return original is GameObject ? copy as T : copy.components[source.components.IndexOf(original as Component)] as T;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			Component[] found = GameObject.scene.SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
			Array array = Array.CreateInstance(type, found.Length);
			Array.Copy(found, array, found.Length);
			return (Object[])array;
		}
	}

	public class GameObject : Object
	{
		internal static List<GameObject> scene = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		public GameObject(string name) { this.name = name; scene.Add(this); AddComponent<Transform>(); }
		public Transform transform => GetComponent<Transform>();
		/// <summary>
		/// Awake is not called here, unlike Unity, which runs it at once on an active object; in
		/// this stub only LoadLevel and Instantiate call it.
		/// </summary>
		public T AddComponent<T>() where T : Component, new() { T c = new T { gameObject = this }; components.Add(c); return c; }
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Transform : Component
	{
		public Vector3 position, localScale = Vector3.one;
		/// <summary>
		/// Later moves of the parent do not carry this transform along, as they do in Unity.
		/// </summary>
		public Transform parent;
	}

	public class HideInInspector : Attribute { }

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class MonoBehaviour : Component
	{
		internal static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
		internal static List<(IEnumerator routine, float time)> routines = new List<(IEnumerator, float)>();

		internal void Call(string method) => GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);

		public void StartCoroutine(IEnumerator routine) => Resume(routine);

		internal static void Resume(IEnumerator routine)
		{
			// Anything but WaitForSeconds is due at once, so a routine started during Update
			// resumes later in the same Step, where Unity waits for the next frame.
			if (routine.MoveNext()) routines.Add((routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
		}
	}

	public static class Time
	{
		public static float time, deltaTime;
	}

	public static class Application
	{
		public static Action[] levels;

		public static void LoadLevel(int level)
		{
			GameObject.scene = new List<GameObject>();
			MonoBehaviour.routines = new List<(IEnumerator, float)>();
			levels[level]();
			foreach (MonoBehaviour b in Object.FindObjectsOfType(typeof(MonoBehaviour))) b.Call("Awake");
		}

		public static void Step(float deltaTime)
		{
			Time.time += Time.deltaTime = deltaTime;
			Each(b => { if (MonoBehaviour.started.Add(b)) b.Call("Start"); });
			Each(b => b.Call("Update"));
			var routines = MonoBehaviour.routines;
			foreach (var r in routines.ToArray())
				if (MonoBehaviour.routines == routines && Time.time >= r.time && routines.Remove(r)) MonoBehaviour.Resume(r.routine);
			Each(b => b.Call("LateUpdate"));
			Input.keysDown.Clear();
		}

		static void Each(Action<MonoBehaviour> call)
		{
			var level = GameObject.scene;
			foreach (MonoBehaviour b in Object.FindObjectsOfType(typeof(MonoBehaviour)))
				if (GameObject.scene == level) call(b);
		}
	}

	public static class Input
	{
		public static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static HashSet<string> keysDown = new HashSet<string>();
		public static Vector3 acceleration;
		public static Touch[] touches = new Touch[0];
		/// <summary>
		/// An axis never set gives 0 here, where Unity throws for an axis that is not defined.
		/// </summary>
		public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
		public static bool GetKeyDown(string name) => keysDown.Contains(name);
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public enum TouchPhase { Began, Moved, Stationary }

	public static class Screen
	{
		/// <summary>
		/// A fixed size, where Unity reports the real window's.
		/// </summary>
		public static int width = 1280, height = 720;
	}

	public class Camera : Component
	{
		/// <summary>
		/// Returns the first Camera in the scene, with no check of the MainCamera tag that Unity
		/// requires.
		/// </summary>
		public static Camera main => ((Camera[])FindObjectsOfType(typeof(Camera))).FirstOrDefault();
		public float aspect => (float)Screen.width / Screen.height;
		public float orthographicSize = 5;
		public Color backgroundColor;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices;
		public Vector2[] uv;
		public Color[] colors;
		public int[] triangles;
		public Mesh() => Clear();
		public int vertexCount => vertices.Length;
		public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
		/// <summary>
		/// Both do nothing here; Unity's RecalculateBounds computes the mesh's bounds.
		/// </summary>
		public void RecalculateBounds() { }
		public void Optimize() { }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class AudioClip : Object { }

	public class AudioSource : Component
	{
		/// <summary>
		/// Prints the time and clip name instead of playing the clip as Unity does.
		/// </summary>
		public void PlayOneShot(AudioClip clip) => Console.WriteLine($"{Time.time:F2} sound {clip.name}");
	}
}
