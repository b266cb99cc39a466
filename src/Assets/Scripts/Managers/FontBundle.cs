/*
 * Holds one CCFont and three materials; each Apply method sets that font on a CCText and gives its
 * renderer the material for the chosen style.
 */
using UnityEngine;

public class FontBundle : MonoBehaviour {
	public CCFont font;
	public Material simpleMaterial;
	public Material outlineSmallMaterial;
	public Material outlineLargeMaterial;
	public Font ttFont;

	public void ApplySimple(CCText ccText) {
		ccText.Font = font;
		ccText.renderer.material = simpleMaterial;
	}

	public void ApplyOutlinedSmall(CCText ccText) {
		ccText.Font = font;
		ccText.renderer.material = outlineSmallMaterial;
	}

	public void ApplyOutlinedLarge(CCText ccText) {
		ccText.Font = font;
		ccText.renderer.material = outlineLargeMaterial;
	}
}
