/*
 * A trigger around the bat tracks the ball while it is inside the hit window and tints the
 * indicator image. HitLeftBtn and HitRightBtn do nothing while GameManager.tapBool is already
 * true; otherwise they set it, play a swing animation, and arm a hit only if the ball is in the
 * window. Update then calls Mobile_Update while the ball is in the window and BatManager has not
 * registered a hit. Mobile_Update takes an off- or on-side direction from ShotClass and calls
 * HitTheBall. HitTheBall grades timing by the ball's distance from the world origin, sets power
 * and the timing indicator, and applies an impulse to the ball.
 */
using UnityEngine;


/// <summary>
/// Take control of a specific ball if it is in BatZone
/// </summary>
[ExecuteInEditMode]
public class SwingBat : MonoBehaviour
{

    public Transform _ballPrefab;

    public BatManager batManager;
    public BattingStyle myBattingStyle;
    public GameManager gameManager;
    public CameraScript cameraScript;
    public BowlingManager ballLauncher;

    /// <summary>
    /// Distance of ball from batsman when hit
    /// </summary>
    public float ballMagnitude;

    /// <summary>
    /// Set when the ball enters the trigger and cleared when it leaves, so it is null outside the
    /// hit window.
    /// </summary>
    private Transform _ballTransform;
    private bool hitWindowBool;
    private float _shotPower;


    private Vector3 directedShot;
    /// <summary>
    /// Armed by the button handlers and consumed by Mobile_Update.
    /// </summary>
    private bool hitLeftBtn, hitRightBtn;


    #region Unity Methods
    /// <summary>
    /// When Ball is inside the hit window
    /// </summary>
    /// <param name="other"></param>
    void OnTriggerEnter(Collider other)
    {

        if (other.CompareTag("Ball"))
        {
            hitWindowBool = true;
            _ballTransform = other.transform;
            gameManager.indicatorImage.color = Color.green;
        }
    }
    /// <summary>
    /// Ball crossed the hit window
    /// </summary>
    /// <param name="other"></param>
    void OnTriggerExit(Collider other)
    {

        if (other.CompareTag("Ball"))
        {
            hitWindowBool = false;
            _ballTransform = null;
            gameManager.indicatorImage.color = Color.white;
        }
    }

    /// <summary>
    /// check player input and hit the ball
    /// </summary>
    void Update()
    {
        //if the ball is inside the hit window and you've not hit the ball
        if (hitWindowBool && !BatManager.hitBool)
        {
            //USE BUTTONS FOR SHOT CONTROL
            Mobile_Update();
        }
    }
    #region obsolete Method
    void UnityEditor_Update()
    {
        //Keyboard inputs for testing
        if (Input.GetKeyDown(KeyCode.A))
        {
            if (GameManager.tapBool && _ballTransform != null && hitWindowBool && !BatManager.hitBool) {
                directedShot = ShotClass.GetOffSideShot();
                HitTheBall();
            }
            PlayAnimation();
            Debug.Log("A pressed");
        }
        else if (Input.GetKeyDown(KeyCode.D))
        {
            if (GameManager.tapBool && _ballTransform != null && hitWindowBool && !BatManager.hitBool) {
                directedShot = ShotClass.GetOnSideShot();
                HitTheBall();
            }
            PlayAnimation();
            Debug.Log("D pressed");
        }
    }
    #endregion
    void Mobile_Update()
    {
        // Requires tapBool to be true, which only the button handlers set here.
        if (hitLeftBtn && GameManager.tapBool && _ballTransform != null )
        {
            hitLeftBtn = false;
            // The flag is cleared before hitting, so one press produces at most one hit.
            directedShot = ShotClass.GetOffSideShot();
            HitTheBall();
            }
        else if (hitRightBtn && GameManager.tapBool && _ballTransform != null)
        {
            hitRightBtn = false;
            directedShot = ShotClass.GetOnSideShot();
            HitTheBall();

            }
    }

