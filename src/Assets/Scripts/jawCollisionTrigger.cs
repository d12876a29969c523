/*
 * Digs into terrain and picks up pipes with this object's rigidbody. Each frame a 2-unit ray is
 * cast along the negative local up axis. A pipe hit is frozen and parented to this object. A
 * terrain hit deforms the terrain, sets the excavator's joint speed and messages the player. The
 * pipe is dropped on the "t" key, or one second after either joint's rotation falls below its
 * threshold. FixedUpdate cancels only upward velocity.
 */
using UnityEngine;

public class jawCollisionTrigger : MonoBehaviour {

public TerrainDeformer deformer;
public GameObject dustParticle, tempParticle;
public bool spawnParticle;
public int hitCounter;
public excavatorControlManager excav;
public GameObject player;

public GameObject pipe;
/// <summary>
/// True while a pipe is held, so no second pipe is grabbed until tripperPipe clears it.
/// </summary>
public bool pipeRelease;
public bool canSensePipe;

public GameObject joint3, joint2;

	// Use this for initialization
	void Start () {
	
if(GameObject.FindGameObjectWithTag("Terrain") != null){
	deformer = GameObject.FindGameObjectWithTag("Terrain").transform.GetComponent<TerrainDeformer>();
}
player = GameObject.FindGameObjectWithTag("Player");
excav = player.transform.GetComponent<excavatorControlManager>();
joint3 = GameObject.FindGameObjectWithTag("joint3");
joint2 = GameObject.FindGameObjectWithTag("joint2");
	}
	


void FixedUpdate()
	{
			// Get the currently applied velocity
		Vector3 velocity = rigidbody.velocity;
		
		// Falling or resting bodies keep their velocity unchanged.
		if(velocity.y <= 0)
			return;
		// Cancel only the y axis (only cancel going upwards)
		velocity.y = 0;
		// Apply it to the body
		rigidbody.velocity = velocity;
	}



	void Update () {
	if(joint3 == null){
		joint3 = GameObject.FindGameObjectWithTag("joint3");
	}

	

	// Each frame below the threshold schedules another delayed release; any call after the first
	// finds pipe null and does nothing.
	if(joint3.GetComponent<MouseLook>().rotationY < 25 && pipe != null){
	Invoke("tripperPipe", 1.0f);

	}
	if(joint2.GetComponent<MouseLook>().rotationY <  -50 && pipe != null){
	Invoke("tripperPipe", 1.0f);

	}

	


	if(Input.GetKeyDown("t") && pipe != null){
	tripperPipe();
	}
	




Vector3 forward;
forward = transform.TransformDirection(Vector3.up);
		Debug.DrawRay(transform.position, -forward*2f, Color.green);
		
	RaycastHit hit;
    if (Physics.Raycast(transform.position, -forward, out hit, 2.0f))
        {
			
			

			
			if(hit.collider.gameObject.tag == "Pipe" && pipeRelease == false && canSensePipe == true){
			pipe = hit.collider.gameObject;
			pipe.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
			pipe.transform.parent = transform;
			pipeRelease = true;
			}
			
	
	        if(hit.collider.gameObject.tag == "Terrain"){
					
				excav.jointSpeed = 1f;
				deformer.Damage(hit.point,20f);		
				// The counter never resets, so activateSand2 is sent on every terrain frame after
				// the fifth.
				hitCounter++;
			GameObject.FindGameObjectWithTag("Player").SendMessage("activateSand",1);
			// Only one dust effect exists while tempParticle still refers to it.
			if(tempParticle == null && spawnParticle == true){
			tempParticle = Instantiate(dustParticle, hit.point, transform.rotation) as GameObject;
			}
			
			if(hitCounter > 4){
			GameObject.FindGameObjectWithTag("Player").SendMessage("activateSand2");
			}

			}
		
        }
		
	}

void tripperPipe(){
	if(pipe != null){
	pipe.transform.parent = null;
	pipe.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
	pipe = null;
	pipeRelease = false;
	}
}

void OnCollisionEnter(Collision other)
{
	
	// Special test to see if we're colliding with the ground
	if (other.gameObject.tag == "Terrain")
    {
		
       // Only the first contact point is deformed, at a smaller amount than a ray hit.
       ContactPoint contact = other.contacts[0];
	 deformer.Damage(contact.point,15f);

    }
}




}
