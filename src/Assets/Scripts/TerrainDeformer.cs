using UnityEngine;

public class TerrainDeformer : MonoBehaviour {

	public float depth = 0.01f;

	// lower the terrain in a round crater of the given size round a world point, deepest at its centre
	public void Damage(Vector3 point, float size)
	{
		TerrainData data = GetComponent<Terrain>().terrainData;
		int res = data.heightmapResolution;
		float cellsPerUnit = (res - 1) / data.size.x;
		float cx = (point.x - transform.position.x) * cellsPerUnit;
		float cz = (point.z - transform.position.z) * cellsPerUnit;
		float radius = size / 2 * cellsPerUnit;
		
		float[,] heights = data.GetHeights(0, 0, res, res);
		for(int z = 0; z < res; z++)
		{
			for(int x = 0; x < res; x++)
			{
				float d = Mathf.Sqrt((x - cx) * (x - cx) + (z - cz) * (z - cz));
				if(d < radius)
					heights[z, x] = Mathf.Max(0, heights[z, x] - depth * (1 - d / radius));
			}
		}
		data.SetHeights(0, 0, heights);
	}
}
