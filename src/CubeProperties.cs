/*
 * One grid tile: it holds its grid position and barrier state, and each frame picks a colour from
 * a five-entry palette by priority (player on it, target row, revealed barrier, last row, plain)
 * and writes it to the renderer. Plain tiles are deactivated, and stepping onto a barrier reports
 * the hit to the player.
 */
using UnityEngine;

public class CubeProperties : MonoBehaviour
{
    public Vector2 position;
    public Color colour;
    public bool isBarrier;
    public bool barrierHit;
    public bool showBarrier;
    private bool isDebug;
    public bool isTarget;

    PlayerController player;
    CubeSpawner cubeSpawner;

    public Color[] colours;
    Renderer rend;
    
    private void Start()
    {
        player = FindObjectOfType<PlayerController>();
        cubeSpawner = FindObjectOfType<CubeSpawner>();

        rend = gameObject.GetComponent<Renderer>();

        colours = new Color[5];

        colours[0] = new Color32(255, 101, 101, 255);
        colours[1] = new Color32(65, 240, 138, 255);
        colours[2] = new Color32(0, 191, 255, 255);
        colours[3] = new Color32(225, 225, 225, 255);
        colours[4] = new Color32(255, 225, 155, 255);

        colour = colours[3];
        updateColour();
    }

    private void Update()
    {
        if(!isBarrier)
        {
            showBarrier = false;
        }
        updateColour();
        
    }

    public void refreshRoute()
    {
        barrierHit = false;
        showBarrier = false;
        // Only inner rows follow the route: a cell the route leaves false becomes a barrier, while
        // the first and last rows keep their barrier state.
        if (position.y > 0 && position.y < cubeSpawner.spawnArea.y - 1)
        {
            isBarrier = !cubeSpawner.route[Mathf.RoundToInt(position.x), Mathf.RoundToInt(position.y)];
        }
    }

    public void updateColour()
    {
        if (player.position == position && !isBarrier)
        {
            colour = colours[2];
        } else if (player.position == position && isBarrier)
        {
            player.hitBarrier();
            barrierHit = true;

            if(cubeSpawner.gamemode == 1)
            {
                showBarrier = true;
            }

            if(cubeSpawner.gamemode == 1 || cubeSpawner.gamemode == 2)
            {
                updateColour();
            }
            
        } else if (isTarget)
        {
            colour = colours[4];
            gameObject.SetActive(true);
        } else if (showBarrier)
        {
            colour = colours[0];
            gameObject.SetActive(true);
        } else if (position.y == cubeSpawner.spawnArea.y-1)
        {
            colour = colours[1];
        } else
        {
            colour = colours[3];
            // Inactive objects get no Update, so a hidden tile only reappears when another script
            // calls updateColour on it or reactivates it.
            gameObject.SetActive(false);
        }
        rend.material.color = colour;
    }
}
