/*
 * Drives the snake's head: half a second after start it moves forward each frame at the Snake's
 * speed and multiplier, steers or straightens according to the global joystick type, and keeps x
 * within ±15. Trigger contacts decide the outcome: an obstacle of another color hides the head and
 * starts the body's piece-by-piece destruction, a color gate recolors the head and changes the
 * shared current color, and a finish advances the saved level. The head's tag and the manager's
 * currentColor are kept equal so the obstacle test compares colors.
 */
using UnityEngine;
using UnityEngine.UI;

public class SnakeHead : MonoBehaviour {



	public MeshRenderer thismesh;
	public float speed = 5f;
	public Vector3 SnakeLastSavedPos = Vector3.zero;
	private GameManagerSlither gmmanager;
	public Snake snakeParameters;
	public bool IsPlayer;
	public GameObject snakeHeadObj;
	public static SnakeHead instance;
	private Vector3 dir;
	public bool isStartMovement;
	public GameObject shield;

    void Awake() {
		instance = this;
	}

    void Start()
    {
        snakeParameters.isPlayer = IsPlayer;
        // startMovement is called by name after 0.5 s; until isStartMovement is set, Update and
        // LateUpdate return at once.
        Invoke("startMovement", 0.5f);
        gmmanager = FindObjectOfType<GameManagerSlither>();
        thismesh.material.color = gmmanager.GetColor(gmmanager.currentColor);
        tag = gmmanager.currentColor;
    }
    public void startMovement()
    {
        isStartMovement = true;
    }
    public void resetSnake()
    {
        // The shield is shown for 3 s while movement resumes after only 1 s, so the head moves
        // shielded for about 2 s.
        transform.position = SnakeLastSavedPos;
        shield.SetActive(true);
        Invoke("startMovement", 1f);
        Invoke("DisableShield", 3f);
    }
    void DisableShield()
    {
        shield.SetActive(false);
    }
    void OnTriggerEnter(Collider obj)
    {
        Debug.Log(obj.name);
        // Obstacles tagged with the current color are passed through; only a differing tag ends
        // the run.
        if (obj.name.Contains("Obstacle")&& obj.name!= "ChangeColor" && obj.tag != gmmanager.currentColor)
        {

        isStartMovement = false;
        gameObject.SetActive(false);
            FindObjectOfType<Snake>().StartDestroySnake();
            if (AdManager.instance)
            {
                // Counts deaths on the ad manager; every second death shows an ad and resets the
                // count to zero.
                AdManager.instance.count++;
                if (AdManager.instance.count >= 2)
                {
                    AdManager.instance.ShowAd("");
                    AdManager.instance.count = 0;
                }
            }
        }
        if(obj.name.Contains("ChangeColor"))
        {
            FindObjectOfType<GameManagerSlither>().Transitionsound.Play();
            thismesh.material.color = obj.GetComponent<ColorChange>().colortogive;
            transform.tag = obj.GetComponent<ColorChange>().tagtogive;
            gmmanager.currentColor = obj.GetComponent<ColorChange>().tagtogive;
        }
        if (obj.name.Contains("Finish"))
        {
            FindObjectOfType<GameManagerSlither>().FinishSound.Play();
            Invoke("Stopsnake", 2f);
            // The level index is kept in PlayerPrefs and shown plus one: finishing with 2 stored
            // saves 3, spawns level 3 and labels it 4, while movement stops 2 s later through
            // Stopsnake.
            PlayerPrefs.SetInt("currentlevel", PlayerPrefs.GetInt("currentlevel") + 1);
            FindObjectOfType<LevelScript>().spawnObj(PlayerPrefs.GetInt("currentlevel"));
            FindObjectOfType<GameManagerSlither>().Levelnotext.text = (PlayerPrefs.GetInt("currentlevel") + 1).ToString();
        }
    }
    void Stopsnake()
    {
        isStartMovement = false;
    }
    void Update()
    {
        if (!isStartMovement)
        {
            return;
        }
        if (GameManagerSlither.joyStickType == 2)
        {
            //if Using Sideways drag Joystick Type
            if (!snakeParameters.isBoosterEnable)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    dragDist = 0;
                    startInput = Input.mousePosition;
                }
                if (Input.GetMouseButton(0))
                {
                    // startInput is reset every frame, so dragDist is only this frame's horizontal
                    // change: a 20 px move right gives -20 and shifts the head 2 units right.
                    dragDist = startInput.x - Input.mousePosition.x;
                    startInput = Input.mousePosition;
                    if (dragDist != 0)
                    {
                        transform.position -= Vector3.right * (dragDist * 0.1f);
                    }
                }
            }
            else
            {
                transform.rotation = Quaternion.identity;
            }
        }

        Vector3 tempPosX = transform.position;
        // Clamping after the drag keeps the head between x -15 and 15 however far the pointer
        // moves.
        tempPosX.x = Mathf.Clamp(transform.position.x, -15f, 15f);
        transform.position = tempPosX;
    }
	private Vector3 startInput;
	private float dragDist;
	private Vector3 snakeAngle;
	void LateUpdate()
	{
        if (!isStartMovement)
        {
            return;
        }
        // Speed comes from the Snake, whose Update sets it to 0 or 10 on the A and D keys.
        transform.position += transform.forward * snakeParameters.speed * Time.smoothDeltaTime * snakeParameters.speedMultiplier;
        transform.localScale = new Vector3(snakeParameters.referenceScale, snakeParameters.referenceScale, snakeParameters.referenceScale);
        if (!snakeParameters.isBoosterEnable)
        {
            if (GameManagerSlither.joyStickType == 0)
            {
                Rotate();
            }
            else if (GameManagerSlither.joyStickType == 1)
            {
                RotateNew();

            }
        }else
        {
            transform.rotation = Quaternion.identity;
        }
    }
	void RotateNew()
	{
		snakeAngle = transform.rotation.eulerAngles;
		// Each frame turns a fraction rotatingSpeed times deltaTime of the way back to facing
		// straight ahead.
		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.identity, snakeParameters.rotatingSpeed * Time.deltaTime);

	}
	void Rotate()
	{
		dir = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
		// With any axis input the rotation is left unchanged; only idle input straightens the
		// head.
		if (dir == Vector3.zero)
		{
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.identity, snakeParameters.rotatingSpeed * Time.deltaTime);
		}

	}

}
