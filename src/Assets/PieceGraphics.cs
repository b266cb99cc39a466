/*
 * Places, rotates, squashes and destroys the on-screen graphic of one grid piece. Start sizes the
 * transform from the drawn grid's cell size and the piece's sizeX and sizeY. Each Update then
 * works out a target position from piece.gridX, gridY and yStep, and either swings the graphic
 * around the pivot piece's graphic or eases it toward that target. A Fall or Boing scale animation
 * is layered on top of the position. Invalidate makes the next Update snap to the target instead
 * of easing, and Explode and Cluster detach the particle system so it outlives the destroyed
 * object.
 */
using UnityEngine;
using System;

public class PieceGraphics : MonoBehaviour
{
	/// <summary>
	/// Has no initializer, so it is 0, which keeps it distinct from ANIM_BOING.
	/// </summary>
	public static int ANIM_FALL;
	public static int ANIM_BOING = 1;

	private int animationState;
	private bool animating = false;
	private float animTimer;

	public Sprite eyeSprite1;
	public Sprite eyeSprite2;
	public Sprite mouthSprite;
	
	protected float currentAngle = 90.0f;
	
	[HideInInspector]
	public float cellWidth;
	[HideInInspector]
	public float cellHeight;
	
	[HideInInspector]
	public Piece piece;
	[HideInInspector]
	private Piece pivot = null;
	
	protected float destAngle;
	
	private Vector3 desiredPosition = Vector3.zero;
	protected bool initialized = false;
	
	[System.NonSerialized]
	public float graphicsWidth;
	public float graphicsHeight;
	
	private float eyesTimer;
	
	public ParticleSystem explosion;
	public AudioClip explosionAudio;
	public GameObject number;
	
	protected Transform cameraTransform;
	
	#region ANIMATION METHODS
	public void Fall() 
	{ 
		animationState = ANIM_FALL;
		animating = true;
	}

	public void Boing() 
	{ 
		animationState = ANIM_BOING;
		animating = true;
	}

	/// <summary>
	/// Hides the inherited transform; Awake fills it with base.transform, so Awake must run before
	/// Start or Update read it.
	/// </summary>
	public Transform transform { get; private set; }
	
	public void Invalidate()
	{
		initialized = false;
	}
	#endregion
	
	public void Awake() {
		transform = base.transform;
		cameraTransform = Camera.mainCamera.transform;
	}
	
	// Use this for initialization
	public void Start ()
	{
		// Cell size in graphics units is the drawn grid's size divided by its cell count.
		cellWidth = GridGraphics.instance.width / Grid.instance.width;
		cellHeight = GridGraphics.instance.height / Grid.instance.height;
		
		graphicsWidth = piece.sizeX * cellWidth;
		graphicsHeight = piece.sizeY * cellHeight;
		
		transform.localScale = new Vector3(graphicsWidth, graphicsHeight, 1);
		eyesTimer = UnityEngine.Random.Range(1.0f, 5.0f);
	}
	
	public void SetPivot(Piece pivot) 
	{
		this.pivot = pivot;
	}
	
