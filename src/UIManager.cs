/*
 * Lays out the on-screen controls as fractions of the screen size, using slider values saved in
 * PlayerPrefs, and runs a yes/no confirm box. refreshUI snaps each saved value to a fixed step,
 * then sizes and places the arrow buttons, grid, reset overlay and confirm box. Confirm shows the
 * box and records an ID; confirmBoxResult sends the answer either to this manager's confirmed flag
 * or to the spawner's. Once confirmed is true, Update loads the main menu scene. The timer is
 * shown only in gamemode 2.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIManager : MonoBehaviour
{

    public float ButtonsScale;
    public Vector2 ButtonsPosition;
    public float ButtonsSpread;
    public byte buttonOpacity;


    public bool gridEnabled;

    public RectTransform[] buttonTransforms;
    public Text[] buttonTexts;

    public RectTransform gridTransform;
    public Image grid;
    public Sprite[] gridSprites;

    public RectTransform timerTransform;
    public RectTransform resetTransform;
    public Image resetImage;

    public CubeSpawner cubeSpawner;

    public RectTransform confirmBox;
    public Text confirmText;
    private bool confirmed;
    private bool confirmBoxBool;
    private int ID;


    // Start is called before the first frame update
    void Start()
    {
        if (cubeSpawner.gamemode == 2)
        {
            // The timer is 35% of the screen wide; adding half that width to a 2.15% margin puts a
            // centre-pivoted timer's left edge at the margin.
            timerTransform.sizeDelta = new Vector2(0.35f *Screen.width,0.039f *Screen.height);
            timerTransform.position = new Vector2(0.0215f * Screen.width + timerTransform.sizeDelta.x/2, 0.03f * Screen.height);
        }
        else { timerTransform.gameObject.SetActive(false); }
        refreshUI();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // ID 0 marks the answer as this manager's own, so a yes here leads to the main menu.
            Confirm(0, "Are you sure you want to return to the main menu?");
        }

        if (confirmed)
        {
            SceneManager.LoadScene("mainmenu");
        }
    }

    public void refreshUI()
    {
        // A stored 0.33 becomes 0.1995, snapped to 0.20 of screen width; keys that are missing
        // leave the Inspector values in place.
        if (PlayerPrefs.HasKey("buttonSizeSlider")) { ButtonsScale = Mathf.Round(((PlayerPrefs.GetFloat("buttonSizeSlider") * .15f) + .15f) / .01f) * .01f; }
        // Positions snap to steps of 0.05 of the screen, so a stored 0.33 becomes 0.35.
        if (PlayerPrefs.HasKey("buttonPosXSlider")) { ButtonsPosition.x = Mathf.Round(PlayerPrefs.GetFloat("buttonPosXSlider") / 0.05f) * 0.05f; }
        if (PlayerPrefs.HasKey("buttonPosYSlider")) { ButtonsPosition.y = Mathf.Round(PlayerPrefs.GetFloat("buttonPosYSlider") / 0.05f) * 0.05f; }
        if (PlayerPrefs.HasKey("buttonSpreadSlider")) { ButtonsSpread = Mathf.Round(((PlayerPrefs.GetFloat("buttonSpreadSlider") * 1.5f) + 1f) / .01f) * .01f; }
        // Opacity snaps to multiples of 5: a stored 0.6 gives 153, then 30.6, rounded to 31, then
        // 155.
        if (PlayerPrefs.HasKey("buttonOpacitySlider")) { buttonOpacity = (byte)(Mathf.Round((PlayerPrefs.GetFloat("buttonOpacitySlider") * 255) / 5) * 5); }


        // Button size in pixels comes from screen width alone, so 0.20 on a 1080-wide screen gives
        // 216 px squares.
        float tempScale = ButtonsScale * Screen.width;

        if (PlayerPrefs.HasKey("gridDisabled") && PlayerPrefs.GetInt("gridDisabled") == 1) { gridEnabled = false; }
        else { gridEnabled = true; }


        foreach (RectTransform buttonTransform in buttonTransforms)
        {
            buttonTransform.sizeDelta = new Vector2(tempScale, tempScale);
            buttonTransform.position = new Vector2(ButtonsPosition.x * Screen.width, ButtonsPosition.y * Screen.height);
            buttonTransform.GetComponent<Image>().color = new Color32(255, 255, 255, buttonOpacity);

            // All buttons start at the same anchor; those named for a direction move out by size
            // times spread, such as 216 × 1.75 = 378 px, and any other name stays put.
            if (buttonTransform.gameObject.name == "UpArrow") { buttonTransform.position += new Vector3(0f, tempScale * ButtonsSpread, 0f); }
            if (buttonTransform.gameObject.name == "DownArrow") { buttonTransform.position -= new Vector3(0f, tempScale * ButtonsSpread, 0f); }
            if (buttonTransform.gameObject.name == "LeftArrow") { buttonTransform.position -= new Vector3(tempScale * ButtonsSpread, 0f, 0f); }
            if (buttonTransform.gameObject.name == "RightArrow") { buttonTransform.position += new Vector3(tempScale * ButtonsSpread, 0f, 0f); }
        }

        foreach (Text buttonText in buttonTexts)
        {
            // Label size is 65% of the button size, such as 140 for a 216 px button.
            buttonText.fontSize = Mathf.RoundToInt(Screen.width * ButtonsScale * 0.65f);
        }

        // difficulty indexes gridSprites directly, so it must lie within the array.
        grid.sprite = gridSprites[cubeSpawner.difficulty];
        grid.gameObject.SetActive(gridEnabled);
        gridTransform.sizeDelta = new Vector2(Screen.width, Screen.height);
        gridTransform.position = new Vector2(Screen.width/2, Screen.height/2);

        resetTransform.sizeDelta = new Vector2(Screen.width, Screen.height);
        resetTransform.position = new Vector2(Screen.width / 2, Screen.height / 2);
        resetImage.color = new Color32(255, 255, 255, 0);

        // The box is scaled against a 2160 × 3840 layout plus 10%, so a 1080 × 1920 screen gives
        // 0.55 on both axes.
        confirmBox.localScale = new Vector3(Screen.width / 2160f * 1.1f, Screen.height / 3840f * 1.1f, 1);
        confirmBox.gameObject.SetActive(false);
    }

    public void confirmBoxResult(bool confirm)
    {
        confirmBoxBool = confirm;
        // ID 1 hands the answer to the spawner; any other ID only closes the box.
        if (ID == 0) { confirmed = confirm; }
        else if (ID == 1) { cubeSpawner.confirmed = confirm;  }
        confirmBox.gameObject.SetActive(false);
    }

    public void Confirm(int id, string text)
    {
        confirmBox.gameObject.SetActive(true);
        confirmText.text = text;
        ID = id;
    }
}
