/*
 * Drives the game from the console in place of the Unity player. It registers the scenes, loads
 * StartMenu, runs one zero-length step and prints a status line. It then reads commands until
 * input ends or Application.quitting sets quit. Play turns each command into either one UIScript
 * method call followed by a single 0.02 s step, or a run of 0.02 s frames with axes held. Screen
 * builds each printed line from the static script state and the objects that Scenes exposes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

// Plays the Unity player's part: loads the scenes, feeds typed input, steps frames and prints what the screen shows
public static class Program
{
    /// <summary>
    /// Each word maps to an axis and the value Play writes to it. After every command Play sets
    /// each axis in this map back to 0, so a key is held only for the frames of its own command.
    /// </summary>
    private static readonly Dictionary<string, (string axis, float value)> keys = new Dictionary<string, (string, float)>
    {
        ["w"] = ("Vertical", 1), ["s"] = ("Vertical", -1), ["d"] = ("Horizontal", 1), ["a"] = ("Horizontal", -1),
        ["space"] = ("Space", 1), ["shift"] = ("Shift", 1), ["click"] = ("Left click", 1),
    };
    /// <summary>
    /// Checked by the read loop and by Play's frame loop, so a quit stops stepping partway through
    /// a command.
    /// </summary>
    private static bool quit;

    public static void Main()
    {
        // With the invariant culture, the numbers Screen prints and the mouse coordinates that
        // float.TryParse reads all use '.' as the decimal separator.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Application.quitting += () => quit = true;
        Scenes.Register();
        SceneManager.LoadScene("StartMenu");
        // One step with zero elapsed time runs before the first print, so the first line shows the
        // loaded scene while no game time has passed.
        PlayerLoop.Step(0);
        Console.WriteLine(Screen());
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            if (Play(line.Trim()))
            {
                Console.WriteLine(Screen());
            }
            else
            {
                // An unreadable line prints no status line, and the loop goes on to the next
                // input.
                Console.Error.WriteLine("skipped, can't read: " + line);
            }
        }
    }

    // A button's name presses it, taking one frame; else "N keys" holds the keys for N frames of 1/50 s
    private static bool Play(string line)
    {
        // With DeclaredOnly, only public instance methods declared on UIScript itself match.
        // Inherited names such as ToString fall through to the frame parser, which rejects them.
        MethodInfo button = typeof(UIScript).GetMethod(line, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
        // When Scenes.ui is null, a button name reaches the int parser and fails there, so it is
        // reported as unreadable.
        if (button != null && Scenes.ui != null)
        {
            button.Invoke(Scenes.ui, null);
            PlayerLoop.Step(0.02f);
            return true;
        }
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // For "25 w shift", frames is 25. A line that does not start with an integer is rejected
        // before any axis is touched.
        if (words.Length == 0 || !int.TryParse(words[0], out int frames))
        {
            return false;
        }
        foreach (string word in words.Skip(1))
        {
            // For "mouse=400,300" this gives ["400","300"]. Any other word gives an empty array,
            // so it can only match a key.
            string[] mouse = word.StartsWith("mouse=") ? word.Substring(6).Split(',') : new string[0];
            if (keys.TryGetValue(word, out var key))
            {
                Input.SetAxis(key.axis, key.value);
            }
            else if (mouse.Length == 2 && float.TryParse(mouse[0], out float x) && float.TryParse(mouse[1], out float y))
            {
                // The mouse position is not reset afterwards and carries over to later commands.
                Input.mousePosition = new Vector3(x, y, 0);
            }
            else
            {
                // An unknown word sets frames to -1. No frames run and the command is reported as
                // skipped, but axes set by earlier words are still cleared below. For example, "10
                // w jump" moves nothing.
                frames = -1;
            }
        }
        // A count of 0 steps no frames but still returns true, so the screen is reprinted.
        for (int i = 0; i < frames && !quit; i++)
        {
            PlayerLoop.Step(0.02f);
        }
        foreach (var key in keys.Values)
        {
            Input.SetAxis(key.axis, 0);
        }
        return frames >= 0;
    }

    private static string Screen()
    {
        string scene = SceneManager.GetActiveScene().name;
        string text = $"{scene} time={SettingsScript.gameTimer:0.00} easy={OnOff(SettingsScript.easyMode)} locator={OnOff(SettingsScript.teleportLocator)}";
        if (scene == "StartMenu")
        {
            return text + $" easyDisabledImage={OnOff(Scenes.easyModeDisabled.enabled)} locatorDisabledImage={OnOff(Scenes.teleportLocatorDisabled.enabled)}";
        }
        if (scene == "MainGame")
        {
            Transform player = Scenes.player.transform;
            // When the normal sword is inactive, the easy sword is reported instead.
            GameObject held = Scenes.sword.activeSelf ? Scenes.sword : Scenes.easySword;
            text += $" player{At(player.position)} facing={player.rotation.eulerAngles.z:0} health={PlayerScript.health} score={ScoreScript.gameScore}";
            text += $" {held.name}{At(held.transform.localPosition)}" + (Scenes.teleportIndicator.color.a > 0 ? " indicator" : "");
            text += Scenes.player.GetComponent<SpriteRenderer>().material.color.a < 1 ? " flash" : "";
            if (Scenes.locator.activeSelf && Scenes.locator.GetComponent<SpriteRenderer>().enabled)
            {
                text += " locator" + At(Scenes.locator.transform.position);
            }
            // Objects are listed by tag in this order: enemies, hearts, then enemy bullets.
            foreach (GameObject obj in new[] { "Enemy", "Health", "Enemy Bullet" }.SelectMany(GameObject.FindGameObjectsWithTag))
            {
                // The extra field follows the position with no space, for example
                // "Heart(1.00,2.00)a=0.50".
                text += $" {obj.name}{At(obj.transform.position)}" + (obj.CompareTag("Health") ? $"a={obj.GetComponent<SpriteRenderer>().color.a:0.00}" : "")
                    + (obj.CompareTag("Enemy") ? $"facing={obj.transform.rotation.eulerAngles.z:0}" : "");
            }
        }
        // Digits and star are printed in every scene. A digit with no sprite shows as an empty
        // entry between commas.
        return text + $" digits={string.Join(",", Scenes.digits.Select(d => d.sprite?.name))} star={OnOff(Scenes.star.enabled)}";
    }

    /// <summary>
    /// Prints x and y to two places and drops z, so (1.234,5,0) gives "(1.23,5.00)".
    /// </summary>
    private static string At(Vector3 v) => $"({v.x:0.00},{v.y:0.00})";

    private static string OnOff(bool on) => on ? "on" : "off";
}