	// Update is called once per frame
	public void Update ()
	{	
		// Blinks only when both eye sprites are assigned; Range(0, 3) on ints yields frame 0, 1 or
		// 2.
		if (eyeSprite1 && eyeSprite2) {
			eyesTimer -= Time.deltaTime;
			if (eyesTimer < 0) {
				eyesTimer = UnityEngine.Random.Range(1.0f, 5.0f);
				
				int animFrame = UnityEngine.Random.Range(0, 3);
				
				eyeSprite1.Play(animFrame);
				eyeSprite2.Play(animFrame);
			}
		}
		
		Vector3 newPosition;
		newPosition.x = piece.gridX * cellWidth;
		// Grid y grows downward, so it is negated, and yStep / Y_STEPS adds the fraction of a cell
		// fallen; e.g. gridY 3 at half of Y_STEPS with cellHeight 1 gives y = -3.5.
		newPosition.y = -((piece.gridY + (float)piece.yStep / Piece.Y_STEPS) * cellHeight);
		newPosition.z = 0;
		
		float oldAngle = destAngle;
		
		if (pivot != null)
		{			
			int dx = piece.gridX - pivot.gridX;
			int dy = piece.gridY - pivot.gridY;
			
			// Angle of this piece seen from the pivot: right 0, left 180, below (dy > 0) 270,
			// above 90.
			if (dx > 0)
				destAngle = 0.0f;
			else if (dx < 0)
				destAngle = 180.0f;
			else if (dy > 0)
				destAngle = 270.0f;
			else
				destAngle = 90.0f;
			
			// A half-turn change (0 to 180, or 270 to 90 where -180 % 180 is 0) jumps straight
			// there, while a quarter turn (90 % 180 = 90) is animated.
			if (oldAngle != destAngle && (destAngle - oldAngle) % 180.0f == 0.0f) 
				currentAngle = destAngle;
		}		
		
		if (initialized)
		{
			if (pivot != null && currentAngle != destAngle) 
			{
				// While turning, the position lies on an ellipse with radii cellWidth and
				// cellHeight around the pivot graphic's current position, so it follows the pivot
				// as it moves.
				currentAngle = Mathf.LerpAngle(currentAngle, destAngle, 8.0f * Time.deltaTime);
				
				Vector3 offset;
				
				float dr = currentAngle * Mathf.PI / 180.0f;
				
				offset = UnityEngine.Vector3.up * Mathf.Sin(dr) * cellHeight + cellWidth*UnityEngine.Vector3.right * Mathf.Cos(dr);
				
				desiredPosition = pivot.graphics.transform.localPosition + offset;
				
			}
			else 
			{
				desiredPosition = Vector3.Lerp(desiredPosition, newPosition, Time.deltaTime * 10.0f);
			}
		}
		else {
			// First frame after Start or Invalidate: snap to the grid position and angle.
			desiredPosition = newPosition;
			currentAngle = destAngle;
			initialized = true;
		}
		
		Vector3 finalPos = Vector3.zero;
		
		if (animating) 
		{
			Vector3 destScale = UnityEngine.Vector3.up * graphicsHeight + UnityEngine.Vector3.right * graphicsWidth;
			
			// Anchor point at resting scale; shift2 is the same point at the current scale, and
			// their difference keeps that point fixed while the scale changes.
			Vector3 shift = 0.5f * UnityEngine.Vector3.right * graphicsWidth - UnityEngine.Vector3.up * graphicsHeight;
			if (animationState == ANIM_FALL) 
			{
				// Fall stretches tall and thin and holds that shape until Boing is called;
				// resetting animTimer makes the next Boing start from zero.
				destScale.x = graphicsWidth / 1.5f;
				destScale.y = graphicsHeight * 1.5f;
				
				transform.localScale = Vector3.Lerp(transform.localScale, destScale, 5 * Time.deltaTime);
				animTimer = 0;
			} else {
				animTimer += Time.deltaTime;
				
				float totalTime = 2;
				
				// After 2 seconds the scale snaps to rest and this frame's position update is
				// skipped.
				if (animTimer > totalTime) 
				{
					transform.localScale = destScale;
					animating = false;
					return;
				}

				// Damped wobble with amplitude 0.25 * (2 - t); at t = 0 this is 1.5, matching the
				// Fall stretch.
				float deformation = 1 + 0.25f * Mathf.Cos(animTimer * 15.0f) * (totalTime - animTimer);
				
				destScale.x = graphicsWidth / deformation;
				destScale.y = graphicsHeight * deformation;
				
				transform.localScale = Vector3.Lerp(transform.localScale, destScale, 5 * Time.deltaTime);
			}
			
			Vector3 shift2 = 0.5f * UnityEngine.Vector3.right * transform.localScale.x - UnityEngine.Vector3.up * transform.localScale.y;
				
			finalPos = shift - shift2;
		}
		
		transform.localPosition = desiredPosition + finalPos;
	}
	
	public virtual void Explode()
	{
		AudioManager.instance.Play(explosionAudio, cameraTransform , 0.5f);
		
		// Unparented so the particles keep playing after this object is destroyed; they are
		// destroyed 3 seconds later.
		explosion.transform.parent = null;
		explosion.Emit(10);

		GameObject.Destroy(explosion.gameObject, 3.0f);
		GameObject.Destroy(gameObject);
	}
	
	public void Cluster()
	{
		AudioManager.instance.Play(explosionAudio, cameraTransform, 0.5f);
		
		explosion.transform.parent = null;
		explosion.Emit(10);
		
		GameObject.Destroy(explosion.gameObject, 3.0f);
		GameObject.Destroy(gameObject);
	}
	
	public void Smile()
	{
		if (mouthSprite) {
			
			mouthSprite.Play(MouthSprite.ANIMATION_SMILE);
		}
	}
}
