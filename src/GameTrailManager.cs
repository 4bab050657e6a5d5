/*
 * Draws every trail as triangle strips in two meshes. The current mesh is rebuilt each frame from
 * the trails' live points. The saved mesh collects the current mesh whenever SaveMesh runs. Awake
 * creates both meshes and shows each through its own copy of the prefab. The shared fields are
 * scratch space used by Update and DrawTrail.
 */
using UnityEngine;

public class GameTrailManager : MonoBehaviour 
{
	Mesh currentMesh;
	Mesh savedMesh;
	Trail[] trails;

	public GameObject trailMeshPrefab;

	Vector3[] vertices;
	Vector2[] uv;
	Color[] colors;
	int[] triangles;
	int vertexCount;
	int triangleCount;
	
	int vertexStart;
	int triangleStart;

	int i;
	float uvMultiplier;
	float ratio;
	float trailWidth;
	float uvRatio;
	int triIndex;
	int vertIndex;
	int currentPointId;
	float lifeTimeRatio;
	TrailPoint currentPoint;

	public void Init () 
	{
	}

	void Awake () 
	{
		savedMesh = new Mesh();
		savedMesh.name = "SavedTrailMesh";

		currentMesh = new Mesh();
		currentMesh.name = "CurrentTrailMesh";

		GameObject staticMesh = Instantiate(trailMeshPrefab);
		staticMesh.name = "SavedTrailMeshObj";
		staticMesh.transform.parent = transform;
		staticMesh.GetComponent<MeshFilter>().mesh = savedMesh;

		GameObject realtimeMesh = Instantiate(trailMeshPrefab);
		realtimeMesh.name = "CurrentTrailMeshObj";
		realtimeMesh.transform.parent = transform;
		realtimeMesh.GetComponent<MeshFilter>().mesh = currentMesh;

		// Trails are gathered once here, so a Trail created later is never drawn.
		trails = (Trail[])FindObjectsOfType(typeof(Trail));
	}
	
	void Update () 
	{
		vertexCount = 0;
		triangleCount = 0;

		foreach (Trail trail in trails)
		{
			trail.UpdatePoints();

			if (trail.pointCount > 0)
			{
				// Each point gives two edge vertices, and each pair of neighbouring points gives a
				// quad of six indices, so 5 points need 10 vertices and 24 indices.
				vertexCount += trail.pointCount * 2;
				triangleCount += (trail.pointCount - 1) * 6;
			}
		}

		vertices = new Vector3[vertexCount];
		uv = new Vector2[vertexCount];
		colors = new Color[vertexCount];
		triangles = new int[triangleCount];

		vertexStart = 0;
		triangleStart = 0;

		foreach (Trail trail in trails)
		{
			if (trail.pointCount > 0)
			{
				DrawTrail(trail);

				// The offsets grow by the same amounts used for sizing, which packs the trails
				// back to back in the arrays.
				vertexStart += trail.pointCount * 2;
				triangleStart += (trail.pointCount - 1) * 6;
			}
		}

		// Clearing first drops the old triangles, so a vertex array of a new size is not checked
		// against stale indices.
		currentMesh.Clear();
		currentMesh.vertices = vertices;
		currentMesh.uv = uv;
		currentMesh.colors = colors;
		currentMesh.triangles = triangles;
	}

	void DrawTrail (Trail trail) 
	{
		lifeTimeRatio = 1 / trail.lifeTime;

		for (i = 0; i < trail.pointCount; i++)
		{
			currentPointId = trail.oldestPointId + i;
			currentPoint = trail.points[currentPointId];
			// Ratio is age over lifetime: with a lifetime of 2, a point 0.5 old gives 0.25.
			ratio = (Time.time - currentPoint.creationTime) * lifeTimeRatio;

			vertIndex = vertexStart + i * 2;
			colors[vertIndex] = colors[vertIndex + 1] = trail.GetColor(ratio);

			trailWidth = trail.GetWidth(ratio);
			vertices[vertIndex] = currentPoint.localSpaceTransform.MultiplyPoint(Vector3.up * trailWidth * 0.5f);
			vertices[vertIndex + 1] = currentPoint.localSpaceTransform.MultiplyPoint(Vector3.up * trailWidth * -0.5f);

			if (i > 0)
			{
				// Joins the previous pair to this one; at vertexStart 0 and i 1 this writes 0,2,1
				// and 3,1,2.
				triIndex = triangleStart + (i - 1) * 6;
				triangles[triIndex] = vertIndex - 2;
				triangles[triIndex + 2] = vertIndex - 1;
				triangles[triIndex + 1] = vertIndex;

				triangles[triIndex + 3] = vertIndex + 1;
				triangles[triIndex + 5] = vertIndex;
				triangles[triIndex + 4] = vertIndex - 1;
			}
		}
	}

	public void SaveMesh () 
	{
		vertices = new Vector3[savedMesh.vertexCount + currentMesh.vertexCount];
		uv = new Vector2[savedMesh.vertexCount + currentMesh.vertexCount];
		colors = new Color[savedMesh.vertexCount + currentMesh.vertexCount];
		triangles = new int[savedMesh.triangles.Length + currentMesh.triangles.Length];

		savedMesh.vertices.CopyTo(vertices, 0);
		savedMesh.uv.CopyTo(uv, 0);
		savedMesh.colors.CopyTo(colors, 0);

		currentMesh.vertices.CopyTo(vertices, savedMesh.vertexCount);
		currentMesh.uv.CopyTo(uv, savedMesh.vertexCount);
		currentMesh.colors.CopyTo(colors, savedMesh.vertexCount);

		for (int i = 0; i < vertices.Length; i++)
		{
			// Moves each vertex halfway toward z 100, so z 0 becomes 50 and a second save makes it
			// 75.
			vertices[i] += Vector3.forward * (100 - vertices[i].z) * 0.5f;
		}

		savedMesh.triangles.CopyTo(triangles, 0);
		for (int i = 0; i < currentMesh.triangles.Length; i++)
		{
			// Indices of the current mesh are shifted past the saved vertices they now follow.
			triangles[i + savedMesh.triangles.Length] = currentMesh.triangles[i] + savedMesh.vertexCount;
		}

		// This runs after the copies because it wipes both meshes and every trail's points.
		Clear();

		savedMesh.vertices = vertices;
		savedMesh.uv = uv;
		savedMesh.colors = colors;
		savedMesh.triangles = triangles;

		savedMesh.RecalculateBounds();
		savedMesh.Optimize();
	}

	void Clear () 
	{
		savedMesh.Clear();
		currentMesh.Clear();

		foreach (Trail trail in trails)
		{
			trail.Clear();
		}
	}
}
