using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using Object = UnityEngine.Object;

// One class: the engine stand-in is static, so these must not run at once. Each starts on a fresh scene 0.
public class GameTests
{
    readonly StringWriter output = new();

    public GameTests()
    {
        // Console output goes to this test's own writer, so the asserts see only what was printed
        // since the test began.
        Console.SetOut(output);
        // Main never runs under the tests, so the level loader is set here.
        Engine.LoadScene = Program.Build;
        // These statics outlive a test's scene, so they are cleared before each test.
        UIFuncs.playing = UIFuncs.restarting = Input.touching = false;
        // Each test starts from the same stored value, which the sound toggle test relies on.
        PlayerPrefs.SetInt("music", 0);
        // The load is only queued: the first Frame ends by removing the old scene's roots, other
        // than kept ones, and building scene 0, and the second Frame runs the new scripts' Awake
        // and Start.
        Application.LoadLevel(0);
        Program.Frame();
        Program.Frame();
    }

    static UIFuncs Ui => GameObject.Find("Canvas").GetComponent<UIFuncs>();
    static GameManager Gm => Ui.gamemanager.GetComponent<GameManager>();
    /// <summary>
    /// Only objects active in the hierarchy are listed, so the wall and changer templates under the
    /// inactive Prefabs root never count.
    /// </summary>
    static List<GameObject> Obstacles => Engine.Objects.Where(o => o.GetComponent<ObsLogic>()).ToList();
    static List<Collider2D> Parts => Engine.Objects.Where(o => o.GetComponent<ObstacleScript>()).Select(o => o.GetComponent<Collider2D>()).ToList();
    static Color ColourOf(Component c) => c.GetComponent<SpriteRenderer>().color;
    static void Run(string line) => Program.Run(line);

    // Frames with no physics, so that nothing is hit.
    static void Wait(float seconds)
    {
        // Frames are counted as Program.Wait counts them, but without the hit test, so the player
        // can climb past parts untouched.
        for (int i = 0; i < Math.Round(seconds * 60); i++) Engine.Step(1 / 60f);
    }

    // Plays on walls only, until the first one has checked its colours.
    static void PlayToWall()
    {
        // Only the wall template is left, so every spawn is a wall.
        Gm.obs = [Gm.obs[0]];
        Run("play");
        Wait(1.1f);
    }

    // Steers to the part and climbs through its height, with the physics of the start.
    static void Cross(Collider2D part)
    {
        // A screen 480 wide shows 6 world units around the camera's x of 0, so world x maps to
        // screen x (x + 3) * 80. A part at x -2 is touched at 80, and one at 2 at 400. Three
        // seconds is 180 frames of climbing with the hit test on.
        Run($"touch {(part.transform.position.x + 3) * 80}");
        Run("wait 3");
    }

    [Fact]
    public void PlayHidesTheMenuAndStartsAGame()
    {
        int played = GameManager.timesPlayed;
        Run("play");
        var gm = Gm;
        var sprite = gm.player.GetComponent<SpriteRenderer>();
        var trail = gm.player.GetComponent<TrailRenderer>();
        Assert.Null(GameObject.Find("MainMenu"));
        Assert.True(gm.gameObject.activeInHierarchy);
        Assert.Equal(played + 1, GameManager.timesPlayed);
        Assert.Equal(gm.obsColor[gm.colorID], sprite.color);
        Assert.Equal(sprite.color, trail.startColor);
        Assert.Equal(Color.clear, trail.endColor);
        var spawned = Obstacles.Single().transform.position;
        Assert.Equal(gm.spawnPt.position.x, spawned.x);
        Assert.InRange(spawned.y, gm.spawnPt.position.y - 0.5f, gm.spawnPt.position.y);
    }

    [Fact]
    public void ObstaclesComeEverySpawnSpeedSecondsUntilGameOverAndGoAfterDestroyTime()
    {
        Run("play");
        var first = Obstacles.Single();
        Wait(Gm.spawnSpeed);
        Assert.Equal(2, Obstacles.Count);
        // first was spawned at play, so once destroyTime has passed in all it is destroyed and its
        // implicit bool reads false.
        Wait(first.GetComponent<ObsLogic>().destroyTime - Gm.spawnSpeed);
        Assert.False(first);
        GameManager.gameOver = true;
        // With gameOver set, waiting past one more spawn time and a whole destroyTime, plus a
        // margin, must leave no obstacle.
        Wait(Gm.spawnSpeed + first.GetComponent<ObsLogic>().destroyTime + 0.2f);
        Assert.Empty(Obstacles);
    }

