using UnityEngine;

/// <summary>
/// Blinks the car body for a short time after a recovery; the body ends visible.
/// </summary>
public class CarResetEffect : MonoBehaviour {
    public GameObject body;
    public float blinkTime = 2;
    public float blinkInterval = 0.1f;
    private float blinkEnd;

    void Update() {
        // Odd intervals hide the body until the blink time is over.
        body.SetActive(Time.time >= blinkEnd || (int)((blinkEnd - Time.time) / blinkInterval) % 2 == 0);
    }

    public void SetBlinking() {
        blinkEnd = Time.time + blinkTime;
    }
}
