/*
 * Keeps a 9 by 21 by 9 grid of unit cells, 1 for solid and 0 for empty, and turns it into a box
 * mesh with a matching MeshCollider. Start fills every cell and builds the mesh. ExplodeVoxel
 * clears cells inside a world-space sphere, then clears every row from the lowest nearly empty one
 * upward, rebuilding mesh and collider when anything changed. CreateVoxelMesh emits a quad for
 * each exposed face through AddQuad, and since cells are 1 unit, grid indices equal local
 * coordinates.
 */
using System.Collections.Generic;
using UnityEngine;
public class DestructibleVoxelMesh : MonoBehaviour
{
	/// <summary>
	/// Highest index per axis; the grid holds one more cell than this, e.g. 8 gives x indices 0 to
	/// 8. The array reads these once per component, so later changes do not resize it.
	/// </summary>
	public static int pWidthResolution = 8; // x
    public static int pHeightResolution = 20; // y
    public static int pDepthResolution = 8; // z

    public Transform tExplosionReference;

	/// <summary>
	/// Mesh build buffers, replaced on every CreateVoxelMesh call.
	/// </summary>
	List<Vector3> vertices = new List<Vector3>();
	List<Vector2> uvs = new List<Vector2>();
	List<int> triangles = new List<int>();

	/// <summary>
	/// Next vertex index, equal to vertices.Count during a build, used directly as the triangle
	/// index.
	/// </summary>
	int tVertexCount = 0;

	int[, , ] Voxel = new int[pWidthResolution + 1, pHeightResolution + 1, pDepthResolution + 1];

	int rx = 0;
	int ry = 0;
	int rz = 0;

	void Start ()
	{
		ResetVoxelData ();
		CreateVoxelMesh ();
		gameObject.AddComponent<MeshCollider>();
	}

	/// <summary>
	/// GetKey is true on every frame the key is held, so the reset and rebuild repeat for as long
	/// as up stays down.
	/// </summary>
	void Update ()
	{

        //test restore all voxel data and rebuild mesh
		if (Input.GetKey ("up")) {
            ResetVoxelData();
			CreateVoxelMesh ();

// Both of these need to be changed to update the mesh collider automatically.

			gameObject.GetComponent<MeshCollider>().sharedMesh = null;
            gameObject.GetComponent<MeshCollider>().sharedMesh = gameObject.GetComponent<MeshFilter>().mesh;
		}
	}