    [Fact]
    public void WallsHaveOnePassablePartInThePlayersColourAndChangersNever()
    {
        Run("play");
        var gm = Gm;
        gm.spawnSpeed = 1000;
        for (int i = 0; i < 10; i++)
        {
            // Ten walls and ten changers are placed high above the player, one frame apart so that
            // each copy gets its Awake and Start. The following Wait runs no hit test, so none of
            // them is touched.
            Object.Instantiate(gm.obs[0], new Vector3(0, 20 + i, 0), default);
            Object.Instantiate(gm.obs[1], new Vector3(0, 40 + i, 0), default);
            Engine.Step(1 / 60f);
        }
        Wait(1.1f);
        // A wall has four children, the three parts and the stripe, while a changer has one.
        foreach (var wall in Obstacles.Where(o => o.transform.childCount == 4))
        {
            var parts = Enumerable.Range(0, 3).Select(i => wall.transform.GetChild(i).GetComponent<Collider2D>()).ToList();
            Assert.Single(parts, p => ColourOf(p) == gm.playerColor);
            Assert.All(parts, p => Assert.Equal(ColourOf(p) == gm.playerColor, p.isTrigger));
            // Child 3 is the stripe, since Clone copies the children in the order Build made them.
            Assert.Equal(gm.playerColor, ColourOf(wall.transform.GetChild(3)));
        }
        Assert.All(Parts.Where(p => p.gameObject.tag == "ColorChanger"), c => Assert.NotEqual(gm.playerColor, ColourOf(c)));
    }

    [Fact]
    public void PassabilityFollowsThePlayersColour()
    {
        PlayToWall();
        var solid = Parts.First(p => !p.isTrigger);
        // Giving the player a solid part's colour, by its index in obsColor, must turn that part
        // passable within 0.15 seconds.
        Gm.ChangeColor(Array.IndexOf(Gm.obsColor, ColourOf(solid)));
        Wait(0.15f);
        Assert.True(solid.isTrigger);
        Assert.All(Parts, p => Assert.Equal(ColourOf(p) == Gm.playerColor, p.isTrigger));
    }

    [Fact]
    public void TouchSteersWithinTheCameraWhileThePlayerClimbsAndTheCameraFollows()
    {
        Run("play");
        var player = Gm.player.transform;
        Run("touch 0");
        Wait(0.5f);
        Assert.Equal(0, player.position.x);
        Run("touch 60");
        Wait(0.5f);
        // Screen x 60 is viewport 0.125 and the view is 6 units wide, so the target is (0.125 -
        // 0.5) * 6 = -2.25.
        Assert.Equal(-2.25, player.position.x, 2);
        float y = player.position.y;
        Wait(1);
        // The climb is 60 frames at (level + 2) / 40 units per frame; at level 1, for example,
        // that is 4.5 units.
        Assert.Equal(y + 60 * (Gm.level + 2) / 5f / 8, player.position.y, 3);
        // The camera keeps the 1.15 offset above the player that Build gives it.
        Assert.Equal(player.position.y + 1.15, Camera.main.transform.position.y, 3);
    }

    [Fact]
    public void PassingAPartOfOnesColourScoresAndEveryTenPointsUpToThirtyRaiseTheLevel()
    {
        PlayToWall();
        var part = Parts.First(p => p.isTrigger);
        Cross(part);
        var gm = Gm;
        Assert.Equal(1, gm.score);
        Assert.Equal("1", gm.scoreTxt.text);
        Assert.False(part.enabled);
        Assert.True(part.GetComponent<Animation>().enabled && part.GetComponent<Animation>().isPlaying);
        Assert.True(part.transform.GetChild(0).gameObject.activeSelf);
        Assert.Same(gm.soundClips[0], gm.sounds.clip);
        gm.score = 9;
        gm.ScorePlus();
        // Raising the score from 9 to 10 gives level 1 and a spawn time of 1.75 seconds.
        Assert.Equal((1, 1.75f), (gm.level, gm.spawnSpeed));
        gm.score = 39;
        gm.ScorePlus();
        // Raising the score from 39 to 40 leaves the level at 1, since raises stop at thirty.
        Assert.Equal(1, gm.level);
    }

    [Fact]
    public void AColourChangerGivesThePlayerItsColour()
    {
        Gm.obs = [Gm.obs[1]];
        Run("play");
        var changer = Parts.Single().GetComponent<ObstacleScript>();
        // This runs three and a half seconds with the hit test on. The changer's one part sits at
        // x 0, where the player starts, so the player climbs through it.
        Run("wait 3.5");
        var gm = Gm;
        Assert.Equal(changer.obsColorID, gm.colorID);
        Assert.Equal(gm.obsColor[changer.obsColorID], ColourOf(gm.player.transform));
        Assert.Equal(gm.obsColor[changer.obsColorID], gm.player.GetComponent<TrailRenderer>().startColor);
        Assert.Same(gm.soundClips[0], gm.sounds.clip);
    }

