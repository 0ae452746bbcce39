/*
 * Builds a terrain-following ring mesh for the slope placement cursor. Build samples 65 angle
 * steps around a circle and writes a top band plus inner and outer walls into one dynamic Mesh.
 * Vertices are placed relative to transformPos, and Reset empties the mesh.
 */
using System.Collections.Generic;
using DORBEDEX.Unity;
using UnityEngine;

public class SlopeCursorBuilder
{
	public Mesh Mesh;

	private List<Vector3> m_vertices;
	private List<int> m_indices;

	public SlopeCursorBuilder()
	{
		Mesh = new Mesh();
		Mesh.name = "SlopeCursorMesh";
		Mesh.MarkDynamic();
		m_vertices = new List<Vector3>();
		m_indices = new List<int>();
	}

	public void Reset()
	{
		Mesh.Clear();
		Mesh.UploadMeshData(false);
	}

	public void Build(Vector3 transformPos, float outerRadius, float width, float height)
	{
		m_vertices.Clear();
		m_indices.Clear();

		const int segmentCount = 64;
		// i runs from 0 to 64 inclusive, so the last step repeats the full turn of 2π and closes
		// the ring.
		for (int i = 0; i <= segmentCount; i++)
		{
			float angle = 6.2831855f * i / segmentCount;
			Vector2 inner = (outerRadius - width) * VectorHelper.Rotate(Vector2.right, angle);
			Vector2 outer = outerRadius * VectorHelper.Rotate(Vector2.right, angle);
			Vector2 middle = (outerRadius - width * 0.5f) * VectorHelper.Rotate(Vector2.right, angle);
			// Elevation is the terrain height under the middle of the band minus the cursor's own
			// height, so the ring hugs the ground around transformPos.
			float elevation = World.Terrain.Project(VectorHelper.ToHorizontal(transformPos) + middle).y - transformPos.y;

			// Each step adds four vertices: inner top, inner bottom, outer top and outer bottom.
			// Tops sit height above the ground and bottoms sit 2 × height below it.
			m_vertices.Add(VectorHelper.FromHorizontal(inner, elevation) + Vector3.up * height);
			m_vertices.Add(VectorHelper.FromHorizontal(inner, elevation) - 2f * Vector3.up * height);
			m_vertices.Add(VectorHelper.FromHorizontal(outer, elevation) + Vector3.up * height);
			m_vertices.Add(VectorHelper.FromHorizontal(outer, elevation) - 2f * Vector3.up * height);

			if (i != 0)
			{
				// baseIndex addresses the previous step's four vertices, and the current step's
				// follow at +4 to +7. The six triangles form the top band, outer wall and inner
				// wall, with no bottom face: 260 vertices and 1152 indices in all.
				int baseIndex = m_vertices.Count - 8;

				m_indices.Add(baseIndex);
				m_indices.Add(baseIndex + 4);
				m_indices.Add(baseIndex + 2);

				m_indices.Add(baseIndex + 2);
				m_indices.Add(baseIndex + 4);
				m_indices.Add(baseIndex + 6);

				m_indices.Add(baseIndex + 2);
				m_indices.Add(baseIndex + 6);
				m_indices.Add(baseIndex + 3);

				m_indices.Add(baseIndex + 3);
				m_indices.Add(baseIndex + 6);
				m_indices.Add(baseIndex + 7);

				m_indices.Add(baseIndex);
				m_indices.Add(baseIndex + 1);
				m_indices.Add(baseIndex + 4);

				m_indices.Add(baseIndex + 1);
				m_indices.Add(baseIndex + 5);
				m_indices.Add(baseIndex + 4);
			}
		}

		Mesh.Clear();
		Mesh.SetVertices(m_vertices);
		Mesh.SetTriangles(m_indices, 0, true);
		Mesh.UploadMeshData(false);
	}
}
