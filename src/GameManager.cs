/*
 * Runs the menu flow and the pause and restart rules for a Unity cricket batting game. UI buttons
 * call its public methods to switch panels and to store the chosen mode, batting side, difficulty
 * and over count. Other components read those choices back through the read-only properties. The
 * private isGameStart flag, set by StartGame and StopGame, decides whether Escape pauses the game
 * or quits it, and whether pausing also hides the batsman. RestartGame clears static state in the
 * bat and bowling managers before it reloads scene 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using System.Collections;

public class GameManager : MonoBehaviour {

    public BowlingManager bowlingManager;

    public GameObject titlePanel;
    public GameObject parentMenuPanel;
    public GameObject mainMenuPanel;
    public GameObject gameUIPanel;
    public GameObject menuPanel;
    public GameObject homePanel;
    public GameObject modesPanel;
    public GameObject dravatixPanel;
    public GameObject matchSettingPanel;
    public GameObject difficultyPanel;
    public GameObject overPanel;
    public GameObject pausePanel;
    public GameObject optionsPanel;
    public Text bowlStatusText;
    public Text shotTimingText;
    public Image indicatorImage;
    /// <summary>
    /// Static, so it keeps its value when the scene reloads; InitMainMenu is the only shown code
    /// that sets it back to false.
    /// </summary>
    public static bool tapBool = false;
    /// <summary>
    /// Stays false while menus are shown; Update, PauseGame and ResumeGame branch on it.
    /// </summary>
    private bool isGameStart = false;
    private bool isPaused = false;
 
    private BatManager batManager;
    private ScoreManager scoreManager;
    private GameMode gameMode;
    private GameDifficulty gameDifficulty;
    private BattingStyle battingStyle;
    private Over over;
    private AsyncOperation asynOp;
    private AudioManager audioManager;
    private AdManager adManager;

    public bool IsPaused
    {
        get { return isPaused;}
    }
    public GameMode GameMode
    {
        get { return gameMode; }        
    }
    public GameDifficulty GameDifficulty
    {
        get { return gameDifficulty;}
    }
    public BattingStyle BattingStyle
    {
        get { return battingStyle;}
    }
    public Over Over
    {
        get { return over; }
    }

    // Use this for initialization
    void Start () {
        // Clearing the flag first means Escape quits the app rather than pausing until a match is
        // started.
        StopGame();
        batManager = GetComponent<BatManager>();
        scoreManager = GetComponent<ScoreManager>();
        audioManager = GetComponent<AudioManager>();
        adManager = GetComponent<AdManager>();
        InitMainMenu();
    }

    /// <summary>
    /// Puts the panels into their first-launch layout: title screen visible, menu hierarchy hidden,
    /// home sub-panel selected.
    /// </summary>
    private void InitMainMenu()
    {
        gameUIPanel.SetActive(false);
        mainMenuPanel.SetActive(true);
        parentMenuPanel.SetActive(false);
        titlePanel.SetActive(true);
        menuPanel.SetActive(false);
        matchSettingPanel.SetActive(false);
        optionsPanel.SetActive(false);
        tapBool = false;
        ToHomePanel();
    }

    /// <summary>
    /// Moves from the title screen to the menu, showing an interstitial ad only when the ad manager
    /// reports one ready.
    /// </summary>
    public void TapToStart()
    {
        titlePanel.SetActive(false);
        parentMenuPanel.SetActive(true);
        menuPanel.SetActive(true);
        if (adManager.IsAdReady)
        {
            adManager.ShowInterstitialAd();
        }
    }

    public void SetBowlingStatus(string _str)
    {
        bowlStatusText.text = _str;
    }
    public void SetShotTiming(string _str)
    {
        shotTimingText.text = _str;
    }
    public void ClearLastBowlStatus()
    {
        bowlStatusText.text = string.Empty;
        shotTimingText.text = string.Empty;
    }
    public void StartGame()
    {
        isGameStart = true;
    }
    public void StopGame()
    {
        isGameStart = false;
    }
    /// <summary>
    /// Resuming restores Time.timeScale to 1 before the reload, so a restart from the pause menu
    /// does not load a frozen scene.
    /// </summary>
    public void RestartGame()
    {
        StopGame();
        ResumeGame();
        // Static values outlive a scene load, so both managers have to clear theirs or the next
        // match would inherit the old state.
        batManager.ResetStaticValue();
        BowlingManager.ResetStaticValue();
        if (bowlingManager._ballTransform != null)
        {
               DestroyObject(bowlingManager._ballTransform);
        }             
        StartCoroutine(LoadLevelAsync());
    }
    IEnumerator LoadLevelAsync()
    {
        // Scene build index 0 is reloaded, so restarting also returns the player to the start of
        // the menu flow.
        asynOp = SceneManager.LoadSceneAsync(0);
        yield return asynOp;
        asynOp.allowSceneActivation = true;
    }
    /// <summary>
    /// Freezing time and showing the pause panel happen on every call, but the paused state and the
    /// hidden batsman apply only during a match.
    /// </summary>
    public void PauseGame()
    {
        Time.timeScale = 0.0f;
        pausePanel.SetActive(true);
        if (isGameStart)
        {
            isPaused = true;
            batManager.HideBatsman();
        }
    }
    /// <summary>
    /// During a match this shows the batsman for the stored batting side again; the controller
    /// comes back only if BatManager.hitBool is false.
    /// </summary>
    public void ResumeGame()
    {
        Time.timeScale = 1.0f;
        pausePanel.SetActive(false);
        if (isGameStart)
        {
            isPaused = false;
            if (battingStyle.Equals(BattingStyle.RightHanded))
            {
                batManager.ShowRightHandBatsmen();
                if(!BatManager.hitBool)
                {
                    batManager.ShowRightHandController();
                }
            }
            else if (battingStyle.Equals(BattingStyle.LeftHanded))
            {
                batManager.ShowLeftHandBatsmen();
                if (!BatManager.hitBool)
                {
                    batManager.ShowLeftHandController();
                }
            }
        }
    }
    public bool GameRunningStatus()
    {
        return this.isGameStart;
    }
    /// <summary>
    /// Rebuilds the first-launch panel layout and then applies the tap-to-start step, so the player
    /// lands directly on the menu.
    /// </summary>
    public void ToMenuScene()
    {
        InitMainMenu();
        TapToStart();
    }
    /// <summary>
    /// Swaps the menu for the game UI. Quick match sets up the target and waits for the dialog to
    /// close before choosing a batsman; practice chooses the batsman at once.
    /// </summary>
    public void ToGameScene()
    {
        mainMenuPanel.SetActive(false);
        gameUIPanel.SetActive(true);
        if (gameMode.Equals(GameMode.QuickMatch))
        {
            scoreManager.SetQuickMatchScore();
        }
        else if(gameMode.Equals(GameMode.PracticeMatch))
        {
            switch (battingStyle)
            {
                case BattingStyle.LeftHanded:
                    batManager.SelectLeftHandBatsman();
                    break;
                case BattingStyle.RightHanded:
                    batManager.SelectRightHandBatsman();
                    break;
            }
        }
        // Background music is stopped only when music is enabled in the audio manager.
        if (audioManager.MusicBool)
        {  
            audioManager.StopBgMusic();
        }
    }
    public void ToDravatixGamesPanel()
    {
        homePanel.SetActive(false);
        modesPanel.SetActive(false);
        dravatixPanel.SetActive(true);
        if (adManager.IsAdReady)
        {
            adManager.ShowInterstitialAd();
        }
    }
    public void ToHomePanel()
    {
        dravatixPanel.SetActive(false);
        modesPanel.SetActive(false);
        homePanel.SetActive(true);
    }
    public void ToModesPanel()
    {
        homePanel.SetActive(false);
        dravatixPanel.SetActive(false);
        modesPanel.SetActive(true);
        if (adManager.IsAdReady)
        {
            adManager.ShowInterstitialAd();
        }
    }
    /// <summary>
    /// Quick match shows the over and difficulty choices on the match settings panel; practice
    /// hides both because it uses neither.
    /// </summary>
    public void SelectQuickMatch()
    {
        gameMode = GameMode.QuickMatch;
        menuPanel.SetActive(false);
        overPanel.SetActive(true);
        difficultyPanel.SetActive(true);
        matchSettingPanel.SetActive(true);
    }
    public void SelectPracticeMatch()
    {
        gameMode = GameMode.PracticeMatch;
        menuPanel.SetActive(false);
        overPanel.SetActive(false);
        difficultyPanel.SetActive(false);
        matchSettingPanel.SetActive(true);
    }
    
    public void SetRightHand()
    {
       battingStyle = BattingStyle.RightHanded;
    }
    public void SetLeftHand()
    {
        battingStyle = BattingStyle.LeftHanded;
    }
    public void SetEasyDifficulty()
    {
        gameDifficulty = GameDifficulty.Easy;
    }
    public void SetMediumDifficulty()
    {
        gameDifficulty = GameDifficulty.Medium;
    }
    public void SetHardDifficulty()
    {
        gameDifficulty = GameDifficulty.Hard;
    }
    /// <summary>
    /// The over count is read later by ScoreManager.SetQuickMatchScore to size the match and its
    /// target.
    /// </summary>
    public void SetFiveOverMatch()
    {
        over = Over.Five;
    }
    public void SetTenOverMatch()
    {
        over = Over.Ten;
    }
    public void SetFifteenOverMatch()
    {
        over = Over.Fifteen;
    }
    public void QuitGame()
    {
        adManager.ClearAdInstance();
        Application.Quit();
    }
    public void ShowOptionPanel()
    {
        menuPanel.SetActive(false);
        optionsPanel.SetActive(true);
    }
    
    // Update is called once per frame
    void Update () {
        // During a match Escape toggles pause; outside a match it clears the ad instance and
        // quits.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (isGameStart)
            {
                if (!isPaused)
                {
                    PauseGame();
                }
                else
                {
                    ResumeGame();
                }
            }
            else
            {
                QuitGame();
            }
        }
    }
    /// <summary>
    /// Opens an external store page with Application.OpenURL.
    /// </summary>
    public void RealRummyAddress()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.cardgame&hl=en");
    }
    public void MoreDravatixGames()
    {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Example%20Studio&hl=en");
    }
}