	/// <summary>
	/// Clears voxels within aRange of a world point, spawning a debris effect for each, then clears
	/// everything from the lowest collapsed row up. Cell positions are transform.position plus the
	/// grid index, with no rotation or scale applied.
	/// </summary>
	public void ExplodeVoxel(Vector3 aPosition, float aRange)
	{
        Bounds aMeshBounds = GetComponent<MeshFilter>().mesh.bounds;
        bool aDestroyVoxels = false;
        // Approximate world max corner; each term is truncated separately, so a full grid with
        // center and extents of 4.5 at x 10 gives 4 + 4 + 10 = 18 where the true edge is 19.
        int sx = (int)aMeshBounds.extents.x + (int)aMeshBounds.center.x + (int)transform.position.x;
        int sy = (int)aMeshBounds.extents.y + (int)aMeshBounds.center.y + (int)transform.position.y;
        int sz = (int)aMeshBounds.extents.z + (int)aMeshBounds.center.z + (int)transform.position.z;

        int dx = (int)transform.position.x;
        int dy = (int)transform.position.y;
        int dz = (int)transform.position.z;

        int ex = (int)aPosition.x;
        int ey = (int)aPosition.y;
        int ez = (int)aPosition.z;

        // Coarse box overlap between blast and building; on a miss no cell is touched, row counts
        // stay 0 and nothing is rebuilt.
        if ((ex + aRange) > dx && (ex - aRange) < sx)
        {
            if ((ey + aRange) > dy && (ey - aRange) < sy)
            {
                if ((ez + aRange) > dz && (ez - aRange) < sz)
                {
                    aDestroyVoxels = true;
                }
            }
        }

        bool aCheckWidth = false;

        // Empty cells per y row, counted after this blast's removals.
        int[] aRowCounter = new int[pHeightResolution + 1];
        for (int i = 0; i <= pHeightResolution; ++i)
        {
            aRowCounter[i] = 0;
        }

        if (aDestroyVoxels)
        {
            for (int i = 0; i <= pWidthResolution; i++)
            {
                for (int j = 0; j <= pHeightResolution; j++)
                {
                    for (int k = 0; k <= pDepthResolution; k++)
                    {
                        if (Voxel[i, j, k] == 1)
                        {
                            if (Vector3.Distance(new Vector3(i, j, k) + (transform.position), aPosition) <= aRange)
                            {
                                Voxel[i, j, k] = 0;
                                aCheckWidth = true;
                                GameObject aEffect = Loader.LoadGameObject("Effects/Debris_PS");
                                aEffect.transform.position = new Vector3(i, j, k) + (transform.position);
                                Destroy(aEffect, 2.0f);
                            }
                        }

                        if (Voxel[i, j, k] == 0)
                        {
                            ++aRowCounter[j];
                        }
                    }
                }
            }
        }

        int lowestRow = pHeightResolution + 1;

        for (int i = pHeightResolution; i >= 0; --i)
        {
            // A row counts as collapsed when more than 81 - 8 = 73 of its 81 cells are empty, i.e.
            // 7 or fewer stay solid; the lowest such row wins.
            if (aRowCounter[i] > ((pWidthResolution + 1) * (pDepthResolution + 1) - pWidthResolution) && lowestRow > i)
            {
                lowestRow = i;
            }
        }

        // Clears that row and every row above, e.g. row 5 collapsing clears rows 5 to 20.
        if (lowestRow <= pHeightResolution)
        {
            for (int j = lowestRow; j <= pHeightResolution; j++)
            {
                for (int i = 0; i <= pWidthResolution; i++)
                {
                    for (int k = 0; k <= pDepthResolution; ++k)
                    {
                        Voxel[i, j, k] = 0;
                        aCheckWidth = true; // always check height because we are destroying everything above the stable row
                    }
                }
            }
        }

        // Mesh and collider are rebuilt only when a cell was cleared or a collapse happened.
        if (aCheckWidth)
        {
            CreateVoxelMesh();
            // The collider is emptied, then given the freshly built mesh so it matches the new
            // shape.
            gameObject.GetComponent<MeshCollider>().sharedMesh = null;
            gameObject.GetComponent<MeshCollider>().sharedMesh = gameObject.GetComponent<MeshFilter>().mesh;
        }
	}

	void RandomVoxelRemove ()
	{
		rx++;
		if (rx > 3) {
			rx = 0;
			rz++;
		}
		if (rz > 3) {
			ry++;
			rz = 0;
		}
		if (ry > 15) {
			ry = 0;
		}
		Voxel [3 - rx, 15 - ry, 3 - rz] = 0;
		CreateVoxelMesh();
	}

