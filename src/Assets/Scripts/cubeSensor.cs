/*
 * A trigger zone that counts objects tagged "Finish": each entry sends incCubes and each exit
 * sends decCubes to the object tagged "MainCamera", and a local count is kept alongside.
 */
using UnityEngine;


public class cubeSensor : MonoBehaviour {

	public int count;
	public GameObject mainCam;

	// Use this for initialization
	void Start ()
	{
			// If no object has the tag, mainCam stays null and the SendMessage calls below fail.
			mainCam	= GameObject.FindGameObjectWithTag("MainCamera");
	}

	void FixedUpdate(){}
	void OnCollisionEnter(Collision other)
	{
		Debug.Log(other.gameObject.tag);
	}
	void OnTriggerEnter(Collider other)
	{
		Debug.Log(other.gameObject.tag);
		if(other.gameObject.tag == "Finish")
		{
			count++;
					mainCam.SendMessage("incCubes");
		}
	}

	void OnTriggerExit(Collider other)
	{

		if(other.gameObject.tag == "Finish")
		{
			count--;
					mainCam.SendMessage("decCubes");
		}
	}
}
