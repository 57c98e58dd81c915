// A plain stand-in for the Unity engine, which is not rebuilt here: only the types and members that
// src/TransPlatformer.cs and the example call. The host's part (creating objects, setting Time.time,
// sending Start and FixedUpdate) is done by its caller; nothing is rendered.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public override string ToString() => $"({x}, {y})";
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y) : this(x, y, 0f) { }
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0f, 0f, 0f);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		public override string ToString() => $"({x}, {y}, {z})";
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public static float Atan(float f) => (float)Math.Atan(f);
		public static float Cos(float f) => (float)Math.Cos(f);
	}

	public static class Time
	{
		// The engine's clock in seconds; the host's part sets it before each FixedUpdate.
		public static float time { get; set; }
	}

	public class Mesh
	{
		public Vector3[] vertices;
		public int[] triangles;
		// Bounds only feed the renderer, which is not rebuilt.
		public void RecalculateBounds() { }
	}

	public class GameObject
	{
		private readonly List<Component> components = new List<Component>();

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			components.Add(component);
			Call(component, "Awake");
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		// Calls the named method on each component, as the engine calls Start and FixedUpdate.
		public void SendMessage(string methodName)
		{
			foreach (Component component in components) {
				Call(component, methodName);
			}
		}

		private static void Call(Component component, string methodName)
		{
			component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(component, null);
		}
	}

	public class Component
	{
		public GameObject gameObject { get; internal set; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class MonoBehaviour : Component { }

	public class MeshFilter : Component
	{
		public Mesh mesh;
		public Mesh sharedMesh { get => mesh; set => mesh = value; }
	}

	public class PolygonCollider2D : Component
	{
		public Vector2[] points;
	}

	public enum CollisionDetectionMode2D { Discrete, Continuous }

	public class Rigidbody2D : Component
	{
		public bool isKinematic;
		public CollisionDetectionMode2D collisionDetectionMode;
	}
}

namespace UnityEngine.UI { }
