/*
 * Morphs a platform's mesh back and forth between two outlines and keeps a PolygonCollider2D
 * matching it. Awake makes sure a kinematic Rigidbody2D and a collider exist. Start runs
 * InitAnimation, which builds two vertex arrays of equal length, newInit and newFlip, that pair
 * the points of both outlines by angle around vertex 0. FixedUpdate blends those arrays, so it
 * depends on InitAnimation having filled them and the mesh field first.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using System.Linq;

/// <summary>
/// 空中移動足場
/// </summary>
public class TransPlatformer : MonoBehaviour
{
	//始点の形状
	public Mesh initial;
	//終点の形状
	public Mesh flip;
	//直接モーフィングを試みるかのフラグ
	public bool DirectMorph;
	//足し合わせの都合上Vector3配列を用意した
	private Vector3[] newInit;
	private Vector3[] newFlip;
	//動的に形状を取り込むように宣言したメッシュ
	private Mesh mesh;
	//当たり判定が3DColliderしか無かったため宣言
	private PolygonCollider2D polycol;
	//2次元物理制御のために宣言
	private Rigidbody2D rigidbody;
	//モーフィング時間調整用
	public float speed = 1f;
	/// <summary>
	/// 3次元頂点座標を2次元頂点座標に変換する関数
	/// </summary>
	/// <returns>The vertices3 dto2 d.</returns>
	/// <param name="veclist">Veclist.</param>
	private Vector2[] Vertices3Dto2D(Vector3[] veclist){
		int lenth = veclist.Length;
		Vector2[] newvecs = new Vector2[lenth];
		for (int n = 0;n < lenth;n++) {
			// The implicit Vector3 to Vector2 conversion keeps x and y and drops z.
			newvecs [n] = veclist [n];
		}
		return newvecs;
	}
	/// <summary>
	/// 逆時計回りの角度(-2π~2π)を求める関数.
	/// </summary>
	/// <returns>差の角度</returns>
	private float angleBetween(Vector3 start,Vector3 end){
		// A zero vector yields 0, which InitAnimation reads as the same direction.
		if (start == Vector3.zero || end == Vector3.zero) {
			return 0f;
		}
		float at1 = 0f;
		if (start.y == 0f) {
			at1 = (start.x > 0) ? Mathf.PI / 2f : 3f * Mathf.PI / 2f;
		} else { 
			// Atan(x/y) measures the angle from +y toward +x, shifted below into [0, 2π). For
			// example (0,1) gives 0, (1,0) gives π/2 and (-1,1) gives 7π/4, so start (0,1) and end
			// (1,0) return π/2.
			at1 = Mathf.Atan (start.x / start.y);
		}
		if (start.x < 0f && start.y > 0f) {
			at1 = Mathf.PI * 2f + at1;
		} else if (start.y < 0f) {
			at1 = Mathf.PI + at1;
		}
		float at2 = 0f;
		if (end.y == 0f) {
			at2 = (end.x > 0) ? Mathf.PI / 2f : 3f * Mathf.PI / 2f;
		} else {
			at2 = Mathf.Atan(end.x / end.y);
		}
		if (end.x < 0f && end.y > 0f) {
			at2 = Mathf.PI * 2f + at2;
		} else if (end.y < 0f) {
			at2 = Mathf.PI + at2;
		}
		return at2 - at1;
	}
	/// <summary>
	/// 線分の交点を求める関数
	/// </summary>
	/// <returns>The point.</returns>
	/// <param name="p1">P1.</param>
	/// <param name="p2">P2.</param>
	/// <param name="p3">P3.</param>
	/// <param name="p4">P4.</param>
	private Vector3 cross(Vector3 p1,Vector3 p2,Vector3 p3,Vector3 p4){
		// Uses the determinant formula for the infinite lines through p1,p2 and p3,p4; the shared
		// denominator is zero for parallel lines. The returned z is 0.
		float X = ((p1.x * p2.y - p1.y * p2.x) * (p3.x - p4.x) - (p1.x - p2.x) * (p3.x * p4.y - p3.y * p4.x))
			/((p1.x - p2.x) * (p3.y - p4.y) - (p1.y - p2.y) * (p3.x - p4.x));
		float Y = ((p1.x * p2.y - p1.y * p2.x) * (p3.y - p4.y) - (p1.y - p2.y) * (p3.x * p4.y - p3.y * p4.x))
			/((p1.x - p2.x) * (p3.y - p4.y) - (p1.y - p2.y) * (p3.x - p4.x));
		return new Vector3 (X, Y);
	}
	/// <summary>
	/// 凹多角形のメッシュを描けるように、三角形の頂点を指定する関数
	/// </summary>
	/// <returns>The triangles.</returns>
	/// <param name="length">Length.</param>
	private int[] MakeTriangles(int length){
		List<int> list = new List<int>();
		// Builds a fan around vertex 0; for length 4 the result is 0,1,2, 0,2,3, then 0,3,1.
		for (int n = 1; n < length - 1; n++) {
			list.Add (0);
			list.Add (n);
			list.Add (n + 1);
		}
		list.Add (0);
		list.Add (length - 1);
		list.Add (1);
		return list.ToArray();
	}
	/// <summary>
	/// 初期化関数
	/// </summary>
	private void InitAnimation(){
		//位置合わせのため始点との差を数値化する
		Vector3 diff = initial.vertices[0] - flip.vertices [0];
		int maxinit = initial.vertices.Length;
		int maxflip = flip.vertices.Length;
		Vector3[] vec = flip.vertices;
		{
			Vector3[] diffvecs = new Vector3[maxflip];
			for (int n = 0; n < maxflip; n++) {
				// Shifts the target so its vertex 0 lands on the start's vertex 0; with start
				// (1,0) and target (3,2), diff is (-2,-2).
				diffvecs [n] = vec [n] + diff;
			}
			vec = diffvecs;
		}
		// Pairs vertices by index and uses the unshifted flip.vertices, not vec.
		if (DirectMorph && maxinit == maxflip) {
			//始点と終点の形状が一致していたらそのまま描画
			newInit = initial.vertices;
			newFlip = flip.vertices;
			mesh = new Mesh ();
			mesh.vertices = initial.vertices;
			mesh.triangles = MakeTriangles (initial.vertices.Length);
			this.GetComponent<MeshFilter> ().mesh = mesh;
			return ;
		}
		int initN = 1;
		int flipN = 1;
		// Vertex 0 is shared and every other vertex takes one slot. When two vertices fall at the
		// same angle they fill a single slot, counted by deleter, which shortens the loop and the
		// final Resize.
		newInit = new Vector3[maxinit + maxflip - 1];
		newInit [0] = initial.vertices[0];
		newFlip = new Vector3[maxinit + maxflip - 1];
		newFlip [0] = vec[0];
		// 点の増やし方
		// initの点を開始点、flipの点を開始点とした逆時計回りの角度が同じになるように交点を求める
		int deleter = 0;
		for (int n = 1; n < maxinit + maxflip - 1 - deleter; n++) {
			if (initN != maxinit && flipN != maxflip && angleBetween(initial.vertices [initN] - initial.vertices [0], vec [flipN] - vec [0]) == 0f) {
				newInit [n] = initial.vertices [initN];
				newFlip [n] = vec [flipN];
				initN += 1;
				flipN += 1;
				deleter += 1;
				continue;
			} else if (initN != maxinit && (flipN == maxflip || angleBetween (initial.vertices [initN] - initial.vertices [0], vec [flipN] - vec [0]) > 0f)) {
				int flipEdge = (flipN == 1) ? maxflip : flipN;
				int flipEdgeEnd = (flipN == maxflip) ? 1 : flipN;
				newInit [n] = initial.vertices [initN];
				newFlip [n] = cross (initial.vertices [0], initial.vertices [initN], vec [flipEdge - 1], vec [flipEdgeEnd]);
				initN += 1;
				continue;
			}
			// Mirror case: the target vertex is paired with a point on the current start edge.
			int initEdge = (initN > 1) ? initN : maxinit;
			int initEdgeEnd = (initN < maxinit) ? initN : 1;
			newFlip [n] = vec [flipN];
			newInit [n] = cross (vec [0], vec [flipN], initial.vertices [initEdge - 1], initial.vertices [initEdgeEnd]);
			flipN += 1;
		}
		System.Array.Resize(ref newInit,newInit.Length - deleter);
		System.Array.Resize(ref newFlip,newFlip.Length - deleter);
		//足し合わせた頂点群をメッシュに格納する
		mesh = new Mesh ();
		mesh.vertices = newInit;
		mesh.triangles = MakeTriangles (newInit.Length);
		this.GetComponent<MeshFilter> ().mesh = mesh;
	}
	void Awake(){
		//当たり判定がなかったら追加する
		if(this.GetComponent<PolygonCollider2D>() == null){
			polycol = this.gameObject.AddComponent<PolygonCollider2D> ();
		}
		//2次元物理制御用のコンポーネントがなかったら追加する
		if (this.GetComponent<Rigidbody2D>() == null) {
			rigidbody = this.gameObject.AddComponent<Rigidbody2D> ();
		}else{
			rigidbody = this.GetComponent<Rigidbody2D>();
		}
		//物理制御を切る
		rigidbody.isKinematic = true;
		//連続衝突判定
		rigidbody.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
	}
	// Use this for initialization
	void Start ()
	{
		InitAnimation ();
	}
	/// <summary>
	/// Fixed intervals update.
	/// </summary>
	void FixedUpdate(){
		Vector3[] morphvecs = new Vector3[newInit.Length];
		for (int n = 0; n < newInit.Length; n++) {
			// The weight (cos(time·speed·π)+1)/2 is 1 at time 0, which gives newFlip. It is 0 at
			// 1/speed, which gives newInit, so one full cycle takes 2/speed seconds; at speed 1
			// and time 0.5 it is 0.5, the midpoint.
			Vector3 a = (newFlip [n] - newInit [n])*((Mathf.Cos(Time.time*speed*Mathf.PI)+1)/2);
			morphvecs [n] = newInit [n] + a;
		}
		this.mesh.vertices = morphvecs;
		this.GetComponent<MeshFilter> ().sharedMesh.RecalculateBounds();
		List<Vector3> temp = new List<Vector3>(morphvecs);
		// Vertex 0 is the hub that every fan triangle shares, so the collider outline is built
		// from the remaining points.
		temp.RemoveAt (0);
		this.GetComponent<PolygonCollider2D> ().points = Vertices3Dto2D (temp.ToArray ()); 
	}
}
