// The start: does the engine's part for the scripts in src/ (the scene that Unity's scene file
// would hold, the frames and the keys) and prints what the screen shows, as text.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;

public static class Player
{
    /// <summary>Reads lines of "[N] [KEY ...]" (N frames with those keys held) until the end of
    /// input, then prints the screen. The first argument, if any, seeds Random.</summary>
    public static int Main(string[] args)
    {
        if (args.Length > 0) Random.InitState(int.Parse(args[0]));
        SetUp();
        for (string line; (line = System.Console.ReadLine()) != null;)
        {
            string[] words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
            int first = words.Length > 0 && int.TryParse(words[0], out _) ? 1 : 0;
            List<KeyCode> keys = new List<KeyCode>();
            foreach (string word in words.Skip(first))
            {
                if (!System.Enum.GetNames<KeyCode>().Contains(word))
                {
                    System.Console.Error.WriteLine("unknown key: " + word);
                    return 1;
                }
                keys.Add(System.Enum.Parse<KeyCode>(word));
            }
            Run(first == 1 ? int.Parse(words[0]) : 1, keys.ToArray());
        }
        System.Console.Write(Screen());
        return 0;
    }

    /// <summary>The scene: the prefabs, the game's objects and the HUD, with the fields that the
    /// scene file sets; Game_manager comes before Next_Tetrimino, so it starts first.</summary>
    public static void SetUp()
    {
        Scene.Clear();
        Data data = new GameObject("Data").AddComponent<Data>();
        foreach (string letter in new[] { "i", "o", "l", "j", "s", "z", "t" })
        {
            GameObject piece = new GameObject(letter, true);
            piece.AddComponent<SpriteRenderer>();
            piece.AddComponent<Tetrimino>();
            data.prefabs.Add(piece);
            GameObject preview = new GameObject(letter, true);
            preview.AddComponent<SpriteRenderer>();
            data.prefabs_no_script.Add(preview);
        }
        GameObject cell = new GameObject("cell", true);
        cell.AddComponent<SpriteRenderer>();
        new GameObject("Board").AddComponent<Board>().cellPrefab = cell;
        new GameObject("Check").AddComponent<Check>();
        Game_manager manager = new GameObject("Game_manager").AddComponent<Game_manager>();
        Serialize(manager, "Tetrimino_Spawner", new GameObject("Tetrimino_Spawner").AddComponent<Tetrimino_Spawner>());
        new GameObject("Next_Tetrimino").AddComponent<Next_Tetrimino>();
        new GameObject("Hold").AddComponent<Hold>();
        foreach (string text in new[] { "score", "level", "lines" })
        {
            Serialize(manager, text + "_Text", new GameObject(text).AddComponent<TMP_Text>());
        }
    }

    static void Serialize(Object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    public static void Run(int frames, params KeyCode[] keys)
    {
        for (int i = 0; i < frames; i++) Scene.Frame(1 / 60f, keys);
    }

    /// <summary>The HUD texts, the previews in the hold slot and the next column (top to bottom),
    /// then the board, '#' for a coloured cell.</summary>
    public static string Screen()
    {
        StringBuilder screen = new StringBuilder();
        List<GameObject> previews = Scene.Objects.Where(o => o.GetComponent<SpriteRenderer>() && !o.GetComponent<Tetrimino>())
            .OrderByDescending(o => o.transform.position.y).ToList();
        foreach (GameObject o in Scene.Objects.Where(o => o.GetComponent<TMP_Text>()))
        {
            screen.AppendLine(o.name + " " + o.GetComponent<TMP_Text>().text);
        }
        screen.AppendLine("hold " + (previews.FirstOrDefault(o => o.transform.position.x == -240)?.name[0] ?? '-'));
        screen.AppendLine("next " + string.Join(" ", previews.Where(o => o.transform.position.x == 240).Select(o => o.name[0])));
        foreach (List<GameObject> row in Object.FindFirstObjectByType<Board>().grid)
        {
            screen.AppendLine(string.Concat(row.Select(c => c.GetComponent<SpriteRenderer>().color.a == 0 ? '.' : '#')));
        }
        return screen.ToString();
    }
}