    //Hit the ball
    void HitTheBall()
    {
        // HitBallFunction sets BatManager.hitBool for one second, which stops Update from calling
        // Mobile_Update again, and it also disables the destroyer.
        BatManager.HitBallFunction();
        string shotTiming = string.Empty;
        if (_ballTransform != null)
        {
            // This is the distance from the world origin, so the timing thresholds below depend on
            // where the pitch sits in the scene.
            ballMagnitude = _ballTransform.position.magnitude;
        }
        //perfect   13.8 - 15.6
        //early     below 13.8
        //late      above 15.6
        if (ballMagnitude >= 13.8f && ballMagnitude <= 15.6f)
        {
            directedShot.y = Random.Range(0.3f, 0.5f);
            _shotPower = batManager.maxShotpower;
            shotTiming = "Perfect Shot";
            batManager.SetShotIndicatorToPerfect();
        }
        else if (ballMagnitude < 13.8f)
        {
            _shotPower = batManager.minShotPower;
            shotTiming = "Too Early";
            batManager.SetShotIndicatorToEarly();
        }
        else if (ballMagnitude > 15.6f)
        {
            _shotPower = batManager.maxShotpower / 2;
            shotTiming = "Played late";
            batManager.SetShotIndicatorToLate();
        }
        gameManager.SetShotTiming(shotTiming);
        _ballTransform.GetComponent<BallScript>().ResetBounceness();
        _ballTransform.GetComponent<Rigidbody>().AddForce(directedShot * _shotPower, ForceMode.Impulse);
        // Drag of 0.2 is applied only after the hit, slowing the struck ball in flight.
        _ballTransform.GetComponent<Rigidbody>().drag = 0.2f;
        _ballTransform.GetComponent<BallScript>().GetHited = true;
        cameraScript.SetCameraToLookBall(_ballTransform);
        // The direction is cleared so the next shot starts from a fresh ShotClass value.
        directedShot = Vector3.zero;

    }

    #endregion

    #region Custom Public Voids (Mobile Only)
    public void HitLeftBtn()
    {   
        // A disabled controller, such as the one for the unselected batting style, ignores
        // presses, and only the first press counts until tapBool is cleared.
        if (this.enabled && !GameManager.tapBool)
        {
            GameManager.tapBool = true;
            // A press outside the window still uses up the tap and plays the swing, so it becomes
            // a miss.
            if (hitWindowBool)
            {
                hitLeftBtn = true;
            }
            else
            {
                hitLeftBtn = false;
            }
            PlayAnimation();
        }
    }
    public void HitRightBtn()
    {
        if (this.enabled && !GameManager.tapBool)
        {
            GameManager.tapBool = true;
            if (hitWindowBool)
            {
                hitRightBtn = true;
            }
            else
            {
                hitRightBtn = false;
            }
            PlayAnimation();
        }
    }
    #endregion

    #region Void Functions
    /// <summary>
    /// Play Batting animation depending upon balls bounceness
    /// </summary>
    private void PlayAnimation()
    {
        //disable all controllers,hands to play animations
        batManager.HideAllController();
        // Controllers are hidden regardless of length; Yorker and FullLength play a drive,
        // GoodLength and ShortLength play a pull, and any other length plays no animation.
        switch (ballLauncher.BowlingLength)
        {
            case BowlingLength.Yorker:
            case BowlingLength.FullLength:
                //bat drive animations
                if (myBattingStyle.Equals(BattingStyle.RightHanded))
                {
                    batManager.PlayRightHandedStraightShot();
                }else if (myBattingStyle.Equals(BattingStyle.LeftHanded)){
                    batManager.PlayLeftHandedStraightShot();
                }
                break;
            case BowlingLength.GoodLength:
            case BowlingLength.ShortLength:
                //pull shot animation
                if (myBattingStyle.Equals(BattingStyle.RightHanded))
                {
                    batManager.PlayRightHandedPullShot();
                }
                else if (myBattingStyle.Equals(BattingStyle.LeftHanded))
                {
                    batManager.PlayLeftHandedPullShot();
                }
                break;
            default:
                break;
        }
    }

    #endregion
}