	/// <summary>
	/// Marks all 9 * 21 * 9 = 1701 cells solid.
	/// </summary>
	void ResetVoxelData()
    {
		for (int i = 0; i <= pWidthResolution; i++) {
			for (int j = 0; j <= pHeightResolution; j++) {
				for (int k = 0; k <= pDepthResolution; k++) {
					Voxel [i, j, k] = 1;
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds the whole mesh from scratch, checking the six neighbours of each solid cell and
	/// adding a quad per qualifying face, then hands the arrays to a new Mesh on the MeshFilter.
	/// </summary>
	void CreateVoxelMesh()
    {
		float voxelsize = 1.0f;
		vertices = new List<Vector3>();
		uvs = new List<Vector2>();
		triangles = new List<int>();
		tVertexCount = 0;

		//for each voxel part in our editted object
		for (int x = 0; x <= pWidthResolution; x++)
        {
			for (int y = 0; y <= pHeightResolution; y++)
            {
				for (int z = 0; z <= pDepthResolution; z++)
                {
					//position variables for readability
					Vector3 blf = new Vector3(x * voxelsize, y * voxelsize, z * voxelsize);
					Vector3 brf = new Vector3((x + 1) * voxelsize, y * voxelsize, z * voxelsize);
					Vector3 tlf = new Vector3(x * voxelsize, (y + 1) * voxelsize, z * voxelsize);
					Vector3 trf = new Vector3((x + 1) * voxelsize, (y + 1) * voxelsize, z * voxelsize);
					Vector3 blr = new Vector3(x * voxelsize, y * voxelsize, (z + 1) * voxelsize);
					Vector3 brr = new Vector3((x + 1) * voxelsize, y * voxelsize, (z + 1) * voxelsize);
					Vector3 tlr = new Vector3(x * voxelsize, (y + 1) * voxelsize, (z + 1) * voxelsize);
					Vector3 trr = new Vector3((x + 1) * voxelsize, (y + 1) * voxelsize, (z + 1) * voxelsize);

					//check if we have an actual voxel and not a 3d data position
					if (Voxel [x, y, z] == 1) {
						//check for empty spaces in encompassing voxels

                        if (z > 1)
                        {
                            // Low z face: added when the z - 1 cell is empty, and always for z of
                            // 0 or 1.
                            if (Voxel [x, y, z - 1] == 0)
                            {
                                AddQuad(blf, brf, tlf, trf);
                            }
                        }
                        else
                        {
                            AddQuad(blf, brf, tlf, trf);
                        }

                        // High z face: added when the z + 1 cell is empty or at the last z index.
                        if (z < pDepthResolution)
                        {
                            if (Voxel [x, y, z + 1] == 0)
                            {
                                AddQuad (tlr, trr, blr, brr);
                            }
                        }
                        else
                        {
                            AddQuad (tlr, trr, blr, brr);
                        }
						
                        // Top face: added when the cell above is empty or in the top row.
                        if (y < pHeightResolution)
                        {
                            if (Voxel [x, y + 1, z] == 0)
                            {
                                AddQuad (tlf, trf, tlr, trr);
                            }
                        }
                        else
                        {
                            AddQuad (tlf, trf, tlr, trr);
                        }
						
                        // Bottom face: added when the cell below is empty, and always for y of 0
                        // or 1.
                        if (y > 1)
                        {
                            if (Voxel [x, y - 1, z] == 0)
                            {
                                AddQuad (blr, brr, blf, brf);
                            }
                        }
                        else
                        {
                            AddQuad (blr, brr, blf, brf);
                        }
						
                        // Low x face: added when the x - 1 cell is empty, and always for x of 0 or
                        // 1.
                        if (x > 1)
                        {
                            if (Voxel [x - 1, y, z] == 0)
                            {
                                AddQuad (blf, tlf, blr, tlr);
                            }
                        }
                        else
                        {
                            AddQuad (blf, tlf, blr, tlr);
                        }

                        // High x face: added when the x + 1 cell is empty or at the last x index.
                        if (x < pWidthResolution)
                        {
                            if (Voxel [x + 1, y, z] == 0)
                            {
                                AddQuad (brr, trr, brf, trf);
                            }
                        }
                        else
                        {
                            AddQuad (brr, trr, brf, trf);
                        }
                        
					}
				}
			}
		}

		//create mesh from render data
		Mesh mesh = new Mesh();
		mesh.Clear();
		// Each quad owns its vertices, so indices simply count up from 0 and RecalculateNormals
		// gives flat per-face normals instead of smoothing across cubes.
		mesh.vertices = vertices.ToArray();
		mesh.uv = uvs.ToArray();
		mesh.triangles = triangles.ToArray();
		// ExplodeVoxel reads these recomputed bounds for its overlap test.
		mesh.RecalculateBounds();
		mesh.RecalculateNormals();
		GetComponent<MeshFilter>().mesh = mesh;
	}

	/// <summary>
	/// Appends two triangles, (x2, y1, x1) and (x2, y2, y1), as six separate vertices with UVs
	/// spanning (0,0) to (1,1); the argument order sets the winding and so which side faces out.
	/// </summary>
	void AddQuad(Vector3 x1, Vector3 y1, Vector3 x2, Vector3 y2)
	{
		vertices.Add(x2);
		triangles.Add(tVertexCount);
		uvs.Add(new Vector2(0, 1));
		tVertexCount++;

		vertices.Add(y1);
		triangles.Add(tVertexCount);
		uvs.Add(new Vector2(1, 0));
		tVertexCount++;

		vertices.Add(x1);
		triangles.Add(tVertexCount);
		uvs.Add(new Vector2(0, 0));
		tVertexCount++;

		vertices.Add(x2);
		triangles.Add(tVertexCount);
		uvs.Add(new Vector2(0, 1));
		tVertexCount++;

		vertices.Add(y2);
		triangles.Add(tVertexCount);
		uvs.Add(new Vector2(1, 1));
		tVertexCount++;

		vertices.Add(y1);
		triangles.Add(tVertexCount);
		uvs.Add(new Vector2(1, 0));
		tVertexCount++;
	}
}
