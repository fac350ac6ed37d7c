// Plays the Unity editor's part: builds the scene that a scene file would hold, then runs one frame of 1/60 s
// for each line of standard input (its format is in README.md).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Builds a fresh scene in Engine's static lists, which Main and the tests share, and returns
    /// the player's head; the snake is reached through its snakeParameters.
    /// </summary>
    public static SnakeHead BuildScene()
    {
        // Engine's lists are static, so without this a second build would keep the first scene's
        // objects, pending invokes, routines and touching pairs.
        Engine.Clear();
        GameManagerSlither gm = Add<GameManagerSlither>("GameManager", null);
        gm.Transitionsound = Add<AudioSource>("Transitionsound", null);
        gm.FinishSound = Add<AudioSource>("FinishSound", null);
        gm.Levelnotext = Add<Text>("Levelnotext", null);
        // The level text starts at "1"; the finish test waits for it to change.
        gm.Levelnotext.text = "1";
        gm.LevelFailPanel = new GameObject("LevelFailPanel");
        // Hidden until a fail; Main prints " failed" once it is active.
        gm.LevelFailPanel.SetActive(false);
        Add<AdManager>("AdManager", null);

        // Level1 has a colour gate at z 10, a full-width blue bar at 20, a red box 10 wide at 30
        // and the finish at 40. The head's unit collider overlaps the red box only while |x| <
        // 5.5, since two boxes overlap when twice the gap is under the summed sizes: 2·|x| < 1 +
        // 10.
        GameObject level1 = new GameObject("Level1");
        Gate(level1, "Blue", Color.blue);
        Box("Obstacle", "Blue", level1, 0, 20, 40);
        Box("Obstacle", "Red", level1, 0, 30, 10);
        Box("Finish", "Untagged", level1, 0, 40, 40);
        GameObject level2 = new GameObject("Level2");
        Gate(level2, "Yellow", Color.yellow);
        Box("Obstacle", "Yellow", level2, 0, 20, 40);
        Box("Finish", "Untagged", level2, 0, 60, 40);
        // Both levels are taken out of the scene as prefabs, so only the copy that LevelScript
        // instantiates takes part in frames; it picks levels[level % 2].
        Add<LevelScript>("LevelScript", null).levels = new[] { Engine.Prefab(level1), Engine.Prefab(level2) };

        Snake snake = Add<Snake>("Snake", null);
        snake.isPlayer = true;
        snake.referenceScale = 1;
        snake.snakeFirstPiecePrefab = PiecePrefab("FirstPiece", Color.yellow);
        snake.snakePartPlayerPrefab = PiecePrefab("PlayerPart", Color.red);
        snake.snakePartPrefab = PiecePrefab("Part", Color.green);
        // The Effectend object is built only to become a prefab; the renderer's gameObject is the
        // prefab itself.
        snake.Effectend = Engine.Prefab(Add<ParticleSystemRenderer>("Effectend", null).gameObject);

        SnakeHead head = Add<SnakeHead>("SnakeHead", null);
        // This default 1×1×1 collider on the head is what meets the gates, obstacles and finish;
        // the mesh bounds set below are a separate size.
        head.gameObject.AddComponent<Collider>();
        head.IsPlayer = true;
        head.snakeParameters = snake;
        head.thismesh = Add<MeshRenderer>("HeadMesh", head.transform);
        head.thismesh.bounds.size = new Vector3(1, 1, 3);
        head.snakeHeadObj = head.thismesh.gameObject;
        head.shield = new GameObject("Shield");
        head.shield.transform.parent = head.transform;
        head.shield.SetActive(false);
        // The label is the head's third child, after HeadMesh and Shield, in the order GetChild
        // counts them.
        new GameObject("NameLabel").transform.parent = head.transform;
        snake.SnakeHead = head;
        return head;
    }

    /// <summary>
    /// Parenting keeps the new object's world position at the origin.
    /// </summary>
    static T Add<T>(string name, Transform parent) where T : Component, new()
    {
        GameObject obj = new GameObject(name);
        obj.transform.parent = parent;
        return obj.AddComponent<T>();
    }

    static GameObject PiecePrefab(string name, Color color)
    {
        Piece piece = Add<Piece>(name, null);
        piece.thiscolor = color;
        return Engine.Prefab(piece.gameObject);
    }

    /// <summary>A trigger box across the road, width wide and one unit deep, at x and z in level.</summary>
    static GameObject Box(string name, string tag, GameObject level, float x, float z, float width)
    {
        Collider box = Add<Collider>(name, level.transform);
        box.tag = tag;
        box.size = new Vector3(width, 1, 1);
        box.transform.position = new Vector3(x, 0, z);
        return box.gameObject;
    }

    static void Gate(GameObject level, string colorTag, Color color)
    {
        // Every gate sits at z 10 and spans 40 units, so the snake passes through it wherever it
        // steers on the road.
        ColorChange gate = Box("ChangeColor", "Untagged", level, 0, 10, 40).AddComponent<ColorChange>();
        gate.tagtogive = colorTag;
        gate.colortogive = color;
    }

    public static void Main()
    {
        SnakeHead head = BuildScene();
        Snake snake = head.snakeParameters;
        int frame = 0;
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Each input line is one frame: a key counts only on its own line, and the button is
            // released unless this line holds a number.
            Input.keyDown = null;
            bool wasHeld = Input.mouseButton;
            Input.mouseButton = false;
            foreach (string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                // A number is the pointer's x with the button held, and the last number on a line
                // wins; any other word must name a KeyCode (A or D), or Enum.Parse throws and ends
                // the run.
                if (float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out float x))
                {
                    Input.mouseButton = true;
                    Input.mousePosition = new Vector3(x, 0, 0);
                }
                else
                {
                    Input.keyDown = Enum.Parse<KeyCode>(word);
                }
            }
            // Press-down holds only on the first of consecutive lines with a number: "100" then
            // "120" gives a press at 100 and a drag to 120, while a blank line between them would
            // make the second a new press.
            Input.mouseButtonDown = Input.mouseButton && !wasHeld;
            Engine.Frame(1 / 60f);

            GameManagerSlither gm = GameManagerSlither.instance;
            int active = snake.snakePieces.Count(p => p.gameObject.activeSelf);
            // Prints frame number, head position, head tag, active over total body pieces and
            // level text.
            Console.WriteLine($"{++frame} {head.transform.position} {head.tag} {active}/{snake.snakePieces.Count} {gm.Levelnotext.text}"
                + (gm.LevelFailPanel.activeSelf ? " failed" : ""));
        }
    }
}
