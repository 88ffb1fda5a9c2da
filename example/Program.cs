// The host: does Unity's part and no more. It makes the saved-state folder, creates the object with
// TallenorMainController, runs frames and reads typed commands from standard input, one a line:
//   scene <TallenorSceneID>   click <object name>   tap <x> <y>   drag <x1> <y1> <x2> <y2>   wait <seconds>   quit
// What the game logs is printed. The saved state goes to the folder given as the first argument, or to
// ~/.local/share/styling-game.
using System;
using System.Globalization;
using System.IO;
using Game;
using UnityEngine;
using ZenmeNia;

public static class Program
{
    public static int Main(string[] args)
    {
        string dataPath = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "styling-game");
        EngineHost.Reset(dataPath);
        new GameObject("TallenorMainController").AddComponent<TallenorMainController>();
        EngineHost.Step();
        EngineHost.Step();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            try
            {
                switch (words[0])
                {
                    case "quit":
                        EngineHost.Quit();
                        return 0;
                    case "scene":
                        TallenorMainController.EnterScene((TallenorSceneID)Enum.Parse(typeof(TallenorSceneID), words[1]));
                        EngineHost.Step();
                        break;
                    case "click":
                        EngineHost.Click(string.Join(" ", words, 1, words.Length - 1));
                        break;
                    case "tap":
                        EngineHost.Tap(new Vector2(Number(words[1]), Number(words[2])));
                        break;
                    case "drag":
                        EngineHost.Drag(new Vector2(Number(words[1]), Number(words[2])), new Vector2(Number(words[3]), Number(words[4])));
                        break;
                    case "wait":
                        EngineHost.Run(Number(words[1]));
                        break;
                    default:
                        Console.WriteLine("commands: scene <id>, click <name>, tap <x> <y>, drag <x1> <y1> <x2> <y2>, wait <seconds>, quit");
                        break;
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
            {
                Console.WriteLine("can't read: " + line);
            }
        }
        EngineHost.Quit();
        return 0;
    }

    private static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }
}
