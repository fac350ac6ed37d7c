using UnityEngine;

/// <summary>
/// One piece of the snake's body, which knows its index in the snake and tapers with the tail.
/// </summary>
public class Piece : MonoBehaviour
{
    public Color thiscolor;
    int index;
    Snake snake;

    public void InitializePiece(int index, Snake snake)
    {
        this.index = index;
        this.snake = snake;
    }

    /// <summary>
    /// The last scalablePiecesCount pieces shrink by scaleAdjustOffset each, down to referenceScale - 0.35
    /// at the tail; every piece before them keeps referenceScale.
    /// </summary>
    public void scalePiece()
    {
        int fromTail = snake.snakePieces.Count - 1 - index;
        float scale = snake.referenceScale;
        if (fromTail < snake.scalablePiecesCount)
        {
            scale -= snake.scaleAdjustOffset * (snake.scalablePiecesCount - fromTail);
        }
        transform.localScale = new Vector3(scale, scale, scale);
    }
}
