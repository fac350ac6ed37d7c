/*
 * Runs the example's scene through Engine.Frame at 1/60 s and checks the game against numbers that
 * the scene's layout fixes. The Input fields, PlayerPrefs, joyStickType and startWithBigSize are
 * static and outlive Engine.Clear, so Build empties PlayerPrefs and sets joyStickType back to the
 * sideways drag, and Drag and Press clear the input they set once their frames are done. Drag and
 * Press feed one gesture or key over exactly the frames they need, while Run and RunUntil advance
 * plain frames, and the head's position, tag and rotation are read back between steps.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Each test builds the example's scene afresh and runs it frame by frame, as the game runs.</summary>
public class GameTests
{
    SnakeHead head;
    Snake snake;
    float X => head.transform.position.x;
    float Z => head.transform.position.z;
    float Yaw => head.transform.rotation.eulerAngles.y;

    void Build()
    {
        // PlayerPrefs and joyStickType are static and survive Engine.Clear, so a test would
        // otherwise see the level or joystick that the last one left.
        PlayerPrefs.DeleteAll();
        GameManagerSlither.joyStickType = 2;
        head = Program.BuildScene();
        snake = head.snakeParameters;
    }

    static void Run(float seconds)
    {
        // Rounds to whole frames: 0.4 s is 24 frames, 1.9 s is 114.
        for (int i = 0; i < Math.Round(seconds * 60); i++) Engine.Frame(1 / 60f);
    }

    static void RunUntil(Func<bool> done)
    {
        // Stops after 1200 frames, 20 s, so a condition that never holds ends the loop and the
        // assertions after it fail.
        for (int i = 0; i < 1200 && !done(); i++) Engine.Frame(1 / 60f);
    }

    static void Drag(float fromX, float toX)
    {
        // Two frames: a press at fromX, then the button held at toX, which the assertions treat as
        // a drag of toX − fromX pixels.
        Input.mouseButton = Input.mouseButtonDown = true;
        Input.mousePosition = new Vector3(fromX, 0, 0);
        Engine.Frame(1 / 60f);
        Input.mouseButtonDown = false;
        Input.mousePosition = new Vector3(toX, 0, 0);
        Engine.Frame(1 / 60f);
        Input.mouseButton = false;
    }

    static void Press(KeyCode key)
    {
        // The key is down for this one frame only.
        Input.keyDown = key;
        Engine.Frame(1 / 60f);
        Input.keyDown = null;
    }

    static Color Tint(Component part) => part.GetComponent<Piece>().thiscolor;
    int ActivePieces => snake.snakePieces.Count(p => p.gameObject.activeSelf);

    [Fact]
    public void StartBuildsATaperedBodyAndMovesAfterHalfASecond()
    {
        Build();
        Run(0.4f);
        Assert.Equal(31, snake.snakePieces.Count);
        Assert.Equal(Tint(snake.snakeFirstPiecePrefab.transform), Tint(snake.snakePieces[1]));
        Assert.All(snake.snakePieces.Skip(2), p => Assert.Equal(Tint(snake.snakePartPlayerPrefab.transform), Tint(p)));
        Assert.All(snake.snakePieces.Skip(1).Take(20), p => Assert.Equal(1f, p.localScale.x));
        // Piece.scalePiece with 31 pieces: index 21 is 9 from the tail and index 30 is 0, so 1 −
        // k·(n − 9) = 0.965 and 1 − k·n = 0.65 fit a step k of 0.035 over the last n = 10 pieces;
        // indices 1 to 20 are 10 or more from the tail and stay at 1.
        Assert.Equal(0.965f, snake.snakePieces[21].localScale.x, 3);
        Assert.Equal(0.65f, snake.snakePieces[30].localScale.x, 3);
        Assert.Contains(snake.gameObject, GameManagerSlither.instance.playersListLB);
        Assert.Equal(0f, Z);
        Run(0.2f);
        float z = Z;
        Run(1);
        // 5 units over 60 frames, measured after the start delay has passed.
        Assert.Equal(5f, Z - z, 2);

        Build();
        // Set after Build because the flag is static; the first frames read it, build the longer
        // body and clear it.
        GameManagerSlither.startWithBigSize = true;
        Run(0.1f);
        Assert.Equal(61, snake.snakePieces.Count);
        Assert.False(GameManagerSlither.startWithBigSize);

        Build();
        snake.isPlayer = false;
        Run(0.1f);
        Assert.All(snake.snakePieces.Skip(1), p => Assert.Equal(Tint(snake.snakePartPrefab.transform), Tint(p)));
    }

    [Fact]
    public void DragMovesTheHeadSidewaysWithinTheRoad()
    {
        Build();
        Run(0.6f);
        Drag(100, 120);
        // A 20 pixel drag moves the head 2 units; drags of 1000 pixels stop at the road's edges,
        // ±15.
        Assert.Equal(2f, X, 3);
        Drag(100, 80);
        Assert.Equal(0f, X, 3);
        Drag(0, 1000);
        Assert.Equal(15f, X);
        Drag(1000, 0);
        Assert.Equal(-15f, X);
    }

    [Fact]
    public void KeyDDoublesTheSpeedAndKeyAStops()
    {
        Build();
        Run(0.6f);
        Press(KeyCode.D);
        float z = Z;
        Run(1);
        // Twice the 5 units a second of the first test.
        Assert.Equal(10f, Z - z, 2);
        Press(KeyCode.A);
        z = Z;
        Run(1);
        Assert.Equal(z, Z);
    }

    [Fact]
    public void ColourGateGivesItsColourAndTag()
    {
        Build();
        Run(0.6f);
        Assert.Equal("Red", head.tag);
        Assert.Equal(Color.red, head.thismesh.material.color);
        // By 3.1 s the head has crossed the gate box at z 10, which overlaps the head's unit
        // collider while |z − 10| < 1.
        Run(2.5f);
        Assert.Equal("Blue", head.tag);
        Assert.Equal(Color.blue, head.thismesh.material.color);
        Assert.Equal("Blue", GameManagerSlither.instance.currentColor);
    }

    [Fact]
    public void ObstacleOfTheSnakesColourIsPassedAndAnotherKillsIt()
    {
        Build();
        // At 4.6 s the blue snake is past the full-width blue bar at z 20; with x still 0 it then
        // meets the red box at z 30, whose overlap starts once z > 29.
        Run(4.6f);
        Assert.True(Z > 20 && head.gameObject.activeSelf);
        RunUntil(() => !head.gameObject.activeSelf);
        Assert.InRange(Z, 28.5f, 30);
        GameObject panel = GameManagerSlither.instance.LevelFailPanel;
        // After the head goes, one body piece is switched off per frame, 29 left down to none, and
        // the panel shows only after the last.
        for (int left = 29; left >= 0; left--)
        {
            Assert.False(panel.activeSelf);
            Engine.Frame(1 / 60f);
            Assert.Equal(left, ActivePieces);
        }
        Assert.True(panel.activeSelf);
        var effects = Engine.objects.Where(o => o.name == "Effectend(Clone)").Select(o => o.GetComponent<ParticleSystemRenderer>().material.color);
        // One effect per piece: a white one first, then one in each body piece's tint, in order.
        Assert.Equal(snake.snakePieces.Skip(1).Select(Tint).Prepend(Color.white), effects);
    }

    [Fact]
    public void EverySecondFailAsksForAnAd()
    {
        StringWriter log = new StringWriter();
        // Debug.Log writes to Console, so redirecting Console captures the ad request.
        Console.SetOut(log);
        Build();
        RunUntil(() => !head.gameObject.activeSelf);
        Assert.Equal(1, AdManager.instance.count);
        Assert.DoesNotContain("ad asked for", log.ToString());

        // The ad service outlives the scene, so its count carries over.
        Build();
        Run(0.1f);
        // Set after 0.1 s, once the new scene's behaviours have woken, so this fail counts as the
        // second: it asks for an ad and the count goes back to 0.
        AdManager.instance.count = 1;
        RunUntil(() => !head.gameObject.activeSelf);
        Assert.Contains("ad asked for", log.ToString());
        Assert.Equal(0, AdManager.instance.count);
    }

    [Fact]
    public void FinishSavesAndSpawnsTheNextLevelAndStopsTwoSecondsLater()
    {
        Build();
        // With currentlevel 2, LevelScript spawns levels[2 % 2], Level1; the finish then saves 3,
        // spawns levels[3 % 2], Level2, and shows 4.
        PlayerPrefs.SetInt("currentlevel", 2);
        Run(0.6f);
        // Moving −8 units keeps the head clear of the red box, which it only overlaps while |x| <
        // 5.5.
        Drag(100, 20);
        RunUntil(() => GameManagerSlither.instance.Levelnotext.text != "1");
        Assert.InRange(Z, 38.5f, 40);
        Assert.Equal(3, PlayerPrefs.GetInt("currentlevel"));
        Assert.Equal("4", GameManagerSlither.instance.Levelnotext.text);
        Assert.Equal(new[] { "Level2(Clone)" }, Engine.objects.Select(o => o.name).Where(n => n.StartsWith("Level") && n.EndsWith(")")));
        float z = Z;
        // The head keeps moving for almost two seconds after the finish and is still by 2.1 s.
        Run(1.9f);
        Assert.True(Z > z + 9);
        Run(0.2f);
        z = Z;
        Run(1);
        Assert.Equal(z, Z);
    }

    [Fact]
    public void ResetSnakeMovesBackShowsTheShieldAndResumes()
    {
        Build();
        Run(1);
        // With movement stopped, resetSnake puts the head back at the saved position and raises
        // the shield; it moves again after about a second, and the shield drops between 2.9 and
        // 3.1 s.
        head.isStartMovement = false;
        head.SnakeLastSavedPos = new Vector3(3, 0, 2);
        head.resetSnake();
        Assert.Equal(head.SnakeLastSavedPos, head.transform.position);
        Assert.True(head.shield.activeSelf);
        Run(0.9f);
        Assert.Equal(2f, Z);
        Run(0.2f);
        Assert.True(Z > 2);
        Run(1.8f);
        Assert.True(head.shield.activeSelf);
        Run(0.2f);
        Assert.False(head.shield.activeSelf);
    }

    [Fact]
    public void TurnedHeadEasesBackToStraight()
    {
        Build();
        Run(0.6f);
        GameManagerSlither.joyStickType = 0;
        // With joyStickType 0 and the stick held, the 30° yaw holds; released, or with type 1, it
        // eases toward 0, and a booster brings it straight in one frame.
        head.transform.rotation = Quaternion.Euler(new Vector3(0, 30, 0));
        Input.horizontal = 1;
        Run(0.1f);
        Assert.Equal(30f, Yaw);
        Input.horizontal = 0;
        Engine.Frame(1 / 60f);
        Assert.True(Yaw < 30);
        GameManagerSlither.joyStickType = 1;
        Input.horizontal = 1;
        float yaw = Yaw;
        Engine.Frame(1 / 60f);
        Assert.True(Yaw < yaw);
        snake.isBoosterEnable = true;
        Engine.Frame(1 / 60f);
        Assert.Equal(0f, Yaw);
    }
}
