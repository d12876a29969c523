// Stand-in for Unity's MouseLook script (Standard Assets): the arm's levers change rotationY, and each frame the joint's pitch follows it.
using UnityEngine;

public class MouseLook : MonoBehaviour
{
	public float rotationY;

	void Update()
	{
		transform.localEulerAngles = new Vector3(-rotationY, 0, 0);
	}
}
