/*
 * Turns arrow-key presses into one-cell steps on the spawner's grid and shows the cube under the
 * player each frame. Update clamps the position after Move, flags the level complete on the top
 * row, reveals the current cube and hides the one just left. A step up from the start cell off the
 * route calls hitBarrier, which sends the player back to the start and may start the fadeReset
 * loop. The fields repeat and reverse carry the fade state between fadeReset calls.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{

    public Vector2 position;
    private CubeSpawner cubeSpawner;

    public bool levelComplete;

    public CubeProperties lastCube;
    public CubeProperties tempCube;

    private bool animEnabled;
    public Image resetImage;

    private int repeat;
    /// <summary>
    /// Step added to repeat on each fadeReset call: 1 while the reset image fades in, -1 while it
    /// fades out.
    /// </summary>
    private int reverse = 1;

    void Start()
    {
        cubeSpawner = FindObjectOfType<CubeSpawner>();

        if (PlayerPrefs.HasKey("resetAnimDisabled") && PlayerPrefs.GetInt("resetAnimDisabled") == 1) { animEnabled = false; }
        else { animEnabled = true; }
    }

    void Update()
    {        
        if (Input.GetKeyDown(KeyCode.UpArrow)) { Move(0); }
        if (Input.GetKeyDown(KeyCode.DownArrow)) { Move(1); }
        if (Input.GetKeyDown(KeyCode.LeftArrow)) { Move(2); }
        if (Input.GetKeyDown(KeyCode.RightArrow)) { Move(3); }

        // Move can step outside the grid, so clamping here, in the same frame, keeps each axis
        // between 0 and spawnArea minus one before the position indexes cubesSorted.
        position.x = Mathf.Clamp(position.x, 0, cubeSpawner.spawnArea.x - 1);
        position.y = Mathf.Clamp(position.y, 0, cubeSpawner.spawnArea.y - 1);

        if (position.y == cubeSpawner.spawnArea.y - 1) { levelComplete = true; }

        tempCube = cubeSpawner.cubesSorted[Mathf.RoundToInt(position.x), Mathf.RoundToInt(position.y)];
        if (!tempCube.isBarrier) { tempCube.gameObject.SetActive(true); }
        tempCube.updateColour();

        // The cube just left is hidden only if it is off the top row, not a shown barrier and not
        // a target, so those cells stay visible.
        if (lastCube != null && tempCube != lastCube && lastCube.position.y != cubeSpawner.spawnArea.y-1 && lastCube.showBarrier == false && lastCube.isTarget == false) { lastCube.gameObject.SetActive(false); }
        lastCube = tempCube;

        if (cubeSpawner.gamemode == 3) {

            // In gamemode 3 even the current cube is hidden in every row but the bottom and the
            // top.
            if (position.y > 0 && position.y != cubeSpawner.spawnArea.y - 1) { lastCube.gameObject.SetActive(false); }

            else { lastCube.gameObject.SetActive(true); }
        }
    }

    public void hitBarrier()
    {
        position = new Vector2(Mathf.Floor(cubeSpawner.spawnArea.x / 2),0);
        // fadeReset then runs every 0.015 s until it cancels itself; with resetAnimDisabled stored
        // as 1 the player only jumps back.
        if (animEnabled) { InvokeRepeating("fadeReset", 0, 0.015f); }
    }

    public void fadeReset()
    {
        // Alpha climbs 0, 25 … 250 over ten calls and then falls back, so a full fade is twenty
        // calls, about 0.3 s; CancelInvoke stops every Invoke on this component.
        resetImage.color = new Color32(255, 255, 255, (byte)(repeat * 25));
        repeat += reverse;

        if (repeat >= 10) { reverse = -1; }
        if (repeat <= 0 && reverse == -1) { repeat = 0; reverse = 1; resetImage.color = new Color32(255, 255, 255, 0); CancelInvoke(); }
    }

    public void Move(int dir)
    {
        // Once the top row is reached, every move is ignored.
        if (!levelComplete)
        {
            if (dir == 0) // UP
            {
                // Only a step up from the start cell is checked against the route: for a width of
                // 7 the start is (3,0) and the checked cell is (3,1).
                if (position == new Vector2(Mathf.Floor(cubeSpawner.spawnArea.x / 2),0) && !cubeSpawner.route[Mathf.FloorToInt(cubeSpawner.spawnArea.x / 2),1])
                {
                    hitBarrier();
                    cubeSpawner.cubesSorted[Mathf.FloorToInt(cubeSpawner.spawnArea.x / 2), 1].barrierHit = true;

                    if (cubeSpawner.gamemode == 1)
                    {
                        cubeSpawner.cubesSorted[Mathf.FloorToInt(cubeSpawner.spawnArea.x / 2), 1].showBarrier = true;
                        cubeSpawner.cubesSorted[Mathf.FloorToInt(cubeSpawner.spawnArea.x / 2), 1].updateColour();
                    }
                }
                else { position.y += 1; }
            }

            if (dir == 1) { position.y -= 1; } // DOWN
            if (dir == 2) { position.x -= 1; } // LEFT
            if (dir == 3) { position.x += 1; } // RIGHT
        }

    }

    public void resetPosition()
    {
        position = new Vector2(Mathf.Floor(cubeSpawner.spawnArea.x / 2),0);
    }
}
