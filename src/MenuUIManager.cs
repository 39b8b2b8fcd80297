/*
 * Drives the title scene's four screens (main, gamemodes, difficulties, settings) by swapping the
 * background sprite and toggling button groups, with menu recording the screen so Escape can step
 * back. Picking a gamemode leads to the difficulty list, and picking a difficulty passes both
 * values to the game scene through PlayerPrefs before loading it. Start lays out every control as
 * fractions of the screen size and places each settings slider thumb at its saved 0-to-1 value.
 * sliderDrag snaps a dragged thumb and saves its new fraction, and toggleSetting flips a stored
 * 0/1 flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuUIManager : MonoBehaviour
{
    public RectTransform bg, playButton, settingsButton;
    public Image bgImage;
    public Sprite mainMenuSprite, loadingSprite, gamemodesSprite, difficultiesSprite, settingsSprite;
    public Sprite sliderThumbSprite;

    [SerializeField] public RectTransform[] gamemodeButtons = new RectTransform[4];
    [SerializeField] public RectTransform[] difficultyButtons = new RectTransform[4];
    
    public RectTransform[] sliderThumbs = new RectTransform[5];
    public RectTransform[] sliderThumbsOuter = new RectTransform[5];

    public RectTransform[] checkboxes = new RectTransform[2];
    public Toggle[] checkToggles = new Toggle[2];

    public float ButtonsScale;
    public float ButtonsPositionX, ButtonsPositionY;
    public float ButtonsSpread;
    public float buttonOpacity;

    private int menu;
    public int gamemode, difficulty;

    private void Start()
    {
        // Clears the previous launch choices, which loadGame writes again before each scene load.
        PlayerPrefs.DeleteKey("loadGamemode");
        PlayerPrefs.DeleteKey("loadDifficulty");

        bg.sizeDelta = new Vector2(Screen.width, Screen.height);
        playButton.sizeDelta = new Vector2(0.533f * Screen.width, 0.123f * Screen.height);
        playButton.position = new Vector2(Screen.width / 2, 0.44f * Screen.height);
        settingsButton.sizeDelta = new Vector2(0.775f * Screen.width, 0.123f * Screen.height);
        settingsButton.position = new Vector2(Screen.width / 2, 0.252f * Screen.height);

        // A stored 1 turns the toggle off, while any other value or a missing key turns it on.
        if (PlayerPrefs.HasKey("gridDisabled") && PlayerPrefs.GetInt("gridDisabled") == 1)
        {
            checkToggles[0].isOn = false;
        }
        else
        {
            checkToggles[0].isOn = true;
        }
        if (PlayerPrefs.HasKey("resetAnimDisabled") && PlayerPrefs.GetInt("resetAnimDisabled") == 1)
        {
            checkToggles[1].isOn = false;
        }
        else
        {
            checkToggles[1].isOn = true;
        }

        int i = 0;
        // Buttons stack down from 59.4% of the height in steps of 12.5%; on a 1920-pixel-high
        // screen that is 1140.48, 900.48, 660.48 and 420.48. Both lists use the same slots because
        // only one is shown at a time.
        foreach(RectTransform button in gamemodeButtons)
        {
            button.sizeDelta = new Vector2(0.556f * Screen.width, 0.0625f * Screen.height);
            button.position = new Vector2(Screen.width / 2, 0.594f * Screen.height - 0.125f * Screen.height * i);
            i++;
        }
        i = 0;
        foreach (RectTransform button in difficultyButtons)
        {
            button.sizeDelta = new Vector2(0.556f * Screen.width, 0.0625f * Screen.height);
            button.position = new Vector2(Screen.width / 2, 0.594f * Screen.height - 0.125f * Screen.height * i);
            i++;
        }
        foreach (RectTransform button in sliderThumbs)
        {
            button.sizeDelta = new Vector2(0.0347f * Screen.width, 0.025f * Screen.height);
            button.gameObject.SetActive(false);
        }
        foreach (RectTransform button in sliderThumbsOuter)
        {
            // Outer thumbs are three times the inner thumb's width and height.
            button.sizeDelta = new Vector2(0.0347f * Screen.width * 3, 0.025f * Screen.height * 3);
        }

        foreach(RectTransform checkbox in checkboxes)
        {
            // Both sides use the screen width, so checkboxes stay square on any aspect ratio.
            checkbox.sizeDelta = new Vector2(0.0694f * Screen.width, 0.0694f * Screen.width);
            foreach(RectTransform child in checkbox.GetComponentsInChildren<RectTransform>())
            {
                child.sizeDelta = new Vector2(0.0694f * Screen.width, 0.0694f * Screen.width);
            }
            checkbox.gameObject.SetActive(false);
        }
        checkboxes[0].position = new Vector2(0.187f * Screen.width, 0.64f * Screen.height);
        checkboxes[1].position = new Vector2(0.187f * Screen.width, 0.583f * Screen.height);

        // Saved slider values are fractions from 0 to 1; these defaults apply until a slider is
        // first dragged.
        if(PlayerPrefs.HasKey("buttonSizeSlider"))
        {
            ButtonsScale = PlayerPrefs.GetFloat("buttonSizeSlider");
        }
        else
        {
            ButtonsScale = 0;
        }
        if(PlayerPrefs.HasKey("buttonPosXSlider"))
        {
            ButtonsPositionX = PlayerPrefs.GetFloat("buttonPosXSlider");
        }
        else
        {
            ButtonsPositionX = 0.50f;
        }
        if (PlayerPrefs.HasKey("buttonPosYSlider"))
        {
            ButtonsPositionY = PlayerPrefs.GetFloat("buttonPosYSlider");
        }
        else
        {
            ButtonsPositionY = 0.15f;
        }
        if (PlayerPrefs.HasKey("buttonSpreadSlider"))
        {
            ButtonsSpread = PlayerPrefs.GetFloat("buttonSpreadSlider");
        }
        else
        {
            ButtonsSpread = 0;
        }
        if (PlayerPrefs.HasKey("buttonOpacitySlider"))
        {
            buttonOpacity = PlayerPrefs.GetFloat("buttonOpacitySlider");
        }
        else
        {
            buttonOpacity = 0.55f;
        }

        // Full-width sliders run from 15.2% to 84.8% of the width; on a 1080-wide screen min is
        // 164.16 and range is 751.68, so the default opacity 0.55 puts its thumb at about 577.6.
        float min = 0.152f * Screen.width;
        float max = Screen.width - 0.152f * Screen.width;
        float range = max - min;
        
        sliderThumbs[0].position = new Vector2(min + ButtonsScale * range, 0.461f * Screen.height);
        sliderThumbs[1].position = new Vector2(min + buttonOpacity * range, 0.372f * Screen.height);
        sliderThumbs[2].position = new Vector2(min + ButtonsSpread * range, 0.282f * Screen.height);

        // The position X slider spans only the left half (15.2% to 48.2%) and the position Y
        // slider the mirrored right half (51.8% to 84.8%).
        min = 0.152f * Screen.width;
        max = 0.482f * Screen.width;
        range = max - min;
        sliderThumbs[3].position = new Vector2(min + ButtonsPositionX * range, 0.193f * Screen.height);

        min = Screen.width - 0.482f * Screen.width;
        max = Screen.width - 0.152f * Screen.width;
        range = max - min;
        sliderThumbs[4].position = new Vector2(min + ButtonsPositionY * range, 0.193f * Screen.height);

    }

    private void Update()
    {
        // Escape quits from the main screen, returns to it from gamemodes or settings, and goes
        // back to gamemodes from the difficulty list.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            if(menu == 0)
            {
                Application.Quit();
            }
            if (menu == 1 || menu == 3)
            {
                loadMainMenu();
            }
            else if (menu == 2)
            {
                loadGamemodes();
            }
        }
    }
    /// <summary>
    /// The gamemode is only remembered here; the scene loads once a difficulty is also chosen.
    /// </summary>
    public void gamemodeSelected(int gamemodeI)
    {
        gamemode = gamemodeI;
        loadDifficulties();
    }
    public void difficultySelected(int difficultyI)
    {
        difficulty = difficultyI;
        loadGame(gamemode, difficulty);
    }

    /// <summary>
    /// Hides every button and shows the loading sprite, then saves the two choices and loads the
    /// scene named game, where CubeSpawner reads them back.
    /// </summary>
    public void loadGame(int LGamemode, int LDifficulty)
    {
        playButton.gameObject.SetActive(false);
        settingsButton.gameObject.SetActive(false);
        foreach(RectTransform button in gamemodeButtons)
        {
            button.gameObject.SetActive(false);
        }
        foreach(RectTransform button in difficultyButtons)
        {
            button.gameObject.SetActive(false);
        }

        bgImage.sprite = loadingSprite;

        Debug.Log("Starting game | Gamemode: " + LGamemode + ", Difficulty: " + LDifficulty);

        PlayerPrefs.SetInt("loadGamemode", LGamemode);
        PlayerPrefs.SetInt("loadDifficulty", LDifficulty);
        PlayerPrefs.Save();
        SceneManager.LoadScene("game");
    }
    /// <summary>
    /// Shows the play and settings buttons and hides the gamemode, difficulty, slider-thumb and
    /// checkbox groups; menu 0 lets Escape quit.
    /// </summary>
    public void loadMainMenu()
    {
        playButton.gameObject.SetActive(true);
        settingsButton.gameObject.SetActive(true);
        foreach (RectTransform button in gamemodeButtons)
        {
            button.gameObject.SetActive(false);
        }
        foreach (RectTransform button in difficultyButtons)
        {
            button.gameObject.SetActive(false);
        }
        foreach (RectTransform button in sliderThumbs)
        {
            button.gameObject.SetActive(false);
        }
        foreach (RectTransform button in checkboxes)
        {
            button.gameObject.SetActive(false);
        }

        bgImage.sprite = mainMenuSprite;
        menu = 0;
    }
    /// <summary>
    /// Shows the gamemode list and records menu 1 so Escape returns to the main screen.
    /// </summary>
    public void loadGamemodes()
    {
        playButton.gameObject.SetActive(false);
        settingsButton.gameObject.SetActive(false);
        foreach (RectTransform button in difficultyButtons)
        {
            button.gameObject.SetActive(false);
        }
        foreach (RectTransform button in gamemodeButtons)
        {
            button.gameObject.SetActive(true);
        }

        bgImage.sprite = gamemodesSprite;
        menu = 1;
    }
    /// <summary>
    /// Shows the difficulty list; menu 2 makes Escape go back to the gamemode list.
    /// </summary>
    public void loadDifficulties()
    {
        playButton.gameObject.SetActive(false);
        settingsButton.gameObject.SetActive(false);
        foreach (RectTransform button in gamemodeButtons)
        {
            button.gameObject.SetActive(false);
        }
        foreach (RectTransform button in difficultyButtons)
        {
            button.gameObject.SetActive(true);
        }

        bgImage.sprite = difficultiesSprite;
        menu = 2;
    }
    /// <summary>
    /// Shows the slider thumbs and checkboxes over the settings background; menu 3 makes Escape
    /// return to the main screen.
    /// </summary>
    public void loadSettings()
    {
        playButton.gameObject.SetActive(false);
        settingsButton.gameObject.SetActive(false);
        foreach (RectTransform button in sliderThumbs)
        {
            button.gameObject.SetActive(true);
        }
        foreach (RectTransform button in checkboxes)
        {
            button.gameObject.SetActive(true);
        }

        bgImage.sprite = settingsSprite;
        menu = 3;
    }

    /// <summary>
    /// Reads touch 0, so it must run while a touch is active. The tag chooses the track bounds; a
    /// tag outside the three cases leaves the thumb where it is.
    /// </summary>
    public void sliderDrag(RectTransform slider)
    {
        if(slider.gameObject.tag == "fullSlider")
        {
            float min = 0.152f * Screen.width;
            float max = Screen.width - 0.152f * Screen.width;
            float range = max - min;

            // A touch within half a step of the track centre snaps there; otherwise x is rounded
            // to a multiple of range/25 counted from the screen edge, then clamped. On a 1080-wide
            // screen the step is about 30.07, so a touch at 700 lands at 691.55, a fraction of
            // about 0.70.
            float splitter = Screen.width / 2;
            float threshold = range / 25f;
            if (Input.GetTouch(0).position.x > splitter - threshold / 2 && Input.GetTouch(0).position.x < splitter + threshold / 2)
            {
                slider.position = new Vector2(splitter, slider.position.y);
            }
            else
            {
                slider.position = new Vector2(Mathf.Clamp(Mathf.Round(Input.GetTouch(0).position.x / threshold) * threshold, min, max), slider.position.y);
            }

            float percent = (slider.position.x - min) / range;
            // The saved key comes from the thumb's object name; a full-width slider whose name has
            // none of the three words still moves but saves nothing.
            if (slider.gameObject.name.Contains("size"))
            {
                PlayerPrefs.SetFloat("buttonSizeSlider", percent);
            }
            else if (slider.gameObject.name.Contains("opacity"))
            {
                PlayerPrefs.SetFloat("buttonOpacitySlider", percent);
            }
            else if (slider.gameObject.name.Contains("spread"))
            {
                PlayerPrefs.SetFloat("buttonSpreadSlider", percent);
            }
            
        } else if(slider.gameObject.tag == "leftHalfSlider")
        {
            float min = 0.152f * Screen.width;
            float max = 0.482f * Screen.width;
            float range = max - min;

            // 0.316 of the width is the midpoint of this track, so snapping there saves exactly
            // 0.5; this track uses range/15 steps.
            float splitter = 0.316f * Screen.width;
            float threshold = range / 15f;
            if (Input.GetTouch(0).position.x > splitter - threshold / 2 && Input.GetTouch(0).position.x < splitter + threshold / 2)
            {
                slider.position = new Vector2(splitter, slider.position.y);
            }
            else
            {
                slider.position = new Vector2(Mathf.Clamp(Mathf.Round(Input.GetTouch(0).position.x / threshold) * threshold, min, max), slider.position.y);
            }
            
            float percent = (slider.position.x - min) / range;
           
            PlayerPrefs.SetFloat("buttonPosXSlider", percent);
        } else if(slider.gameObject.tag == "rightHalfSlider")
        {
            float min = Screen.width - 0.482f * Screen.width;
            float max = Screen.width - 0.152f * Screen.width;
            float range = max - min;

            // Mirrors the left-half track: its midpoint is 0.684 of the width, and it saves the
            // position Y fraction.
            float splitter = Screen.width - 0.316f * Screen.width;
            float threshold = range / 15f;
            if (Input.GetTouch(0).position.x > splitter - threshold / 2 && Input.GetTouch(0).position.x < splitter + threshold / 2)
            {
                slider.position = new Vector2(splitter, slider.position.y);
            }
            else
            {
                slider.position = new Vector2(Mathf.Clamp(Mathf.Round(Input.GetTouch(0).position.x / threshold) * threshold, min, max), slider.position.y);
            }

            float percent = (slider.position.x - min) / range;

            PlayerPrefs.SetFloat("buttonPosYSlider", percent);
        }
    }

    public void toggleSetting(string name)
    {
        // Flips a 0/1 flag; a missing key reads as 0, so the first toggle stores 1, which Start
        // shows as the toggle switched off.
        PlayerPrefs.SetInt(name, 1 - PlayerPrefs.GetInt(name));
    }
}
