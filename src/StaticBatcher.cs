/*
 * Merges the grid's cube meshes into three combined meshes held by this object's first three
 * children, and colours them. runUtility bakes barrier cubes into child 0, with any overflow in
 * child 1, and open cubes below the top row into child 2. It deactivates every merged source cube
 * and finally reparents all cubes under the parent's first two children. cubesSorted must be
 * filled before the call, and Update recolours the merged meshes each frame from the player's
 * levelComplete flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class StaticBatcher : MonoBehaviour
{
    public CubeSpawner cubeSpawner;
    public PlayerController player;

    public List<GameObject> cubes;
    public GameObject[] cubesGO;


    private void Update()
    {
        // Reading .material gives each renderer its own material copy; the barrier meshes in
        // children 0 and 1 change colour while levelComplete holds, and child 2 keeps one colour.
        if (player.levelComplete)
        {
            transform.GetChild(0).GetComponent<Renderer>().material.color = new Color32(255, 101, 101, 255);
            transform.GetChild(1).GetComponent<Renderer>().material.color = new Color32(255, 101, 101, 255);
        }
        else
        {
            transform.GetChild(0).GetComponent<Renderer>().material.color = new Color32(225, 225, 225, 255);
            transform.GetChild(1).GetComponent<Renderer>().material.color = new Color32(225, 225, 225, 255);
        }
        transform.GetChild(2).GetComponent<Renderer>().material.color = new Color32(225, 225, 225, 255);
    }

    public void runUtility()
    {
        cubes.Clear();
        foreach (CubeProperties cube in cubeSpawner.cubesSorted)
        {
            if (cube.isBarrier) { cubes.Add(cube.gameObject); }
        }
        
        cubesGO = cubes.ToArray();


        MeshFilter[] arrMeshFilter = new MeshFilter[cubesGO.Length];

        for (int i = 0; i < cubesGO.Length; i++)
        {
            // Assigning transform.parent keeps world placement, so the localToWorldMatrix values
            // read below are the same as before the move.
            cubesGO[i].transform.parent = transform;
            arrMeshFilter[i] = cubesGO[i].GetComponent<MeshFilter>();
        }

        CombineInstance[] combine;

        // One combined mesh takes at most 2665 cubes: with 3000 barriers, 2665 go to child 0 and
        // the other 335 to child 1 in the block below; with 2665 or fewer, child 1 is left as it
        // was.
        if (arrMeshFilter.Length > 2665) { combine = new CombineInstance[2665]; } else { combine = new CombineInstance[arrMeshFilter.Length]; }

        for (int i = 0; i < combine.Length; i++)
        {
            combine[i].mesh = arrMeshFilter[i].sharedMesh;
            combine[i].transform = arrMeshFilter[i].transform.localToWorldMatrix;
            // Each source cube is deactivated once its mesh is queued, so only the merged copy is
            // drawn.
            arrMeshFilter[i].gameObject.SetActive(false);
        }

        transform.GetChild(0).GetComponent<MeshFilter>().mesh = new Mesh();
        transform.GetChild(0).GetComponent<MeshFilter>().mesh.CombineMeshes(combine);
        // The vertices are baked with each cube's world matrix, so the child's own placement
        // offsets the whole merged mesh, here by 0.1 along z.
        transform.GetChild(0).transform.position = new Vector3(0, 0, 0.1f);
        transform.GetChild(0).gameObject.SetActive(true);

        if (arrMeshFilter.Length > 2665)
        {
            CombineInstance[] combine2;

            combine2 = new CombineInstance[arrMeshFilter.Length-2665];

            for (int i = 2665; i < arrMeshFilter.Length; i++)
            {
                combine2[i - 2665].mesh = arrMeshFilter[i].sharedMesh;
                combine2[i - 2665].transform = arrMeshFilter[i].transform.localToWorldMatrix;
                arrMeshFilter[i].gameObject.SetActive(false);
            }

            transform.GetChild(1).GetComponent<MeshFilter>().mesh = new Mesh();
            transform.GetChild(1).GetComponent<MeshFilter>().mesh.CombineMeshes(combine2);
            transform.GetChild(1).transform.position = new Vector3(0, 0, 0.1f);
            transform.GetChild(1).gameObject.SetActive(true);
        }



        cubes.Clear();
        foreach (CubeProperties cube in cubeSpawner.cubesSorted)
        {
            // Open cubes on the top row are left out, so they stay active as separate objects.
            if (!cube.isBarrier && cube.position.y != cubeSpawner.spawnArea.y-1) { cubes.Add(cube.gameObject); }
        }

        cubesGO = cubes.ToArray();


        arrMeshFilter = new MeshFilter[cubesGO.Length];

        for (int i = 0; i < cubesGO.Length; i++)
        {
            arrMeshFilter[i] = cubesGO[i].GetComponent<MeshFilter>();
        }

        combine = new CombineInstance[arrMeshFilter.Length];

        for (int i = 0; i < combine.Length; i++)
        {
            combine[i].mesh = arrMeshFilter[i].sharedMesh;
            combine[i].transform = arrMeshFilter[i].transform.localToWorldMatrix;
            arrMeshFilter[i].gameObject.SetActive(false);
        }

        transform.GetChild(2).GetComponent<MeshFilter>().mesh = new Mesh();
        transform.GetChild(2).GetComponent<MeshFilter>().mesh.CombineMeshes(combine);
        transform.GetChild(2).transform.position = new Vector3(0, 0, 0.1f);
        transform.GetChild(2).gameObject.SetActive(true);



        // Every cube, active or not, ends under the parent's first child if it is a barrier and
        // its second child otherwise, so the parent needs at least two children.
        foreach (CubeProperties cube in cubeSpawner.cubesSorted)
        {
            if (cube.isBarrier) { cube.transform.parent = transform.parent.GetChild(0); }
            else { cube.transform.parent = transform.parent.GetChild(1); }
        }
    }
}
