/*
 * Holds the new-record screen's texts and OK button.
 */
using UnityEngine;

public class RecordMenu : MonoBehaviour {
	public CCText newRecord;
	public CCText enterName;
	public GameObject okButton;
	public CCText okButtonText;
}
