using UnityEngine;

/// <summary>
/// Turns a tilted car back upright, keeping its heading, while enabled and allowed.
/// </summary>
public class StraightenAssist : MonoBehaviour {
    public bool AllowAssist = true;
    public float straightenSpeed = 2;

    void Update() {
        if (AllowAssist) {
            transform.rotation = Quaternion.Slerp(transform.rotation, Upright(), straightenSpeed * Time.deltaTime);
        }
    }

    // Called once a stunt roll ends: the car lands upright at once.
    public void StuntPerformed() {
        transform.rotation = Upright();
    }

    Quaternion Upright() {
        return Quaternion.Euler(new Vector3(0, transform.rotation.eulerAngles.y, 0));
    }
}
