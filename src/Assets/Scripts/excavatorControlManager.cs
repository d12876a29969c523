/*
 * Drives the excavator from values pushed in by UIManager. updateExcavator stores turn and move
 * inputs and scrolls the wheel texture; FixedUpdate then applies them as translation and rotation.
 * updateJoint1-3 add lever input to each arm joint's MouseLook rotationY and tilt the matching 3D
 * lever, clamped to 232-306 degrees in z. SendMessage calls toggle fullRotate, which picks between
 * turning the whole machine and only the top section, and obstacleBrake stops the rigidbody.
 */
using UnityEngine;

public class excavatorControlManager : MonoBehaviour {

	public Vector3 eulerAngleVelocity = new Vector3(0, 20, 0);
	public Vector3 eulerAngleVelocity1 = new Vector3(0, 0, 0);
	public Vector3 eulerAngleVelocity111 = new Vector3(100, 0, 0);
	public Vector3 eulerAngleVelocity222 = new Vector3(100, 0, 0);
	public Vector3 eulerAngleVelocity123 = new Vector3(0, 100, 0);
	
	public Transform rotationBase;
	public Transform moveBase;
	public float	turnSpeed;
	public float	moveSpeed;
	public float    jointSpeed;
	
	public Transform    Joint1;
	public Transform    Joint2;
	public Transform    Joint3;
	
	public  Transform	levelJoint1;
	public Transform	levelJoint2;
	public Transform	levelJoint3;
	
	
	public bool		collisionInputClamp;
	public string	hitPosition;


	/// <summary>
	/// Filled from this object's AudioSource components in Start; UIManager switches element 1 on
	/// and off as the engine sound, so at least two sources are needed.
	/// </summary>
	public AudioSource[] audioSrc;

	public GameObject wheel;

	public GameObject rotatePoint;

	public GameObject rockPrefab;

	public GameObject sandQuad;
    public GameObject sandQuad2;
	public GameObject fallingSandParticle;

	public GameObject topSection;

	public bool fullRotate;
	public GameObject tempJoint;

	public float turnValue;
	public float moveValue;
	
	public bool updatePosOnce;
	Vector3 tempJoint2Value;
	
	public float	joint3UpdateValue;
	public bool		updateJoint3Bool;
	// Use this for initialization
	void Start ()
	{
		audioSrc = GetComponents<AudioSource>();
		AudioListener.volume = 1;
	}

	/// <summary>
	/// Passing 2 empties the bucket: falling sand is spawned only if the first quad was visible,
	/// and both quads are hidden. Any other value shows the first quad.
	/// </summary>
	public void activateSand(int other)
	{
		if (other == 2)
        {
			if(sandQuad.activeSelf)
			{
			    Instantiate(fallingSandParticle, sandQuad.transform.position, sandQuad.transform.rotation);
			}
			sandQuad.SetActive(false);
            sandQuad2.SetActive(false);
        }
		else
		sandQuad.SetActive(true);
	}

    public void activateSand2()
    {
        sandQuad2.SetActive(true);
    }
	public void updateSandPercentage()
	{
	}

	public void clampInput(string other)
	{
		collisionInputClamp = true;
		hitPosition 		= other;
	}

	public void freeInput()
	{
		collisionInputClamp = false;
	}
	
	void obstacleBrake()
	{
		transform.rigidbody.velocity = Vector3.zero;
	}
	// Update is called once per frame
	void Update ()
	{
		// The lever transforms are looked up by tag each frame until they are found.
		if(levelJoint1 == null){levelJoint1= GameObject.FindGameObjectWithTag("lever1").transform;}
		if(levelJoint2 == null){levelJoint2= GameObject.FindGameObjectWithTag("lever2").transform;}
		if(levelJoint3 == null){levelJoint3= GameObject.FindGameObjectWithTag("lever3").transform;}
		
		
		// Sets the global listener volume every frame, so other assignments to
		// AudioListener.volume last at most until this Update runs.
		AudioListener.volume	= 0.1f;
		
		jointSpeed	= 75;
	}
	
