/*
 * Spins a car body one full turn about its z axis while it is in the air, switching off its
 * StraightenAssist during the stunt. InitStunt turns the assist off, and 0.5 seconds later
 * IfNoStunt turns it back on if Entered is set but Exit is not. Other code sets Entered and Exit;
 * once both are true, CheckForStunt or Update_ estimates the flight time and starts a rotation
 * coroutine. When the coroutine finishes, it turns the assist back on and calls StuntPerformed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PerformStunt : MonoBehaviour {

    public bool Entered;
    public bool Exit;
    public Rigidbody rb;
    public Transform RefTransform;
    public float force = 100;
    public float torq = 100;
    /// <summary>
    /// Starts just under 1, so Update_ runs the prediction only until deltaTime pushes count past
    /// 1, usually a single frame; nothing here resets it.
    /// </summary>
    private float count = 0.99f;

    public void InitStunt()
    {
        if(rb.GetComponent<StraightenAssist>())
        {
            rb.GetComponent<StraightenAssist>().enabled = false;
            rb.GetComponent<StraightenAssist>().AllowAssist = false;
        }
        Invoke("IfNoStunt", 0.5f);
    }
    public void IfNoStunt()
    {
        if (Entered && !Exit)
        {
            Entered = false;
            if (rb.GetComponent<StraightenAssist>())
            {
                rb.GetComponent<StraightenAssist>().enabled = true;
                rb.GetComponent<StraightenAssist>().AllowAssist = true;
            }
        }
    }
    public void CheckForStunt()
    {
        if (Entered && Exit)
        {
            if (rb.GetComponent<StraightenAssist>())
            {
                rb.GetComponent<StraightenAssist>().enabled = false;

                rb.GetComponent<StraightenAssist>().AllowAssist = false;
            }

            PredictionOfHit();
        }
    }
    public void Update_()
    {
        if (Entered && Exit && rb && count < 1 )
        {

            PredictionOfHit();
            count += Time.deltaTime;
        }
    }

    void PredictionOfHit()
    {
        Vector3 vel = rb.velocity;
        Vector3 predictedPosition = rb.transform.position;
        
        // Steps velocity forward 100 fixed steps with drag and gravity, giving a position 100 ×
        // fixedDeltaTime ahead (2 s at the default 0.02).
        for (int i = 0; i < 100; i++)
        {
            vel *= 1 - Time.fixedDeltaTime * rb.drag;
            vel += Physics.gravity * Time.fixedDeltaTime;

            predictedPosition = predictedPosition + vel * Time.fixedDeltaTime;
            
        }
        float distance = Vector3.Distance(rb.transform.position, predictedPosition);
        // Straight-line distance divided by current speed gives the spin duration; 30 m at 15 m/s
        // gives 2 s.
        float time = distance / rb.velocity.magnitude;
        StartCoroutine(StartRotate(time));     
    }
    IEnumerator StartRotate(float t)
    {
        
        float StartTime = Time.time;
        float timeElapsed = 0;
        Quaternion StartRotate = rb.transform.rotation;
        while (timeElapsed <= 1)
        {

            // The target z angle grows from 0 to 360 as timeElapsed goes from 0 to 1, and the
            // Slerp factor grows with it, so the turn starts gently and catches up.
            rb.MoveRotation(Quaternion.Slerp(rb.transform.rotation, Quaternion.Euler(new Vector3(StartRotate.eulerAngles.x, StartRotate.eulerAngles.y, 360 * timeElapsed)), timeElapsed));
            // timeElapsed is the fraction of t that has passed, which ends the loop once the full
            // duration is over.
            timeElapsed = (Time.time - StartTime) / t;
            yield return new WaitForEndOfFrame();
        }

        if (rb.GetComponent<StraightenAssist>())
        {
            rb.GetComponent<StraightenAssist>().enabled = true;
            rb.GetComponent<StraightenAssist>().AllowAssist = true;
            rb.GetComponent<StraightenAssist>().StuntPerformed();
        }
    }



}
