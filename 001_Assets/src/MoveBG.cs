/*
 * Drifts the object right, and up at half that rate, each frame, resetting it to (0,0,100) once x
 * reaches 100 or y reaches 50.
 */
using UnityEngine;

public class MoveBG : MonoBehaviour {
	
	public float fspeed = 10f;
	
	// Update is called once per frame
	void Update () {	
		if(transform.localPosition.x < 100 && transform.localPosition.y < 50)
		{
			transform.Translate(Vector3.up * 0.5f * fspeed * Time.deltaTime);
			transform.Translate(Vector3.right * fspeed * Time.deltaTime);
		}
		else
		{
			transform.localPosition = new Vector3(0,0,100);
		}
	}
}
