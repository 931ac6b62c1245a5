/*
 * Exercises the game's jobs end to end by driving it through Play.Do commands and Engine.RunFrame
 * steps, then reading its static state, animator flags, UI text and audio clips. The constructor
 * wipes every piece of shared static state and reloads the scene, so each test starts from the
 * main menu. Helpers such as Run, Swing and RunBesideAPillar chain commands into longer moves, and
 * Die with AssertGameReset backs both reset tests.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job the game offers, then the rules they rest on; each runs on a freshly loaded scene. The tests
/// share the game's static state, so they run one at a time in this one class.
/// </summary>
public class JobsTests
{
    private static Transform Player { get => Play.player.transform; }
    private static PlayerController Controller { get => Play.player.GetComponent<PlayerController>(); }
    /// <summary>
    /// Reads the countdown label. The start-game test expects it to read null once the countdown
    /// ends.
    /// </summary>
    private static string TimerText { get => Timer.timer.GetComponentInChildren<UnityEngine.UI.Text>().text; }

    public JobsTests()
    {
        // Every static field of RoadTile is cast to IList and cleared, so each one must hold a
        // list. This drops tiles and pillars left over from an earlier test.
        foreach (var list in typeof(RoadTile).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        {
            ((IList)list.GetValue(null)).Clear();
        }
        PlayerPrefs.DeleteAll();
        GameData.core = 0;
        GameData.SpeedReset();
        Time.timeScale = 1;
        Input.SetMouseButton(false);
        // A fixed seed makes the random choice of tile kinds and segment counts repeat on every
        // run.
        Random.InitState(7);
        Play.Load();
    }

    private static void Run(params string[] commands)
    {
        foreach (var command in commands)
        {
            // A null result from Play.Do counts as success, so any other result fails the test at
            // the command that caused it.
            Assert.Null(Play.Do(command));
        }
    }

    private static bool Shows(string panel) => Play.canvas.transform.Find(panel).gameObject.activeSelf;
    private static bool Flag(string name) => Play.player.transform.Find("Slim").GetComponent<Animator>().GetBool(name);
    /// <summary>
    /// The height of the arm sprite serves as the arm's length. The tests read more than 0.9 as a
    /// grab and 0 as no arm.
    /// </summary>
    private static float Arm() => HandController.hand.SrTF.GetComponent<SpriteRenderer>().size.y;
    private static RoadTile[] Tiles() => Object.FindObjectsOfType<RoadTile>();
    /// <summary>
    /// Picks the last active segment in roadTiles order. Last with a predicate throws if no segment
    /// is active.
    /// </summary>
    private static Transform LastShown(RoadTile tile) => tile.roadTiles.Last(s => s.gameObject.activeSelf);

    /// <summary>
    /// Presses near the next pillar, swings round it by about the degrees (1.6 a step at 1 unit), releases.
    /// </summary>
    private static void Swing(float degrees)
    {
        // Runs frames until the player is within 2 units of the first queued pillar, which is the
        // grab range. If the player never gets that close, the loop does not end.
        Vector3 pillar = RoadTile.columns[0].position;
        while (Vector3.Distance(Player.position, pillar) >= 2)
        {
            Engine.RunFrame();
        }
        Run("press", "wait 0.02");
        Assert.Equal("hand", Play.Effect.clip.name);
        // Holds on until the player has passed the pillar's height before turning.
        while (Player.position.y < pillar.y)
        {
            Engine.RunFrame();
        }
        Assert.True(Arm() > 0.9f);
        // Each frame turns about 1.6 degrees at an arm of 1 unit. For 90 degrees, i < 56.25 gives
        // 57 frames.
        for (int i = 0; i < degrees / 1.6f; i++)
        {
            Engine.RunFrame();
        }
        Run("release", "wait 0.02");
    }

    /// <summary>
    /// Starts the game with a pillar beside the player, to the side and ahead.
    /// </summary>
    private static void RunBesideAPillar(float side, float ahead)
    {
        // Waiting 3.1 seconds gets past the countdown. Because the player starts facing up, side
        // is the x offset and ahead is the y offset.
        Run("click StartGame", "wait 3.1");
        Transform pillar = new GameObject("pillar").transform;
        pillar.position = Player.position + new Vector3(side, ahead, 0);
        RoadTile.columns.Add(pillar);
    }

    [Fact]
    public void GameOpensOnTheMainMenuWithItsMusic()
    {
        Assert.True(Shows("MainMenu"));
        Assert.Equal("menu", Play.Music.clip.name);
        Assert.True(Play.Music.isPlaying);
    }

    [Fact]
    public void StartGameCountsDownWithSoundsThenStartsThePlayerAndTheGamingMusic()
    {
        Run("click StartGame");
        Assert.False(Shows("MainMenu"));
        Assert.False(Play.Music.isPlaying);

        var shown = new List<string>();
        int sounds = 0;
        for (int i = 0; i < 155; i++)
        {
            Engine.RunFrame();
            // The text is recorded only when it changes, so the list holds the sequence of
            // distinct labels.
            if (TimerText != shown.LastOrDefault())
            {
                shown.Add(TimerText);
            }
            if (Play.Effect.isPlaying && Play.Effect.clip.name == "button")
            {
                sounds++;
                // Stopping the clip keeps a single beep from being counted again on later frames.
                Play.Effect.Stop();
            }
        }
        Assert.Equal(new[] { "3", "2", "1", null }, shown);
        Assert.Equal(3, sounds);
        Assert.True(Controller.enabled);
        Assert.Equal("gaming", Play.Music.clip.name);
        Assert.True(Play.Music.isPlaying);
    }

    [Fact]
    public void PlayerRunsAlongItsUpAndTheCameraFollows()
    {
        Run("click StartGame", "wait 3.1");
        // A 90 degree turn about z points local up along -x. The expected move is 50 steps of
        // GameData.speed, so at the reset speed of 0.02 the player moves 1 unit left in one
        // second.
        Player.eulerAngles = new Vector3(0, 0, 90);
        float x = Player.position.x;
        Run("wait 1");
        Assert.Equal(x - 50 * GameData.speed, Player.position.x, 3);
        Assert.Equal(Player.position + new Vector3(0, 0, -10), Object.FindObjectOfType<MainCameraController>().transform.position);
    }

    [Fact]
    public void EnteringATileLaysTheNextKindAtItsLastShownSegment()
    {
        Run("click StartGame", "wait 3.1", "enter 0");
        var curve = Assert.IsType<RoadTileWan>(Tiles()[1]);
        Assert.Equal(LastShown(RoadTileStart.startTile).position, curve.transform.position);

        Run("enter 1");
        // Once the player enters the curve, its column child is the only queued pillar.
        Assert.Equal(new[] { curve.transform.Find("column") }, RoadTile.columns);
        RoadTile next = Tiles()[2];
        Assert.True(next is RoadTileZhi || next is RoadTileXie);
        Assert.Equal(LastShown(curve).position, next.transform.position);

        Run("enter 2");
        Assert.IsType<RoadTileWan>(Tiles()[3]);
        // Each tile shows between 1 and 3 segments, and the seeded run must not give every tile
        // the same count.
        var counts = Tiles().Select(t => t.roadTiles.Count(s => s.gameObject.activeSelf)).ToList();
        Assert.All(counts, count => Assert.InRange(count, 1, 3));
        Assert.True(counts.Distinct().Count() > 1);
    }

    [Fact]
    public void LeavingATileScoresItsSegmentsAndHidesItAfterAsManySeconds()
    {
        Run("click StartGame", "wait 3.1", "enter 0", "exit 1");
        RoadTile curve = Tiles()[1];
        int segments = curve.roadTiles.Count(s => s.gameObject.activeSelf);
        // The score equals the number of segments the curve shows.
        Assert.Equal(segments, GameData.core);
        Assert.Equal("分数:" + segments, Play.Text("Core"));

        // These two waits bracket the hide moment at exactly segments seconds. For 2 segments, the
        // curve is still shown at 1.9 seconds and hidden by 2.1 seconds.
        Run("wait " + (segments - 0.1f));
        Assert.True(curve.gameObject.activeSelf);
        Run("wait 0.2");
        Assert.False(curve.gameObject.activeSelf);
    }

    [Fact]
    public void HoldingNearAPillarSwingsTheSlimeRoundItAndReleasingTurnsIt()
    {
        Run("click StartGame", "wait 3.1", "enter 0", "enter 1");
        bool pillarOnTheRight = RoadTile.columns[0].position.x > Player.position.x;
        Swing(90);
        Assert.True(Flag(pillarOnTheRight ? "right" : "left"));
        // A pillar on the right leaves the player turned to about 270 degrees, and one on the left
        // to about 90.
        Assert.InRange(Player.eulerAngles.z, pillarOnTheRight ? 260 : 80, pillarOnTheRight ? 280 : 100);
        Assert.Empty(RoadTile.columns);
        Assert.Equal(0, Arm());
    }

    [Fact]
    public void HittingAnythingKillsAndTheDiePanelShowsTheNewBestScore()
    {
        Run("click StartGame", "wait 3.1", "enter 0", "exit 0", "hit");
        Assert.True(Flag("die"));
        Assert.False(Play.Music.isPlaying);
        Assert.Equal("die", Play.Effect.clip.name);
        Assert.False(Controller.enabled);

        // The die panel appears between 1.9 and 2.1 seconds after the hit.
        Run("wait 1.9");
        Assert.False(Shows("DiePanel"));
        Run("wait 0.2");
        Assert.True(Shows("DiePanel"));
        // The best score was cleared in the constructor, so any positive score is a new record and
        // gets this label.
        Assert.Equal("最高分：" + GameData.core, Play.Text("DiePanel/Core"));
        Assert.Equal(GameData.core, PlayerPrefs.GetInt("bestCore"));
    }

    private static void Die()
    {
        Run("click StartGame", "wait 3.1", "enter 0", "enter 1", "enter 2");
        // Adding 40 points raises the speed, so the speed check in AssertGameReset shows a real
        // reset.
        GameUI.gameUI.UpDateCore(40);
        Run("hit", "wait 2.1");
    }

    private static void AssertGameReset()
    {
        Assert.False(Shows("DiePanel"));
        Assert.Equal(Vector3.zero, Player.position);
        Assert.True(Flag("up"));
        Assert.False(Flag("die"));
        Assert.False(Controller.enabled);
        Assert.Equal(new RoadTile[] { RoadTileStart.startTile }, Tiles());
        Assert.Empty(RoadTile.columns);
        Assert.Equal(0, GameData.core);
        Assert.Equal(0.02f, GameData.speed);
        Assert.Equal("分数:0", Play.Text("Core"));
    }

    [Fact]
    public void RestartResetsTheGameAndCountsDownAgain()
    {
        Die();
        Run("click Restart");
        AssertGameReset();
        Assert.False(Shows("MainMenu"));
        Run("wait 3.1");
        Assert.True(Controller.enabled);
    }

    [Fact]
    public void ReturnMainMenuResetsTheGameAndShowsTheMenuWithItsMusic()
    {
        Die();
        Run("click ReturnMainMenu");
        AssertGameReset();
        Assert.True(Shows("MainMenu"));
        Assert.Equal("menu", Play.Music.clip.name);
        Assert.True(Play.Music.isPlaying);
        // Waiting longer than the countdown confirms that returning to the menu starts no
        // countdown.
        Run("wait 4");
        Assert.False(Controller.enabled);
    }

    [Fact]
    public void VolumeIsSetKeptAndRestored()
    {
        Run("volume 0.4");
        Assert.Equal(0.4f, AudioListener.volume);
        // The stored value is the volume minus 1, so 0.4 is kept as -0.6.
        Assert.Equal(0.4f - 1, PlayerPrefs.GetFloat("slimVolume"));

        AudioListener.volume = 1;
        Play.Load();
        Assert.Equal(0.4f, AudioListener.volume, 5);
        Assert.Equal(0.4f, GameUI.gameUI.volumeSlider.value, 5);
    }

    [Fact]
    public void EscapeAsksAndPausesCancelResumesConfirmAndAppExitQuit()
    {
        int quits = 0;
        System.Action count = () => quits++;
        // Application.quitting is a static event, so the handler is removed at the end to keep it
        // out of later tests.
        Application.quitting += count;

        Run("esc", "wait 0.02");
        Assert.True(Shows("ConfirmBox"));
        Assert.Equal("要结束游戏吗？", Play.Text("ConfirmBox"));
        Assert.Equal(0, Time.timeScale);
        Run("click Cancel");
        Assert.False(Shows("ConfirmBox"));
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0, quits);

        Run("esc", "wait 0.02", "click Confirm");
        Assert.Equal(1, quits);
        Run("click AppExit");
        Assert.Equal(2, quits);
        Application.quitting -= count;
    }

    /// <summary>
    /// A right-hand pillar gives up at 38 degrees but right at 52, so that sector edge lies between
    /// them.
    /// </summary>
    [Theory]
    [InlineData(1, 38, "up")]
    [InlineData(1, 52, "right")]
    [InlineData(1, 180, "down")]
    [InlineData(-1, 90, "left")]
    public void ReleaseFacesTheSectorTheSwingEndedIn(float side, float degrees, string heading)
    {
        RunBesideAPillar(side, 0.5f);
        Swing(degrees);
        Assert.True(Flag(heading));
    }

    [Fact]
    public void PressingTwoUnitsOrMoreFromThePillarGrabsNothing()
    {
        // The press comes at a distance of the square root of 5, about 2.24 units. Holding for a
        // second as the player runs closer still grabs nothing.
        RunBesideAPillar(1, 2);
        Run("press", "wait 1");
        Assert.Equal(0, Arm());
    }

    [Fact]
    public void TyingTheBestScoreIsNoNewRecord()
    {
        Run("click StartGame", "wait 3.1", "enter 0", "exit 0");
        // Setting the best score to the current score makes the death a tie. The panel then shows
        // the plain score label instead of the best-score one.
        PlayerPrefs.SetInt("bestCore", GameData.core);
        Run("hit", "wait 2.1");
        Assert.Equal("分数：" + GameData.core, Play.Text("DiePanel/Core"));
    }

    [Fact]
    public void SpeedGrowsOnlyFromThirtyPoints()
    {
        // The speed rises 0.01 for each thirty points. 29 points leave it at 0.02, 30 points give
        // 0.03, and 60 points give 0.04.
        GameUI.gameUI.UpDateCore(29);
        Assert.Equal(0.02f, GameData.speed);
        GameUI.gameUI.UpDateCore(1);
        Assert.Equal(0.03f, GameData.speed, 5);
        GameUI.gameUI.UpDateCore(30);
        Assert.Equal(0.04f, GameData.speed, 5);
    }

    [Fact]
    public void HiddenTilesAreReusedBeforeNewOnes()
    {
        Run("click StartGame", "wait 3.1", "enter 0");
        RoadTile curve = Tiles()[1];
        // The curve shows at most 3 segments, so after 3.1 seconds it is hidden. The next enter
        // must bring it back instead of making a new tile.
        Run("exit 1", "wait 3.1", "enter 0");
        Assert.Equal(new[] { RoadTileStart.startTile, curve }, Tiles());
    }

    [Fact]
    public void TheConfirmBoxFreezesTheCountdown()
    {
        // Pressing escape one second into the countdown sets the time scale to 0. After
        // cancelling, 2.1 more seconds finish the countdown.
        Run("click StartGame", "wait 1", "esc", "wait 0.02");
        string shown = TimerText;
        Run("wait 5");
        Assert.Equal(shown, TimerText);
        Assert.False(Controller.enabled);
        Run("click Cancel", "wait 2.1");
        Assert.True(Controller.enabled);
    }
}
