/*
 * Time-based frame sequence. advance adds the elapsed time, steps past every frame whose duration
 * has run out and returns the frameNo to show. A looping animation wraps to the first frame, and a
 * non-looping one stays on the last.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SpriteAnimation {
	public bool loop = true;
	public List<SpriteFrame> frames = new List<SpriteFrame>();
	
	private int currentFrame = 0;
	private float timer = 0f;
	
	public void ResetTime() {
		currentFrame = 0;
		timer = 0f;
	}
	
	public int advance(float delta) {
		timer += delta;
		
		// An empty frames list throws here.
		SpriteFrame frame = frames[currentFrame];
		
		// Several frames can be skipped in one call, e.g. durations 0.1 with delta 0.25 move two
		// frames ahead and leave 0.05 on the timer.
		while(timer > frame.duration) {
			timer -= frame.duration;
			currentFrame ++;
			
			if(currentFrame >= frames.Count) {
				if(loop) {
					currentFrame = 0;
				}
				else {
					currentFrame = frames.Count - 1;
				}
			}
			
			frame = frames[currentFrame];
		}
		
		return frame.frameNo;
	}
	
	[System.Serializable]
	public class SpriteFrame {
		public int frameNo = 0;
		public float duration = 0f;
		
		public SpriteFrame() {
			frameNo = 0;
			duration = 0f;
		}
		
		public SpriteFrame(int frameNo, float duration) {
			this.frameNo = frameNo;
			this.duration = duration;
		}
	}
}
