/*
 * Keeps the score, wickets, over count and target for the batting game, and shows them on the HUD
 * and in result dialogs. Other components report events through the static SetCurrentScore,
 * CalculateOver, WicketDown and ClearLastScore methods. These methods go through a single instance
 * captured in Awake, so they work only after that Awake has run. In quick match it sets a random
 * target from the chosen overs and difficulty, picks a new random bowler every six balls, and ends
 * the match on a win, on ten wickets, or on running out of overs. The gameOn flag tells
 * DialogBoxCloseBtn whether closing the dialog starts batting or reloads the scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ScoreManager : MonoBehaviour {

    #region Fields
    public Text scoreText;
    public Text currentOverText;
    public Text runText;
    public Text dialogText;
    public Text dialogHeaderText;
    public Text bowlerTypeText;
    public Text targetText;
    public GameObject gameHUD;
    public GameObject dialogPanel;
    public GameObject bowlingOptPanel;
    public GameObject quickModePanel;

    public BowlingManager ballLauncher;
    public BatManager batManager;
    public StumpManager stumpManager;

    public Animator visualAnimator;
    public Image smashImageContainer;
    public Image smashScoreContainer;
    public Sprite smashSprite;
    public Sprite bowledSprite;
    public Sprite fourSprite;
    public Sprite sixSprite;
    public Sprite maskSprite;

    /// <summary>
    /// True from SetQuickMatchScore until a win or loss; DialogBoxCloseBtn uses it to tell the
    /// opening note dialog apart from a result dialog.
    /// </summary>
    private bool gameOn = false;
    private static ScoreManager _instance;
    private GameManager gameManager;
    private int currentScore=0;
    private int targetScore=0;
    private float currentRunRate=0;
    private float reqRunRate = 0;
    private int ballBowled;
    /// <summary>
    /// Holds overs in cricket notation, with whole overs before the point and balls of the current
    /// over as tenths.
    /// </summary>
    private float OverBowled;
    private float maxOverBowled;
    private int wickets=0;
    private AudioManager audioManager;
    private AudioSource audioSource;
    #endregion

    #region Public Methods
    // Awake is called when the script instance is being loaded.
    void Awake () {
        _instance = this;
	}
	// Use this for initialization
	void Start () {
        ballBowled = 0;
        OverBowled = 0;
        gameManager = GetComponent<GameManager>();
        audioManager = GetComponent<AudioManager>();
        audioSource = GetComponent<AudioSource>();
        StopSmashAnimation();
    }

    //set the current score by ball hit
    public static void SetCurrentScore(RunEnum _run)
    {
        switch (_run)
        {
           case RunEnum.Single:
               _instance.currentScore+=1;
               _instance.runText.text = "One";
                break;
            case RunEnum.Double:
                _instance.currentScore+=2;
                _instance.runText.text = "Two";
                break;
            case RunEnum.Triple:
                _instance.currentScore+=3;
                _instance.runText.text = "Three";
                break;
            case RunEnum.Four:
                _instance.currentScore += 4;
                _instance.runText.text = "Four";
                _instance.PlaySmashAnimation(4);
                break;
            case RunEnum.Six:
               _instance.currentScore += 6;
                _instance.runText.text = "Six";
                _instance.PlaySmashAnimation(6);
                break;
        }
        if (_instance.gameManager.GameMode.Equals(GameMode.QuickMatch))
        {
            _instance.scoreText.text = _instance.currentScore + " / " + _instance.wickets;
            // check whether target is reached or not
            if (_instance.currentScore >= _instance.targetScore)
            {
                _instance.gameManager.StopGame();
                _instance.dialogHeaderText.text = "Cheers !";
                _instance.dialogText.text = "You've successfully chased the target, YOU WON";
                _instance.dialogPanel.SetActive(true);
                _instance.batManager.HideBatsman();
                _instance.gameOn = false;
            }
        }
        else if(_instance.gameManager.GameMode.Equals(GameMode.PracticeMatch))
        {
            _instance.scoreText.text = string.Empty +_instance.currentScore ;
        }
    }
    //calculate the bowling over
    public static void CalculateOver()
    {
        // Example: on the 14th ball, 14 / 6 is 2 in integer division and 14 % 6 is 2, which gives
        // 0.2, so the text shows 2.2.
        if (_instance.enabled)
        {
            _instance.ballBowled++; //increment the ball score, after each ball bowl
            _instance.OverBowled = _instance.ballBowled / 6; 
            _instance.OverBowled += (_instance.ballBowled % 6) / 10f ; //giving convention over -> x.y, x- total number of times bowled, y-total ball bowled in current over
            _instance.currentOverText.text = _instance.OverBowled + string.Empty ;
            if (_instance.gameManager.GameMode.Equals(GameMode.QuickMatch))
            {
                // With a 5-over match the 30th ball gives exactly 5, and the match is lost if the
                // target is still short; a reached target has already ended the game in
                // SetCurrentScore.
                if (_instance.OverBowled == _instance.maxOverBowled)
                {
                    if (_instance.currentScore < _instance.targetScore)
                    {
                        _instance.gameManager.StopGame();
                        _instance.dialogHeaderText.text = "Alas !";
                        _instance.dialogText.text = "Losing isn't always the end, sometimes it becomes the begninning";
                        _instance.dialogPanel.SetActive(true);
                        _instance.batManager.HideBatsman();
                        _instance.gameOn = false;
                    }
                }
                else
                {
                    _instance.CalculateReqRR();
                    // Every sixth ball completes an over, so a fresh random bowler type and side
                    // are chosen.
                    if ((_instance.ballBowled % 6) == 0)
                        _instance.NextBowler();// next bowl will start
                }
            }
        }
    }
    //wicket down, start next bowl
    public static void WicketDown()
    {
        _instance.gameManager.SetShotTiming("OUT");
        _instance.stumpManager.ResetStamps(true);
        _instance.PlaySmashAnimation(0);
        if (_instance.gameManager.GameMode.Equals(GameMode.QuickMatch))
        {
            _instance.wickets++;
            _instance.scoreText.text = _instance.currentScore + " / " + _instance.wickets;
            // check whether match is finished or not oyt it ten wicket down
            if (_instance.wickets >= 10)
            {
                _instance.gameManager.StopGame();
                _instance.dialogHeaderText.text = "Alas !";
                _instance.dialogText.text = "Losing isn't always the end, sometimes it becomes the begninning";
                _instance.dialogPanel.SetActive(true);
                _instance.batManager.HideBatsman();
                _instance.gameOn = false;
            }
        }
    }
    public static void ClearLastScore()
    {
        _instance.runText.text = "---";
    }

    /// <summary>
    /// The required rate is the runs still needed per six remaining balls. Example: target 74,
    /// score 20, 10 overs, 14 balls bowled gives 54 * 6 / 46, about 7.04. The text is cut after one
    /// decimal digit, so it shows 7.0; a value with no point is shown as it is.
    /// </summary>
    private void CalculateReqRR()
    {
        string reqRunRateText = string.Empty;
        reqRunRate = (targetScore - currentScore) * 6f / (((int)maxOverBowled * 6) - ballBowled);
        if (reqRunRate.ToString().Contains("."))
        {
            reqRunRateText = reqRunRate.ToString().Substring(0, reqRunRate.ToString().IndexOf(".") + 2); //keep one digit after the decimal point
        }
        else
        {
            reqRunRateText = reqRunRate.ToString();
        }
        targetText.text = "Target " + targetScore + " run"+ "\nReq.R " + reqRunRateText ;
    }

    /// <summary>
    /// Practice shows the bowling options; quick match shows its own panel and the current target
    /// and required rate.
    /// </summary>
    public void ShowGameHUD()
    {
        gameHUD.SetActive(true);
        if (gameManager.GameMode.Equals(GameMode.PracticeMatch))
        {
            bowlingOptPanel.SetActive(true);
            quickModePanel.SetActive(false);
        }
        else
        {
            bowlingOptPanel.SetActive(false);
            quickModePanel.SetActive(true);
            CalculateReqRR();
        }
    }

    //this method calculate the value of quick match score, based on selected difficulty level
    public void SetQuickMatchScore()
    {
        switch (gameManager.Over)
        {
            case Over.Five:
                maxOverBowled = 5;
                break;
            case Over.Ten:
                maxOverBowled = 10;
                break;
            case Over.Fifteen:
                maxOverBowled = 15;
                break;
        }
        float reqRunPerOver = 0;
        switch (gameManager.GameDifficulty)
        {
            case GameDifficulty.Easy:
                reqRunPerOver = Random.Range(2f, 5f);
                break;
            case GameDifficulty.Medium:
                reqRunPerOver = Random.Range(6f, 9f);
                break;
            case GameDifficulty.Hard:
                reqRunPerOver = Random.Range(12f, 20f);
                break;
        }
        targetScore = (int)((reqRunPerOver* maxOverBowled*6)/6); // (required run per over*total over it will be)
        dialogHeaderText.text = "Note";
        dialogText.text = "Need " + targetScore +" run in "+(int)maxOverBowled+ " over, to win the match.";
        dialogPanel.SetActive(true);
        NextBowler();
        gameOn = true;
    }
    /// <summary>
    /// After the opening note the match has not started and gameOn is true, so the batsman for the
    /// chosen side is shown; after a result dialog gameOn is false, so scene 0 reloads.
    /// </summary>
    public void DialogBoxCloseBtn()
    {
        if (!gameManager.GameRunningStatus() && gameOn)
        {
            switch (gameManager.BattingStyle)
            {
                case BattingStyle.LeftHanded:
                    batManager.SelectLeftHandBatsman();
                    break;
                case BattingStyle.RightHanded:
                    batManager.SelectRightHandBatsman();
                    break;
                default:
                    batManager.HideBatsman();
                    break;
            }
        }
        else if(!gameOn)
        {
            SceneManager.LoadScene(0);
        }
    }
    #endregion
    private void NextBowler()
    {
        // The integer Random.Range excludes its upper bound, so the value is 0, 1 or 2, one for
        // each bowler type.
        int bowlerType=Random.Range(0,3);
        
        switch (bowlerType)
        {
            case 0:
                ballLauncher.SetPaceBowler();
                bowlerTypeText.text = "FAST MEDIUM";
                break;
            case 1:
                ballLauncher.SetFingerSpinner();
                bowlerTypeText.text = "FINGER SPIN";
                break;
            case 2:
                ballLauncher.SetWristSpinner();
                bowlerTypeText.text = "WRIST SPIN";
                break;
            default:
                break;
        }
        // The value runs from 1 to 8, and the even values 2, 4, 6 and 8 send the bowler to the
        // right, so each side has the same chance.
        int direction = Random.Range(1, 9);
        if (direction % 2 == 0)
        {
            ballLauncher.SetBowlerToRight();
        }
        else
        {
            ballLauncher.SetBowlerToLeft();
        }
    }

    /// <summary>
    /// A score of 4 or 6 shows the smash picture with the score sprite and crowd sound; any other
    /// value, including the 0 that WicketDown passes, shows the bowled picture with the mask sprite
    /// and the out sound.
    /// </summary>
    private void PlaySmashAnimation(int _score)
    {
        smashImageContainer.sprite = smashSprite;
        if (_score == 4)
        {
            smashScoreContainer.sprite = fourSprite;            
            if (audioManager.SoundFXBool)
            {
                audioManager.PlaySFX(audioSource,SFXEnum.Crowd);
            }
        }
        else if (_score == 6)
        {
            smashScoreContainer.sprite = sixSprite;
            if (audioManager.SoundFXBool)
            {
                audioManager.PlaySFX(audioSource,SFXEnum.Crowd);
            }
        }
        else
        {
            smashImageContainer.sprite = bowledSprite;
            smashScoreContainer.sprite = maskSprite;
            if (audioManager.SoundFXBool)
            {
                audioManager.PlaySFX(audioSource, SFXEnum.Out);
            }
        }
        visualAnimator.SetBool("smashBool", true);
        StartCoroutine(WaitAndStopAnimation());
    }
    /// <summary>
    /// Clears the animator flag after 1.5 seconds so the overlay plays once per event.
    /// </summary>
    private IEnumerator WaitAndStopAnimation()
    {
        yield return new WaitForSeconds(1.5f);
        StopSmashAnimation();
    }
    private void StopSmashAnimation()
    {
        visualAnimator.SetBool("smashBool", false);
    }
}
