/*
 * Deletes every PlayerPrefs entry on Awake when clearOnStart is set, or on clearKey when
 * clearOnKey is set.
 */
using UnityEngine;

public class PlayerPrefsCleanup : MonoBehaviour
{
    public bool clearOnStart;
    public bool clearOnKey;
    public KeyCode clearKey;

    void Awake()
    {
        if (clearOnStart)
            PlayerPrefs.DeleteAll();
    }

    void Update()
    {
        if (clearOnKey && Input.GetKeyDown(clearKey))
            PlayerPrefs.DeleteAll();
    }
}
