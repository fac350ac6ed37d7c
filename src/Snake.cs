using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the snake body as a list of transforms, with the head always at index 0 and the tail last,
/// plus a pool of parked pieces for reuse.
/// </summary>
public class Snake : MonoBehaviour
{
    public GameObject Effectend;
    int counts;
    public GameObject snakePartPrefab;
    public GameObject snakePartPlayerPrefab;
    public GameObject snakeFirstPiecePrefab;
    public SnakeHead SnakeHead;
    public static Snake player;

    public bool isPlayer;
    public float speed = 5f;
    public float rotatingSpeed = 1f;
    public float referenceScale;
    public float scaleAdjustOffset;
    public bool isEnableMovement;
    public bool isCollideWithObstacle;

    int myPreviousPointsWhenInited;
    public float pieceDistanceWithScale;
    public bool isBoosterEnable;
    public int speedMultiplier = 1;
    public float PieceSpeedMultiplier = 1;
    public static bool all_AIs_Mine;
    Transform randomSpawnCircle;
    int posCheckCount;

    public int mySnakeRenderIndexInAllSnakes = 0;
    public bool immediateDieForTesting;
    int tempLastPos;
    Vector3 myHeadLastPos;
    Transform myHeadTrans;

    float pieceDistance;
    int currentIndex;
    float scaleOffset = 0.05f;
    float myHeadSpeedForOneFrame;
    Vector3 lastSetPos;
    int cacheCountPieces;
    public float spintFillerCount;
    public List<Transform> snakePieces = new List<Transform>();
    public int scalablePiecesCount = 5;
    public float sprintScaleValue = 0.2f;
    public float speedf = 1f;
    int currentPieceForMove = 1;
    int tempTotalPoints;
    public int snakePartsBasedOnFood = 1;
    public List<GameObject> freePieces = new List<GameObject>();

    /// <summary>
    /// Each call grows the snake by 30 parts, so a player starting with startWithBigSize gets 60
    /// parts after Awake and Start.
    /// </summary>
    public void addPointsOnFoodForPlayer()
    {
        for (int i = 0; i < 30; i++)
        {
            AddNewPart();
        }
    }

    void Awake()
    {
        isBoosterEnable = false;
        snakePieces = new List<Transform>();
        // The head must be in the list before any part is added, because AddNewPart places new
        // parts on the current last piece.
        snakePieces.Add(SnakeHead.transform);
        cacheCountPieces = snakePieces.Count;
        myHeadTrans = SnakeHead.transform;

        //Add When Initialize
        addPointsOnFoodForPlayer();
    }

    void Start()
    {
        if (isPlayer && GameManagerSlither.startWithBigSize)
        {
            GameManagerSlither.startWithBigSize = false;
            addPointsOnFoodForPlayer();
        }
        // One third of the head's depth, e.g. a depth of 3 gives a distance of 1. This replaces
        // the value AddNewPart set during Awake.
        pieceDistance = SnakeHead.snakeHeadObj.GetComponent<Renderer>().bounds.size.z
            - SnakeHead.snakeHeadObj.GetComponent<Renderer>().bounds.size.z / 1.5f;
        if (isPlayer)
        {

            // Layer 5 is Unity's built-in UI layer.
            SnakeHead.transform.GetChild(2).gameObject.layer = 5;
        }
        isEnableMovement = true;
        isCollideWithObstacle = false;

        isPlayer = SnakeHead.IsPlayer;
        if (isPlayer)
        {
            player = this;
            mySnakeRenderIndexInAllSnakes = 0;
        }

        GameManagerSlither.instance.playersListLB.Add(gameObject);
    }
    public void StartDestroySnake()
    {
        StartCoroutine(Destroysnake());
    }
    /// <summary>
    /// Hides one piece every 0.01 seconds, starting from index counts, and then starts itself again
    /// for the next piece.
    /// </summary>
    IEnumerator Destroysnake()
    {
        if (counts >= snakePieces.Count - 1)
        {
            // This call still runs to its yield, so the last piece also gets its effect and is
            // hidden before the chain ends.
            StopAllCoroutines();
            FindObjectOfType<GameManagerSlither>().ShowLevelFail();

        }
        GameObject effect = Instantiate(Effectend, snakePieces[counts].position, Quaternion.Euler(new Vector3(-90, 0, 0)));
        ParticleSystemRenderer effectRenderer = effect.GetComponent<ParticleSystemRenderer>();
        // Pieces without a Piece component keep the effect's own material colour.
        if (snakePieces[counts].GetComponent<Piece>() != null)
        {
            effectRenderer.material.color = snakePieces[counts].GetComponent<Piece>().thiscolor;//set     particle sytem color

        }
        snakePieces[counts].gameObject.SetActive(false);
        yield return new WaitForSeconds(0.01f);
        counts++;
        StartCoroutine(Destroysnake());
    }
    /// <summary>
    /// Parks the tail piece inactive and far off screen for reuse. cacheCountPieces must equal the
    /// list count when this is called.
    /// </summary>
    void RemovePart()
    {
        freePieces.Add(snakePieces[cacheCountPieces - 1].gameObject);
        snakePieces.RemoveAt(cacheCountPieces - 1);
        cacheCountPieces = snakePieces.Count;

        //Add the free parts to the object pool can be used to others
        freePieces[freePieces.Count - 1].transform.parent = null;
        freePieces[freePieces.Count - 1].SetActive(false);
        freePieces[freePieces.Count - 1].transform.position = new Vector3(5000, 0, 0);
    }

