using UnityEngine;

/// <summary>
/// A colour gate: gives the snake that passes it this colour and tag.
/// </summary>
public class ColorChange : MonoBehaviour
{
    public Color colortogive;
    public string tagtogive;
}
