/*
 * Builds the playing field: it picks a grid size from difficulty, creates one tile per cell under
 * the batcher object, centres the camera and carves a random route of open cells from the bottom
 * row to the top. createRoute only fills the bool grid and raises flags. The next Update pushes
 * the route into every tile through refreshRoute and, if batching is on, rebatches the tiles and
 * hides the black screen. A confirmed new-maze request resets the player and the countdown before
 * carving a fresh route.
 */
using UnityEngine;
using UnityEngine.UI;

public class CubeSpawner : MonoBehaviour
{
    public int seed;

    public Vector2 spawnArea;
    public GameObject cubePrefab;
    public Vector3 scale;

    public CubeProperties[,] cubesSorted;
    public bool[,] route;

    private bool routeCreated;
    private bool routeRefreshed;

    public int gamemode;
    public int difficulty;

    public PlayerController player;

    public bool batchCubes;
    public GameObject batcher;
    public bool batched;

    public CountdownTarget target;

    private GameObject[] cubes;

    UIManager uiManager;

    public Image blackscreen;

    public bool confirmed;
    
    public void OnLevelWasLoaded()
    {
        // Reads the choices the menu stored before loading this scene.
        difficulty = PlayerPrefs.GetInt("loadDifficulty");
        gamemode = PlayerPrefs.GetInt("loadGamemode");
    }

    private void Start()
    {
        // A nonzero seed makes every generated route repeat; zero keeps Unity's own seeding.
        if (seed != 0)
        {
            Random.seed = seed;
        }

        // Difficulty values outside 0 to 3 keep the spawnArea set in the Inspector.
        if (difficulty == 0)
        {
            spawnArea = new Vector2(5f, 8f);
        }
        if (difficulty == 1)
        {
            spawnArea = new Vector2(9f, 16f);
        }
        if (difficulty == 2)
        {
            spawnArea = new Vector2(19f, 32f);
        }
        if (difficulty == 3)
        {
            spawnArea = new Vector2(37f, 64f);
        }

        route = new bool[Mathf.RoundToInt(spawnArea.x), Mathf.RoundToInt(spawnArea.y)];

        cubesSorted = new CubeProperties[Mathf.RoundToInt(spawnArea.x), Mathf.RoundToInt(spawnArea.y)];

        // Scales tiles so the grid always fills 9 by 16 world units; difficulty 0 gives tiles of
        // 1.8 by 2.
        scale.x = 9 / spawnArea.x;
        scale.y = 16 / spawnArea.y;
        scale.z = 1;
        for (int x = 0; x < spawnArea.x; x++)
        {    
            for (int y = 0; y < spawnArea.y; y++)
            {
                GameObject cube = Instantiate(cubePrefab);

                cube.GetComponent<CubeProperties>().position.x = x;
                cube.GetComponent<CubeProperties>().position.y = y;

                cube.transform.position = new Vector2(x * scale.x, y * scale.y);
                cube.transform.localScale = scale;

                // Only inner rows are marked as barriers here; the route later opens some of them.
                if (cube.GetComponent<CubeProperties>().position.y > 0 && cube.GetComponent<CubeProperties>().position.y < spawnArea.y-1)
                {
                    cube.GetComponent<CubeProperties>().isBarrier = true;
                }

                cubesSorted[x, y] = cube.GetComponent<CubeProperties>();
                
                cube.transform.parent = batcher.transform;
            }
        }

        // Centres the camera on the grid; for difficulty 0 that is (2 × 1.8, 3.5 × 2) = (3.6, 7).
        Camera.main.transform.position = new Vector3(((spawnArea.x - 1) / 2) * scale.x, ((spawnArea.y-1) / 2) * scale.y, -1);

        createRoute();
        
        FindObjectOfType<PlayerController>().resetPosition();

        target = FindObjectOfType<CountdownTarget>();

        if (gamemode == 2)
        {
            target.gameObject.SetActive(true);
        } else
        {
            target.gameObject.SetActive(false);
        }

        cubes = GameObject.FindGameObjectsWithTag("cube");
        uiManager = FindObjectOfType<UIManager>();
    }

    private void Update()
    {
        if (routeCreated && !routeRefreshed)
        {
            foreach(GameObject cube in cubes)
            {
                cube.gameObject.SetActive(true);
                cube.GetComponent<CubeProperties>().refreshRoute();
            }
            routeRefreshed = true;
            batched = false;
        }

        if(!batched && batchCubes)
        {
            batch();
            batched = true;
        }

        if(confirmed)
        {
            // The black screen covers the rebuild and is hidden again after batching, so it shows
            // only when the tiles are batched.
            blackscreen.gameObject.SetActive(batchCubes);
            
            player.resetPosition();
            player.lastCube = null;
            player.levelComplete = false;
            target.resetTarget();

            confirmed = false;
            
            createRoute();
        }
    }

    public void newRoute()
    {
        confirmed = false;
        uiManager.Confirm(1, "Are you sure you want to start a new maze?");
    }

    void createRoute()
    {
        for(int i = 0; i < spawnArea.y; i++)
        {
            for(int j = 0; j < spawnArea.x; j++)
            {
                route[j, i] = false;
                cubesSorted[j, i].gameObject.SetActive(true);
            }
        }

        // Starting column lies in 0 to spawnArea.x-1, e.g. 0 to 4 on the 5-wide grid.
        int column = Mathf.RoundToInt(Random.Range(-0.5f, spawnArea.x - 0.5f));

        for (int i = 1; i < spawnArea.y-1; i++)
        {
            route[column, i] = true;
            // The loop bound is drawn again on every pass, so the number of sideways steps per row
            // varies; each step moves -1, 0 or +1, clamped to the grid, and marks the cell.
            for (int j = 0; j < Mathf.RoundToInt(Random.Range(1, spawnArea.x*0.65f)); j++)
            {
                int horizontal = Mathf.RoundToInt(Random.Range(-1.499f, 1.499f));

                route[Mathf.RoundToInt(Mathf.Clamp(column + horizontal, 0, spawnArea.x-1)), i] = true;
                // The column carries over to the next row, so each row's first open cell sits
                // directly above the last one marked below, keeping the route connected.
                column = Mathf.RoundToInt(Mathf.Clamp(column + horizontal, 0, spawnArea.x-1));
            }
        }
        routeCreated = true;
        routeRefreshed = false;
    }

    private void batch()
    {
        batcher.GetComponent<StaticBatcher>().runUtility();
        blackscreen.gameObject.SetActive(false);
    }
    
}
