using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the game's shared state: the snake's current colour tag, the joystick type, the sounds, the
/// level text and the level-fail panel.
/// </summary>
public class GameManagerSlither : MonoBehaviour
{
    public static GameManagerSlither instance;
    public static bool startWithBigSize;
    // 2 is the sideways drag.
    public static int joyStickType = 2;
    public List<GameObject> playersListLB = new List<GameObject>();
    public string currentColor = "Red";
    public AudioSource Transitionsound, FinishSound;
    public Text Levelnotext;
    public GameObject LevelFailPanel;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The colour that a colour tag names.
    /// </summary>
    public Color GetColor(string colorTag)
    {
        switch (colorTag)
        {
            case "Red": return Color.red;
            case "Green": return Color.green;
            case "Blue": return Color.blue;
            case "Yellow": return Color.yellow;
            default: return Color.white;
        }
    }

    public void ShowLevelFail()
    {
        LevelFailPanel.SetActive(true);
    }
}
