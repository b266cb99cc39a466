/*
 * Gathers one frame's tutorial input into static fields: the first touch's position and phase, the
 * object that touch hits through guiCamera, and whether any of six named buttons was released.
 * Each part can be switched off by its update flag, and guiCamera must be set before a touch is
 * raycast.
 */
using UnityEngine;

public class TutorialInput : MonoBehaviour 
{
	public static bool updateTouch = true;
	public static bool updateTouchedGameObject = true;
    public static bool updateButton = true;
	
	public static Camera guiCamera;
	
	public static Vector3 touchPosition = Vector3.zero;
	public static TouchPhase touchPhase;
	
	public static GameObject touchedGameObject = null;
    public static bool anyButtonUp = false;

	public static void UpdateInput()
	{
		// Canceled stands for no touch this frame; touchPosition keeps its last value.
		touchPhase = TouchPhase.Canceled;
		
		if(updateTouch)
		if(Input.touchCount > 0)
		{
			touchPosition = Input.GetTouch(0).position;
			touchPhase = Input.GetTouch(0).phase;
		}
		
		
		// When touch updates are off, the phase stays Canceled, so the touched object is cleared.
		if(touchPhase != TouchPhase.Canceled && updateTouchedGameObject)
		{
			Ray ray = guiCamera.ScreenPointToRay(touchPosition);
			touchedGameObject = null;
			RaycastHit rch;
			if(Physics.Raycast(ray, out rch))
			{
				touchedGameObject = rch.transform.gameObject;
			}
		}
		else
			touchedGameObject = null;

        if (updateButton)
            anyButtonUp = CustomInput.GetButtonUp("MENU") || CustomInput.GetButtonUp("DOWN") || CustomInput.GetButtonUp("RIGHT") || CustomInput.GetButtonUp("UP") || CustomInput.GetButtonUp("LEFT") || CustomInput.GetButtonUp("BUTTON");
        else
            anyButtonUp = false;
	}
}
