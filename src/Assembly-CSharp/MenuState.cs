using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base for menu screens. It keeps the ordered list of navigable entries and moves the handle
/// between them with keys.
/// </summary>
public abstract class MenuState {

	/// <summary>
	/// This is static, so once any menu is navigated by key, every later Enter puts the handle on
	/// the first entry.
	/// </summary>
	public static bool enableKeyNavigation = false;

	public const float KEY_REPEAT_TIME = 0.2f;
	
	protected MenuController menuController;
	private List<MenuObject> menuObjects;
	private int activeMenuObjectId;

	protected float lastKeyPressTime;

	public MenuState( MenuController menuController ){
		this.menuController = menuController;
		menuObjects = new List<MenuObject>();
	}

	public virtual void OnGUI(){}

	protected void ClearMenuObjects(){
		menuObjects.Clear();
	}

	protected void AddMenuObject(GameObject reference, Quaternion handleRotation, GameObject handleReference = null){
		menuObjects.Add(new MenuObject(reference, handleRotation, handleReference));
	}

	protected void AddMenuObject(GameObject reference, GameObject handleReference = null){
		menuObjects.Add(new MenuObject(reference, handleReference));
	}

	protected void AddMenuObject( MenuObject menuObject ) {
		menuObjects.Add(menuObject);
	}
	
	public virtual void Update(){
		// UP/LEFT is checked last, so it wins when both directions are held.
		int dir = 0;
		if( CustomInput.GetButton("DOWN") || CustomInput.GetButton("RIGHT") )
			dir = 1;		
		if( CustomInput.GetButton("UP") || CustomInput.GetButton("LEFT") )
			dir = -1;

		// A held key repeats at most once per KEY_REPEAT_TIME (0.2 s).
		if( dir != 0 && Time.time - lastKeyPressTime > KEY_REPEAT_TIME ){
			lastKeyPressTime = Time.time;
			// -1 means nothing is selected, so the first key press selects entry 0 instead of
			// moving.
			if( activeMenuObjectId == -1 ){
				if( menuObjects.Count > 0 ){
					activeMenuObjectId = 0;
					ShowHandle(menuObjects[activeMenuObjectId]);
					enableKeyNavigation = true;
				}
			}
			else {
				// Adding Count keeps the sum non-negative. With 3 entries at index 0 and dir -1,
				// (0 - 1 + 3) % 3 = 2 wraps to the last entry.
				activeMenuObjectId = (activeMenuObjectId + dir + menuObjects.Count) % menuObjects.Count;
				ShowHandle(menuObjects[activeMenuObjectId]);
			}
		}

		// Releasing BUTTON is reported as a touch ending on the selected entry, so states handle
		// it like a tap.
		if( activeMenuObjectId >= 0 && activeMenuObjectId < menuObjects.Count && CustomInput.GetButtonUp( "BUTTON" ) ){
			MenuUserInput.touchPhase = TouchPhase.Ended;
			MenuUserInput.touchedGameObject = menuObjects[activeMenuObjectId].reference;
		}
	}

	public virtual void Enter(){
		// Clears the last touch so the tap that opened this menu is not handled again by it.
		MenuUserInput.touchPhase = TouchPhase.Canceled;
		MenuUserInput.touchedGameObject = null;

		// Subclasses fill their entries before calling this, so index 0 refers to the new list.
		activeMenuObjectId = -1;
		menuController.handle.active = false;

		if( enableKeyNavigation && menuObjects.Count > 0 ){
			activeMenuObjectId = 0;
			ShowHandle(menuObjects[0]);
		}
	}

	protected void ShowHandle(MenuObject menuObject){
		GameObject menuElement = menuObject.handleReference;

		menuController.handle.active = true;
		
		Bounds elementBounds = menuElement.renderer.bounds;
		float x = elementBounds.extents.x;
		
		MeshFilter mf = menuElement.GetComponent<MeshFilter>();
		
		if( mf ){
			float minX = float.PositiveInfinity;
			float maxX = float.NegativeInfinity;
			Vector3[] vertices = mf.mesh.vertices;
			foreach( Vector3 vertex in vertices ){
				if( vertex.x < minX )
					minX = vertex.x;
				if( vertex.x > maxX )
					maxX = vertex.x;					
			}
			// Mesh vertices are local, so their width is scaled by localScale.x. Half of that is
			// the distance from the centre to the left edge.
			x = 0.5f*(maxX - minX)*menuElement.transform.localScale.x;
		}
		Bounds handleBounds = menuController.handle.renderer.bounds;
		
		// The handle centre sits left of the element centre by the element's half-width plus the
		// handle's half-width, so the two just touch.
		Vector3 referencePos = elementBounds.center + Vector3.left*(x+handleBounds.extents.x);

		Transform handleTransform = menuController.handle.transform;
		handleTransform.position = referencePos;

		handleTransform.rotation = menuObject.handleRotation;
	}

	public virtual void Leave( ){
		menuController.handle.active = false;
	}

	public virtual void ProcessTouchPosition(Vector3 touchPosition){}
}
