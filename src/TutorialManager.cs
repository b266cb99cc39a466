/*
 * Runs the in-game tutorial overlay. ShowTutorial splits the text into pages at newlines, then
 * shows the first page in one of two bubble layouts along with the illustration for the current
 * tutorial type. Update advances one page on each touch end or button release. After the last
 * page, the overlay enters a ready-for-exit state with Exit and Next options, chosen by touch or
 * by keys that move a hand pointer beside the choice. Update polls TutorialInput only while
 * tutorialActive or readyForExit is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialManager : MonoBehaviour
{
    public GameObject fumetto1;
    public GameObject fumetto2;
    public GameObject mustacchio;
    public GameObject hand;

    public Vector3 handPosition;
    public Quaternion handRotation;

    public CCText tutorialText1;
    public CCText tutorialText2;
    public Vector3 tutorialText1Scale;
    public Vector3 tutorialText2Scale;

    public float tutorialText1Width;
    public float tutorialText2Width;

    public CCText tutorialTextExit;
    public CCText tutorialTextNext;

    public LinkedList<string> pagesText = new LinkedList<string>();

    public GameObject jellyPiece;
    public GameObject jellyStar;
    public GameObject bomb;
    public GameObject rocket;
    public GameObject diamond;
    public GameObject unknown;
    public GameObject karmaPiece;
    public GameObject angryPiece;

    public static TutorialManager instance;

    protected float lastKeyPressTime = 0;


	/// <summary>
	/// Sets the singleton in the constructor, so it exists before Awake runs.
	/// </summary>
	public TutorialManager()
	{
		instance = this;
	}

    private List<MenuObject> menuObjects;
    private int activeMenuObjectId;

    void Awake()
    {
        // Caches the hand pose and the texts' original scale and width, so each page can restore
        // them before AdaptTextSize shrinks the text.
        handPosition = hand.transform.position;
        handRotation = hand.transform.rotation;
        tutorialText1Scale = tutorialText1.transform.localScale;
        tutorialText2Scale = tutorialText2.transform.localScale;
        tutorialText1Width = tutorialText1.Width;
        tutorialText2Width = tutorialText2.Width;
    }

    /// <summary>
    /// 0 selects the first bubble layout, without the hand; any other value uses the second layout,
    /// with the hand.
    /// </summary>
    int tutorialType;
    public bool tutorialActive;

    public bool readyForExit = false;

	public void ShowTutorial(string tutorialText, int type)
	{
        readyForExit = false;
        pagesText.Clear();

		tutorialType = type;
		
		tutorialActive = true;
		
		SetPages(tutorialText);
		
        // The illustration follows the game's tutorial type, not the type argument.
        switch (PuyoGame.instance.tutorialType)
        {
            case PuyoGame.TutorialType.DETONATOR:
                jellyStar.active = true;
                break;
            case PuyoGame.TutorialType.BOMB:
                bomb.active = true;
                break;
            case PuyoGame.TutorialType.ROCKET:
                rocket.active = true;
                break;
            case PuyoGame.TutorialType.DIAMOND:
                diamond.active = true;
                break;
            case PuyoGame.TutorialType.UNKNOWN:
                unknown.active = true;
                break;
            case PuyoGame.TutorialType.KARMA:
                karmaPiece.active = true;
                break;
            case PuyoGame.TutorialType.ANGRY_PIECES:
                angryPiece.active = true;
                break;
        }

        if (tutorialType == 0)
		{
			fumetto1.active = true;
			mustacchio.active = true;
			tutorialText1.gameObject.active = true;
		    if(pagesText.Count > 0)
		    {
			    tutorialText1.Text = pagesText.First.Value;
			    pagesText.RemoveFirst();
                tutorialText1.transform.localScale = tutorialText1Scale;
                tutorialText1.Width = tutorialText1Width;
                AdaptTextSize(tutorialText1);
		    }
		    else
		    {
			    tutorialText1.Text = "text error";
		    }
		}
        else
		{
			fumetto2.active = true;
			mustacchio.active = true;
			tutorialText2.gameObject.active = true;
			hand.active = true;
			hand.transform.rotation = handRotation;
			hand.transform.position = handPosition;
		    if(pagesText.Count > 0)
		    {
			    tutorialText2.Text = pagesText.First.Value;
			    pagesText.RemoveFirst();
                tutorialText2.transform.localScale = tutorialText2Scale;
                tutorialText2.Width = tutorialText2Width;
                AdaptTextSize(tutorialText2);
		    }
		    else
		    {
			    tutorialText2.Text = "text error";
		    }
		}
		
		// Index 0 is Exit and 1 is Next; the keyboard selection indexes this list.
		menuObjects = new List<MenuObject>();
        menuObjects.Add(new MenuObject(tutorialTextExit.gameObject, null));
        menuObjects.Add(new MenuObject(tutorialTextNext.gameObject, null));

        TutorialInput.touchPhase = TouchPhase.Canceled;
		TutorialInput.touchedGameObject = null;
	}

	public void Update()
	{
		if(tutorialActive || readyForExit)
		{
			TutorialInput.UpdateInput();
		}else
		{
			return;
		}
		
		if(tutorialActive)
		{
			if(TutorialInput.touchPhase == TouchPhase.Ended || TutorialInput.anyButtonUp)
			{
                activeMenuObjectId = -1;
                HideImages();
				// Each release shows and removes the next page. The cached scale and width are
				// restored first because AdaptTextSize changes both.
				if(pagesText.Count > 0)
				{
					if(tutorialType == 0)
					{
						tutorialText1.Text = pagesText.First.Value;
                        tutorialText1.transform.localScale = tutorialText1Scale;
                        tutorialText1.Width = tutorialText1Width;
                        AdaptTextSize(tutorialText1);
						pagesText.RemoveFirst();
					}
					else
					{
						tutorialText2.Text = pagesText.First.Value;
                        tutorialText2.transform.localScale = tutorialText2Scale;
                        tutorialText2.Width = tutorialText2Width;
                        AdaptTextSize(tutorialText2);
                        pagesText.RemoveFirst();
					}
				}
				else
				{
                    CustomInput.ResetInputAxes();
                    // HideTutorial must run before SetReadyExit. It clears tutorialActive, which
                    // SetReadyExit requires, and SetReadyExit then shows the Exit and Next options
                    // that HideTutorial hid.
                    HideTutorial();
                    SetReadyExit();
                    // With key navigation, Exit is preselected and the hand is placed beside it.
                    if (MenuState.enableKeyNavigation)
                    {
                        activeMenuObjectId = 0;
                        ShowHandle(menuObjects[0]);
                    }
				}
			}
		}else if(readyForExit)
		{
            int verticalValue = 0;
            if (CustomInput.GetButton("DOWN") || CustomInput.GetButton("RIGHT"))
            {
                verticalValue = +1;
            }
            // Checked second, so up or left wins when both directions are held.
            if (CustomInput.GetButton("UP") || CustomInput.GetButton("LEFT"))
            {
                verticalValue = -1;
            }

            int optionsCount = 2;
            // The karma tutorial shows only Exit, so navigation wraps over a single option.
            if (PuyoGame.instance.tutorialType == PuyoGame.TutorialType.KARMA)
            {
                optionsCount = 1;
            }


            // Moves are limited to one per KEY_REPEAT_TIME. Adding optionsCount before the modulo
            // keeps the index nonnegative: with two options, 0 − 1 + 2 gives 1, and from no
            // selection (−1) either direction lands on 0.
            if (verticalValue != 0 && Time.time - lastKeyPressTime > MenuState.KEY_REPEAT_TIME)
            {
                lastKeyPressTime = Time.time;

                // move menu and hand
                activeMenuObjectId += verticalValue + optionsCount;
                activeMenuObjectId %= optionsCount;
                ShowHandle(menuObjects[activeMenuObjectId]);
            }
            // A confirm press becomes a simulated touch on the selected option, so both kinds of
            // input share the handling below.
            if (activeMenuObjectId != -1 && CustomInput.GetButtonUp("BUTTON"))
            {
                TutorialInput.touchPhase = TouchPhase.Ended;
                TutorialInput.touchedGameObject = menuObjects[activeMenuObjectId].reference;
                hand.active = false;
            }

            // press menu option
            if (TutorialInput.touchPhase == TouchPhase.Ended)
            {
                if (TutorialInput.touchedGameObject == tutorialTextExit.gameObject)
                {
                    readyForExit = false;
                    this.HideTutorial();
                    PuyoGame.instance.TutorilMenu();
                }
                else if (TutorialInput.touchedGameObject == tutorialTextNext.gameObject)
                {
                    readyForExit = false;
                    this.HideTutorial();

                    // Advances to the next tutorial by incrementing the tutorial type enum.
                    PuyoGame.instance.tutorialType++;
                    PuyoGame.instance.NewGameTutorial();
                }
            }
        }

    }

    protected void ShowHandle(MenuObject menuObject)
    {
        GameObject objectToAdjust = menuObject.handleReference;
        hand.active = true;

        Bounds b1 = objectToAdjust.renderer.bounds;
        float widthThreshold = b1.extents.x;

        // When the object has a mesh, its half-width is the mesh's x span times its local x scale;
        // otherwise the renderer's world-space half-width is used.
        MeshFilter mf = objectToAdjust.GetComponent<MeshFilter>();
        if (mf)
        {
            Mesh referenceMesh = mf.mesh;
            float minX = float.PositiveInfinity;
            float maxX = float.NegativeInfinity;
            foreach (Vector3 v in referenceMesh.vertices)
            {
                if (v.x < minX) minX = v.x;
                if (v.x > maxX) maxX = v.x;
            }
            widthThreshold = 0.5f * (maxX - minX) * objectToAdjust.transform.localScale.x;
        }

        Bounds b2 = hand.renderer.bounds;
        // Moves the hand's center left of the object's center by both half-widths, so the hand
        // sits just beside the object.
        Vector3 newPosition = b1.center + Vector3.left * (widthThreshold + b2.extents.x);

        Transform handTransform = hand.transform;
        handTransform.position = newPosition;
        handTransform.rotation = menuObject.handleRotation;
    }

	public void HideTutorial()
	{
        pagesText.Clear();

		fumetto1.active = false;
		fumetto2.active = false;
		mustacchio.active = false;
		hand.active = false;
		tutorialText1.gameObject.active = false;
		tutorialText2.gameObject.active = false;
		// The Exit and Next options are hidden through their parent objects, together with all of
		// their descendants.
		tutorialTextExit.transform.parent.gameObject.SetActiveRecursively(false);
		tutorialTextNext.transform.parent.gameObject.SetActiveRecursively(false);

		tutorialActive = false;
        readyForExit = false;

        HideImages();
	}

    public void HideImages()
    {
        jellyPiece.active = false;
        jellyStar.active = false;
        bomb.active = false;
        rocket.active = false;
        diamond.active = false;
        unknown.active = false;
        karmaPiece.active = false;
        angryPiece.active = false;
    }

	public void SetReadyExit()
	{
		// Does nothing while pages are still showing. Next is shown for every tutorial except
		// karma.
		if(!tutorialActive)
		{
			readyForExit = true;
            activeMenuObjectId = -1;
			tutorialTextExit.transform.parent.gameObject.SetActiveRecursively(true);
            if (PuyoGame.instance.tutorialType != PuyoGame.TutorialType.KARMA)
            {
                tutorialTextNext.transform.parent.gameObject.SetActiveRecursively(true);
            }
		}
	}
	
	void SetPages(string text)
	{
		// Each newline-separated line becomes one page, in order: "A\nB" gives the pages "A" and
		// "B".
		string[] lines = text.Split('\n');
		if(lines.Length > 0)
		{
			for(int i=0 ; i<lines.Length ; i++)
			{
				pagesText.AddLast(lines[i]);
			}
			
			
		}
	}
	
    protected void AdaptTextSize(CCText text)
    {
        Transform textTransform = text.transform;
        Vector3 textScale = textTransform.localScale;
        float textMaximumWidth = text.Width;

        float minX = float.PositiveInfinity;
        float maxX = float.NegativeInfinity;

        MeshFilter mf = text.GetComponent<MeshFilter>();
        // Measures the unscaled width from the x coordinates of the shared mesh's local vertices.
        Vector3[] originalVertices = mf.sharedMesh.vertices;
        foreach (Vector3 v in originalVertices)
        {
            if (v.x < minX) minX = v.x;
            if (v.x > maxX) maxX = v.x;
        }
        float textWidth = maxX - minX;

        // Shrinks the text uniformly only when it is too wide: with a Width of 4 and a measured
        // width of 5, the scale is multiplied by 0.8. Width is then set to the measured width,
        // which is why callers restore the cached width before each page.
        if (textWidth > textMaximumWidth)
        {
            float textResizeMultiplier = textMaximumWidth / textWidth;
            textScale *= textResizeMultiplier;
            textTransform.localScale = textScale;
            text.Width = textWidth;
        }

        text.UpdateText();
    }
}
