using UnityEngine;

/// <summary>
/// The ball's own part of a delivery: spin after pitching, the wicket, the runs of a hit ball,
/// and the end of the delivery when the ball is gone
/// </summary>
public class BallScript : MonoBehaviour {

    private const float baseBounciness = 0.5f;
    //sideways speed a spin delivery gains when it pitches
    private const float spinTurn = 1f;
    //a hit ball still inside the boundary after this time is fielded
    private const float fieldingTime = 4f;
    private const float singleDistance = 20f;
    private const float doubleDistance = 35f;

    private bool getHited;
    private bool isPitched;
    private bool isSpinBall;
    private bool touchedGround;
    private Spinner spinner;
    private float hitTime;
    private Vector3 hitPosition;

    /// <summary>
    /// set by the bat when the ball is hit
    /// </summary>
    public bool GetHited
    {
        get { return getHited; }
        set
        {
            getHited = value;
            hitTime = Time.time;
            hitPosition = transform.position;
        }
    }

    public void SetBallTurn(Spinner _spinner)
    {
        isSpinBall = true;
        spinner = _spinner;
    }

    /// <summary>
    /// the hit ball bounces with its own bounciness, not the one of the delivery length
    /// </summary>
    public void ResetBounceness()
    {
        GetComponent<Collider>().material.bounciness = baseBounciness;
    }

    void OnCollisionEnter(Collision other)
    {
        if (getHited)
        {
            touchedGround = true;
        }
        else if (other.collider.CompareTag("Stumps"))
        {
            ScoreManager.WicketDown();
            Destroy(gameObject);
        }
        else if (!isPitched)
        {
            isPitched = true;
            if (isSpinBall)
            {
                //wrist spin turns to the off side, finger spin to the leg side
                GetComponent<Rigidbody>().velocity += Vector3.right * (spinner.Equals(Spinner.WristSpin) ? spinTurn : -spinTurn);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (getHited && other.GetComponent<BoundaryScript>() != null)
        {
            ScoreManager.SetCurrentScore(touchedGround ? RunEnum.Four : RunEnum.Six);
            //the ball is out of play, it can't be fielded as well
            getHited = false;
        }
    }

    void Update()
    {
        if (getHited && Time.time - hitTime > fieldingTime)
        {
            float distance = (transform.position - hitPosition).magnitude;
            if (distance < singleDistance)
            {
                ScoreManager.SetCurrentScore(RunEnum.Single);
            }
            else if (distance < doubleDistance)
            {
                ScoreManager.SetCurrentScore(RunEnum.Double);
            }
            else
            {
                ScoreManager.SetCurrentScore(RunEnum.Triple);
            }
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// every ball's end ends the delivery: count the ball, open the gate for the next one
    /// and let the next ball be played
    /// </summary>
    void OnDestroy()
    {
        ScoreManager.CalculateOver();
        BowlingManager.ResetStaticValue();
        GameManager.tapBool = false;
    }
}
