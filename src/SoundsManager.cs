using UnityEngine;

/// <summary>
/// Plays the menu and gameplay music and the button sounds; kept across scene loads once Init runs.
/// </summary>
public class SoundsManager : MonoBehaviour {
    static SoundsManager _instance;

    public static SoundsManager Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<SoundsManager>();
            }
            return _instance;
        }
    }

    public AudioSource music;
    public AudioSource effects;
    public AudioClip menuMusic;
    public AudioClip gamePlayMusic;
    public AudioClip buttonSound;

    void Awake() {
        // The main menu scene brings another copy each time it loads; the kept one stays.
        if (Instance != this) {
            Destroy(gameObject);
        }
    }

    public void Init() {
        DontDestroyOnLoad(gameObject);
        ToMainMenu();
    }

    public void ToMainMenu() {
        PlayMusic(menuMusic);
    }

    public void ToGamePlay() {
        PlayMusic(gamePlayMusic);
    }

    void PlayMusic(AudioClip clip) {
        music.clip = clip;
        music.Play();
    }

    public void PlayButtonSound() {
        PlaySound(buttonSound);
    }

    public void PlaySound(AudioClip clip) {
        effects.PlayOneShot(clip);
    }
}
