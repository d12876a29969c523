using UnityEngine;

public class pipeAttachJaw : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

void OnCollisionEnter(Collision other)
{
	
	// Test to see if we're colliding with a pipe
	if (other.collider.tag == "Pipe")
    {
		
		// Made kinematic and parented so the pipe follows the jaw instead of simulating.
		other.gameObject.transform.rigidbody.isKinematic = true;
		other.gameObject.transform.parent = gameObject.transform;
		Debug.Break();

    }
}


void OnTriggerEnter(Collider other)
    {
        // Pause the editor when a pipe enters the trigger.
        if(other.collider.tag == "Pipe")
		{
			Debug.Break();
      	}
    }
}
