/*
 * Animates by moving the texture offset and scale of its own material. frameDatas holds UV
 * rectangles, and each SpriteAnimation returns an index into them from advance. Play restarts a
 * valid animation. An out-of-range index still sets currentAnimation but leaves playing as it was.
 */
using UnityEngine;
using System.Collections.Generic;

public class Sprite : MonoBehaviour {
	
	public List<SpriteFrameData> frameDatas = new List<SpriteFrameData>();
	
	public List<SpriteAnimation> animations = new List<SpriteAnimation>();
	
	private Material material;
	private bool playing = false;
	
	private SpriteFrameData lastFrame;
	
	public int currentAnimation = -1;

	public virtual void Awake() {
		// renderer.material gives this object its own material copy, so frame changes do not
		// affect other objects. Subclasses that override Awake must call this one.
		material = renderer.material;
	}

	
	public void Play(int animation) {
		currentAnimation = animation;
		
		if(animations.Count > currentAnimation && currentAnimation >= 0) {
			SpriteAnimation sprite = animations[currentAnimation];
			sprite.ResetTime();
			
			playing = true;
		}
	}
	
	public void Stop() {
		playing = false;
	}
	
	public void Update() {
		if(playing) {
			if(animations.Count >  currentAnimation && currentAnimation >= 0) {
				SpriteAnimation sprite = animations[currentAnimation];
				SpriteFrameData frame = frameDatas[sprite.advance(Time.deltaTime)];
				
				// The material is written only when the frame changes.
				if(frame != lastFrame) {
					material.SetTextureOffset("_MainTex", frame.position);
					material.SetTextureScale("_MainTex", frame.size);
				}
				
				lastFrame = frame;
			}
		}
	}
	
	[System.Serializable]
	public class SpriteFrameData {
		public Vector2 position = new Vector2();
		public Vector2 size = new Vector2();
	}
}
