/*
 * Holds a static per-poll snapshot of menu input: the first touch's position and phase, the object
 * hit by a ray from guiCamera through that point, and the release of the MENU button.
 */
using UnityEngine;

public class MenuUserInput {
	public static Camera guiCamera;
	public static bool updateTouch = true;
	public static bool updateTouchedGameObject = true;
	public static bool updateButton = true;
	public static Vector3 touchPosition = Vector3.zero;
	public static TouchPhase touchPhase;
	public static GameObject touchedGameObject;
	public static bool escButtonUp = false;

	public static void UpdateInput(){
		// Canceled marks that there was no touch in this poll. States testing for Ended then see
		// nothing, and touchedGameObject is cleared, while touchPosition keeps its last value.
		touchPhase = TouchPhase.Canceled;
		if( updateTouch && Input.touchCount > 0 ){
			touchPosition = Input.GetTouch(0).position;
			touchPhase =  Input.GetTouch(0).phase;
		}
		
		if( touchPhase != TouchPhase.Canceled && updateTouchedGameObject ){
			Ray ray = guiCamera.ScreenPointToRay(touchPosition);
			touchedGameObject = null;
			RaycastHit rayHit;
			if( Physics.Raycast(ray, out rayHit) ){
				touchedGameObject = rayHit.transform.gameObject;
			}
		}
		else {
			touchedGameObject = null;
		}

		if( updateButton ){
			escButtonUp = CustomInput.GetButtonUp( "MENU" );
		}
		else {
			escButtonUp = false;
		}
	}
}
