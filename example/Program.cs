// The host: does the Unity editor's and player's part for the game's scripts. It builds scene 0 as the
// editor's scene would hold it, runs frames at 60 a second with the only physics there is, and turns
// typed lines into touches and button presses.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        bool quit = false;
        // Quit raises Application.quitting, which sets the flag the loop checks. The program
        // therefore ends after the line that quit, or at the end of input.
        Application.quitting += () => quit = true;
        // Level loads call back here, so a reload queued by the game rebuilds scene 0 from scratch
        // at the end of that frame.
        Engine.LoadScene = Build;
        Build(0);
        // One frame first runs the new scene's Awake and Start, so the first status already shows
        // what they set up.
        Frame();
        Console.WriteLine(Status());
        for (string line; !quit && (line = Console.ReadLine()) != null;) Console.WriteLine(Run(line));
    }

    // Carries out one typed line and returns the status line. A button is followed by a tenth of a second.
    public static string Run(string line)
    {
        // Empty entries are dropped, so a blank or all-space line has no first word. It falls to
        // the null case, which only reports the status.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case null:
                break;
            case "touch":
                Input.touching = true;
                // Only the screen x is set and y stays 0. The touch stays held until release.
                // touch needs a number after it, since words[1] is read.
                Input.mousePosition = new Vector3(float.Parse(words[1]), 0, 0);
                break;
            case "release":
                Input.touching = false;
                break;
            case "wait":
                Wait(float.Parse(words[1]));
                break;
            default:
                // Any other word is taken as a method name on the Canvas's scripts, such as play,
                // Restart or AudioToggle. A name that no script has is reported on the console by
                // SendMessage.
                GameObject.Find("Canvas").SendMessage(words[0]);
                // A tenth of a second is 6 frames, so a level load queued by the button has taken
                // place and the new scene has had its Awake and Start.
                Wait(0.1f);
                break;
        }
        return Status();
    }

    static void Wait(float seconds)
    {
        // Frames are counted by rounding seconds times 60: wait 0.5 gives 30 frames, wait 0.01
        // gives 1, and wait 0 gives none.
        for (int i = 0; i < Math.Round(seconds * 60); i++) Frame();
    }

    // One frame, then the physics: the player touches each enabled collider whose height it crosses
    // within the part's half width (1 unit), once per crossing.
    public static void Frame()
    {
        // Find only sees objects whose whole parent chain is active. In the menu, GameManager and
        // the Player under it are inactive, so player is null and only the step runs.
        var player = GameObject.Find("Player");
        // The height is taken before the step, so the test below can tell whether this frame's
        // Update moved the player past a part.
        float before = player ? player.transform.position.y : 0;
        Engine.Step(1 / 60f);
        if (!player) return;
        var at = player.transform.position;
        // The list is fixed before any handler runs, since handlers can disable, recolour or
        // destroy parts. Disabled colliders, such as parts already scored, are skipped. So are
        // colliders of inactive objects, which are not in Objects.
        foreach (var collider in Engine.Objects.Select(o => o.GetComponent<Collider2D>()).Where(c => c && c.enabled && c.gameObject != player).ToList())
        {
            var part = collider.transform.position;
            // A hit needs the player below the part's height before the step and at or above it
            // after, within 1 unit across. For example, moving from y 9.95 to 10.02 at x 1.4 hits
            // a part at (2, 10). The next frame starts above 10, so that part is not hit again.
            if (before < part.y && at.y >= part.y && Math.Abs(at.x - part.x) <= 1)
                player.SendMessage(collider.isTrigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", collider);
        }
    }

    static string Status()
    {
        var manager = GameObject.Find("GameManager");
        // GameManager is inactive until a game starts, so Find misses it and the menu line is
        // given instead.
        if (!manager) return "menu, volume " + AudioListener.volume;
        var gm = manager.GetComponent<GameManager>();
        var at = gm.player.transform.position;
        // Only walls and changers still above the player are listed, nearest first. Each lists its
        // parts that have a collider, so a wall's stripe is left out. A colour is shown as its
        // index in obsColor, or -1 where the sprite's colour is not in it.
        var walls = Engine.Objects.Where(o => o.GetComponent<ObsLogic>() && o.transform.position.y > at.y).OrderBy(o => o.transform.position.y)
            .Select(o => $"y {o.transform.position.y:0.0}: " + string.Join(", ", Enumerable.Range(0, o.transform.childCount)
                .Select(i => o.transform.GetChild(i).GetComponent<Collider2D>()).Where(c => c)
                .Select(c => (c.gameObject.tag == "ColorChanger" ? "changer " : "") + $"colour {Array.IndexOf(gm.obsColor, c.GetComponent<SpriteRenderer>().color)}"
                    + $" x {c.transform.position.x} " + (c.isTrigger ? "passable" : "solid"))));
        return $"score {gm.score}, level {gm.level}, coins {gm.totalCoins}, colour {gm.colorID}, at ({at.x:0.00}, {at.y:0.00}), "
            + (GameManager.gameOver ? "game over" : "playing") + $", volume {AudioListener.volume}; next: " + string.Join("; ", walls);
    }

    // Scene 0, the only scene.
    public static void Build(int scene)
    {
        var prefabs = Make("Prefabs", null, 0, 0);
        // The inactive Prefabs root hides the templates under it: they get no Awake, Start or
        // Update, are not found and take no hits. Copies made through gm.obs come out active, as
        // roots.
        prefabs.SetActive(false);
        var wall = Make("Wall", prefabs, 0, 0);
        wall.AddComponent<ObsLogic>().isComplex = true;
        foreach (var x in new[] { -2, 0, 2 })
        {
            var part = Part(Make("Part", wall, x, 0, "HasToBePlayer")).gameObject;
            part.AddComponent<Animation>().enabled = false;
            Make("Burst", part, x, 0).SetActive(false);
        }
        // The stripe has a sprite but no collider and sits half a unit below the parts. It is the
        // wall's fourth child, after the three parts.
        Make("Stripe", wall, 0, -0.5f, "IsPlayer").AddComponent<SpriteRenderer>();
        var changer = Make("Colour Changer", prefabs, 0, 0);
        changer.AddComponent<ObsLogic>();
        Part(Make("Changer", changer, 0, 0, "ColorChanger")).isTrigger = true;

        var manager = Make("GameManager", null, 0, 0);
        // GameManager stays inactive until a game starts, so the player and the scripts under it
        // do not run in the menu.
        manager.SetActive(false);
        var player = Make("Player", manager, 0, 0);
        player.AddComponent<SpriteRenderer>();
        player.AddComponent<TrailRenderer>();
        player.AddComponent<Collider2D>();
        // The camera starts 1.15 above the player. An orthographic size of 5 on the 480 by 800
        // screen gives a view 10 high and 6 wide.
        var camera = Make("Main Camera", null, 0, 1.15f, "MainCamera");
        camera.AddComponent<Camera>().orthographicSize = 5;
        camera.AddComponent<camScript>().player = player;
        var canvas = Make("Canvas", null, 0, 0);

        var gm = manager.AddComponent<GameManager>();
        gm.obsColor = [new Color(1, 0, 0, 1), new Color(0, 1, 0, 1), new Color(0, 0, 1, 1), new Color(1, 1, 0, 1)];
        // The tests take index 0 as the wall and index 1 as the colour changer.
        gm.obs = [wall, changer];
        gm.sounds = manager.AddComponent<AudioSource>();
        gm.soundClips = Enumerable.Range(0, 4).Select(i => new AudioClip { name = "clip " + i }).ToArray();
        gm.music = camera.AddComponent<AudioSource>();
        gm.music.clip = new AudioClip { name = "music" };
        gm.music.Play();
        gm.scoreTxt = Make("Score", canvas, 0, 0).AddComponent<Text>();
        gm.totalCoinsTxt = Make("Coins", canvas, 0, 0).AddComponent<Text>();
        gm.player = player;
        // The spawn point is given as world y 9.15 under the camera at 1.15, so it stays 8 units
        // above the camera and moves up with it.
        gm.spawnPt = Make("Spawn Point", camera, 0, 9.15f).transform;
        var playerScript = player.AddComponent<PlayerScript>();
        playerScript.gm = gm;
        playerScript.GameOverPanel = Make("Game Over Panel", canvas, 0, 0);
        playerScript.GameOverPanel.SetActive(false);

        var ui = canvas.AddComponent<UIFuncs>();
        ui.mainmenu = Make("MainMenu", canvas, 0, 0);
        ui.gamemanager = manager;
        ui.SoundOn = Make("Sound On", canvas, 0, 0);
        ui.SoundOff = Make("Sound Off", canvas, 0, 0);
        ui.rateUs = "https://example.com/rate-us";
        ui.moreGames = "https://example.com/more-games";

        var kept = Make("Analytics", null, 0, 0);
        kept.AddComponent<GoogleAnalytics>();
        kept.AddComponent<DontDestroyObject>();
    }

    static Collider2D Part(GameObject part)
    {
        part.AddComponent<SpriteRenderer>();
        part.AddComponent<ObstacleScript>();
        // The collider is returned so the caller can make the part a trigger.
        return part.AddComponent<Collider2D>();
    }

    static GameObject Make(string name, GameObject parent, float x, float y, string tag = "Untagged")
    {
        // The position is set after the parent so that x and y are world coordinates, because the
        // parent setter keeps the local offset rather than the world position.
        var made = new GameObject(name) { tag = tag };
        made.transform.parent = parent?.transform;
        made.transform.position = new Vector3(x, y, 0);
        return made;
    }
}
