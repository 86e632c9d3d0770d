using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Console host: boots the game, then reads commands until the input ends:
/// tap &lt;object name or path&gt;, key &lt;KeyCode&gt;, wait &lt;seconds&gt;, look, quit.
/// </summary>
public static class Program
{
    static string scene = "";

    /// <summary>Each argument KEY=NUMBER is a saved int pref (a later play: FIRST_GAME=1).</summary>
    public static void Main(string[] args)
    {
        foreach (string arg in args)
        {
            string[] pref = arg.Split('=');
            PlayerPrefs.SetInt(pref[0], int.Parse(pref[1]));
        }
        SceneBuilder.Install();
        SceneManager.LoadScene("boot");
        for (int i = 0; i < 300 && (scene == "" || scene == "boot"); i++)
            Step(1f / 30f);
        Step(1.5f);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            Console.WriteLine("> " + line);
            string[] parts = line.Split(new[] { ' ' }, 2);
            string arg = parts.Length > 1 ? parts[1].Trim() : "";
            try
            {
                switch (parts[0])
                {
                    case "tap": Tap(arg); break;
                    case "key": EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); break;
                    case "wait": Step(float.Parse(arg, CultureInfo.InvariantCulture)); break;
                    case "look": Look(); break;
                    case "quit": return;
                    default: Console.WriteLine("commands: tap <name or path>, key <KeyCode>, wait <seconds>, look, quit"); continue;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("[Exception] " + e);
            }
            Step(0.2f);
        }
    }

    /// <summary>Runs frames for that long, telling when a new scene is active.</summary>
    static void Step(float seconds)
    {
        EngineHost.Run(seconds);
        string active = SceneManager.GetActiveScene().name;
        if (active != scene)
            Console.WriteLine("[Scene] " + (scene = active));
    }

    /// <summary>The UI kit's tap: OnClick on that object, which must be active.</summary>
    static void Tap(string path)
    {
        if (!SceneBuilder.Tap(path))
            Console.WriteLine("not found or inactive: " + path);
    }

    /// <summary>The texts of the active labels, the popup if shown, gold, gems and the game mode, a running survival wave, the player's weapon and armor.</summary>
    static void Look()
    {
        foreach (GameObject go in SceneBuilder.AllObjects())
        {
            UILabel label = go.GetComponent<UILabel>();
            if (label != null && go.activeInHierarchy && label.alpha > 0 && !string.IsNullOrEmpty(label.text) && go.transform.parent?.name != "PopUp")
                Console.WriteLine("  " + go.transform.parent?.name + "/" + go.name + ": " + label.text.Replace("\n", " / "));
        }
        GameObject popUp = GameObject.Find("PopUp");
        if (popUp != null)
            Console.WriteLine("  [PopUp] " + popUp.transform.Find("Title").GetComponent<UILabel>().text + " | " + popUp.transform.Find("Text").GetComponent<UILabel>().text.Replace("\n", " / "));
        Console.WriteLine("  gold " + Profile.gold + ", gems " + Profile.gems + ", mode " + Constants.gameMode);
        SurvivalManager survival = UnityEngine.Object.FindObjectOfType<SurvivalManager>();
        if (survival != null && survival.running)
            Console.WriteLine("  survival wave " + (survival.currentWave + 1) + ": " + string.Join(", ",
                UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null && t.name.EndsWith("(Clone)")).Select(t => t.name)));
        PlayerController player = GameObject.FindWithTag("Player")?.GetComponent<PlayerController>();
        if (player != null)
            Console.WriteLine("  player: " + player.weapons[player.currentWeapon].name + ", " + player.armors[player.currentArmor].name);
    }
}

