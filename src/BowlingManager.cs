/*
 * Sets up and bowls each delivery from one shared aim vector, launchVector. In automatic mode,
 * Update keeps starting WaitAndThrowBall while no ball exists. The first run to pass the static
 * isballPathDefined gate picks a length and line into launchVector and plots the arc to place the
 * target marker. After 3.5 seconds it spawns the ball and pushes it with launchVector scaled by
 * power. In player mode, TargetController nudges the same vector every frame and CreateTrajectory
 * replots it, with Space bowling a ball. The static members act on the instance kept in Awake, and
 * ResetStaticValue has to clear the gate before the next automatic delivery.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CnControls;

public class BowlingManager : MonoBehaviour
{
    private static BowlingManager instance;
    private bool isPlayerControlled = false;
    public bool IsPlayerControlled { get { return isPlayerControlled; } set { isPlayerControlled = value; } }
    /// <summary>
    /// Gate shared across instances: it is set once a delivery's path is chosen and makes every
    /// later WaitAndThrowBall skip until ResetStaticValue clears it.
    /// </summary>
    public static bool isballPathDefined;

    public bool DebugBool;

    public Transform bowlingSideLeftTrans;
    public Transform bowlingSideRightTrans;
    public GameObject targetGO;
    public int subDivisions = 6;
    public float maxDist = 25f;
    /// <summary>
    /// Both arrays are rebuilt on every CreateTrajectory call and then trimmed by CheckCollision at
    /// the first hit.
    /// </summary>
    Vector3[] trajectoryDirections;
    Vector3[] trajectoryLocations;
    /// <summary>
    /// Only x and z are written in code, by the random picker and by the player steering, so y
    /// keeps whatever value the scene sets.
    /// </summary>
    public Vector3 launchVector = Vector3.zero;
    private float _hVal;
    private float _vVal;
    public float moveSpeed;
    /// <summary>
    /// A positive magnitude, so the trajectory code subtracts it along Vector3.down; with Unity's
    /// default gravity it is 9.81.
    /// </summary>
    private float Gravity = Mathf.Abs(Physics.gravity.y);
    public GameObject ballPrefabs;
    private BowlingLength bowlingLength;
    public PhysicMaterial ballMaterial;
    private BowlPace bowlPace;
    private BowlerType bowlerType;
    private BowlingSide bowlingSide;
    private Spinner spinner;
    private BattingStyle battingStyle;

    /// <summary>
    /// Scales launchVector into the Rigidbody force, for example (0,0,-24) * 6.8 gives
    /// (0,0,-163.2).
    /// </summary>
    private const float power = 6.8f;
    private const float shortLengthBounceFactor = 1f;
    private const float goodLengthBounceFactor = 0.8f;
    private const float fullLengthBounceFactor = 0.6f;
    private const float yorkerLengthBounceFactor = 0.6f;

    public GameManager gameManager;
    public BatManager batManager;
    public CameraScript cameraScript;
    public GameObject _ballTransform;
    public GameObject bowlerSideLock;
    public BowlingLength BowlingLength { get { return bowlingLength; } }



    public Transform bowlerLeftPos;
    public Transform bowlerRightPos;
    public Transform bowlerTransform;
    public Animator bowlerAnimator;
    // Start is called before the first frame update
    private void Awake()
    {
        // Only the first instance is kept, and the static methods below act on that one.
        if (instance == null)
        {
            instance = this;
        }
    }
    void Start()
    {
        SetBowlerToLeft();
        SetPaceBowler();
        isPlayerControlled = false;
    }
    private void Update()
    {

        if (!isPlayerControlled)
        {
            // This runs every frame while the conditions hold, so many WaitAndThrowBall copies
            // pile up; isballPathDefined and StopAllCoroutines keep only one from bowling.
            if (_ballTransform == null && gameManager.GameRunningStatus() && BatManager.IsBatsmanReady())
            {
                StartCoroutine(WaitAndThrowBall());
            }
            return;
        }
        TargetController();
        // The guard avoids zero-length arrays and a division by zero in the step size, and skips
        // plotting before any aim exists.
        if (subDivisions > 0 && maxDist > 0 && launchVector != Vector3.zero)
        {
            CreateTrajectory();
        }
    }

    void CreateTrajectory()
    {
        // The arc uses a fixed step of maxDist / subDivisions as its time step, not physical time;
        // with 25 and 6 that is about 4.17, so each step lowers the direction's y by about 9.81 *
        // 4.17 = 40.9 before moving the point.
        Vector3 currentDirection = launchVector;
        Vector3 currentPosition = transform.position;

        trajectoryDirections = new Vector3[subDivisions];
        trajectoryLocations = new Vector3[subDivisions];
        trajectoryDirections[0] = currentDirection;
        trajectoryLocations[0] = currentPosition;

        for (int i = 1; i < trajectoryLocations.Length; i++)
        {
            currentDirection += Vector3.down * (Gravity * (maxDist / subDivisions));
            trajectoryDirections[i] = currentDirection;
            currentPosition += currentDirection * (maxDist / subDivisions);
            trajectoryLocations[i] = currentPosition;
        }
        // Runs before the Space check, so the marker already sits where this frame's arc meets the
        // ground.
        CheckCollision();
        if (Input.GetKeyDown(KeyCode.Space))
        {
            GameObject ball = Instantiate(ballPrefabs); ball.transform.position = transform.position;
            ball.GetComponent<Rigidbody>().AddForce(launchVector * power);
        }
    }

    void CheckCollision()
    {
        bool hasHit = false;
        RaycastHit pitchRayHit = new RaycastHit();

        int numPoints = 0;

        // The !hasHit condition stops at the first segment that hits, so only the nearest contact
        // counts.
        for (int i = 0; i < trajectoryLocations.Length - 1 && !hasHit; i++)
        {

            if (Physics.Linecast(trajectoryLocations[i], trajectoryLocations[i + 1], out pitchRayHit))
            {
                hasHit = true;
                // include last point
                numPoints = i + 1;
                if (DebugBool)
                {
                    Debug.DrawLine(trajectoryLocations[i], pitchRayHit.point, Color.white);
                }

            }
        }

        // trim the trajectory points at the collision point
        if (hasHit)
        {
            // With no hit the arrays stay full length and the marker is neither shown nor moved.
            Vector3[] tempTrajectory;
            // trajectories
            tempTrajectory = new Vector3[numPoints];

            for (int i = 0; i < tempTrajectory.Length; i++)
            {
                tempTrajectory[i] = trajectoryLocations[i];
            }

            trajectoryLocations = tempTrajectory;

            // set last point
            trajectoryLocations[trajectoryLocations.Length - 1] = pitchRayHit.point;

            // directions
            tempTrajectory = new Vector3[numPoints];

            for (int i = 0; i < tempTrajectory.Length; i++)
            {
                tempTrajectory[i] = trajectoryDirections[i];
            }

            trajectoryDirections = tempTrajectory;

            if (!targetGO.activeInHierarchy)
            {
                targetGO.SetActive(true);
            }

            // A hit on a ball leaves the marker where it was, so a ball in flight doesn't drag the
            // marker onto itself.
            if (!pitchRayHit.collider.CompareTag("Ball"))
            {
                // Lifted 0.10 above the surface so the marker is not drawn inside it.
                targetGO.transform.position = pitchRayHit.point + new Vector3(0, 0.10f, 0);
            }

        }
        if (DebugBool)
        {
            Debug.DrawRay(transform.position, launchVector, Color.yellow);
            for (int i = 0; i < trajectoryLocations.Length - 1; i++)
            {
                Debug.DrawLine(trajectoryLocations[i], trajectoryLocations[i + 1], Color.cyan);
            }
        }
    }
    void TargetController()
    {
        _hVal = CnInputManager.GetAxis("Horizontal");
        _vVal = CnInputManager.GetAxis("Vertical");
        // The axes are negated, so pushing right lowers x and pushing up lowers z; a more negative
        // z reaches further down the pitch.
        launchVector += new Vector3(-_hVal, 0, -_vVal) * Time.deltaTime * moveSpeed;
        
        // -36..-19 covers every automatic length, from yorker (-33..-31) to short (-21..-19); x
        // has no clamp.
        launchVector.z = Mathf.Clamp(launchVector.z, -36, -19);
    }
    IEnumerator WaitAndThrowBall()
    {
        // WaitForSeconds uses scaled time, so with timeScale at 0 from the options panel this wait
        // and the one below don't advance.
        yield return new WaitForSeconds(1f);
        if (!isballPathDefined && !gameManager.IsPaused)
        {
            cameraScript.ResetCameraView();
            targetGO.SetActive(false);
            gameManager.indicatorImage.color = Color.white;
            batManager.ResetShotIndicator();
            gameManager.ClearLastBowlStatus();
            battingStyle = gameManager.BattingStyle;
            SetRandomBowlingLength();
            // Gives the bowler animation started in SetRandomBowlingLength time to play before the
            // ball appears.
            yield return new WaitForSeconds(3.5f);
            // Stops the copies Update kept starting during the waits, so none of them reaches
            // DeliverBowl later.
            StopAllCoroutines();
            ScoreManager.ClearLastScore();
            DeliverBowl();
        }
    }
    void SetRandomBowlingLength()
    {
        switch (bowlerType)
        {
            case BowlerType.PaceBowler:
                // Random.Range on ints excludes the upper bound, so every declared pace and length
                // can be picked.
                bowlPace = (BowlPace)Random.Range(0, System.Enum.GetValues(typeof(BowlPace)).Length);
                bowlingLength = (BowlingLength)Random.Range(0, System.Enum.GetValues(typeof(BowlingLength)).Length);
                break;
            case BowlerType.SpinBowler:
                bowlPace = BowlPace.slow;
                // Subtracting 2 means the last two declared BowlingLength values are never chosen
                // for spin.
                bowlingLength = (BowlingLength)Random.Range(0, System.Enum.GetValues(typeof(BowlingLength)).Length - 2);
                break;
            default:
                break;
        }
        // Shows the pick as upper-case names, for example "SLOW GOODLENGTH".
        gameManager.SetBowlingStatus(bowlPace.ToString().ToUpper() + " " + bowlingLength.ToString().ToUpper());
        switch (bowlingLength)
        {
            case BowlingLength.FullLength:
                // Each length pairs a z band with a bounciness on the shared ball material: fuller
                // balls have lower bounce (0.6), good length 0.8, and short 1.0.
                launchVector.z = Random.Range(-28f, -26f);
                ballMaterial.bounciness = fullLengthBounceFactor;
                // x comes from a PitchBoundary range chosen by side and handedness; the side value
                // is the one stored by SetBowlerToLeft or SetBowlerToRight.
                if (bowlingSide.Equals(BowlingSide.Right))
                {
                    if (battingStyle.Equals(BattingStyle.RightHanded))
                    {
                        launchVector.x = Random.Range(PitchBoundary._fullLengthMin_RS_RHB, PitchBoundary._fullLengthMax_RS_RHB);
                    }
                    else
                    {
                        launchVector.x = Random.Range(PitchBoundary._fullLengthMin_RS_LHB, PitchBoundary._fullLengthMax_RS_LHB);
                    }
                }
                else
                {
                    if (battingStyle.Equals(BattingStyle.RightHanded))
                    {
                        launchVector.x = Random.Range(PitchBoundary._fullLengthMin_LS_RHB, PitchBoundary._fullLengthMax_LS_RHB);
                    }
                    else
                    {
                        launchVector.x = Random.Range(PitchBoundary._fullLengthMin_LS_LHB, PitchBoundary._fullLengthMax_LS_LHB);
                    }
                }
                break;
            case BowlingLength.GoodLength:
                launchVector.z = Random.Range(-25f, -22f);
                ballMaterial.bounciness = goodLengthBounceFactor;
                if (bowlingSide.Equals(BowlingSide.Right))
                {
                    if (battingStyle.Equals(BattingStyle.RightHanded))
                    {
                        launchVector.x = Random.Range(PitchBoundary._goodMin_RS_RHB, PitchBoundary._goodMax_RS_RHB);
                    }
                    else
                    {
                        launchVector.x = Random.Range(PitchBoundary._goodMin_RS_LHB, PitchBoundary._goodMax_RS_LHB);
                    }
                }
                else
                {
                    if (battingStyle.Equals(BattingStyle.RightHanded))
                    {
                        launchVector.x = Random.Range(PitchBoundary._goodMin_LS_RHB, PitchBoundary._goodMax_LS_RHB);
                    }
                    else
                    {
                        launchVector.x = Random.Range(PitchBoundary._goodMin_LS_LHB, PitchBoundary._goodMax_LS_LHB);
                    }
                }
                break;
            case BowlingLength.ShortLength:
                launchVector.z = Random.Range(-21f, -19f);
                ballMaterial.bounciness = shortLengthBounceFactor;
                if (bowlingSide.Equals(BowlingSide.Right))
                {
                    if (battingStyle.Equals(BattingStyle.RightHanded))
                    {
                        launchVector.x = Random.Range(PitchBoundary._shortMin_RS_RHB, PitchBoundary._shortMax_RS_RHB);
                    }
                    else
                    {
                        launchVector.x = Random.Range(PitchBoundary._shortMin_RS_LHB, PitchBoundary._shortMax_RS_LHB);
                    }
                }
                else
                {
                    if (battingStyle.Equals(BattingStyle.RightHanded))
                    {
                        launchVector.x = Random.Range(PitchBoundary._shortMin_LS_RHB, PitchBoundary._shortMax_LS_RHB);
                    }
                    else
                    {
                        launchVector.x = Random.Range(PitchBoundary._shortMin_LS_LHB, PitchBoundary._shortMax_LS_LHB);
                    }
                }
                break;
            case BowlingLength.Yorker:
                launchVector.z = Random.Range(-33f, -31f);
                ballMaterial.bounciness = yorkerLengthBounceFactor;
                if (bowlingSide.Equals(BowlingSide.Right))
                {
                    if (battingStyle.Equals(BattingStyle.RightHanded))
                    {
                        launchVector.x = Random.Range(PitchBoundary._yorkerMin_RS_RHB, PitchBoundary._yorkerMax_RS_RHB);
                    }
                    else
                    {
                        launchVector.x = Random.Range(PitchBoundary._yorkerMin_RS_LHB, PitchBoundary._yorkerMax_RS_LHB);
                    }
                }
                else
                {
                    if (battingStyle.Equals(BattingStyle.RightHanded))
                    {
                        launchVector.x = Random.Range(PitchBoundary._yorkerMin_LS_RHB, PitchBoundary._yorkerMax_LS_RHB);
                    }
                    else
                    {
                        launchVector.x = Random.Range(PitchBoundary._yorkerMin_LS_LHB, PitchBoundary._yorkerMax_LS_LHB);
                    }
                }
                break;
            default:
                break;


        }
        // Plots once with the new aim so the marker shows where the ball will pitch before it is
        // bowled.
        CreateTrajectory();
        // Setting this here closes the gate for the copies still waiting in WaitAndThrowBall.
        isballPathDefined = true;
        LockBowlerSideMethod(true);
        bowlerAnimator.SetBool("bowlBool", true);
    }
    void DeliverBowl()
    {
        // Storing the ball here stops Update from starting more deliveries until _ballTransform is
        // null again.
        _ballTransform = Instantiate(ballPrefabs);
        _ballTransform.transform.rotation = Quaternion.identity;
        _ballTransform.transform.position = transform.position;

        _ballTransform.SetActive(true);
        // Uses the default force mode, so the ball's speed depends on its Rigidbody mass as well
        // as launchVector.
        _ballTransform.GetComponent<Rigidbody>().AddForce(launchVector * power);

        if (bowlerType.Equals(BowlerType.SpinBowler))
        {
            // Only spin deliveries pass the spinner kind on; it comes from the last
            // SetWristSpinner or SetFingerSpinner call.
            _ballTransform.GetComponent<BallScript>().SetBallTurn(spinner);
        }
    }
    /// <summary>
    /// Has to run before the next automatic delivery, because it reopens the isballPathDefined
    /// gate; it also stops the bowling animation.
    /// </summary>
    public static void ResetStaticValue()
    {
        isballPathDefined = false;
        instance.bowlerAnimator.SetBool("bowlBool", false);
    }
    public static void LockBowlerSideMethod(bool _lock)
    {
        // Passing true shows the lock object, as SetRandomBowlingLength does when a delivery is
        // set.
        instance.bowlerSideLock.SetActive(_lock);
    }
    public void SetPaceBowler()
    {
        bowlerType = BowlerType.PaceBowler;
    }
    public void SetWristSpinner()
    {
        bowlerType = BowlerType.SpinBowler;
        spinner = Spinner.WristSpin;
    }
    public void SetFingerSpinner()
    {
        bowlerType = BowlerType.SpinBowler;
        spinner = Spinner.FingerSpin;
    }
    public void SetBowlerToRight()
    {
        // Moves both the launch point and the bowler model, and stores BowlingSide.Left, which
        // makes the random picker use the LS ranges.
        bowlingSide = BowlingSide.Left;
        transform.position = bowlingSideRightTrans.position;
        bowlerTransform.transform.position = bowlerRightPos.position;
        bowlerAnimator.SetBool("bowlBool", false);
    }
    public void SetBowlerToLeft()
    {
        // Stores BowlingSide.Right, so the random picker uses the RS ranges.
        bowlingSide = BowlingSide.Right;
        transform.position = bowlingSideLeftTrans.position;
        bowlerTransform.transform.position = bowlerLeftPos.position;
        bowlerAnimator.SetBool("bowlBool", false);
    }
    #region Player Panel
    public void OpenBowlerOptPanel()
    {
        // Freezing time also stops physics and the scaled waits in WaitAndThrowBall, and the
        // batsman is hidden only if a game is running.
        Time.timeScale = 0.0f;
        if (gameManager.GameRunningStatus())
        {
            batManager.HideBatsman();
        }
    }
    public void CloseBowlerOptPanel()
    {
        gameManager.ResumeGame();
    }
    #endregion
    void OnDisable()
    {
        CancelInvoke();
    }
}
