/*
 * Grows a strip with currentSize. It scales the texture so only its upper part shows, and
 * stretches the object 1.5 times currentSize in y, shifted up by that height. It also cycles the
 * colour once per second and turns star particles on at a size of 0.6 or more.
 */
using UnityEngine;

public class Scia : MonoBehaviour {
	public float currentSize = 0f;

	private Vector2 texScale = Vector2.right;
	private Material mat;
	private Color color;
	public ParticleSystem stars;
	private float timer = 0f;

	void Awake () {
		currentSize = 0f;
		mat = renderer.material;
	}

	public void Update () {
		texScale.y = currentSize;

		mat.SetTextureScale("_MainTex", texScale);
		// The offset (1, 1) minus the scale pins the visible window to the top, e.g. currentSize
		// 0.4 gives scale (1, 0.4) and offset (0, 0.6), which shows v from 0.6 to 1.
		mat.SetTextureOffset("_MainTex", Vector2.up + Vector2.right - texScale);

		Vector3 scale;
		scale.x = 1f;
		scale.y = 1.5f * currentSize;
		scale.z = 1f;

		transform.localScale = scale;
		transform.localPosition = Vector3.up * (scale.y);

		timer += Time.deltaTime;
		SetColorShift(Mathf.Repeat(timer, 1f));

		if(currentSize >= 0.6f) {
			stars.enableEmission = true;
		}
		else {
			stars.enableEmission = false;
		}
	}

	/// <summary>
	/// A piecewise hue wheel of 0.15 steps, red, yellow, green, cyan, blue and magenta, then back
	/// to red over the last 0.1, always at alpha 0.5; e.g. shift 0.2 gives green (0.2 - 0.15) /
	/// 0.15 ≈ 0.33.
	/// </summary>
	public void SetColorShift(float shift) {
		color.a = 0.5f;

		if(shift < 0.15){
			color.r = 1f;
			color.g = 0f;
			color.b = 0f;
		}else if(shift < 0.3){
			color.r = 1f;
			color.g = (shift - 0.15f)/0.15f;
			color.b = 0f;
		}else if(shift < 0.45){
			color.r = 1f - (shift - 0.3f)/0.15f;
			color.g = 1f;
			color.b = 0f;
		}else if(shift < 0.6){
			color.r = 0f;
			color.g = 1f;
			color.b = (shift - 0.45f)/0.15f;
		}else if(shift < 0.75){
			color.r = 0f;
			color.g = 1f - (shift - 0.6f)/0.15f;
			color.b = 1f;
		}else if(shift < 0.9){
			color.r = (shift - 0.75f)/0.15f;
			color.g = 0f;
			color.b = 1f;
		}else{
			color.r = 1f;
			color.g = 0f;
			color.b = 1f - (shift - 0.9f)/0.1f;
		}


		mat.SetColor("_Color", color);
	}
}
