// The host: does Unity's part and no more. It makes the saved-state folder, creates the object with
// TallenorMainController, runs frames and reads typed commands from standard input, one a line:
//   scene <TallenorSceneID>   click <object name>   tap <x> <y>   drag <x1> <y1> <x2> <y2>   wait <seconds>
//   dragui <object name> <x> <y>   look <object name>   anim <animation picker> [<type>] <count>
//   seed <number> (the random picks that follow)   drag2 <x1> <y1> <x2> <y2> (with two fingers)
//   hair <shape> <colour> (HairPaintTool.SetHair on the player's role)   pixel <object name> <u> <v>   quit
// What the game logs is printed; look prints what the screen would show of an object. The saved state goes to the
// folder given as the first argument, or to ~/.local/share/styling-game.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Game;
using UnityEngine;
using UnityEngine.UI;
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
                    case "drag2":
                        EngineHost.Drag(new Vector2(Number(words[1]), Number(words[2])), new Vector2(Number(words[3]), Number(words[4])), 10, 2);
                        break;
                    case "hair":
                        HairPaintTool.SetHair(TallenorRoot.GetInstance<TallenorRoleControl>().CurRole, int.Parse(words[1]), int.Parse(words[2]));
                        EngineHost.Step();
                        break;
                    case "pixel":
                        Console.WriteLine(Pixel(string.Join(" ", words, 1, words.Length - 3), Number(words[words.Length - 2]), Number(words[words.Length - 1])));
                        break;
                    case "dragui":
                        DragUI(string.Join(" ", words, 1, words.Length - 3), new Vector2(Number(words[words.Length - 2]), Number(words[words.Length - 1])));
                        break;
                    case "wait":
                        EngineHost.Run(Number(words[1]));
                        break;
                    case "look":
                        Console.WriteLine(Look(string.Join(" ", words, 1, words.Length - 1)));
                        break;
                    case "seed":
                        UnityEngine.Random.InitState(int.Parse(words[1]));
                        break;
                    case "anim":
                        Console.WriteLine(Anim(words));
                        break;
                    default:
                        Console.WriteLine("commands: scene <id>, click <name>, tap <x> <y>, drag <x1> <y1> <x2> <y2>, dragui <name> <x> <y>, wait <seconds>, look <name>, anim <picker> [<type>] <count>, seed <n>, drag2 <x1> <y1> <x2> <y2>, hair <shape> <colour>, pixel <name> <u> <v>, quit");
                        break;
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
            {
                Console.WriteLine("can't read: " + line);
            }
            catch (Exception e)
            {
                // As Unity does with a script's exception: logged, and the next frame goes on.
                Debug.LogException(e);
            }
        }
        EngineHost.Quit();
        return 0;
    }

    // There is no renderer: whether the object is active, where it is, its text or its image's sprite if it has one, an
    // animation's clip, a role's clip, turn and dress, and its active children.
    private static string Look(string objectName)
    {
        GameObject go = EngineHost.FindObject(objectName);
        if (go == null)
        {
            return "look " + objectName + ": no such object";
        }
        string line = "look " + objectName + ": " + (go.activeInHierarchy ? "active" : "inactive") + " at " + go.transform.position;
        Text text = go.GetComponent<Text>();
        if (text != null)
        {
            line += ", text \"" + text.text + "\"";
        }
        Image image = go.GetComponent<Image>();
        if (image != null && image.sprite != null)
        {
            line += ", sprite " + image.sprite.name;
        }
        RawImage rawImage = go.GetComponent<RawImage>();
        if (rawImage != null && rawImage.texture != null)
        {
            line += ", showing " + rawImage.texture.width + "x" + rawImage.texture.height;
        }
        Animation animation = go.GetComponent<Animation>();
        if (animation != null)
        {
            AnimationClip playing = Array.Find(animation.clips, clip => animation.IsPlaying(clip.name));
            line += ", playing " + (playing != null ? playing.name : "nothing");
        }
        TallenorRoleEntity role = go.GetComponent<TallenorRoleEntity>();
        if (role != null)
        {
            line += ", playing " + (role.Animation.CurrAnimData != null ? role.Animation.CurrAnimData.AnimName : "nothing") + ", turned " + Math.Round(go.transform.eulerAngles.y) + "°";
            List<string> dress = role.Dress.GetAllDressIds();
            line += dress.Count > 0 ? ", wearing " + string.Join(" ", dress) : "";
        }
        List<string> children = new List<string>();
        foreach (Transform child in go.transform)
        {
            if (child.gameObject.activeSelf)
            {
                children.Add(child.name);
            }
        }
        return line + ", children: " + (children.Count > 0 ? string.Join(", ", children) : "none");
    }

    // The clips an animation picker gives one after another: anim CoverPage 5, anim Advice 3, anim Contest Catwalk 4.
    private static string Anim(string[] words)
    {
        Type type = typeof(ContestAnimationData).Assembly.GetType("Game." + words[1] + "AnimationData") ?? throw new ArgumentException(words[1]);
        object[] args = words.Length > 3 ? new[] { Enum.Parse(type.GetConstructors()[0].GetParameters()[0].ParameterType, words[2]) } : new object[0];
        ISceneAnimationData picker = (ISceneAnimationData)Activator.CreateInstance(type, args);
        List<string> clips = new List<string>();
        for (int i = int.Parse(words[words.Length - 1]); i > 0; i--)
        {
            clips.Add(picker.GetNextAnimData().AnimName);
        }
        return "anim " + string.Join(" ", words, 1, words.Length - 1) + ": " + string.Join(", ", clips);
    }

    // The colour painted on the object's renderer (its material's layer 0) at a texture coordinate.
    private static string Pixel(string objectName, float u, float v)
    {
        GameObject go = EngineHost.FindObject(objectName);
        Renderer renderer = go != null ? go.GetComponent<Renderer>() : null;
        Texture2D layer = renderer != null ? renderer.material.GetTexture(TallenorMakeupPaintKit.GetLayerProperty(0)) as Texture2D : null;
        if (layer == null)
        {
            return "pixel " + objectName + ": nothing painted";
        }
        return "pixel " + objectName + " " + u + " " + v + ": " + layer.GetPixels32()[Math.Min((int)(v * layer.height), layer.height - 1) * layer.width + Math.Min((int)(u * layer.width), layer.width - 1)];
    }

    // A finger on the UI object, as the UI camera shows it, drags it onto the screen point.
    private static void DragUI(string objectName, Vector2 to)
    {
        GameObject go = EngineHost.FindObject(objectName);
        if (go == null)
        {
            Console.WriteLine("dragui " + objectName + ": no such object");
            return;
        }
        Vector2 from = TallenorMainController.UICamera.WorldToScreenPoint(go.transform.position);
        EngineHost.SetPointer(from, false);
        EngineHost.DragObject(objectName, to - from);
    }

    private static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }
}
