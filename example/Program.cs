// The start: it does the engine's part and no more. It loads the Menu scene, then plays the game
// on commands typed one a line, until the input ends or the game quits.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Set by the quitting event and checked before each line is read, so a command that quits ends
    /// Run without reading further input.
    /// </summary>
    private static bool _quit;

    static Program()
    {
        // Subscribed once per process; Start clears the flag, so Start followed by Run can be
        // repeated after a quit.
        Application.quitting += () => _quit = true;
    }

    public static void Main()
    {
        Start();
        Run(Console.In, Console.Out);
    }

    public static void Start()
    {
        _quit = false;
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
        // One frame runs before any command, so behaviours then in the scene get Start before the
        // first line is handled.
        Engine.Frame();
    }

    public static void Run(TextReader input, TextWriter output)
    {
        string line;
        while (!_quit && (line = input.ReadLine()) != null)
        {
            output.Write(Command(line));
        }
    }

    public static string Command(string line)
    {
        // At most two parts: "slide MusicVolume 0.5" gives the verb slide and the rest
        // "MusicVolume 0.5"; an empty line gives an empty verb and falls to the help text.
        var words = line.Trim().Split(' ', 2);
        var rest = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "type":
                // Only active objects are searched, so the field is found only while its panel is
                // shown; its text is set without any change event.
                var field = UnityEngine.Object.FindObjectsOfType<InputField>().FirstOrDefault();
                if (field == null)
                {
                    return "there is no input field\n";
                }
                field.text = rest;
                return "";
            case "click":
                // Find also skips inactive objects, so a button on a hidden panel reports that it
                // can't be clicked.
                var button = GameObject.Find(rest)?.GetComponent<Button>();
                if (button == null || !button.interactable)
                {
                    return $"{rest} can't be clicked\n";
                }
                button.onClick.Invoke();
                // A frame after the click flushes objects the listener destroyed and starts
                // behaviours it activated.
                Engine.Frame();
                return "";
            case "slide":
                var parts = rest.Split(' ');
                var slider = GameObject.Find(parts[0])?.GetComponent<Slider>();
                // Parsed with the invariant culture, so 0.5 is read the same whatever the
                // machine's locale.
                if (slider == null || parts.Length < 2 || !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
                {
                    return $"{rest} can't be slid\n";
                }
                slider.value = value;
                slider.onValueChanged.Invoke();
                return "";
            case "key":
                if (!Enum.TryParse<KeyCode>(rest, out var key))
                {
                    return $"{rest} is no key\n";
                }
                // No frame runs here, so the press takes effect only in a later frame, such as one
                // run by wait.
                Input.Press(key);
                return "";
            case "wait":
                if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
                {
                    return $"{rest} is no number of seconds\n";
                }
                // Frames are the seconds over Step, rounded: wait 1 runs 60 frames, wait 0.01 runs
                // one (0.6 rounds up), and zero or a negative number runs none.
                for (int i = 0; i < Math.Round(seconds / Engine.Step); i++)
                {
                    Engine.Frame();
                }
                return "";
            case "show":
                // A name never set leaves 0 in the out value.
                Scenes.Mixer.GetFloat("Music", out var music);
                Scenes.Mixer.GetFloat("Sound", out var sound);
                return Engine.Screen() + $"Mixer Music {music} Sound {sound}\n";
            default:
                return "commands: type TEXT, click NAME, slide NAME VALUE, key Space|Return, wait SECONDS, show\n";
        }
    }
}
