/*
 * After an entry, the first collider leaving this trigger marks the parent PerformStunt exited and
 * has it check the stunt.
 */
using UnityEngine;

public class ExitStunt : MonoBehaviour {

    public PerformStunt Stunt;

    void Start() {
        Stunt = GetComponentInParent<PerformStunt>();
    }

    void Update() {

    }

    void OnTriggerExit(Collider col) {
        if (!Stunt.Entered || Stunt.Exit)
            return;
        print("exit");
        Stunt.Exit = true;
        Stunt.CheckForStunt();
    }
}
