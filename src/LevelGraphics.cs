/*
 * Shows "level N" text for showTime seconds, with N being the game's level plus one, and then
 * hides it.
 */
using UnityEngine;

public class LevelGraphics : MonoBehaviour
{
	public CCText ccText;
	public float showTime = 2.0f;

	private float timer = 0;

	public void Show()
	{
		ccText.Text = LanguageManager.Instance["level"] + " " + (PuyoGame.instance.GetLevel() + 1);
		ccText.gameObject.active = true;
		timer = showTime;
	}

	public void Hide()
	{
		ccText.gameObject.active = false;
		timer = 0;
	}

	void Update()
	{
		if(timer > 0)
		{
			timer -= Time.deltaTime;
			if(timer <= 0)
				Hide();
		}
	}
}