    void AddNewPart()
    {
        GameObject tempPart;
        if (isPlayer)
        {
            // Pooled pieces are reused before any new instance is made. Only the player's first
            // part after the head uses its own prefab.
            if (freePieces.Count > 0)
            {
                tempPart = freePieces[0];
                freePieces.RemoveAt(0);

            }
            else
            {
                if (snakePieces.Count == 1)
                {
                    tempPart = Instantiate(snakeFirstPiecePrefab, snakePieces[snakePieces.Count - 1].position, Quaternion.identity);
                }
                else
                {
                    tempPart = Instantiate(snakePartPlayerPrefab, snakePieces[snakePieces.Count - 1].position, Quaternion.identity);
                }
            }
        }
        //In this part we check if we added any part if we didn't 
        //the object will reuse the object on the pool else fi we have
        //any part free in the free list will create
        else
        {
            if (freePieces.Count > 0)
            {
                tempPart = freePieces[0];
                freePieces.RemoveAt(0);
            }
            else
            {
                tempPart = Instantiate(snakePartPrefab, snakePieces[snakePieces.Count - 1].position, Quaternion.identity);
            }
        }

        //Set the position of the tempPart as the last part of our snake
        tempPart.transform.position = snakePieces[snakePieces.Count - 1].position;
        //activate the part
        tempPart.SetActive(true);

        ////Here we change the scale of our snake part that mean for a higher snake the parts will
        ///be smaller 
        scalablePiecesCount = snakePieces.Count / 5 + 4;

        //Here we scale the parts making snake fine very pretty
        scaleAdjustOffset = 0.35f / scalablePiecesCount;

        //Here we add the part that we created with the previous position of the last tail
        snakePieces.Add(tempPart.transform);

        //Here we rename our part and add index
        tempPart.name = "piece" + (snakePieces.Count - 1);
        tempPart.GetComponent<Piece>().InitializePiece(snakePieces.Count - 1, this);

        cacheCountPieces = snakePieces.Count;
        // Every piece except the head is rescaled, because each scale depends on the total count.
        for (int j = 1; j < cacheCountPieces; j++)
        {
            snakePieces[j].GetComponent<Piece>().scalePiece();
        }
        if (tempTotalPoints <= 2500)
        {
            SnakeHead.transform.localScale = new Vector3(referenceScale, referenceScale, referenceScale);
            // tempTotalPoints / 800 is integer division. Values from 0 to 799 give 2.5 and values
            // from 800 to 1599 give 3.5.
            pieceDistance = 2.5f + (tempTotalPoints / 800);
        }
    }
    // Update is called once per frame
    void Update()
    {
        // Keyboard keys: A stops the snake and D sets the speed to 10 rather than the default 5.
        if (Input.GetKeyDown(KeyCode.A))
        {
            speed = 0;
        }
        if (Input.GetKeyDown(KeyCode.D))
        {
            speed = 10;
        }
    }

}
