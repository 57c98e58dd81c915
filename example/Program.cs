// Does the Unity engine's part for TransPlatformer: creates the GameObject, adds the component, sets
// the inspector's fields from the arguments, sends Start and then FixedUpdate at five times.
// Usage: initial flip [direct] [speed], each shape as "x,y x,y ..." with vertex 0 the hub.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

static class Program
{
	static Mesh Shape(string points)
	{
		return new Mesh { vertices = points.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split(',')).Select(xy => new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture))).ToArray() };
	}

	static void Main(string[] args)
	{
		GameObject go = new GameObject();
		go.AddComponent<MeshFilter>();
		TransPlatformer platform = go.AddComponent<TransPlatformer>();
		platform.initial = Shape(args.Length > 0 ? args[0] : "0,0 0,1 1,0 0,-1 -1,0");
		platform.flip = Shape(args.Length > 1 ? args[1] : "0,0 1,1 1,-1 -1,-1 -1,1");
		int next = 2;
		if (args.Length > next && args[next] == "direct") {
			platform.DirectMorph = true;
			next++;
		}
		if (args.Length > next) {
			platform.speed = float.Parse(args[next], CultureInfo.InvariantCulture);
		}
		go.SendMessage("Start");

		Rigidbody2D body = go.GetComponent<Rigidbody2D>();
		Console.WriteLine($"isKinematic: {body.isKinematic}, collisionDetectionMode: {body.collisionDetectionMode}");
		Console.WriteLine($"triangles: {string.Join(" ", go.GetComponent<MeshFilter>().mesh.triangles)}");
		foreach (float time in new[] { 0f, 0.5f, 1f, 1.5f, 2f }) {
			Time.time = time;
			go.SendMessage("FixedUpdate");
			Console.WriteLine($"t={time}: vertices {string.Join(" ", go.GetComponent<MeshFilter>().mesh.vertices)} | points {string.Join(" ", go.GetComponent<PolygonCollider2D>().points)}");
		}
	}
}
