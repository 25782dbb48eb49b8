/*
 * Each test starts from deleted PlayerPrefs and a freshly built scene, then drives the game with
 * command lines passed to Program.Execute (menu buttons such as "GameManager.TapToStart", and
 * "axis", "key" and "wait" lines) and with Engine.Step or Engine.Run frames. It then checks panel
 * visibility, UI texts, audio, and ball positions and velocities. The tests share static state:
 * Time.timeScale, static flags on the game's managers, Console output and the engine's object
 * list. That is why parallel runs are turned off and NewGame resets those statics before each
 * Program.Start. The helpers find objects by name, by component type, or by the Ball tag.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the example's scene 0 afresh and drives it with the typed input of the start.
public class GameTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so this runs before each one. Deleting
    /// PlayerPrefs first stops options saved by an earlier test, such as music off, from changing
    /// this one's start.
    /// </summary>
    public GameTests()
    {
        PlayerPrefs.DeleteAll();
        NewGame();
    }

    /// <summary>
    /// Resets statics that outlive a scene before Program.Start rebuilds it. The time scale goes
    /// back to 1 because pause and the bowler options panel set it to 0. The quit flag and the bat
    /// and bowling flags are cleared too. The options test calls this alone, without clearing
    /// PlayerPrefs, to see saved settings survive a restart.
    /// </summary>
    private static void NewGame()
    {
        Time.timeScale = 1f;
        Engine.QuitRequested = false;
        BatManager.hitBool = false;
        BowlingManager.isballPathDefined = false;
        Program.Start();
    }

    private static void Do(params string[] lines)
    {
        foreach (string line in lines) Program.Execute(line);
    }

    /// <summary>
    /// First throws when no object has that name, so a misspelt name fails the test at once instead
    /// of yielding null.
    /// </summary>
    private static GameObject Obj(string name) { return Engine.Objects.First(go => go.name == name); }
    /// <summary>
    /// Returns the first non-null component of type T in Engine.Objects order; throws when no
    /// object carries one.
    /// </summary>
    private static T Get<T>() where T : Component { return Engine.Objects.Select(go => go.GetComponent<T>()).First(c => c != null); }
    private static string Text(string name) { return Obj(name).GetComponent<Text>().text; }
    private static bool Shown(string name) { return Obj(name).activeInHierarchy; }
    /// <summary>
    /// Null when no Ball-tagged object exists; a destroyed ball also compares equal to null, so
    /// tests use this as "no delivery in play".
    /// </summary>
    private static GameObject Ball { get { return Engine.Objects.FirstOrDefault(go => go.CompareTag("Ball")); } }
    /// <summary>
    /// Sound effects are checked through the AudioSource on the GameManager's object, whose played
    /// list collects clip names.
    /// </summary>
    private static AudioSource Sfx { get { return Get<GameManager>().GetComponent<AudioSource>(); } }

    /// <summary>
    /// Allows one Engine.Step per fixedDeltaTime of the budget; with a 0.02 s step, 5 seconds gives
    /// 250 steps. The condition is checked again after the loop, so a change made by the last step
    /// still counts.
    /// </summary>
    private static bool RunUntil(Func<bool> condition, float seconds)
    {
        for (int frame = 0; frame < seconds / Time.fixedDeltaTime && !condition(); frame++) Engine.Step();
        return condition();
    }

    /// <summary>
    /// Walks the menus into a right-handed practice game. With start false it stops before
    /// StartGame and ShowGameHUD, for tests that spawn their own balls.
    /// </summary>
    private static void Practice(bool start = true)
    {
        Do("GameManager.TapToStart", "GameManager.SelectPracticeMatch", "GameManager.SetRightHand", "GameManager.ToGameScene");
        if (start) Do("GameManager.StartGame", "ScoreManager.ShowGameHUD");
    }

    /// <summary>
    /// Picks the target out of the dialog: "Need 150 run in 10 over, to win the match." gives 150.
    /// If the text does not match, the group value is empty and int.Parse throws.
    /// </summary>
    private static int QuickMatch(string overs, string difficulty)
    {
        Do("GameManager.TapToStart", "GameManager.SelectQuickMatch", "GameManager.Set" + overs + "OverMatch", "GameManager.Set" + difficulty + "Difficulty", "GameManager.SetLeftHand", "GameManager.ToGameScene");
        return int.Parse(Regex.Match(Text("dialogText"), @"^Need (\d+) run").Groups[1].Value);
    }

    /// <summary>
    /// Closes the target dialog and hides its panel before starting, the same order a player goes
    /// through.
    /// </summary>
    private static void Play()
    {
        Do("ScoreManager.DialogBoxCloseBtn", "dialogPanel.SetActive false", "GameManager.StartGame", "ScoreManager.ShowGameHUD");
    }

    /// <summary>
    /// Copies the bowling manager's ball prefab and sets its position and velocity directly,
    /// bypassing the bowler.
    /// </summary>
    private static GameObject Spawn(Vector3 at, Vector3 velocity)
    {
        GameObject ball = UnityEngine.Object.Instantiate(Get<BowlingManager>().ballPrefabs);
        ball.transform.position = at;
        ball.GetComponent<Rigidbody>().velocity = velocity;
        return ball;
    }

    /// <summary>
    /// The finally block puts the real console back even if the action throws, so later tests do
    /// not write into a discarded StringWriter.
    /// </summary>
    private static string Output(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try { action(); } finally { Console.SetOut(console); }
        return output.ToString();
    }

    [Fact]
    public void Start_ShowsTitleAndHomePlaysMusicAndSetsToggles()
    {
        Assert.True(Shown("titlePanel") && Obj("homePanel").activeSelf);
        Assert.False(Shown("menuPanel"));
        AudioSource music = Get<AudioManager>().gameAudioSource;
        Assert.True(music.isPlaying);
        Assert.Equal("bgAudioClip", music.clip.name);
        Assert.True(Obj("musicTBtn_ON").GetComponent<Toggle>().isOn && Obj("sfxTBtn_ON").GetComponent<Toggle>().isOn);
    }

    [Fact]
    public void TapToStart_ShowsMenuAndAnAd()
    {
        Do("GameManager.TapToStart");
        Assert.True(Shown("menuPanel"));
        Assert.False(Shown("titlePanel"));
        Assert.Equal(1, Get<AdManager>().interstitialsShown);
    }

    [Fact]
    public void Panels_SwitchAndStoreLinksOpen()
    {
        Do("GameManager.TapToStart", "GameManager.ToModesPanel");
        Assert.True(Shown("modesPanel") && !Shown("homePanel"));
        Do("GameManager.ToDravatixGamesPanel");
        Assert.True(Shown("dravatixPanel") && !Shown("modesPanel"));
        Do("GameManager.ToHomePanel");
        Assert.True(Shown("homePanel") && !Shown("dravatixPanel"));
        string opened = Output(() => Do("GameManager.RealRummyAddress", "GameManager.MoreDravatixGames"));
        Assert.Contains("Open URL: https://play.google.com/store/apps/details?id=", opened);
        Assert.Contains("Open URL: https://play.google.com/store/apps/developer?id=", opened);
    }

    [Fact]
    public void Options_MusicAndSoundEffectsKeptAcrossRestart()
    {
        Do("GameManager.TapToStart", "GameManager.ShowOptionPanel");
        Assert.True(Shown("optionsPanel"));
        Do("AudioManager.SetMusicOFF", "AudioManager.SetSFXOFF");
        Assert.False(Get<AudioManager>().gameAudioSource.isPlaying);

        NewGame();
        Assert.False(Get<AudioManager>().gameAudioSource.isPlaying);
        Assert.True(Obj("musicTBtn_OFF").GetComponent<Toggle>().isOn && Obj("sfxTBtn_OFF").GetComponent<Toggle>().isOn);
        Assert.False(Obj("musicTBtn_ON").GetComponent<Toggle>().isOn);
        ScoreManager.WicketDown();
        Assert.Empty(Sfx.played);
        Do("AudioManager.SetMusicON");
        Assert.True(Get<AudioManager>().gameAudioSource.isPlaying);
    }

    [Fact]
    public void QuickMatchSetup_TargetDialogThenBatsmanThenTarget()
    {
        int target = QuickMatch("Ten", "Hard");
        Assert.Equal("Need " + target + " run in 10 over, to win the match.", Text("dialogText"));
        Assert.InRange(target, 120, 200);
        Assert.Contains(Text("bowlerTypeText"), new[] { "FAST MEDIUM", "FINGER SPIN", "WRIST SPIN" });
        Assert.False(Get<AudioManager>().gameAudioSource.isPlaying);
        Play();
        Assert.True(Shown("leftHandPrefab") && Shown("leftHandController") && !Shown("rightHandPrefab"));
        // The required rate uses integer division: a target of 157 in 10 overs expects "Req.R 15".
        Assert.True(Get<GameManager>().GameRunningStatus() && Shown("quickModePanel"));
        Assert.StartsWith("Target " + target + " run\nReq.R " + (target / 10), Text("targetText"));
    }

    [Fact]
    public void PracticeSetup_ShowsBatsmanAndBowlingOptionsFreezeTime()
    {
        Practice();
        Assert.True(Shown("rightHandPrefab") && Shown("rightHandController") && Shown("bowlingOptPanel"));
        Do("BowlingManager.OpenBowlerOptPanel");
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Shown("rightHandPrefab"));
        // With the time scale at 0, six seconds of frames must pass without any ball being bowled.
        Engine.Run(6f);
        Assert.Null(Ball);
        Do("BowlingManager.CloseBowlerOptPanel");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Shown("rightHandPrefab") && Shown("rightHandController"));
    }

    [Fact]
    public void AutomaticDelivery_ShowsLengthMarkerAndBowlsOneBallToTheBatsman()
    {
        Practice();
        Assert.True(RunUntil(() => Ball != null, 5f));
        Assert.Matches("^(FAST|MEDIUM|SLOW) (FULLLENGTH|GOODLENGTH|SHORTLENGTH|YORKER)$", Text("bowlStatusText"));
        Assert.True(Shown("targetGO") && Shown("bowlerSideLock"));
        Assert.True(Get<BowlingManager>().bowlerAnimator.GetBool("bowlBool"));
        // the camera went back to camPosB and is on its way to camPosA
        float cameraZ = Get<CameraScript>().transform.position.z;
        Assert.InRange(cameraZ, 11.1f, 15.9f);
        GameObject ball = Ball;
        // The indicator turning green marks the batting window; the ball must then be near the
        // batsman, within one unit of the middle.
        Assert.True(RunUntil(() => Get<GameManager>().indicatorImage.color.Equals(Color.green), 2f));
        Assert.InRange(ball.transform.position.x, -1f, 1f);
        Assert.Single(Engine.Objects, go => go.CompareTag("Ball"));
        Assert.True(Get<CameraScript>().transform.position.z < cameraZ);
    }

    [Fact]
    public void SpinDeliveries_AreSlowAndTurnOppositeWaysAfterPitching()
    {
        Practice();
        foreach ((string spinner, float turn) in new[] { ("SetWristSpinner", 1f), ("SetFingerSpinner", -1f) })
        {
            Do("BowlingManager." + spinner);
            Assert.True(RunUntil(() => Ball != null, 12f));
            Assert.Matches("^SLOW (FULLLENGTH|GOODLENGTH)$", Text("bowlStatusText"));
            Rigidbody body = Ball.GetComponent<Rigidbody>();
            float before = body.velocity.x;
            Assert.True(RunUntil(() => body.velocity.y > 0, 1f));
            // At the first upward velocity (the bounce), the sideways speed must have changed by
            // exactly +1 for the wrist spinner and -1 for the finger spinner, to three decimal
            // places.
            Assert.Equal(before + turn, body.velocity.x, 3);
            // Waiting for the ball to vanish keeps the next spinner's delivery from being mistaken
            // for this one.
            Assert.True(RunUntil(() => Ball == null, 5f));
        }
    }

    [Fact]
    public void BowlerSide_MovesLaunchPointAndBallStillReachesBatsman()
    {
        Practice();
        Do("BowlingManager.SetBowlerToRight");
        // An exact float comparison, so the bowler's x must be set to 0.8 and not reached by
        // movement.
        Assert.Equal(0.8f, Get<BowlingManager>().transform.position.x);
        Assert.True(RunUntil(() => Ball != null, 6f));
        Assert.True(RunUntil(() => Get<GameManager>().indicatorImage.color.Equals(Color.green), 2f));
        Assert.InRange(Ball.transform.position.x, -1f, 1f);
    }

    [Fact]
    public void PlayerBowling_AxesMoveAimAndMarkerSpaceBowls()
    {
        Do("GameManager.TapToStart", "GameManager.SelectPracticeMatch", "GameManager.SetRightHand", "GameManager.ToGameScene",
            "BowlingManager.IsPlayerControlled true", "GameManager.StartGame", "ScoreManager.ShowGameHUD");
        // Half a Horizontal axis held for one second must move the aim to about -2.5 on x.
        Do("axis Horizontal 0.5", "wait 1", "axis Horizontal 0");
        BowlingManager bowling = Get<BowlingManager>();
        Assert.InRange(bowling.launchVector.x, -2.6f, -2.4f);
        Vector3 marker = bowling.targetGO.transform.position;
        Assert.True(Shown("targetGO"));
        Do("axis Vertical 0.5", "wait 1", "axis Vertical 0");
        Assert.True(bowling.launchVector.z < -21f);
        Assert.NotEqual(marker, bowling.targetGO.transform.position);
        Assert.Null(Ball);
        Do("key Space");
        Assert.True(Ball.GetComponent<Rigidbody>().velocity.z < -15f);
    }

    [Fact]
    public void Batting_TapInTheWindowHitsTheBallAndTheCameraFollowsIt()
    {
        Practice();
        Assert.True(RunUntil(() => Get<GameManager>().indicatorImage.color.Equals(Color.green), 6f));
        Rigidbody body = Ball.GetComponent<Rigidbody>();
        Vector3 before = body.velocity;
        Do("SwingBat.HitRightBtn");
        Assert.Equal("Too Early", Text("shotTimingText"));
        Assert.InRange(Get<BatManager>().swingTimeIndicator.fillAmount, 0.1f, 0.4f);
        Assert.Contains("hitAudioClip", Sfx.played);
        Assert.True((body.velocity - before).magnitude > 20f);
        Engine.Run(0.5f);
        Transform view = Get<CameraScript>().transform;
        Quaternion look = Quaternion.LookRotation(body.transform.position - view.position);
        // The absolute dot product of two unit quaternions near 1 means the camera's rotation
        // nearly matches looking straight at the ball. The absolute value is needed because q and
        // -q are the same rotation.
        Assert.True(Math.Abs(look.x * view.rotation.x + look.y * view.rotation.y + look.z * view.rotation.z + look.w * view.rotation.w) > 0.95f);
        GameObject hit = body.gameObject;
        Assert.True(RunUntil(() => hit == null, 4f));
        Assert.True(RunUntil(() => Ball != null, 6f));
    }

    [Fact]
    public void TimingBands_EarlyPerfectLateByDistanceFromTheOrigin()
    {
        // Each case starts a new game so score, overs and leftover balls from the previous case
        // cannot interfere. A still ball at z -13 is early, at -14.6 perfect and at -16.2 late.
        foreach ((float z, string timing) in new[] { (-13f, "Too Early"), (-14.6f, "Perfect Shot"), (-16.2f, "Played late") })
        {
            NewGame();
            Practice(false);
            Spawn(new Vector3(0, 1, z), Vector3.zero);
            // The short waits give the game time to take in the spawned ball before the tap and to
            // handle the shot after it.
            Do("wait 0.02", "SwingBat.HitRightBtn", "wait 0.02");
            Assert.Equal(timing, Text("shotTimingText"));
        }
    }

    [Fact]
    public void Runs_SixInTheAirFourAlongTheGroundSingleWhenFielded()
    {
        Practice(false);
        // GetHited is set directly so the ball scores as a struck shot without a swing; 15 upward
        // keeps it in the air.
        Spawn(new Vector3(0, 1, -14.6f), new Vector3(0, 15, 30)).GetComponent<BallScript>().GetHited = true;
        Assert.True(RunUntil(() => Ball == null, 4f));
        Assert.Equal("Six", Text("runText"));
        Assert.Equal("6", Text("scoreText"));
        Assert.Equal("sixSprite", Get<ScoreManager>().smashScoreContainer.sprite.name);
        Assert.Contains("crowdAudioClip", Sfx.played);
        Spawn(new Vector3(0, 0.04f, -14.6f), new Vector3(0, 0, 30)).GetComponent<BallScript>().GetHited = true;
        Assert.True(RunUntil(() => Ball == null, 4f));
        Assert.Equal("Four", Text("runText"));
        Spawn(new Vector3(0, 0.04f, -14.6f), new Vector3(0, 0, 2)).GetComponent<BallScript>().GetHited = true;
        // A slow ground ball must still exist at 3.9 seconds and be gone within the next half
        // second before the single is scored.
        Engine.Run(3.9f);
        Assert.NotNull(Ball);
        Assert.True(RunUntil(() => Ball == null, 0.5f));
        Assert.Equal("One", Text("runText"));
        // The score adds up as 6 + 4 + 1 = 11, and three balls give "0.3".
        Assert.Equal("11", Text("scoreText"));
        Assert.Equal("0.3", Text("currentOverText"));
    }

    [Fact]
    public void QuickMatch_BallAfterBallCountsOversAndRequiredRate()
    {
        int target = QuickMatch("Five", "Easy");
        Play();
        string overs = "", required = Text("targetText");
        Assert.True(RunUntil(() =>
        {
            if (!overs.EndsWith(" " + Text("currentOverText"))) overs += " " + Text("currentOverText");
            return Text("currentOverText") == "1.1";
        }, 60f));
        // The leading two spaces come from an empty over text at the start: "" gets " " appended
        // once and is not added again while it stays empty. After six balls the display reads "1",
        // not "0.6".
        Assert.Equal("  0.1 0.2 0.3 0.4 0.5 1 1.1", overs);
        Assert.NotEqual(required, Text("targetText"));
        Assert.StartsWith("Target " + target + " run", Text("targetText"));
    }

    [Fact]
    public void Overs_EndShortOfTheTargetLosesAndClosingGoesToTitle()
    {
        QuickMatch("Five", "Easy");
        Play();
        // 29 balls make 4 overs and 5 balls, shown as "4.5"; the 30th ball ends the fifth over
        // below the target, which loses.
        for (int ball = 1; ball <= 29; ball++) ScoreManager.CalculateOver();
        Assert.Equal("4.5", Text("currentOverText"));
        Assert.True(Get<GameManager>().GameRunningStatus());
        ScoreManager.CalculateOver();
        Assert.Equal("5", Text("currentOverText"));
        Assert.Equal("Alas !", Text("dialogHeaderText"));
        Assert.True(Shown("dialogPanel") && !Get<GameManager>().GameRunningStatus());
        Do("ScoreManager.DialogBoxCloseBtn");
        Assert.True(Shown("titlePanel"));
    }

    [Fact]
    public void QuickMatch_ReachingTheTargetExactlyWins()
    {
        int target = QuickMatch("Five", "Easy");
        Play();
        // Target minus one singles leave the game running; the next single reaches the target
        // exactly and wins.
        for (int run = 1; run < target; run++) ScoreManager.SetCurrentScore(RunEnum.Single);
        Assert.True(Get<GameManager>().GameRunningStatus());
        ScoreManager.SetCurrentScore(RunEnum.Single);
        Assert.Equal("Cheers !", Text("dialogHeaderText"));
        Assert.False(Get<GameManager>().GameRunningStatus());
    }

    [Fact]
    public void Wicket_UnhitBallOnTheStumpsIsOutStumpsPutBackTenWicketsLose()
    {
        QuickMatch("Five", "Easy");
        StumpManager stumps = Get<StumpManager>();
        GameObject oldStumps = stumps._stumpGO;
        // A ball at z -15 moving further along -z with no hit flag must strike the stumps.
        Spawn(new Vector3(0.1f, 0.4f, -15f), new Vector3(0, 0, -20));
        Assert.True(RunUntil(() => Ball == null, 1f));
        Assert.Equal("OUT", Text("shotTimingText"));
        Assert.Contains("booAudioClip", Sfx.played);
        Assert.Equal("0 / 1", Text("scoreText"));
        Assert.Equal("0.1", Text("currentOverText"));
        Engine.Run(1.1f);
        // The old stumps object was destroyed, so it equals null, and a new one has taken its
        // place.
        Assert.True(oldStumps == null && stumps._stumpGO != null);
        // Nine more wickets bring the total to ten, which ends the match as a loss.
        for (int wicket = 2; wicket <= 10; wicket++) ScoreManager.WicketDown();
        Assert.Equal("Alas !", Text("dialogHeaderText"));
    }

    [Fact]
    public void BallAfterBall_TapBeforeTheWindowMissesAndTheNextBallFollows()
    {
        Practice();
        Assert.True(RunUntil(() => Ball != null, 5f));
        Do("SwingBat.HitLeftBtn");
        Assert.True(RunUntil(() => Ball == null, 3f));
        Assert.DoesNotContain("hitAudioClip", Sfx.played);
        Assert.Equal("0.1", Text("currentOverText"));
        // The tap flag must be cleared after a miss, so it cannot carry over into the next ball.
        Assert.False(GameManager.tapBool);
        Assert.True(RunUntil(() => Ball != null, 6f));
    }

    [Fact]
    public void PauseResumeRestartAndQuit()
    {
        Practice();
        Do("key Escape");
        Assert.True(Shown("pausePanel") && !Shown("rightHandPrefab"));
        Assert.Equal(0f, Time.timeScale);
        Do("key Escape");
        Assert.True(!Shown("pausePanel") && Shown("rightHandPrefab"));
        Assert.Equal(1f, Time.timeScale);
        GameManager before = Get<GameManager>();
        Do("GameManager.RestartGame");
        // Restart destroys the old GameManager, so the stale reference now equals null, and a new
        // one stands at the title screen, not running.
        Assert.True(before == null && Shown("titlePanel") && !Get<GameManager>().GameRunningStatus());
        string output = Output(() => Do("key Escape"));
        // Escape at the title screen clears the ad instance and asks the engine to quit.
        Assert.Contains("Ad: instance cleared", output);
        Assert.True(Engine.QuitRequested);
    }
}
