using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// encapsulated all the methods and calls related to Batsman
/// </summary>
public class BatManager : MonoBehaviour {

    public static bool hitBool;

    private static BatManager _instance;


    public float maxShotpower;
    public float minShotPower;
    public Destroyer destroyerScript;

    public Image swingTimeIndicator;
    public Color perfectColor;

    //********** Manage Batsman model ************
    public GameObject rightHandPrefab;
    public GameObject leftHandPrefab;

    //********** Manage Batsman controllers ************
    public GameObject rightHandController;
    public GameObject leftHandController;

    //********** Manage Batsman model Animations *********
    public Animator rightHandedAnimator;
    public Animator leftHandedAnimator;


    private GameManager gameManager;
    private AudioManager audioManager;
    private AudioSource audioSource;
    private void Awake()
    {
        if (!_instance)
        {
            _instance = this;
        }
        else
        {
            Debug.Log("BatManager _instance is null");
        }
    }
    #region Unity Methods
    // Use this for initialization
    void Start () {
        gameManager = GetComponent<GameManager>();
        audioManager = GetComponent<AudioManager>();
        audioSource = GetComponent<AudioSource>();
        HideBatsman();
    }

    #endregion

    #region Public Method to be called by others
    /// <summary>
    /// This method will be called when player hits the ball
    /// we will disable destroyer script and lock the bowler side
    /// </summary>
    public static void HitBallFunction()
    {
        
        hitBool = true;
        _instance.StartCoroutine(_instance.SethitBoolAferSomeTime());
        //disable destroyer as ball might have hit outside batwindow
        _instance.destroyerScript.EnableDestroyer = false;
        //ball is hit, unlock the bowler side
        BowlingManager.LockBowlerSideMethod(false);
        if (_instance.audioManager.SoundFXBool) {
            _instance.audioManager.PlaySFX(_instance.audioSource, SFXEnum.Hit);
        }
    }
    IEnumerator SethitBoolAferSomeTime()
    {
        yield return new WaitForSeconds(1f);
        hitBool = false;
    }
    /// <summary>
    /// utility function
    /// enable destroyer script and show the controller of the selected batting style
    /// </summary>
    public static void ResetBatManager()
    {
        _instance.destroyerScript.EnableDestroyer = true;
        if (!_instance.gameManager.IsPaused)
        {
            if (_instance.gameManager.BattingStyle.Equals(BattingStyle.RightHanded))
            {
                _instance.ShowRightHandController();
                _instance.PlayRightHandedStance();
            }
            else if (_instance.gameManager.BattingStyle.Equals(BattingStyle.LeftHanded))
            {
                _instance.ShowLeftHandController();
                _instance.PlayLeftHandedStance();
            }
        }
    }
    /// <summary>
    /// Is the batsman ready to hit
    /// return the reverse of hit bool
    /// </summary>
    /// <returns></returns>
    public static bool IsBatsmanReady()
    {
        return !hitBool;
    }
    /// <summary>
    /// deactivate all controllers
    /// </summary>
    public void HideBatsman()
    {
        //hide right hand
        rightHandPrefab.SetActive(false);
        HideRightHandController();
        //hide left hand
        leftHandPrefab.SetActive(false);
        HideLeftHandController();
    }
    /// <summary>
    /// select right hand batsman and activate right controller
    /// </summary>
    public void SelectRightHandBatsman()
    {
        rightHandPrefab.SetActive(true);
        ShowRightHandController();
    }
    public void SelectLeftHandBatsman()
    {
        leftHandPrefab.SetActive(true);
        ShowLeftHandController();
    }
    /// <summary>
    /// call animations: RightHanded Batsman
    /// </summary>
    public void PlayRightHandedPullShot()
    {
        rightHandedAnimator.SetBool("pullShot", true);
    }
    public void PlayRightHandedStraightShot()
    {
        rightHandedAnimator.SetBool("straightDrive", true);
    }
    public void PlayRightHandedStance()
    {
        rightHandedAnimator.SetBool("pullShot", false);
        rightHandedAnimator.SetBool("straightDrive", false);
    }
    /// <summary>
    /// call animations: LeftHanded Batsman
    /// </summary>
    public void PlayLeftHandedPullShot()
    {
        leftHandedAnimator.SetBool("pullShot", true);
    }
    public void PlayLeftHandedStraightShot()
    {
        leftHandedAnimator.SetBool("straightDrive", true);
    }
    public void PlayLeftHandedStance()
    {
        leftHandedAnimator.SetBool("pullShot", false);
        leftHandedAnimator.SetBool("straightDrive", false);
    }

    public void SetShotIndicatorToEarly()
    {
        swingTimeIndicator.fillAmount = Random.Range(0.1f, 0.4f);
        swingTimeIndicator.color = Color.white;
    }
    public void SetShotIndicatorToPerfect()
    {
        swingTimeIndicator.fillAmount = 0.7f;
        swingTimeIndicator.color = perfectColor;
    }
    public void SetShotIndicatorToLate()
    {
        swingTimeIndicator.fillAmount = Random.Range(0.8f, 1f);
        swingTimeIndicator.color = Color.white;
    }
    public void ResetShotIndicator()
    {
        swingTimeIndicator.fillAmount = 0f;
        swingTimeIndicator.color = Color.white;
    }
    #region Show and Hide Controllers and Batsmans
    /// <summary>
    /// Show Right hand controller
    /// </summary>
    public void ShowRightHandController()
    {
        rightHandController.SetActive(true);
    }
    /// <summary>
    /// Show Right hand batsman
    /// </summary>
    public void ShowRightHandBatsmen()
    {
        rightHandPrefab.SetActive(true);
    }
    /// <summary>
    /// Hide Right hand controller
    /// </summary>
    public void HideRightHandController()
    {
        rightHandController.SetActive(false);
    }
    /// <summary>
    /// Show Left hand controller
    /// </summary>
    public void ShowLeftHandController()
    {
        leftHandController.SetActive(true);
    }
    /// <summary>
    /// show left hand batsmann
    /// </summary>
    public void ShowLeftHandBatsmen()
    {
        leftHandPrefab.SetActive(true);
    }
    /// <summary>
    /// Hide Left hand controller
    /// </summary>
    public void HideLeftHandController()
    {
        leftHandController.SetActive(false);
    }
    /// <summary>
    /// Hide both controllers
    /// </summary>
    public void HideAllController()
    {
        rightHandController.SetActive(false);
        leftHandController.SetActive(false);
    }

    public void ResetStaticValue()
    {
        hitBool = false;
    }
    #endregion
    #endregion
}
