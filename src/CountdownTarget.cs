/*
 * Runs the timed mode: once the spawner's grid exists, it copies the tile references and starts a
 * countdown scaled by difficulty. Each frame it marks the row above the player's highest open tile
 * as the target. Reaching that row on a non-barrier tile moves the target up and adds time, and
 * the clock pauses on the first and last rows. At zero the timer text becomes a centred failure
 * message and the level is flagged complete. resetTarget restores the corner layout and forces the
 * setup to run again.
 */
using UnityEngine;
using UnityEngine.UI;

public class CountdownTarget : MonoBehaviour
{
    public float yPos;

    PlayerController player;
    CubeSpawner cubeSpawner;
    private bool initialised;
    private CubeProperties[,] cubes;
    private float timer;
    public Text timerText;
    public RectTransform timerRect;

    private void Start()
    {
        player = FindObjectOfType<PlayerController>();
        cubeSpawner = FindObjectOfType<CubeSpawner>();
        yPos = 0;
    }
    public void Update()
    {
        if(!initialised)
        {
            initialised = true;
            // Shallow copy of the spawner's grid taken on the first frame, so CubeSpawner.Start
            // must have filled cubesSorted by then; resetTarget clears initialised so a fresh copy
            // is taken.
            cubes = new CubeProperties[cubeSpawner.cubesSorted.GetLength(0), cubeSpawner.cubesSorted.GetLength(1)];
            System.Array.Copy(cubeSpawner.cubesSorted, cubes, cubeSpawner.cubesSorted.Length);

            // Starting time is 5 + 10·difficulty^1.5, rounded: 5, 15, 33 and 57 seconds for
            // difficulties 0 to 3.
            timer = Mathf.Round(5 + 10*Mathf.Pow(cubeSpawner.difficulty, 1.5f));
        } else
        {
            if(player.position.y != 0 && player.position.y != cubeSpawner.spawnArea.y-1 && timer > 0)
            {
                timer -= Time.deltaTime;
            } else if(timer < 0)
            {
                timer = 0;
            } else
            {
                timer = Mathf.Round(timer * 10) / 10;
            }
            
            if(player.position.y >= yPos && !cubes[(int)player.position.x, (int)player.position.y].isBarrier)
            {
                yPos = player.position.y + 1;

                if(player.position.y != 0)
                {
                    if(cubeSpawner.difficulty > 0)
                    {
                        // Bonus for each new row, e.g. difficulty 1 gives 2.5 × 1.4^1.2 ≈ 3.74 s;
                        // reaching row 0 gives no bonus.
                        timer += 2.5f * Mathf.Pow(cubeSpawner.difficulty*1.4f, 1.2f);
                    }
                    else
                    {
                        timer += 0.6f;
                    }
                }
                
                
                foreach(CubeProperties cube in cubes)
                {
                    if(cube.position.y == yPos)
                    {
                        cube.isTarget = true;
                        cube.updateColour();
                    }
                    else
                    {
                        cube.isTarget = false;
                        cube.updateColour();
                    }
                }
            }
        }
        

        if(!player.levelComplete)
        {
            timerText.text = "Timer: " + timer.ToString("F2");
        }

        if(timer <= 0 && !player.levelComplete)
        {
            foreach (CubeProperties cube in cubes)
            {
                cube.isTarget = false;
            }

            timerText.alignment = TextAnchor.MiddleCenter;
            timerRect.sizeDelta = new Vector2(0.35f*Screen.width, 0.039f*Screen.height) * 2;
            timerRect.position = new Vector2(Screen.width/2, Screen.height/2);
            timerText.text = "Fail: Time's  up!";

            // Setting levelComplete stops the timer text updates and keeps this block from running
            // again.
            player.levelComplete = true;
        }    
    }
    public void resetTarget()
    {
        yPos = 0;
        initialised = false;

        timerText.alignment = TextAnchor.MiddleLeft;
        timerRect.sizeDelta = new Vector2(0.35f * Screen.width, 0.039f * Screen.height);
        timerRect.position = new Vector2(0.0215f * Screen.width + timerRect.sizeDelta.x / 2, 0.03f * Screen.height);
    }
}
