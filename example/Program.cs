// The host: registers the scenes, loads "Main Menu", steps the player loop and reads typed commands from the file
// given as argument, else from standard input, printing the log. Commands, one a line (# starts a comment):
//   wait SECONDS          run the player loop this long
//   key KEY down|up       press or release a key (Unity KeyCode names: W, Space, Mouse0, Escape ...)
//   mouse DX DY           move the mouse during the next frame
//   pad CONTROL VALUE     set a control of the gamepad (InControl InputControlType names: LeftStickRight, Action1,
//                         Start ...) to VALUE (0 to 1, or down|up), held until set again
//   click NAME            click the button of that name (greyed or hidden buttons do nothing)
//   pref KEY INT          set an int PlayerPrefs key (what an earlier play session left)
//   scene NAME            load a scene by name, as the game does
//   seed N                seed the random generator (Random.InitState), so that a run plays the same every time
//   show NAME             print what the UI text or slider of that name shows (the phone's clock is "Time"), else
//                         where the object of that name stands and which way it faces (and whether the player
//                         hides there)
//   quit                  end (Application.Quit)
using System;
using System.Globalization;
using System.IO;
using Example.Scenes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            TextReader commands = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
            EngineHost.Trace = true;
            GameScenes.RegisterAll();
            SceneManager.LoadScene(GameScenes.MainMenu);
            EngineHost.Frame();
            string line;
            while (!EngineHost.QuitRequested && (line = commands.ReadLine()) != null)
            {
                Run(line);
            }
            Console.WriteLine("[Host] end: " + EngineHost.ErrorCount + " errors, " + EngineHost.ExceptionCount + " exceptions");
            return EngineHost.ExceptionCount == 0 ? 0 : 1;
        }

        /// <summary>Carries out one typed command.</summary>
        public static void Run(string line)
        {
            string text = line.Split('#')[0].Trim();
            if (text.Length == 0)
            {
                return;
            }
            string[] words = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string rest = text.Substring(words[0].Length).Trim();
            Console.WriteLine("> " + text);
            switch (words[0].ToLowerInvariant())
            {
                case "wait":
                    EngineHost.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "key":
                    Input.SetKey(Enum.Parse<KeyCode>(words[1], true), words.Length < 3 || words[2] == "down");
                    EngineHost.Frame();
                    break;
                case "mouse":
                    Input.MoveMouse(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                    EngineHost.Frame();
                    break;
                case "pad":
                    float value = words[2] == "down" ? 1f : words[2] == "up" ? 0f : float.Parse(words[2], CultureInfo.InvariantCulture);
                    InControl.Gamepad.Set(Enum.Parse<InControl.InputControlType>(words[1], true), value);
                    EngineHost.Frame();
                    break;
                case "click":
                    Click(rest);
                    EngineHost.Frame();
                    break;
                case "pref":
                    PlayerPrefs.SetInt(words[1], int.Parse(words[2], CultureInfo.InvariantCulture));
                    break;
                case "seed":
                    UnityEngine.Random.InitState(int.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "scene":
                    SceneManager.LoadScene(rest);
                    EngineHost.Frame();
                    break;
                case "show":
                    Show(rest);
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    Console.WriteLine("[Host] unknown command: " + words[0]);
                    break;
            }
        }

        /// <summary>Prints the UI text or slider of that name as the screen shows it, else the position and heading
        /// (degrees about the vertical) of the object.</summary>
        public static void Show(string name)
        {
            foreach (Text text in EngineHost.AllComponents<Text>())
            {
                if (text.name == name)
                {
                    Console.WriteLine("[Host] " + name + ": " + text.text + (text.isActiveAndEnabled ? "" : " (hidden)"));
                    return;
                }
            }
            foreach (Slider slider in EngineHost.AllComponents<Slider>())
            {
                if (slider.name == name)
                {
                    Console.WriteLine("[Host] " + name + ": " + slider.value.ToString("0.##", CultureInfo.InvariantCulture) + (slider.isActiveAndEnabled ? "" : " (hidden)"));
                    return;
                }
            }
            GameObject go = GameObject.Find(name);
            PlayerBehaviorScript player = go == null ? null : go.GetComponent<PlayerBehaviorScript>();
            Console.WriteLine("[Host] " + name + (go == null ? ": nothing of that name" : " at " + go.transform.position + " facing " + go.transform.eulerAngles.y.ToString("0", CultureInfo.InvariantCulture)) + (player != null && player.player_Hiding ? ", hiding" : ""));
        }

        /// <summary>Clicks the active button of that name, as a mouse click on it would.</summary>
        public static bool Click(string name)
        {
            foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
            {
                if (button.name == name)
                {
                    bool pressed = button.Press();
                    Console.WriteLine("[Host] click " + name + (pressed ? "" : ": not interactable, nothing happens"));
                    return pressed;
                }
            }
            Console.WriteLine("[Host] click " + name + ": no such button on screen");
            return false;
        }
    }
}
