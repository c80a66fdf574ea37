/*
 * Puts the car back on the track through RGKCar_UserControl when it has gone the wrong way, or
 * stayed against a collider tagged Wall, for longer than the set wait, and makes it blink if a
 * CarResetEffect is present. Both cases share one timer, the wrong-way check is tested first, and
 * the timer is zeroed in any frame where neither holds.
 */
using UnityEngine;
using RacingGameKit;
using RacingGameKit.RGKCar.CarControllers;

public class ResetCar : MonoBehaviour
{
    private RGKCar_UserControl userControl;
    private Racer_Register RacerReg;
    private CarResetEffect ResetEffect;
    private bool WallStuck;
    private float timer;
    public float wrongWayWaitTime = 3;
    public float wallStuckTime = 3;

	// Use this for initialization
	private void Start () 
    {
        RacerReg = GetComponent<Racer_Register>();
        userControl = GetComponent<RGKCar_UserControl>();
        ResetEffect = GetComponent<CarResetEffect>();
    }

    private void Update()
    {
        // With wrongWayWaitTime 3 at 60 fps, recovery fires after just over 3 s; the timer then
        // restarts, so it repeats every 3 s while the car still faces the wrong way.
        if (RacerReg && RacerReg.IsWrongWay)
        {
            if (timer > wrongWayWaitTime)
            {
                timer = 0;
                RecoverCar();
            }
            else
            {
                timer += Time.deltaTime;
            }
        }
        else if (WallStuck)
        {
            if (timer > wallStuckTime)
            {
                timer = 0;

                RecoverCar();
            }
            else
            {
                timer += Time.deltaTime;
            }
        }
        else
        {
            // Zeroing here means a short wrong-way spell followed by a short wall contact never
            // adds up to one reset.
            timer = 0;
        }
    }

    private void RecoverCar()
    {
        userControl.RecoverCar();
        if (ResetEffect)
        {
            ResetEffect.SetBlinking();
        }
    }
    private void RecoverCar(Transform TargetPos)
    {
        userControl.RecoverCar(TargetPos);
        if (ResetEffect)
        {
            ResetEffect.SetBlinking();
        }
    }

    private void OnCollisionStay(Collision Col)
    {
        if (Col.collider.CompareTag("Wall"))
        {
            
            // Set on every frame of contact and cleared in OnCollisionExit, so it is true only
            // while the car touches a wall.
            WallStuck = true;
            
        }
    }

    private void OnCollisionExit(Collision Col)
    {
        if (Col.collider.CompareTag("Wall"))
        {
            WallStuck = false;
            print("colliding with: " + Col.collider.gameObject.name);
        }

    }
}
