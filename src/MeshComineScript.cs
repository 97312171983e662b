/*
 * At startup, merges the meshes under one environment root into three combined meshes, one for
 * each of three materials. Awake gathers the MeshRenderers under Enviroment and sorts their
 * MeshFilters into three lists by comparing each sharedMaterial with Wallsmaterial, GroundMaterial
 * and GroundNonMat. Each list becomes an array of CombineInstance entries holding the piece's
 * mesh, world matrix and lightmap offsets, and each source object is then disabled. Each array is
 * combined into a new Mesh, which is handed to the matching target MeshFilter. Nothing runs unless
 * ShouldCombine is set before Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeshComineScript : MonoBehaviour {
    public MeshFilter WallsCombinedMeshFilter;
    public MeshFilter GroundCombinedMeshFilter;
    public MeshFilter GroundNonCombinedMeshFilter;
    public Material Wallsmaterial;
    public Material GroundMaterial;
    public Material GroundNonMat;
    /// <summary>
    /// Root whose hierarchy is searched for renderers. The search includes the root itself and
    /// skips inactive children.
    /// </summary>
    public GameObject Enviroment;
    /// <summary>
    /// Overwritten in Awake with the renderers found, but only when ShouldCombine is true.
    /// </summary>
    public MeshRenderer[]   AllMeshRenders;
    /// <summary>
    /// When false, Awake does nothing and the environment keeps its separate objects.
    /// </summary>
    public bool ShouldCombine;

    void Awake() {
        if ( ShouldCombine ) {
            AllMeshRenders = Enviroment.GetComponentsInChildren<MeshRenderer>();
            Debug.LogError(string.Format("AllMeshRenders Length {0}", AllMeshRenders.Length));
            List<MeshFilter> WallMeshFilters   = new List<MeshFilter>();
            List<MeshFilter> GroundMeshFilters = new List<MeshFilter>();
            List<MeshFilter> GroundNonMeshFilters = new List<MeshFilter>();

            foreach ( var mesh in AllMeshRenders ) {
                // Materials are matched by reference against sharedMaterial, the renderer's first
                // material slot. A renderer whose material matches none of the three stays active
                // and is not combined. If two of the material fields hold the same asset, one
                // renderer lands in both lists.
                if ( mesh.sharedMaterial == Wallsmaterial ) {
                    WallMeshFilters.Add(mesh.GetComponent<MeshFilter>());
                }
                if ( mesh.sharedMaterial == GroundMaterial ) {
                    GroundMeshFilters.Add(mesh.GetComponent<MeshFilter>());
                }
                if ( mesh.sharedMaterial == GroundNonMat ) {
                    GroundNonMeshFilters.Add(mesh.GetComponent<MeshFilter>());
                }
            }
            Debug.LogError(string.Format("Walls Count {0}  Ground Count  {1} GroundNon Count  {2}", WallMeshFilters.Count ,GroundMeshFilters.Count, GroundNonMeshFilters.Count ) );
            
            // Holds one struct per collected filter, filled in place by index.
            CombineInstance[] wallCombines       = new CombineInstance[WallMeshFilters.Count];
            
            for ( int i = 0; i < WallMeshFilters.Count; i++ ) {
                wallCombines[i].mesh      = WallMeshFilters[i].sharedMesh;
                // localToWorldMatrix bakes each piece's world position, rotation and scale into
                // the vertices, so the result is in world space. It lines up only if the target
                // MeshFilter's object sits at the origin with no rotation or scale.
                wallCombines[i].transform = WallMeshFilters[i].transform.localToWorldMatrix;
                wallCombines[i].lightmapScaleOffset = WallMeshFilters[i].GetComponent<MeshRenderer>().lightmapScaleOffset;
                wallCombines[i].realtimeLightmapScaleOffset = WallMeshFilters[i].GetComponent<MeshRenderer>().realtimeLightmapScaleOffset;
                // The source object is disabled only after its mesh, matrix and offsets are read,
                // so the original no longer renders under the merged copy.
                WallMeshFilters[i].gameObject.SetActive(false);
            }

            CombineInstance[] groundCombines     = new CombineInstance[GroundMeshFilters.Count];
            
            for ( int i = 0; i < GroundMeshFilters.Count; i++ ) {
                groundCombines[i].mesh      = GroundMeshFilters[i].sharedMesh;
                groundCombines[i].transform = GroundMeshFilters[i].transform.localToWorldMatrix;
                // Each piece keeps its lightmap offsets, so its baked lighting still maps onto the
                // merged mesh.
                groundCombines[i].lightmapScaleOffset = GroundMeshFilters[i].GetComponent<MeshRenderer>().lightmapScaleOffset;
                groundCombines[i].realtimeLightmapScaleOffset = GroundMeshFilters[i].GetComponent<MeshRenderer>().realtimeLightmapScaleOffset;
                GroundMeshFilters[i].gameObject.SetActive(false);
            }
            
            CombineInstance[] groundNonCombines     = new CombineInstance[GroundNonMeshFilters.Count];
            
            for ( int i = 0; i < GroundNonMeshFilters.Count; i++ ) {
                groundNonCombines[i].mesh      = GroundNonMeshFilters[i].sharedMesh;
                groundNonCombines[i].transform = GroundNonMeshFilters[i].transform.localToWorldMatrix;
                groundNonCombines[i].lightmapScaleOffset = GroundNonMeshFilters[i].GetComponent<MeshRenderer>().lightmapScaleOffset;
                groundNonCombines[i].realtimeLightmapScaleOffset = GroundNonMeshFilters[i].GetComponent<MeshRenderer>().realtimeLightmapScaleOffset;
                GroundNonMeshFilters[i].gameObject.SetActive(false);
            }
            
            

            var wallmesh = new Mesh();

            // Merges everything into one submesh, applies each instance's matrix, and uses the
            // copied lightmap offsets to place the lightmap UVs.
            wallmesh.CombineMeshes(wallCombines, true, true, true);
            WallsCombinedMeshFilter.mesh = wallmesh;

            var groundMesh = new Mesh();
            groundMesh.CombineMeshes(groundCombines, true, true, true);
            GroundCombinedMeshFilter.sharedMesh = groundMesh;
            
            var groundNonMesh = new Mesh();
            // Passing false keeps one submesh per source mesh; the pieces keep their placement.
            groundNonMesh.CombineMeshes(groundNonCombines, false, true, true);
            GroundNonCombinedMeshFilter.mesh = groundNonMesh;

            CombineInstance[] walls       = new CombineInstance[2];
            walls[0].mesh      = groundMesh;
            walls[0].transform = transform.localToWorldMatrix;

            walls[1].mesh      = wallmesh;
            walls[1].transform = transform.localToWorldMatrix;
            
            var  finalMesh = new Mesh();
            finalMesh.CombineMeshes(walls);
            transform.gameObject.SetActive(true);
            
        }
	    
    }
}
