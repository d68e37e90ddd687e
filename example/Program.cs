using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: does the host's part. Builds in code what the scene would hold, runs frames with the keys and
/// clicks read from standard input, and prints the screen as text after each line.
/// </summary>
public static class Program
{
    static readonly string[] Tags = { "Wall", "Head", "Body", "Enemy", "Pellet", "PlayerBullet", "EnemyBullet" };
    static GameController game;

    static void Main()
    {
        BuildScene();
        Engine.Frame();
        Console.Write(Screen());
        for (string line; (line = Console.ReadLine()) != null;)
        {
            Step(line);
            Console.Write(Screen());
        }
    }

    /// <summary>A new scene holding the GameController with its texts, buttons, arena and prefabs.</summary>
    public static GameController BuildScene()
    {
        Engine.NewScene();
        game = new GameObject("GameController").AddComponent<GameController>();
        game.title = Label("Title", "SNAKE");
        game.titleBody = Label("TitleBody", "Move with W/A/S/D or the arrows, fire with Space, eat pellets to grow and heal.");
        game.startButton = new GameObject("Start").AddComponent<Button>();
        game.scoreText = Label("Score", "Score: 0");
        game.highScoreText = Label("HighScore", "High Score: 0");
        game.gameOverText = Label("GameOver", "Game Over");
        game.restartButton = new GameObject("Restart").AddComponent<Button>();

        // Four walls at y = 1 along x = -7, x = 8, z = -7 and z = 8: the cells from -6 to 7 lie inside.
        game.arena = new GameObject("Arena") { tag = "Wall" };
        Wall(new Vector3(-7, 1, 0.5f), new Vector3(1, 1, 16));
        Wall(new Vector3(8, 1, 0.5f), new Vector3(1, 1, 16));
        Wall(new Vector3(0.5f, 1, -7), new Vector3(16, 1, 1));
        Wall(new Vector3(0.5f, 1, 8), new Vector3(16, 1, 1));

        GameObject puff = Engine.Prefab("Puff");
        GameObject pellet = Prefab("Pellet", 1);
        GameObject body = Prefab("Body", 1);
        body.AddComponent<Renderer>();
        body.AddComponent<BodyDamage>().bodyMats = new[] { new Material(), new Material(), new Material() };
        var playerBullet = Prefab("PlayerBullet", 0.2f).AddComponent<PlayerBulletTravel>();
        playerBullet.bulletSpeed = 3;
        playerBullet.puff = puff;
        var head = Prefab("Head", 1).AddComponent<PlayerController>();
        head.bodyPrefab = body;
        head.bulletPrefab = playerBullet.gameObject;
        game.playerPrefab = head.gameObject;
        var enemyBullet = Prefab("EnemyBullet", 0.2f).AddComponent<EnemyBulletTravel>();
        enemyBullet.bulletSpeed = 3;
        enemyBullet.puff = puff;
        var enemy = Prefab("Enemy", 1).AddComponent<EnemyController>();
        enemy.enemyBulletPrefab = enemyBullet.gameObject;
        enemy.pelletPrefab = pellet;
        game.enemyPrefab = enemy.gameObject;
        return game;
    }

    static Text Label(string name, string text)
    {
        Text label = new GameObject(name).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static void Wall(Vector3 center, Vector3 size)
    {
        BoxCollider wall = game.arena.AddComponent<BoxCollider>();
        wall.center = center;
        wall.size = size;
    }

    // A prefab named and tagged alike, with a cube collider of the given size.
    static GameObject Prefab(string tag, float size)
    {
        GameObject prefab = Engine.Prefab(tag);
        prefab.tag = tag;
        prefab.AddComponent<BoxCollider>().size = new Vector3(size, size, size);
        return prefab;
    }

    /// <summary>One line of input: key names going down together in one frame, a number of frames with no key,
    /// "click NAME" for an active button and then one frame, or an empty line for one frame.</summary>
    public static void Step(string line)
    {
        if (int.TryParse(line, out int frames))
        {
            for (int i = 0; i < frames; i++)
            {
                Engine.Frame();
            }
        }
        else if (line.StartsWith("click "))
        {
            GameObject.Find(line.Substring("click ".Length))?.GetComponent<Button>()?.onClick.Invoke();
            Engine.Frame();
        }
        else
        {
            Engine.Frame(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
        }
    }

    /// <summary>The active texts, the active buttons as [NAME], and while the arena is active its cells from
    /// x = -7..8 by z = 8..-7, each shown by what lies there.</summary>
    public static string Screen()
    {
        var screen = new StringBuilder();
        foreach (Component shown in new Component[] { game.title, game.titleBody, game.startButton, game.scoreText, game.highScoreText, game.gameOverText, game.restartButton })
        {
            if (shown.gameObject.activeSelf)
            {
                screen.AppendLine(shown is Text text ? text.text : "[" + shown.gameObject.name + "]");
            }
        }
        if (game.arena.activeSelf)
        {
            for (int z = 8; z >= -7; z--)
            {
                for (int x = -7; x <= 8; x++)
                {
                    int found = Physics.OverlapSphere(new Vector3(x, 1, z), 0.4f).Select(c => Array.IndexOf(Tags, c.tag)).Where(i => i >= 0).DefaultIfEmpty(Tags.Length).Min();
                    screen.Append("#HBEo*+."[found]);
                }
                screen.AppendLine();
            }
        }
        return screen.AppendLine().ToString();
    }
}
