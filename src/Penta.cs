/*
 * Draws a pentagon stat chart for a ball. The centre and five outer points come from child
 * transforms, and UpdateUI moves each vertex along its spoke by the ball's stat at the given
 * level. It then writes the six vertices, with UVs and triangles set in the inspector, into the
 * mesh.
 */
using UnityEngine;

public class Penta : MonoBehaviour {
	
	public Transform TransC;
	public Transform TransV1;
	public Transform TransV2;
	public Transform TransV3;
	public Transform TransV4;
	public Transform TransV5;
	public Vector2[] newUV;
	public int[] newTriangles;
	public MeshFilter meshFilter;
	public Mesh mesh;
	
	private float[] atkRange = new float[] { 0, 6 };
	private float[] spdRange = new float[] { 80, 130 };
	private float[] crtRange = new float[] { 0, 40 };
	private float[] chgRange = new float[] { 1, 5 };
	private float[] rdyRange = new float[] { 10, 3 };
	
	private Vector3[] newVertices = new Vector3[6];
	
	void Start () {
	}
	
	public void UpdateUI(int ballId, int level)
	{
		meshFilter = this.GetComponent<MeshFilter>();

		// Level 0 is shown as level 1, because the stat tables are indexed from level 1 up.
		if(level == 0)
			level = 1;

		float atk = Config.atkOfBall[ballId, level - 1];
		float spd = Config.spdOfBall[ballId, level - 1];
		float crt = Config.crtOfBall[ballId, level - 1];
		float chg = Config.chgOfBall[ballId, level - 1];
		float rdy = Config.rdyOfBall[ballId, level - 1];

		// 다섯개의 꼭지점 만들기
		newVertices[0] = TransC.localPosition;
		// Each spoke is scaled so the range minimum sits at 1/6 of its length and the maximum
		// reaches the outer point: atk 3 in 0 to 6 gives 3 * (5/6) / 6 + 1/6 ≈ 0.58. The rdy range
		// runs from 10 down to 3, so smaller rdy values reach further.
		newVertices[4] = TransC.localPosition + (TransV4.localPosition - TransC.localPosition) * (((atk - atkRange[0]) * (5f / 6f)) / (atkRange[1] - atkRange[0]) + (1f / 6f));
		newVertices[1] = TransC.localPosition + (TransV1.localPosition - TransC.localPosition) * (((spd - spdRange[0]) * (5f / 6f)) / (spdRange[1] - spdRange[0]) + (1f / 6f));
		newVertices[5] = TransC.localPosition + (TransV5.localPosition - TransC.localPosition) * (((crt - crtRange[0]) * (5f / 6f)) / (crtRange[1] - crtRange[0]) + (1f / 6f));
		newVertices[2] = TransC.localPosition + (TransV2.localPosition - TransC.localPosition) * (((chg - chgRange[0]) * (5f / 6f)) / (chgRange[1] - chgRange[0]) + (1f / 6f));
		newVertices[3] = TransC.localPosition + (TransV3.localPosition - TransC.localPosition) * (((rdy - rdyRange[0]) * (5f / 6f)) / (rdyRange[1] - rdyRange[0]) + (1f / 6f));

		// Mesh 만들기
		mesh = meshFilter.sharedMesh;
		// Assigning meshFilter.mesh creates a mesh the first time; later calls rewrite the same
		// shared mesh.
		if(mesh == null)
			meshFilter.mesh = new Mesh();

		mesh = meshFilter.sharedMesh;
		// Vertex 0 is the centre, so newTriangles must index vertices 0 to 5.
		mesh.vertices = newVertices;
		mesh.uv = newUV;
		mesh.triangles = newTriangles;
		mesh.RecalculateBounds();
		mesh.RecalculateNormals();
	}

	void ChangeMeshColor()
	{
		
	}
	
}
