/*
 * On the first entry into this trigger, hands the entering collider's rigidbody to the parent
 * PerformStunt and starts its stunt.
 */
using UnityEngine;

public class EnterStunt : MonoBehaviour {

    public PerformStunt Stunt;

    void Start() {
        Stunt = GetComponentInParent<PerformStunt>();
    }

    void Update() {

    }

    void OnTriggerEnter(Collider col) {
        if (Stunt.Entered)
            return;
        print("Enter");
        Stunt.rb = col.attachedRigidbody;
        Stunt.Entered = true;
        Stunt.InitStunt();
    }
}
