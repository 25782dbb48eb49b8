// The start: does the host's part for the game's scripts. It builds scene 0 with the inspector values the scripts'
// fields expect (placeholder sprites and clips), runs the frame loop and takes typed input, one line each:
//   GameManager.TapToStart             a public method of the active object holding that component
//   BowlingManager.IsPlayerControlled true   a public property of such a component
//   dialogPanel.SetActive false        a method of the scene object of that name
//   key Escape | axis Horizontal 0.5 | wait 1.5
// The screen is printed after each line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Every object made through Panel, in build order. Screen names those still active in
    /// hierarchy on its "shown:" line, so the batsmen, targetGO, bowlerSideLock and hand
    /// controllers appear there beside the menu panels.
    /// </summary>
    private static readonly List<GameObject> shown = new List<GameObject>();

    public static void Main()
    {
        // Start loads scene 0 and runs its first frame, so the first screen already shows what the
        // scripts' Start methods set up.
        Start();
        Console.Write(Screen());
        string line;
        // QuitRequested is tested before reading, so no further line is read after
        // Application.Quit; end of input also ends the loop.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Execute(line);
            Console.Write(Screen());
        }
    }

    public static void Start()
    {
        // Invariant culture makes typed numbers parse, and printed positions format, with a dot
        // whatever the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // LoadScene runs BuildScene and then Awake; the Step after it calls Start and the first
        // Update.
        Engine.RegisterScene(0, BuildScene);
        Engine.LoadScene(0);
        Engine.Step();
    }

    public static void Execute(string line)
    {
        // Words are split on spaces only, so an object whose name has a space, such as "Main
        // Camera", can't be named as a target.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        try
        {
            switch (words[0])
            {
                // wait runs Math.Round(seconds / 0.02) frames of its own: "wait 1.5" gives 75
                // Steps and "wait 0.005" none. It returns early, so no extra Step follows.
                case "wait":
                    Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    return;
                case "key":
                    // The key goes into Input.keysDown and the Step below runs Update with it.
                    // Step clears it at the frame's end, so a key is down for one frame only.
                    Engine.PressKey(Enum.Parse<KeyCode>(words[1]));
                    break;
                case "axis":
                    // An axis keeps its value over later frames until it is set again.
                    Engine.SetAxis(words[1], float.Parse(words[2], CultureInfo.InvariantCulture));
                    break;
                default:
                    Invoke(words[0], words.Skip(1).ToArray());
                    break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is InvalidOperationException)
        {
            // Wrong input ends here: a missing word gives IndexOutOfRangeException and a bad
            // number FormatException. An unknown key, or a target with no dot (Substring with -1),
            // gives ArgumentException, and an unresolved member InvalidOperationException. The
            // line is echoed with "?" and no frame runs. An exception thrown inside an invoked
            // method arrives wrapped in TargetInvocationException and isn't caught.
            Console.WriteLine("? " + line);
            return;
        }
        // Every accepted key, axis or call is followed by exactly one frame, and that frame is
        // when the scripts see it.
        Engine.Step();
    }

    // Owner.Member: a component on an active object, else the scene object of that name.
    private static void Invoke(string target, string[] args)
    {
        // LastIndexOf takes the last dot: "BowlingManager.IsPlayerControlled" gives owner
        // "BowlingManager" and member "IsPlayerControlled".
        int dot = target.LastIndexOf('.');
        string owner = target.Substring(0, dot), member = target.Substring(dot + 1);
        // Components are matched by exact type name, on active objects only, and the first match
        // in scene order wins. If none matches, any scene object of that name is taken, active or
        // not; that is how "dialogPanel.SetActive false" reaches an inactive panel.
        object obj = Engine.Objects.Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<Component>()).FirstOrDefault(c => c.GetType().Name == owner)
            ?? (object)Engine.Objects.FirstOrDefault(go => go.name == owner);
        PropertyInfo property = obj?.GetType().GetProperty(member);
        MethodInfo method = obj?.GetType().GetMethod(member);
        // A writable property wins over a method of the same name and takes only the first word,
        // converted to its type ("true" to bool, "0.5" to float). A read-only property falls
        // through to the method.
        if (property != null && property.CanWrite)
        {
            property.SetValue(obj, Convert.ChangeType(args[0], property.PropertyType, CultureInfo.InvariantCulture));
        }
        else if (method != null)
        {
            ParameterInfo[] parameters = method.GetParameters();
            // Parameter i takes word i converted to its type. Fewer words than parameters throw
            // IndexOutOfRangeException before the call; extra words are ignored.
            method.Invoke(obj, parameters.Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
        }
        else
        {
            // Also reached when neither a component nor an object matched, since obj is then null.
            throw new InvalidOperationException();
        }
    }

    public static string Screen()
    {
        StringBuilder screen = new StringBuilder("----\n");
        screen.AppendLine("shown: " + string.Join(" ", shown.Where(go => go.activeInHierarchy).Select(go => go.name)));
        // Every Text on an active object, with its line breaks turned into " | " so each stays on
        // one screen line.
        foreach (Text text in Find<Text>()) screen.AppendLine(text.gameObject.name + ": " + text.text.Replace("\n", " | "));
        // The toggles line appears only when some Toggle is on an active object, and then names
        // those that are on.
        if (Find<Toggle>().Any()) screen.AppendLine("toggles on: " + string.Join(" ", Find<Toggle>().Where(t => t.isOn).Select(t => t.gameObject.name)));
        GameManager game = Find<GameManager>().FirstOrDefault();
        if (game != null)
        {
            // Only an exact g of 1 with r of 0 reads as green. So Color.green and Color.cyan both
            // print green, while yellow and white print white.
            Color c = game.indicatorImage.color;
            screen.AppendLine("hit window: " + (c.g == 1 && c.r == 0 ? "green" : "white") + ", shot indicator: " + game.GetComponent<BatManager>().swingTimeIndicator.fillAmount.ToString("F2"));
            ScoreManager score = game.GetComponent<ScoreManager>();
            // Printed only while the smash animator's "smashBool" is set; the two sprite names
            // tell which placeholder art sits in each container.
            if (score.visualAnimator.GetBool("smashBool")) screen.AppendLine("smash: " + score.smashImageContainer.sprite.name + " " + score.smashScoreContainer.sprite.name);
            screen.AppendLine("ads shown: " + game.GetComponent<AdManager>().interstitialsShown);
            if (game.bowlingManager.targetGO.activeInHierarchy) screen.AppendLine("marker: " + game.bowlingManager.targetGO.transform.position);
        }
        // The ball prefab left Engine.Objects in Prefab, so only balls in play are listed, active
        // or not.
        foreach (GameObject ball in Engine.Objects.Where(go => go.CompareTag("Ball"))) screen.AppendLine("ball: " + ball.transform.position);
        foreach (AudioSource source in Engine.Objects.SelectMany(go => go.GetComponents<Component>()).OfType<AudioSource>())
        {
            if (source.played.Count > 0) screen.AppendLine("sounds: " + string.Join(" ", source.played));
            // Each source's list is emptied once printed, so "sounds:" names only what played
            // since the previous screen; sources on inactive objects count too.
            source.played.Clear();
            if (source.isPlaying) screen.AppendLine("playing: " + source.clip.name);
        }
        // At timeScale 0 each Step has deltaTime 0, so time stands still and physics is skipped.
        if (Time.timeScale == 0) screen.AppendLine("time stopped");
        return screen.ToString();
    }

    private static IEnumerable<T> Find<T>() where T : Component
    {
        // Active objects only, and at most one T per object, the first.
        return Engine.Objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<T>()).Where(c => c != null);
    }

    private static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.position = new Vector3(x, y, z);
        if (parent != null) go.transform.SetParent(parent.transform);
        // Activation comes last, so an object asked for as inactive is built inactive.
        go.SetActive(active);
        return go;
    }

    private static GameObject Panel(string name, GameObject parent, bool active = true)
    {
        GameObject panel = Make(name, parent, active: active);
        // Registering here is what puts the object on the screen's "shown:" line.
        shown.Add(panel);
        return panel;
    }

    private static T Ui<T>(string name, GameObject parent) where T : Component, new()
    {
        // The new child is always active itself; whether it shows depends on its parents.
        return Make(name, parent).AddComponent<T>();
    }

    private static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool isTrigger)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        box.isTrigger = isTrigger;
        return box;
    }

    /// <summary>
    /// Placeholder assets carry only a name, which Screen prints for smash sprites and playing
    /// clips.
    /// </summary>
    private static Sprite Art(string name) { return new Sprite { name = name }; }
    private static AudioClip Clip(string name) { return new AudioClip { name = name }; }

    // Scene 0: menus and game UI, the managers, the bowler, the batsmen, the pitch and its boundaries.
    private static void BuildScene()
    {
        // The list is rebuilt on each load, since a reload destroys the old panels.
        shown.Clear();
        GameObject canvas = Make("Canvas");
        GameObject mainMenuPanel = Panel("mainMenuPanel", canvas);
        GameObject titlePanel = Panel("titlePanel", mainMenuPanel);
        GameObject parentMenuPanel = Panel("parentMenuPanel", mainMenuPanel);
        GameObject menuPanel = Panel("menuPanel", parentMenuPanel);
        GameObject matchSettingPanel = Panel("matchSettingPanel", parentMenuPanel);
        GameObject optionsPanel = Panel("optionsPanel", parentMenuPanel);
        GameObject gameUIPanel = Panel("gameUIPanel", canvas);
        GameObject gameHUD = Panel("gameHUD", gameUIPanel, false);
        GameObject quickModePanel = Panel("quickModePanel", gameHUD, false);
        GameObject bowlingOptPanel = Panel("bowlingOptPanel", gameHUD, false);
        GameObject dialogPanel = Panel("dialogPanel", gameUIPanel, false);
        // The object named "visualAnimator" holds the smash Animator and, as children, the two
        // smash image containers.
        GameObject smash = Make("visualAnimator", gameUIPanel);

        // The managers share one object because Screen reaches BatManager, ScoreManager and
        // AdManager through game.GetComponent. A typed "GameManager.X" finds the GameManager
        // component before the object of that name.
        GameObject managers = Make("GameManager");
        GameManager game = managers.AddComponent<GameManager>();
        BatManager bat = managers.AddComponent<BatManager>();
        ScoreManager score = managers.AddComponent<ScoreManager>();
        AudioManager audio = managers.AddComponent<AudioManager>();
        managers.AddComponent<AdManager>();
        managers.AddComponent<AudioSource>();
        managers.AddComponent<ShotClass>();

        GameObject cameraObject = Make("Main Camera", null, 0, 2.5f, 11);
        CameraScript cameraScript = cameraObject.AddComponent<CameraScript>();
        cameraScript.smoothValue = 5f;
        // camPosA matches the camera's start position; camPosB is higher and further back;
        // focusPoint sits at the batsmen's z of -14.6.
        cameraScript.camPosA = Make("camPosA", null, 0, 2.5f, 11).transform;
        cameraScript.camPosB = Make("camPosB", null, 0, 4f, 16).transform;
        cameraScript.focusPoint = Make("focusPoint", null, 0, 0.5f, -14.6f).transform;
        cameraScript.gameManager = game;

        game.titlePanel = titlePanel;
        game.parentMenuPanel = parentMenuPanel;
        game.mainMenuPanel = mainMenuPanel;
        game.gameUIPanel = gameUIPanel;
        game.menuPanel = menuPanel;
        game.homePanel = Panel("homePanel", menuPanel);
        game.modesPanel = Panel("modesPanel", menuPanel);
        game.dravatixPanel = Panel("dravatixPanel", menuPanel);
        game.matchSettingPanel = matchSettingPanel;
        game.overPanel = Panel("overPanel", matchSettingPanel);
        game.difficultyPanel = Panel("difficultyPanel", matchSettingPanel);
        game.pausePanel = Panel("pausePanel", gameUIPanel, false);
        game.optionsPanel = optionsPanel;
        game.bowlStatusText = Ui<Text>("bowlStatusText", gameUIPanel);
        game.shotTimingText = Ui<Text>("shotTimingText", gameUIPanel);
        game.indicatorImage = Ui<Image>("indicatorImage", gameUIPanel);

        audio.gameAudioSource = Make("gameAudioSource").AddComponent<AudioSource>();
        audio.bgAudioClip = Clip("bgAudioClip");
        audio.crowdAudioClip = Clip("crowdAudioClip");
        audio.hitAudioClip = Clip("hitAudioClip");
        audio.booAudioClip = Clip("booAudioClip");
        audio.musicTBtn_ON = Ui<Toggle>("musicTBtn_ON", optionsPanel);
        audio.musicTBtn_OFF = Ui<Toggle>("musicTBtn_OFF", optionsPanel);
        audio.sfxTBtn_ON = Ui<Toggle>("sfxTBtn_ON", optionsPanel);
        audio.sfxTBtn_OFF = Ui<Toggle>("sfxTBtn_OFF", optionsPanel);

        GameObject ground = Make("ground");
        // A centre y of -0.5 with height 1 puts the ground's top surface at y 0, where the stumps
        // and batsmen stand.
        Box(ground, new Vector3(0, -0.5f, -14.6f), new Vector3(200, 1, 200), false);
        // The boundary trigger spans x -50..50, y -10..50 and z -64.6..35.4. BallScript scores a
        // four or a six when a hit ball leaves it.
        Box(Make("boundary"), new Vector3(0, 20, -14.6f), new Vector3(100, 60, 100), true).gameObject.AddComponent<BoundaryScript>();
        GameObject destroyer = Make("destroyerScript");
        // A trigger behind the stumps: x -3..3, y 0..4, z -20..-17.
        Box(destroyer, new Vector3(0, 2, -18.5f), new Vector3(6, 4, 3), true);

        // The "Stumps" tag is what BallScript checks to call a wicket. A box 0.71 tall centred at
        // y 0.355 has its base at the pivot.
        GameObject stumpPrefab = Engine.Prefab(Make("stumpPrefab"));
        stumpPrefab.tag = "Stumps";
        Box(stumpPrefab, new Vector3(0, 0.355f, 0), new Vector3(0.23f, 0.71f, 0.05f), false);
        // The stumps stand on the line z -16, the line PitchBoundary's ranges aim at.
        StumpManager stumps = Make("stumpParent", null, 0, 0, -16).AddComponent<StumpManager>();
        stumps.stumpPrefab = stumpPrefab;
        stumps.stumpParent = stumps.transform;

        // One material object is given both to the ball prefab's collider and to BowlingManager.
        PhysicMaterial ballMaterial = new PhysicMaterial { name = "ballMaterial", bounciness = 0.6f };
        // The "Ball" tag is what Screen lists balls by.
        GameObject ball = Engine.Prefab(Make("Ball"));
        ball.tag = "Ball";
        ball.AddComponent<Rigidbody>().mass = 0.16f;
        SphereCollider sphere = ball.AddComponent<SphereCollider>();
        sphere.radius = 0.036f;
        sphere.sharedMaterial = ballMaterial;
        ball.AddComponent<BallScript>();

        // The manager starts at the left launch point (-0.8, 2, 5.5), the x that PitchBoundary's
        // RS ranges assume.
        BowlingManager bowling = Make("bowlingManager", null, -0.8f, 2, 5.5f).AddComponent<BowlingManager>();
        bowling.bowlingSideLeftTrans = Make("bowlingSideLeftTrans", null, -0.8f, 2, 5.5f).transform;
        bowling.bowlingSideRightTrans = Make("bowlingSideRightTrans", null, 0.8f, 2, 5.5f).transform;
        bowling.bowlerLeftPos = Make("bowlerLeftPos", null, -1.2f, 0, 7.5f).transform;
        bowling.bowlerRightPos = Make("bowlerRightPos", null, 1.2f, 0, 7.5f).transform;
        GameObject bowler = Make("bowlerTransform", null, -1.2f, 0, 7.5f);
        bowling.bowlerTransform = bowler.transform;
        bowling.bowlerAnimator = bowler.AddComponent<Animator>();
        // Both are registered as shown but built inactive, so each appears on the screen only once
        // a script activates it.
        bowling.targetGO = Panel("targetGO", null, false);
        bowling.bowlerSideLock = Panel("bowlerSideLock", bowlingOptPanel, false);
        bowling.moveSpeed = 5f;
        bowling.ballPrefabs = ball;
        bowling.ballMaterial = ballMaterial;
        bowling.gameManager = game;
        bowling.batManager = bat;
        bowling.cameraScript = cameraScript;
        game.bowlingManager = bowling;

        // Shot power lies between 4 and 9.
        bat.maxShotpower = 9f;
        bat.minShotPower = 4f;
        bat.destroyerScript = destroyer.AddComponent<Destroyer>();
        bat.swingTimeIndicator = Ui<Image>("swingTimeIndicator", gameUIPanel);
        bat.perfectColor = Color.yellow;
        bat.rightHandController = Panel("rightHandController", gameUIPanel);
        bat.leftHandController = Panel("leftHandController", gameUIPanel);
        // Both batsmen are built alike, at z -14.6 with a 3 by 3 by 4 trigger. Only the hand, the
        // name and the BatManager fields they fill differ.
        foreach (BattingStyle style in new[] { BattingStyle.RightHanded, BattingStyle.LeftHanded })
        {
            GameObject batsman = Panel(style == BattingStyle.RightHanded ? "rightHandPrefab" : "leftHandPrefab", null);
            batsman.transform.position = new Vector3(0, 0, -14.6f);
            Box(batsman, new Vector3(0, 1.5f, 0.1f), new Vector3(3, 3, 4), true);
            SwingBat swing = batsman.AddComponent<SwingBat>();
            swing._ballPrefab = ball.transform;
            swing.batManager = bat;
            swing.myBattingStyle = style;
            swing.gameManager = game;
            swing.cameraScript = cameraScript;
            swing.ballLauncher = bowling;
            if (style == BattingStyle.RightHanded)
            {
                bat.rightHandPrefab = batsman;
                bat.rightHandedAnimator = batsman.AddComponent<Animator>();
            }
            else
            {
                bat.leftHandPrefab = batsman;
                bat.leftHandedAnimator = batsman.AddComponent<Animator>();
            }
        }

        // The score texts sit under gameHUD and targetText under quickModePanel, which start
        // inactive, so Screen shows them only once those panels are activated.
        score.scoreText = Ui<Text>("scoreText", gameHUD);
        score.currentOverText = Ui<Text>("currentOverText", gameHUD);
        score.runText = Ui<Text>("runText", gameHUD);
        score.targetText = Ui<Text>("targetText", quickModePanel);
        score.bowlerTypeText = Ui<Text>("bowlerTypeText", gameUIPanel);
        score.dialogHeaderText = Ui<Text>("dialogHeaderText", dialogPanel);
        score.dialogText = Ui<Text>("dialogText", dialogPanel);
        score.gameHUD = gameHUD;
        score.dialogPanel = dialogPanel;
        score.bowlingOptPanel = bowlingOptPanel;
        score.quickModePanel = quickModePanel;
        score.ballLauncher = bowling;
        score.batManager = bat;
        score.stumpManager = stumps;
        score.visualAnimator = smash.AddComponent<Animator>();
        score.smashImageContainer = Ui<Image>("smashImageContainer", smash);
        score.smashScoreContainer = Ui<Image>("smashScoreContainer", smash);
        score.smashSprite = Art("smashSprite");
        score.bowledSprite = Art("bowledSprite");
        score.fourSprite = Art("fourSprite");
        score.sixSprite = Art("sixSprite");
        score.maskSprite = Art("maskSprite");
    }
}
