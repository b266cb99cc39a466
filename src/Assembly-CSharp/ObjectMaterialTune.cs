/*
 * Applies renderQueue to this renderer's material each time the object is enabled and again at
 * Start.
 */
using UnityEngine;


public class ObjectMaterialTune : MonoBehaviour {
	public int renderQueue = 4000;

	private void OnEnable() {
		UpdateRenderQueue();
	}

	private void Start() {
		UpdateRenderQueue();
	}

	protected void UpdateRenderQueue(){
		renderer.material.renderQueue = 0;
		renderer.material.renderQueue = renderQueue;
 	}
}
