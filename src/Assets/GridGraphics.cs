using UnityEngine;

public class GridGraphics : MonoBehaviour
{
	public static GridGraphics instance;

	// Size of the drawn board, in the grid transform's units.
	public float width;
	public float height;

	public void Awake()
	{
		instance = this;
	}
}