	public void updateExcavator(float turn, float move)
	{Debug.Log(move);
		turnValue	= turn;
		moveValue	= move;
		
				// Offsets the wheel texture by elapsed time times input, so the scrolling rate
				// depends on moveValue and a zero input resets the offset to 0.
				float scroll = Time.time * moveValue * -10;
			wheel.renderer.material.SetTextureOffset ("_MainTex", new Vector2(scroll, 0));
	}
	
	public void updateJoint1(float value)
	{
		// With jointSpeed 75, an input of 0.1 adds 7.5 degrees per second to the joint and twice
		// that to the lever.
		Joint1.GetComponent<MouseLook>().rotationY += value * jointSpeed * Time.deltaTime; //left and right
		
		Vector3	 leverAngles = levelJoint1.transform.eulerAngles;
			leverAngles.z = leverAngles.z + value * jointSpeed * Time.deltaTime*2;
		
		levelJoint1.transform.eulerAngles	= leverAngles;
		// eulerAngles reads back in 0 to 360, so the clamp keeps the lever between 232 and 306
		// degrees in z, around the 270 rest angle that UIManager sets.
		levelJoint1.transform.eulerAngles	= new Vector3(levelJoint1.transform.eulerAngles.x,levelJoint1.transform.eulerAngles.y,Mathf.Clamp(levelJoint1.transform.eulerAngles.z,232,306));
		updatePosOnce = false;
	}
	
	public void updateJoint2(float value)
	{
		if (!updatePosOnce)
			{
				updatePosOnce = true;
			}
			
		Joint2.GetComponent<MouseLook>().rotationY += -value * jointSpeed * Time.deltaTime; //left and right
			Vector3	 leverAngles = levelJoint2.transform.eulerAngles;
			leverAngles.z = leverAngles.z + -value * jointSpeed * Time.deltaTime*2;
		levelJoint2.transform.eulerAngles	= leverAngles;
				levelJoint2.transform.eulerAngles	= new Vector3(levelJoint2.transform.eulerAngles.x,levelJoint2.transform.eulerAngles.y,Mathf.Clamp(levelJoint2.transform.eulerAngles.z,232,306));
	}
	
	public void updateJoint3(float value)
	{
		updatePosOnce = false;
		
		Joint3.GetComponent<MouseLook>().rotationY += -value * jointSpeed * Time.deltaTime; //left and right
			
			Vector3	 leverAngles = levelJoint3.transform.eulerAngles;
			leverAngles.z = leverAngles.z + -value * jointSpeed * Time.deltaTime*2;
		levelJoint3.transform.eulerAngles	= leverAngles;
				levelJoint3.transform.eulerAngles	= new Vector3(levelJoint3.transform.eulerAngles.x,levelJoint3.transform.eulerAngles.y,Mathf.Clamp(levelJoint3.transform.eulerAngles.z,232,306));
	}

	void FixedUpdate()
	{
		// Inputs within ±0.04 (move) and ±0.02 (turn) are ignored. A move of 0.1 travels 18 units
		// per second, and a turn of 0.1 rotates 10 degrees per second about rotatePoint.
		if (moveValue > 0.04 || moveValue < -0.04)
				{
					transform.Translate(transform.forward * moveValue * 180 * Time.deltaTime,Space.World);
				}
			
			
		// fullRotate is false while the wheels are locked, so only the top section turns; when
		// unlocked, the whole body turns.
		if (!fullRotate)
		{
			if (turnValue > 0.02 || turnValue < -0.02)
					{
						topSection.transform.RotateAround(rotatePoint.transform.position, Vector3.up, turnValue * 100 * Time.deltaTime);
					}
		}
		else
		{
		if (turnValue > 0.02 || turnValue < -0.02)
				{
					gameObject.transform.RotateAround(rotatePoint.transform.position, Vector3.up, turnValue * 100 * Time.deltaTime);
				}
		}
	}
	
	public void unlockWheels()
	{
		fullRotate = true;
	}
	
	public void lockWheels()
	{
		fullRotate = false;
	}
	
	
	
	
	public void LateUpdate()
	{
		
	}
}
