/*
 * Pairs a menu GameObject with a handle target and a handle rotation. When no handle target is
 * given, both constructors fall back to the object itself, and the second constructor uses a fixed
 * -90 degree Z rotation.
 */
using UnityEngine;

public struct MenuObject {
	public GameObject reference;
	public Quaternion handleRotation;
	public GameObject handleReference;
	
	static Quaternion defaultHandleRotation = Quaternion.Euler(0.0f, 0.0f, -90.0f);

	public MenuObject(GameObject reference, Quaternion handleRotation, GameObject handleReference = null){
		if( handleReference == null )
			handleReference = reference;

		this.reference = reference;
		this.handleRotation = handleRotation;
		this.handleReference = handleReference;
	}

	public MenuObject(GameObject reference, GameObject handleReference = null){
		if( handleReference == null )
			handleReference = reference;

		this.reference = reference;
		this.handleRotation = defaultHandleRotation;
		this.handleReference = handleReference;
	}
}
