/*
 * Cross-fades between two quads. ChangeBackground moves the current front material to backImage
 * and puts the next material from images in front, wrapping at the end. Update then fades _Alpha
 * over transitionTime. Other code can set changeRequest to ask for a change on the next frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class Background : MonoBehaviour {
	public static Background instance;
	public List<Material> images = new List<Material>();
	public GameObject backImage;
	public GameObject frontImage;

	public float transitionTime = 5f;
	private int currentImage = 0;
	private float timer = 0;

	public bool changeRequest = false;

	public void Awake() {
		instance = this;
	}

	public void Start() {
		frontImage.renderer.sharedMaterial = images[0];
		frontImage.renderer.sharedMaterial.SetFloat("_Alpha", 1f);
		// A large timer means no fade runs until the first change, as long as transitionTime is
		// below 100.
		timer = 100f;
	}

	public void ChangeBackground() {
		backImage.active = true;

		currentImage = (currentImage + 1) % images.Count;
		backImage.renderer.sharedMaterial = frontImage.renderer.sharedMaterial;
		frontImage.renderer.sharedMaterial = images[currentImage];

		timer = 0f;
	}

	private void Update() {
		if(changeRequest) {
			changeRequest = false;
			ChangeBackground();
		}

		if(timer < transitionTime) {
			float progress = timer / transitionTime;

			// Alpha is written to the shared material, so every renderer using that material fades
			// with it.
			backImage.renderer.sharedMaterial.SetFloat("_Alpha", 1f - progress);
			frontImage.renderer.sharedMaterial.SetFloat("_Alpha", progress);

			// The back quad is hidden after 90% of the fade, e.g. at 4.5 s of 5 s.
			if(progress > 0.9f) {
				backImage.active = false;
			}
		}

		timer += Time.deltaTime;
	}
}
