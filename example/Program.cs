// The start: plays the Unity engine's part. It builds a scene from the game's classes, sets their
// fields as the scene would, and runs frames; everything printed is computed by the game's scripts.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    /// <summary>
    /// The new GameObject is active, so AddComponent runs the component's Awake at once; the
    /// position is set only after Awake, but before Start, which waits for the next frame.
    /// </summary>
    static T Add<T>(string name, float x = 0, float y = 0) where T : MonoBehaviour, new()
    {
        T component = new GameObject(name).AddComponent<T>();
        component.transform.position = new Vector3(x, y, 0);
        return component;
    }

    /// <summary>
    /// Like a scene, sets the level's fields before it wakes and reads its saved progress.
    /// </summary>
    static Level NewLevel(string sceneName, bool isStartLevel = false)
    {
        // Inactive first, so AddComponent holds back Awake until SetActive(true) below, after the
        // names and the start flag are set.
        GameObject gameObject = new GameObject(sceneName);
        gameObject.SetActive(false);
        Level level = gameObject.AddComponent<Level>();
        level.SceneName = level.Name = sceneName;
        level.IsStartLevel = isStartLevel;
        gameObject.SetActive(true);
        return level;
    }

    /// <summary>
    /// Time.deltaTime is fixed at 1/60, so 60 frames here are one second of game time.
    /// </summary>
    static void RunFrames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.RunFrame();
        }
    }

    static void Main()
    {
        // LoadScene replaces whatever was loaded, so Menu is the active scene that Loader later
        // leaves.
        SceneManager.LoadScene("Menu");

        Level root = NewLevel("Galaxy"), mercury = NewLevel("Mercury", true), venus = NewLevel("Venus"), earth = NewLevel("Earth"), moon = NewLevel("Moon"), comet = NewLevel("Comet");
        root.AddChildAsLast(mercury);
        root.AddChildAsLast(earth);
        // Venus goes in at position 1 after Mercury and Earth were appended; the printed Previous
        // and Next show where it lands.
        root.AddChild(1, venus);
        earth.AddChildAsLast(moon);
        // Comet is attached through RightBonus rather than as a child, and the print reports it
        // with IsBonusLevel and its Parent.
        earth.RightBonus = comet;
        Console.WriteLine("Level tree: " + string.Join(", ", new[] { root, mercury, venus, earth, moon, comet }.Select(l => l.Name + " " + l.FullIndex + (l.IsBonusLevel ? " (bonus of " + l.Parent.Name + ")" : ""))) + "; Venus is between " + venus.Previous.Name + " and " + venus.Next.Name + ", Mercury unlocked: " + mercury.HasBeenUnlocked);

        // Mars is read before anything is completed in this run, so these values are whatever
        // PlayerPrefs kept from earlier runs.
        Level mars = NewLevel("Mars");
        Console.WriteLine("Saved before this run: Mars highscore " + mars.Highscore + ", all-time score " + mars.AllTimeScore + ", best time " + mars.BestTime + ", orbs [" + string.Join(",", mars.OrbsFound) + "]");
        mars.Completed(120, new[] { OrbId.Red, OrbId.Blue });
        mars.Completed(42.5f);
        // A second level with the same scene name reads the saved progress again when it wakes,
        // showing what the two Completed calls stored.
        Level marsAgain = NewLevel("Mars");
        Console.WriteLine("Read back after completing Mars (120, Red+Blue, 42.5 s): highscore " + marsAgain.Highscore + ", all-time score " + marsAgain.AllTimeScore + ", best time " + marsAgain.BestTime + ", orbs [" + string.Join(",", marsAgain.OrbsFound) + "], completed " + marsAgain.HasBeenCompleted);

        // Nodes hang 100 apart straight down from the shoulder at the origin.
        LIK top = Add<LIK>("Shoulder"), elbow = Add<LIK>("Elbow", 0, -100), hand = Add<LIK>("Hand", 0, -200);
        // Parent and Child are set separately, so each link is made in both directions.
        top.Child = elbow;
        elbow.Parent = top;
        elbow.Child = hand;
        hand.Parent = elbow;
        // Per the tests' Chain helper, this limit keeps the elbow's angle between 150 and 210
        // degrees.
        elbow.ShouldAngleBeLimited = true;
        elbow.StartAngle = 150;
        elbow.AngleLimit = 60;
        hand.Move(new Vector2(120, -60));
        // The frame runs OnRenderObject, whose debug lines GL.Lines keeps; the print lists their
        // colours.
        Engine.RunFrame();
        Console.WriteLine("IK chain after moving the hand to (120, -60): " + string.Join(" ", new[] { top, elbow, hand }.Select(n => n.name + n.transform.position)) + "; debug lines: " + string.Join(", ", GL.Lines.Select(line => line.color)));

        LookAtTarget arm = Add<LookAtTarget>("Arm"), magnet = Add<LookAtTarget>("Magnet", 0, -1);
        arm.Parent = new GameObject("Ship").transform;
        arm.Parent.position = new Vector3(0, 1, 0);
        magnet.Parent = arm.transform;
        MagnetLookAt magnetLookAt = Add<MagnetLookAt>("MagnetLookAt");
        magnetLookAt.Arm = arm;
        magnetLookAt.Magnet = magnet;
        // The feedback starts 1 below the magnet at (0, -1); it keeps that offset, so after the
        // magnet moves to (1, -3) it should sit at (1, -4).
        MagnetFeedbackPositioner feedback = Add<MagnetFeedbackPositioner>("Feedback", 0, -2);
        feedback.Target = magnet.transform;
        Atmosphere atmosphere = Add<Atmosphere>("Atmosphere", 3, -10);
        atmosphere.CanBeLookedAt = true;
        // One frame first, so every component has run Start before LookAt is called and before the
        // magnet moves, letting the feedback take its offset from the magnet's first position.
        Engine.RunFrame();
        magnetLookAt.LookAt(atmosphere);
        magnet.transform.position = new Vector3(1, -3, 0);
        RunFrames(60);
        Console.WriteLine("Magnet aimed at the atmosphere at (3, -10): arm up " + arm.transform.up + ", magnet up " + magnet.transform.up + "; feedback at " + feedback.transform.position + " follows the magnet moved to " + magnet.transform.position);

        LevelSettings settings = Add<LevelSettings>("LevelSettings");
        settings.CurrentLevel = mars;
        Console.WriteLine("LevelSettings.Instance: current level " + LevelSettings.Instance.CurrentLevel.Name + ", energy enabled " + LevelSettings.Instance.EnergyEnabled);

        new GameObject("GUICameraParticleStars");
        // The static fields are set before the Loader exists, so they are in place when its Start
        // runs on the next frame.
        Loader.oldLevel = "Menu";
        Loader.LevelToLoad = "Mars";
        Loader.DestroyGalaxy = true;
        Add<Loader>("Loader");
        RunFrames(12);
        // Destroyed objects leave the live list, so Find returns null and the implicit bool reads
        // false.
        Console.WriteLine("Loader from Menu: active scene " + SceneManager.GetActiveScene().name + ", galaxy background " + (GameObject.Find("GUICameraParticleStars") ? "still there" : "destroyed") + ", DestroyGalaxy " + Loader.DestroyGalaxy);
    }
}
