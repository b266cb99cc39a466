/*
 * Scrolls the material's main texture by scrollSpeed UV units per second, adding to its current
 * offset each frame.
 */
using UnityEngine;

public class UvScroll : MonoBehaviour {
	public Vector2 scrollSpeed = new Vector2(0.5f, 0.5f);

	// Update is called once per frame
	public void Update () {
		Vector2 offset = renderer.material.GetTextureOffset("_MainTex");
		
		renderer.material.SetTextureOffset("_MainTex", offset + scrollSpeed * Time.deltaTime);	
	}
}
