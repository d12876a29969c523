/*
 * On a collision with a collider tagged "obstacle", it sends obstacleBrake to the parent object,
 * which zeroes that body's rigidbody velocity.
 */
using UnityEngine;

public class collisionCheck : MonoBehaviour {

    public GameObject parent;
	public GameObject joint1Ref;
	public GameObject joint2Ref;
	public GameObject joint3Ref;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }


	void OnCollisionEnter(Collision other)
	{

		if (other.collider.tag == "obstacle")
		{
			print("The other transform is behind me!");
			parent.SendMessage("obstacleBrake");
		}
	}

	void OnCollisionExit(Collision other)
	{
		
	}
}
