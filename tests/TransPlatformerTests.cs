/*
 * Drives TransPlatformer through the engine's lifecycle and checks what it produces. Platform adds
 * a MeshFilter and the component, sets its fields and sends Start. At then sets Time.time, sends
 * FixedUpdate and returns the mesh vertices as rounded "x,y" text. The tests compare that text and
 * the triangles, body and collider points against worked shapes.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class TransPlatformerTests
{
	const string Diamond = "0,0 0,2 2,0 0,-2 -2,0";
	// The square 0,0 0,1 1,1 1,-1 -1,-1 -1,1 authored around the hub (5,5).
	const string SquareAt55 = "5,5 5,6 6,6 6,4 4,4 4,6";

	static Mesh Shape(string points)
	{
		// Splits on single spaces without dropping empty entries, so the test shapes must be
		// separated by exactly one space.
		return new Mesh { vertices = points.Split(' ').Select(p => p.Split(',')).Select(xy => new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture))).ToArray() };
	}

	// Does the engine's part: the GameObject, AddComponent (Awake), the inspector's fields, Start.
	static GameObject Platform(string initial, string flip, bool direct = false, float speed = 1f, GameObject go = null)
	{
		// A caller can pass a GameObject that already has components, so the test can check which
		// existing components are kept.
		go = go ?? new GameObject();
		go.AddComponent<MeshFilter>();
		TransPlatformer platform = go.AddComponent<TransPlatformer>();
		platform.initial = Shape(initial);
		platform.flip = Shape(flip);
		platform.DirectMorph = direct;
		platform.speed = speed;
		go.SendMessage("Start");
		return go;
	}

	static string At(GameObject go, float time)
	{
		Time.time = time;
		go.SendMessage("FixedUpdate");
		// The cast to Vector2 drops z, so only x and y are compared.
		return Text(go.GetComponent<MeshFilter>().mesh.vertices.Select(v => (Vector2)v));
	}

	static string Text(IEnumerable<Vector2> points)
	{
		// Adding 0f turns -0 into 0, so no "-0" appears. The 0.## format rounds to at most two
		// decimals.
		return string.Join(" ", points.Select(p => string.Format(CultureInfo.InvariantCulture, "{0:0.##},{1:0.##}", p.x + 0f, p.y + 0f)));
	}

	[Fact]
	public void Morph_MergesBothShapesAndMovesBetweenThem()
	{
		GameObject go = Platform(Diamond, SquareAt55);
		// Nine vertices, the hub plus eight rim points, form a fan of triangles from vertex 0. The
		// last triangle, 0 8 1, closes the rim.
		Assert.Equal(new[] { 0, 1, 2, 0, 2, 3, 0, 3, 4, 0, 4, 5, 0, 5, 6, 0, 6, 7, 0, 7, 8, 0, 8, 1 }, go.GetComponent<MeshFilter>().mesh.triangles);
		Assert.Equal("0,0 0,1 1,1 1,0 1,-1 0,-1 -1,-1 -1,0 -1,1", At(go, 0f));
		Assert.Equal("0,0 0,2 1,1 2,0 1,-1 0,-2 -1,-1 -2,0 -1,1", At(go, 1f));
		// With speed 2, the state reached at t=0.5 matches the one that speed 1 reaches at t=1.
		Assert.Equal("0,0 0,2 1,1 2,0 1,-1 0,-2 -1,-1 -2,0 -1,1", At(Platform(Diamond, SquareAt55, speed: 2f), 0.5f));
	}

	[Fact]
	public void Merge_WrapsToTheClosingEdgeAtEitherEnd()
	{
		const string diamond = "0,0 0,1 1,0 0,-1 -1,0";
		const string square = "0,0 1,1 1,-1 -1,-1 -1,1";
		// The square's corners land halfway along the diamond's edges, for example (0.5,0.5)
		// between (0,1) and (1,0).
		const string merged = "0,0 0,1 0.5,0.5 1,0 0.5,-0.5 0,-1 -0.5,-0.5 -1,0 -0.5,0.5";
		const string mergedSquare = "0,0 0,1 1,1 1,0 1,-1 0,-1 -1,-1 -1,0 -1,1";
		GameObject diamondFirst = Platform(diamond, square);
		Assert.Equal(mergedSquare, At(diamondFirst, 0f));
		Assert.Equal(merged, At(diamondFirst, 1f));
		GameObject squareFirst = Platform(square, diamond);
		Assert.Equal(merged, At(squareFirst, 0f));
		Assert.Equal(mergedSquare, At(squareFirst, 1f));
	}

	[Fact]
	public void DirectMorph_PairsEqualCountsAsGivenAndMergesOthers()
	{
		const string square = "0,0 1,1 1,-1 -1,-1 -1,1";
		GameObject go = Platform(Diamond, square, direct: true);
		Assert.Equal("0,0 1,1 1,-1 -1,-1 -1,1", At(go, 0f));
		Assert.Equal(Diamond, At(go, 1f));
		Assert.Equal("0,0 0,1 1,1 1,0 1,-1 0,-1 -1,-1 -1,0 -1,1", At(Platform(Diamond, SquareAt55, direct: true), 0f));
	}

	[Fact]
	public void PhysicsBody_IsKinematicContinuousAndItsOutlineFollowsTheMesh()
	{
		GameObject go = Platform(Diamond, SquareAt55);
		Rigidbody2D body = go.GetComponent<Rigidbody2D>();
		Assert.True(body.isKinematic);
		Assert.Equal(CollisionDetectionMode2D.Continuous, body.collisionDetectionMode);
		string mesh = At(go, 0.5f);
		// The collider outline is the mesh vertices without the hub: the first entry is dropped
		// before comparing.
		Assert.Equal(mesh.Substring(mesh.IndexOf(' ') + 1), Text(go.GetComponent<PolygonCollider2D>().points));

		GameObject withBody = new GameObject();
		Rigidbody2D existing = withBody.AddComponent<Rigidbody2D>();
		Platform(Diamond, SquareAt55, go: withBody);
		// A Rigidbody2D added beforehand is the same object afterwards, and it is made kinematic.
		Assert.Same(existing, withBody.GetComponent<Rigidbody2D>());
		Assert.True(existing.isKinematic);
	}
}
