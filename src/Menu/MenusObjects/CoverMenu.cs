/*
 * Cover screen references; CoverMenuState fades the tapScreen text's alpha.
 */
using UnityEngine;

public class CoverMenu : MonoBehaviour
{
	public GameObject title;
	public CCText tapScreen;
	public CCText copyright;
}
