using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The host's part, which the Unity editor and player do: builds the scenes and prefabs in code,
/// reads play commands from standard input, runs frames and prints the screen as text.
/// </summary>
public static class Game
{
    /// <summary>
    /// Main loads index 0, and the tests expect index 2 to be Battle and 3 Game Over, so the order
    /// of these calls matters.
    /// </summary>
    static Game()
    {
        Engine.AddScene("Menu", () =>
        {
            Music();
            Label(null, "Title", "Menu");
        });
        Engine.AddScene("Story", Story);
        Engine.AddScene("Battle", Battle);
        Engine.AddScene("Game Over", () => Label(null, "Title", "Game Over"));
        Engine.AddScene("Win Screen", () => Label(null, "Title", "You Win"));
    }

    public static void Main()
    {
        Load(0);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                // Only parse errors and missing words print the usage; any other exception leaves
                // Main.
                Command(line);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("usage: click X Z | hover X Z | key N | press Type.Method | show");
            }
        }
    }

    public static void Load(int scene)
    {
        SceneManager.LoadScene(scene);
        Run();
    }

    public static void Command(string line)
    {
        // Runs of spaces are dropped. A blank line leaves no first word and returns without
        // running frames.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case null:
                return;
            case "click":
            case "hover":
                // Invariant culture keeps the dot as the decimal point, so "10.4" parses the same
                // in any locale.
                Engine.Mouse(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), words[0] == "click");
                break;
            case "key":
                // "key 4" gives Alpha0 + 4, that is Alpha4.
                Engine.Key(KeyCode.Alpha0 + int.Parse(words[1]));
                break;
            case "press":
                string[] call = words[1].Split('.');
                // Takes the first live behaviour whose simple type name matches. GetMethod finds
                // only public methods, and Invoke passes no arguments.
                MonoBehaviour target = Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(b => b.GetType().Name == call[0]);
                if (target == null || target.GetType().GetMethod(call[1]) == null)
                {
                    Console.WriteLine("no live " + words[1]);
                    return;
                }
                target.GetType().GetMethod(call[1]).Invoke(target, null);
                break;
            case "show":
                // show and unknown commands return before Run, so no frame passes.
                Console.Write(Show());
                return;
            default:
                Console.WriteLine("unknown command: " + line);
                return;
        }
        Run();
    }

    // runs on until moves and enemy turns have been over for a few frames; the mouse and keys last one frame
    public static void Run()
    {
        // Stops after five frames in a row with no unit moving and no enemy holding the turn, or
        // after 5000 frames. A walk that ends on frame 40 stops the loop at frame 45.
        for (int frame = 1, quiet = 0; frame <= 5000 && quiet < 5; frame++)
        {
            Engine.Frame();
            // Any moving unit, or an enemy whose turn it is, resets the quiet count to zero.
            quiet = Object.FindObjectsOfType<Character>().Any(c => c.isMoving_ || c.turn_ && c is CharacterNPC) ? 0 : quiet + 1;
        }
    }

    public static string Show()
    {
        StringBuilder screen = new StringBuilder();
        Scene scene = SceneManager.GetActiveScene();
        screen.AppendLine("scene " + scene.buildIndex + " " + scene.name);
        Tile[] tiles = Object.FindObjectsOfType<Tile>();
        if (tiles.Length > 0)
        {
            screen.AppendLine("board: . white, r red, g green, m magenta, 1 2 players, A B enemies; x's last digit on top, z on the left");
            // Positions are cut to whole numbers, and two tiles that land on the same cell make
            // ToDictionary throw.
            var cells = tiles.ToDictionary(t => ((int)t.transform.position.x, (int)t.transform.position.z), Colour);
            foreach (Character unit in Object.FindObjectsOfType<Character>().Where(u => u.tileOn_ != null))
            {
                Vector3 at = unit.tileOn_.transform.position;
                // A unit hides its tile's letter. Enemy 1 shows 'A' and enemy 2 'B'; a player
                // shows the last character of its tag, '1' for "Player1".
                cells[((int)at.x, (int)at.z)] = unit is CharacterNPC npc ? (char)('A' + npc.enemyId - 1) : unit.tag.Last();
            }
            int left = cells.Keys.Min(c => c.Item1), right = cells.Keys.Max(c => c.Item1), bottom = cells.Keys.Min(c => c.Item2);
            screen.Append("    ");
            for (int x = left; x <= right; x++)
            {
                screen.Append(x % 10);
            }
            screen.AppendLine();
            // Rows run from the largest z down, so a higher z prints higher, and cells with no
            // tile stay blank.
            for (int z = cells.Keys.Max(c => c.Item2); z >= bottom; z--)
            {
                screen.Append(z.ToString().PadLeft(3) + " ");
                for (int x = left; x <= right; x++)
                {
                    screen.Append(cells.TryGetValue((x, z), out char cell) ? cell : ' ');
                }
                screen.AppendLine();
            }
        }
        foreach (Character unit in Object.FindObjectsOfType<Character>())
        {
            screen.AppendLine("unit " + unit.name + (unit is CharacterNPC npc ? " enemy " + npc.enemyId : "") + " at " + unit.transform.position + (unit.tileOn_ != null ? " on " + Colour(unit.tileOn_) : ""));
        }
        foreach (Text text in Object.FindObjectsOfType<Text>().Where(t => t.enabled))
        {
            screen.AppendLine("text " + Root(text) + ": " + text.text);
        }
        foreach (Image image in Object.FindObjectsOfType<Image>())
        {
            screen.AppendLine("image " + Root(image) + ": fill " + image.fillAmount);
        }
        if (Camera.main != null)
        {
            // The % operator keeps the sign of the angle, so adding 360 and taking % again maps
            // -90 to 270.
            screen.AppendLine("camera turn " + (Camera.main.transform.eulerAngles.y % 360 + 360) % 360);
        }
        return screen.ToString();
    }

    static char Colour(Tile tile)
    {
        Color color = tile.GetComponent<Renderer>().material.color;
        // Colours must match exactly, so any other colour, white included, shows '.'.
        return color == Color.magenta ? 'm' : color == Color.green ? 'g' : color == Color.red ? 'r' : '.';
    }

    static string Root(Component part)
    {
        Transform root = part.transform;
        while (root.parent != null)
        {
            root = root.parent;
        }
        // A label under a root prints as "Player1 Health/Health". A part that is its own root, or
        // shares the root's name, prints its name alone.
        return root.name == part.name ? part.name : root.name + "/" + part.name;
    }

    static GameObject Make(string name, Transform parent, params Type[] parts)
    {
        GameObject made = new GameObject(name);
        made.transform.SetParent(parent);
        foreach (Type part in parts)
        {
            made.AddComponent(part);
        }
        return made;
    }

    static void Label(Transform parent, string name, string text, bool enabled = true)
    {
        Text label = Make(name, parent, typeof(Text)).GetComponent<Text>();
        label.text = text;
        label.enabled = enabled;
    }

    static void Music()
    {
        Make("Music", null, typeof(MusicManager), typeof(MySceneManager)).tag = "Music";
    }

    static void Story()
    {
        Transform panel = Make("Panel", null, typeof(TextControler)).transform;
        for (int i = 1; i <= 3; i++)
        {
            // Only the first story text starts enabled.
            Label(panel, "Story " + i, "Story text " + i, i == 1);
        }
        Label(Make("Next", panel).transform, "Label", "Next");
    }

    static GameObject Unit(string name, string tag, Vector3 size, params Type[] parts)
    {
        GameObject unit = Make(name, null, parts);
        unit.tag = tag;
        unit.AddComponent<BoxCollider>().size = size;
        return unit;
    }

    static void Battle()
    {
        Make("Main Camera", null, typeof(Camera), typeof(TacticsCamera)).tag = "MainCamera";
        TurnManager turns = Make("TurnManager", null, typeof(TurnManager)).GetComponent<TurnManager>();
        turns.TilePrefab = Engine.Prefab(Unit("Tile", "Tile", new Vector3(1, 0.2f, 1), typeof(Renderer), typeof(Tile)));
        turns.UserPlayer1Prefab = Engine.Prefab(Unit("Player1", "Player1", new Vector3(0.6f, 1.4f, 0.6f), typeof(Animator), typeof(CharacterPlayer), typeof(HealthSystem)));
        turns.UserPlayer2Prefab = Engine.Prefab(Unit("Player2", "Player2", new Vector3(0.6f, 1.4f, 0.6f), typeof(Animator), typeof(CharacterPlayer), typeof(HealthSystem)));
        // The enemy's collider is twice a player's height. Its canvas holds its own bar and a
        // health label starting at "90".
        GameObject ai = Unit("AI", "AICharacter", new Vector3(0.6f, 2.8f, 0.6f), typeof(Animator), typeof(CharacterNPC), typeof(EnemyHealthSystem));
        Transform canvas = Make("Canvas", ai.transform, typeof(Canvas)).transform;
        Make("Bar", canvas, typeof(Image));
        Make("Base", canvas, typeof(RawImage));
        Label(canvas, "Health", "90");
        turns.AIPlayerPrefab = Engine.Prefab(ai);
        foreach (string player in new[] { "Player1", "Player2" })
        {
            GameObject bar = Make(player + " Health", null, typeof(HealthBar));
            // Each bar carries its player's tag, so a lookup by tag alone finds the bar as well as
            // the player.
            bar.tag = player;
            Make("Bar", bar.transform, typeof(Image));
            Label(bar.transform, "Health", "100");
        }
        Label(Make("Turn Block", null, typeof(UpdateTurnBlock)).transform, "Turn", "Turn: 1");
        // Battle builds its own Music object, as Menu does; the tests expect only one to remain
        // through loads.
        Music();
    }
}
