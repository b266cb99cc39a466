/*
 * Holds the purchase screen's texts and buttons, exposed for assignment in the inspector.
 */
using UnityEngine;

public class PurchaseMenu : MonoBehaviour {
	public CCText trialVersion;
	public CCText purchaseInvitation;
	public CCText backButtonText;
	public GameObject backButton;
	public CCText purchaseButtonText;
	public GameObject purchaseButton;
	public CCText purchaseUnavailableText;
}