    [Fact]
    public void HittingAnotherColourEndsTheGame()
    {
        PlayToWall();
        Cross(Parts.First(p => !p.isTrigger));
        var gm = Gm;
        float y = gm.player.transform.position.y;
        Wait(0.5f);
        Assert.Equal(y, gm.player.transform.position.y);
        Assert.True(GameManager.gameOver);
        Assert.True(gm.player.GetComponent<PlayerScript>().GameOverPanel.activeSelf);
        Assert.False(gm.music.isPlaying);
        Assert.Same(gm.soundClips[3], gm.sounds.clip);
        // The writer set up in the constructor holds everything printed, ad and analytics lines
        // included.
        Assert.Contains("AdMob: interstitial ad shown", output.ToString());
        Assert.Contains("Google Analytics: screen Playing", output.ToString());
    }

    [Fact]
    public void RestartSkipsTheMenuIntoANewGame()
    {
        Run("play");
        var old = Gm;
        old.score = 5;
        // Restart goes through Program.Run, whose tenth of a second lets the reload take place, so
        // old now reads as destroyed.
        Run("Restart");
        Assert.False(old);
        Assert.Null(GameObject.Find("MainMenu"));
        Assert.True(Gm.gameObject.activeInHierarchy);
        Assert.Equal(0, Gm.score);
        Assert.NotEmpty(Obstacles);
    }

    [Fact]
    public void MenuAndNextMissionReloadIntoTheMenu()
    {
        // Each button is tried from a game in progress; the second is tried after the first has
        // reloaded into the menu.
        foreach (var button in new[] { "Menu", "NextMission" })
        {
            Run("play");
            Run(button);
            Assert.NotNull(GameObject.Find("MainMenu"));
            Assert.Null(GameObject.Find("GameManager"));
        }
    }

    [Fact]
    public void TheSoundToggleIsRemembered()
    {
        Run("AudioToggle");
        Assert.Equal((0f, false, true), (AudioListener.volume, Ui.SoundOn.activeSelf, Ui.SoundOff.activeSelf));
        // Volume is put back by hand, so the reload itself must restore the off state from what
        // the toggle stored.
        AudioListener.volume = 1;
        Run("NextMission");
        Assert.Equal((0f, false, true), (AudioListener.volume, Ui.SoundOn.activeSelf, Ui.SoundOff.activeSelf));
        Run("AudioToggle");
        Assert.Equal((1f, true, false), (AudioListener.volume, Ui.SoundOn.activeSelf, Ui.SoundOff.activeSelf));
    }

    [Fact]
    public void RateUsAndMoreGamesLogAndOpenTheirAddresses()
    {
        Run("RateUs");
        Run("MoreGames");
        string said = output.ToString();
        Assert.Contains("Google Analytics: screen Rate Us Clicked!\nOpened URL: " + Ui.rateUs, said);
        Assert.Contains("Google Analytics: screen More Games Clicked!\nOpened URL: " + Ui.moreGames, said);
    }

    [Fact]
    public void VideoAdsFallBackToTheInterstitial()
    {
        Assert.True(Advertisement.IsReady());
        UIFuncs.ShowVideoAds();
        // The stub's Advertisement has an ad ready after Initialize and none after Show. The
        // second call therefore finds none and must use AdMob.
        UIFuncs.ShowVideoAds();
        Assert.Equal(["Unity Ads: video ad shown", "AdMob: interstitial ad shown"], output.ToString().Split('\n').Where(l => l.Contains(" ad shown")));
    }

    [Fact]
    public void CoinsAreCountedAndShown()
    {
        Run("play");
        Gm.CoinCollected();
        Gm.CoinCollected();
        Assert.Equal((2, 2, "2"), (Gm.currCoins, Gm.totalCoins, Gm.totalCoinsTxt.text));
    }

    [Fact]
    public void TheKeptObjectSurvivesAReloadAndItsCopyGoes()
    {
        var kept = DontDestroyObject.Instance;
        // The reload builds another Analytics object, and the assert requires just one
        // DontDestroyObject to remain active.
        Run("NextMission");
        Assert.True(kept);
        Assert.Single(Engine.Objects, o => o.GetComponent<DontDestroyObject>());
    }

    [Fact]
    public void QuitRaisesQuitting()
    {
        bool quit = false;
        Application.quitting += () => quit = true;
        Run("Quit");
        Assert.True(quit);
    }
}
