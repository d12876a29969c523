using UnityEngine;

public class testLevel : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	
	}
	
	 /// <summary>
	 /// Scenes are loaded by build-settings index, so reordering scenes changes these targets.
	 /// </summary>
	 void restartLevel(){
	Application.LoadLevel(5);
	
	}
	void loadMainMenu(){
	Application.LoadLevel(0);
	
	}
	

}
