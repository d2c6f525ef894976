/*
 * Turns lines of text into engine input for the game. Main registers the scene builders, loads
 * StartGame and runs one frame. It then echoes each input line, cuts off anything after '#', and
 * passes the first word to Act as the action, with the other words as arguments. Act resolves
 * names to live objects or scripts first, then delivers the effect inside one Engine.Frame, so new
 * behaviours start before it and Update, coroutines and LateUpdate run after it.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's part: loads StartGame, then reads the player's actions from standard input, one a line.
/// </summary>
static class Program
{
    static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene("StartGame");
        // LoadScene only records the scene; this frame builds it and starts its scripts, so the
        // first command already sees StartGame.
        Engine.Frame();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            // For example "press Btn_Accel # hold" gives the words press and Btn_Accel; a blank or
            // comment-only line gives none and is skipped.
            var words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                if (words.Length > 0)
                {
                    Act(words[0], words.Skip(1).ToArray());
                }
            }
            catch (Exception e)
            {
                // Covers failures found while resolving a command, such as a missing argument or
                // an unknown name; Engine.Frame reports exceptions raised inside the frame itself.
                Console.WriteLine("error: " + e.Message);
            }
        }
    }

    static void Act(string action, string[] args)
    {
        switch (action)
        {
            case "click":
                // The argument has the form Class.Method and anything after a second dot is
                // ignored; because the name is split on dots, only classes outside any namespace
                // can be named.
                var parts = args[0].Split('.');
                var type = typeof(GameController).Assembly.GetType(parts[0]) ?? throw new Exception("no script " + parts[0]);
                var method = type.GetMethod(parts[1], BindingFlags.Public | BindingFlags.Instance, Type.EmptyTypes) ?? throw new Exception("no public method " + args[0]);
                // Takes the first active object, in creation order, that carries the script;
                // FirstOrDefault(c => c) relies on Object's bool conversion to skip objects
                // without it.
                var target = Engine.objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent(type)).FirstOrDefault(c => c) ?? throw new Exception("no " + parts[0] + " in the scene");
                Engine.Frame(() => method.Invoke(target, null));
                break;
            case "press":
            case "release":
                var handlers = Find(args[0]).GetComponents<Component>();
                Engine.Frame(() =>
                {
                    foreach (var handler in handlers)
                    {
                        // Every component on the object that handles pointer entry or exit gets
                        // the event, each with a fresh, empty PointerEventData.
                        if (action == "press" && handler is IPointerEnterHandler enter) enter.OnPointerEnter(new PointerEventData());
                        if (action == "release" && handler is IPointerExitHandler exit) exit.OnPointerExit(new PointerEventData());
                    }
                });
                break;
            case "enter":
            case "exit":
                var trigger = Find(args[0]);
                // Without a second name, the colliding object is the first active one tagged
                // Player, such as a spawned car; the ?? applies only to this branch.
                var other = args.Length > 1 ? Find(args[1]) : GameObject.FindGameObjectWithTag("Player") ?? throw new Exception("no player");
                var collider = other.GetComponent<Collider>() ?? throw new Exception(other.name + " has no collider");
                Engine.Frame(() =>
                {
                    foreach (var behaviour in trigger.GetComponents<MonoBehaviour>())
                    {
                        // Every MonoBehaviour on the trigger gets the message with the other
                        // object's Collider; Send silently passes over behaviours that lack the
                        // method.
                        Engine.Send(behaviour, action == "enter" ? "OnTriggerEnter" : "OnTriggerExit", collider);
                    }
                });
                break;
            case "wait":
                // Seconds become whole frames of frameTime, rounded to even: "wait 1" runs 50
                // frames, "wait 0.03" runs 2, and "wait 0.005" runs none. Frames are counted
                // whatever timeScale is.
                var frames = Math.Round(double.Parse(args[0], CultureInfo.InvariantCulture) / Engine.frameTime);
                for (int i = 0; i < frames; i++)
                {
                    Engine.Frame();
                }
                break;
            case "look":
                if (args.Length == 0)
                {
                    Console.WriteLine(Engine.sceneName + " volume=" + Format(AudioListener.volume) + " timeScale=" + Format(Time.timeScale));
                    foreach (var root in Engine.objects.Where(g => g.transform.parent == null))
                    {
                        Tree(root, 1);
                    }
                }
                else
                {
                    var name = string.Join(" ", args);
                    // Matches the exact name, spaces included. Unlike Find, it also reaches
                    // inactive objects, as in "look Main Camera".
                    var go = Engine.objects.FirstOrDefault(g => g.name == name) ?? throw new Exception("no object " + name);
                    Console.WriteLine(name + (go.activeSelf ? " active" : " inactive") + " position=" + go.transform.position + " angles=" + go.transform.eulerAngles);
                    foreach (var component in go.GetComponents<Component>().Where(c => c is not Transform))
                    {
                        var fields = component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => f.Name + "=" + Format(f.GetValue(component)));
                        Console.WriteLine("  " + component.GetType().Name + " " + string.Join(" ", fields));
                    }
                }
                break;
            default:
                throw new Exception("unknown action " + action);
        }
    }

    /// <summary>
    /// Returns the first object in creation order that has this name and is active in the
    /// hierarchy; inactive objects with the same name are passed over.
    /// </summary>
    static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy) ?? throw new Exception("no active object " + name);

    static void Tree(GameObject go, int depth)
    {
        // An inactive object hides its whole subtree from the listing.
        if (!go.activeSelf)
        {
            return;
        }
        var text = go.GetComponent<Text>();
        var image = go.GetComponent<Image>();
        Console.WriteLine(new string(' ', 2 * depth) + go.name + (text ? " \"" + text.text + "\"" : "") + (image ? " alpha=" + Format(image.color.a) : ""));
        for (int i = 0; i < go.transform.childCount; i++)
        {
            Tree(go.transform.GetChild(i).gameObject, depth + 1);
        }
    }

    /// <summary>
    /// Unity objects print as their names and strings in quotes. Floats print with at most two
    /// decimals (0.5f as 0.5, 1f/3 as 0.33). Colors and lists print element by element through
    /// Format again.
    /// </summary>
    static string Format(object value) => value switch
    {
        null => "null",
        GameObject go => go.name,
        Component component => component.name,
        string s => "\"" + s + "\"",
        float f => f.ToString("0.##", CultureInfo.InvariantCulture),
        Color c => "(" + string.Join(", ", new[] { c.r, c.g, c.b, c.a }.Select(v => Format(v))) + ")",
        IList list => "[" + string.Join(", ", list.Cast<object>().Select(Format)) + "]",
        LevelData level => level.levelName + " " + level.point + " " + level.time,
        _ => value.ToString(),
    };
}
