/*
 * Scales the object's width by currentSize each frame, starting from its original scale.
 */
using UnityEngine;

public class GrowingBar : MonoBehaviour {
	public float currentSize = 0f;

	private Vector3 fullScale;

	void Awake () {
		fullScale = transform.localScale;
	}

	public void Update () {
		Vector3 scale = fullScale;
		scale.x *= currentSize;
		transform.localScale = scale;
	}
}
