/*
 * Slides two panels apart by move when opened is set, and back to the positions recorded in Start
 * when it is not. Each frame, Lerp with factor speed * deltaTime closes a share of the remaining
 * gap, e.g. speed 2 at 60 fps covers about 3% per frame.
 */
using UnityEngine;

public class Separe : MonoBehaviour {
	public float move = 2f;
	public float speed = 2f;
	public GameObject left;
	public GameObject right;

	private float initLeft;
	private float initRight;
	public bool opened = false;

	// Use this for initialization
	void Start () {
		initLeft = left.transform.localPosition.x;
		initRight = right.transform.localPosition.x;
	}
	
	// Update is called once per frame
	void Update () {
		float auxL;
		float auxR;

		if(opened) {
			auxL = initLeft - move;
			auxR = initRight + move;
		}
		else {
			auxL = initLeft;
			auxR = initRight;
		}

		Vector3 leftPos = left.transform.localPosition;
		leftPos.x = Mathf.Lerp(left.transform.localPosition.x, auxL, speed * Time.deltaTime);

		Vector3 rightPos = right.transform.localPosition;
		rightPos.x = Mathf.Lerp(right.transform.localPosition.x, auxR, speed * Time.deltaTime);
		
		left.transform.localPosition = leftPos;
		right.transform.localPosition = rightPos;
	}
}
