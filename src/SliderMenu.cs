using UnityEngine;

/// <summary>
/// The level slider: shows the lock on every level above the highest unlocked level index.
/// </summary>
public class SliderMenu : MonoBehaviour {
    static SliderMenu _instance;

    public static SliderMenu Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<SliderMenu>();
            }
            return _instance;
        }
    }

    public GameObject[] levelLocks;

    // Public so that MainMenuHandler can refresh the locks after unlocking.
    public void Awake() {
        for (int i = 0; i < levelLocks.Length; i++) {
            levelLocks[i].SetActive(i > PlayerPrefs.GetInt("UnlockedLevels", 0));
        }
    }
}
