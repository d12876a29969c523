/*
 * A trigger zone that reports objects tagged "Finish" to the object tagged "2dCam" by SendMessage,
 * in the way chosen by the type flags. With type1, entries count up and exits count down.
 */
using UnityEngine;


public class cubeSensorLvL2 : MonoBehaviour {

	public int count;
	public GameObject mainCam;
	
	public bool	type1;
	public bool	type2;
	public bool	type4;

	// Use this for initialization
	void Start ()
	{
			mainCam	= GameObject.FindGameObjectWithTag("2dCam");
	}

	void FixedUpdate(){}
	void OnCollisionEnter(Collision other)
	{
		Debug.Log("boom "+other.gameObject.tag);
	}
	void OnTriggerEnter(Collider other)
	{
		Debug.Log(other.gameObject.tag);
		if(other.gameObject.tag == "Finish")
		{
			if(type1)
			{
				count++;
					mainCam.SendMessage("incCubes");
			}
			if(type2)
			{
				count++;
					mainCam.SendMessage("incCubes");
				// Destroy(this) removes only this component, not the GameObject, so a type2 sensor
				// reports an entry once and then stops. If type1 and type2 are both set, one entry
				// sends incCubes twice.
				Destroy(this);
			}
		}
	}

	void OnTriggerExit(Collider other)
	{

		if(other.gameObject.tag == "Finish")
		{
			if(type1)
			{
				count--;
					mainCam.SendMessage("decCubes");
			}
			if(type2)
			{
				count++;
					mainCam.SendMessage("incCubes");
			}
		}
	}
}
