/*
 * Credits screen texts; CreditsMenuState registers the two link fields as touchable and opens a
 * page for each.
 */
using UnityEngine;

public class CreditsMenu : MonoBehaviour
{
	public CCText elterexTeam;
	public CCText dorrovex;
	public CCText mivolin;
	public CCText cydaza;
	public CCText talnetec;
	public CCText elterexLink;
	
	public CCText musicBy;
	public CCText allatra;
	public CCText mafLink;
}
