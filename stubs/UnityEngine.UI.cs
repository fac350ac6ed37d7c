// Stand-in for Unity's UI text, as the game's scripts call it.
namespace UnityEngine.UI;

public class Text : Component
{
    public string text;
}
