/*
 * Builds the mouth frames from a texture strip that is four cells wide, each a quarter of the
 * width, plus a fifth, zero-size frame. ANIMATION_BLANK (0) shows only that fifth frame.
 * ANIMATION_SMILE (1) steps through the strip, holds cell 0 for two seconds and steps back. Both
 * constants are indexes into animations, in the order the animations are added.
 */
using UnityEngine;

public class MouthSprite : Sprite {
	public const int ANIMATION_BLANK = 0;
	public const int ANIMATION_SMILE = 1; 

	public override void Awake() {
		base.Awake();

		Sprite.SpriteFrameData data0 = new Sprite.SpriteFrameData();
		Sprite.SpriteFrameData data1 = new Sprite.SpriteFrameData();
		Sprite.SpriteFrameData data2 = new Sprite.SpriteFrameData();
		Sprite.SpriteFrameData data3 = new Sprite.SpriteFrameData();
		Sprite.SpriteFrameData data4 = new Sprite.SpriteFrameData();

		data0.position = new Vector2(0f, 0f);
		data0.size = new Vector2(0.25f,1f);

		data1.position = new Vector2(0.25f, 0f);
		data1.size = new Vector2(0.25f,1f);
		
		data2.position = new Vector2(0.5f, 0f);
		data2.size = new Vector2(0.25f,1f);
		
		data3.position = new Vector2(0.75f, 0f);
		data3.size = new Vector2(0.25f,1f);

		// A zero-size frame, which both animations end on.
		data4.position = new Vector2(0f, 0f);
		data4.size = new Vector2(0f,0f);

		frameDatas.Add(data0);
		frameDatas.Add(data1);
		frameDatas.Add(data2);
		frameDatas.Add(data3);
		frameDatas.Add(data4);

		SpriteAnimation anim0 = new SpriteAnimation();
		anim0.loop = false;
		// Non-looping, so the sprite stays on the last frame after it finishes.
		anim0.frames.Add(new SpriteAnimation.SpriteFrame(4, 1f));
		
		SpriteAnimation anim1 = new SpriteAnimation();
		anim1.loop = false;
		anim1.frames.Add(new SpriteAnimation.SpriteFrame(2, 0.1f));
		anim1.frames.Add(new SpriteAnimation.SpriteFrame(3, 0.1f));
		anim1.frames.Add(new SpriteAnimation.SpriteFrame(2, 0.1f));
		anim1.frames.Add(new SpriteAnimation.SpriteFrame(1, 0.1f));
		// The long hold of the smile, before it closes back to the zero-size frame.
		anim1.frames.Add(new SpriteAnimation.SpriteFrame(0, 2f));
		anim1.frames.Add(new SpriteAnimation.SpriteFrame(1, 0.1f));
		anim1.frames.Add(new SpriteAnimation.SpriteFrame(4, 1f));

		animations.Add(anim0);
		animations.Add(anim1);
	}
}
