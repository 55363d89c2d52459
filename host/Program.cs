// The game's start: loads the Main scene into the engine stand-in and plays it on typed commands,
// one a line, printing a status line after each.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

static class Program
{
    /// <summary>
    /// The fixed time that every simulated frame advances.
    /// </summary>
    const float Step = 1 / 60f;

    static void Main()
    {
        // The invariant culture makes float.Parse in commands read a point as the decimal mark,
        // and values print the same way whatever the machine's locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // A fixed seed makes the same input always give the same run.
        UnityEngine.Random.seed = 1;
        Engine.RegisterScene("Main", MainScene.Build);
        Engine.Load("Main");
        string line;
        while (!Engine.Quitting && (line = Console.ReadLine()) != null)
        {
            // Blank lines are skipped without a status. Any other line prints a status, even if
            // its command could not be read.
            if (line.Trim().Length == 0) continue;
            try { Run(line.Trim()); }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("cannot read the command: " + line);
            }
            Console.WriteLine(Status());
        }
        // As the engine does when the app closes.
        PlayerPrefs.Save();
    }

    static void Run(string line)
    {
        string[] words = line.Split(' ');
        // Everything after the first word, so object names that contain spaces, such as "Level 3",
        // stay whole.
        string rest = line.Substring(words[0].Length).Trim();
        switch (words[0])
        {
            case "wait":
                // Seconds are turned into frames and rounded: "wait 0.5" runs 30 frames. The loop
                // stops early if the game quits, and it returns without the extra frame that other
                // commands get.
                for (int i = (int)Math.Round(float.Parse(rest) / Step); i > 0 && !Engine.Quitting; i--) Engine.Frame(Step);
                return;
            case "show":
                Show(rest);
                return;
            case "click":
                GameObject g = GameObject.Find(rest);
                Collider2D box = g == null ? null : g.GetComponent<Collider2D>();
                // A tap counts only on an active object whose Collider2D is enabled.
                if (g != null && g.activeInHierarchy && box != null && box.enabled) g.SendMessage("OnMouseUpAsButton");
                else Console.WriteLine("cannot tap " + rest);
                break;
            case "press":
            case "release":
                // The key is parsed by its enum name; an unknown name throws ArgumentException,
                // which Main reports.
                Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), rest), words[0] == "press");
                break;
            case "touch":
                Input.SetTouch(new Vector2(float.Parse(words[1]), float.Parse(words[2])));
                break;
            case "lift":
                Input.SetTouch(null);
                break;
            case "screen":
                UnityEngine.Screen.SetResolution(int.Parse(words[1]), int.Parse(words[2]), true);
                break;
            case "background":
                // All objects are gathered first. Every one then gets a pause message, and only
                // then does every one get an unpause message, which plays out leaving the app and
                // coming back.
                GameObject[] all = UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).ToArray();
                foreach (bool paused in new[] { true, false })
                    foreach (GameObject o in all) o.SendMessage("OnApplicationPause", paused);
                break;
            case "answer":
                if (AndroidPopUp.open != null) AndroidPopUp.open.Answer(int.Parse(rest));
                else Console.WriteLine("no popup is open");
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                return;
        }
        // Each accepted command, except wait and an unknown command, is followed by one frame, so
        // its effects show in the status line.
        Engine.Frame(Step);
    }

    static void Show(string name)
    {
        GameObject g = GameObject.Find(name);
        if (g == null)
        {
            Console.WriteLine("no object " + name);
            return;
        }
        string text = name + ": " + (g.activeInHierarchy ? "active" : "inactive") + " at " + g.transform.position;
        foreach (Component c in g.GetComponents<Component>())
        {
            if (c is TextMesh t) text += " text \"" + t.text + "\" color " + t.color;
            // SpriteRenderer derives from Renderer, so the else-if keeps a sprite from also being
            // printed as a plain renderer.
            if (c is SpriteRenderer s) text += " sprite " + (s.sprite == null ? "none" : s.sprite.name) + " color " + s.color + (s.enabled ? "" : " hidden");
            else if (c is Renderer r) text += " material " + r.material.color + " texture " + (r.material.mainTexture == null ? "none" : r.material.mainTexture.name);
            if (c is Camera cam) text += " size " + cam.orthographicSize + " background " + cam.backgroundColor;
            if (c is AudioSource a) text += (a.isPlaying ? " playing" : " silent") + " volume " + a.volume;
            // AudioSource is left out of the disabled note.
            if (c is Behaviour b && !(c is AudioSource) && !b.enabled) text += " " + c.GetType().Name + " disabled";
        }
        Console.WriteLine(text);
    }

    static string Status()
    {
        MenuManager menu = MenuManager.instance;
        Game game = Game.instance;
        MyPlayer hero = game.player;
        string heroText = hero.gameObject.activeInHierarchy ? hero.transform.position + " dir " + hero.dir : "-";
        // Names are deduplicated, so buttons that share a name, such as Back, Menu or
        // Leaderboards, are listed once.
        string[] buttons = UnityEngine.Object.FindObjectsOfType<MyButton>()
            .Where(b => b.enabled && b.collider2D != null && b.collider2D.enabled).Select(b => b.name).Distinct().ToArray();
        return string.Format("[screen {0}{1}{2}] level {3} time {4:0.00} hero {5} gameOver {6} completed {7} | buttons: {8}",
            menu.currentScreen ?? "-", menu.pauseMenu.gameObject.activeInHierarchy ? " +paused" : "",
            AndroidPopUp.open != null ? " +popup " + AndroidPopUp.open.title : "",
            Game.level, game.time, heroText, game.gameOver, game.levelCompleted, string.Join(", ", buttons));
    }
}
