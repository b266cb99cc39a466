/*
 * Adds the "X" and "Y" axes to Unity's named buttons, so the UP, DOWN, LEFT and RIGHT queries also
 * fire from a stick or d-pad. UpdateAxes turns the axes into one digital direction and keeps the
 * previous frame's values in oldX and oldY. Each query compares the current values against these
 * to detect presses and releases. The state is static and refreshed at most once per Time.time
 * value, so several queries in one frame see the same edges.
 */
using UnityEngine;
using System.Collections.Generic;

using InputState = System.Collections.Generic.Dictionary<string, int>;

public class CustomInput : MonoBehaviour
{
	protected static int oldX = 0;
	protected static int oldY;
	protected static int x, y;
	protected static float lastUpdateTime;

	private static InputState inputStates;
	private static InputState previousInputStates;
	private static InputState pendingInputStates;
	
	//______________________________________________________________________________________________________________________
	// Protected Methods

	protected static void UpdateAxes ()
	{
		float now = Time.time;
		
		// Only update the axis values once-per-frame.
		if (now != lastUpdateTime)
		{
			lastUpdateTime = now;

			// The previous values are kept so the Down and Up queries can detect a change.
			oldX = x;
			oldY = y;
			
			float factorX = Input.GetAxis("X");
			float factorY = Input.GetAxis("Y");

			// Only the stronger axis counts, and a tie goes to Y: X 0.7 and Y -0.4 give x 1, y 0,
			// which is only RIGHT. Values below 0.5 round to 0.
			if (Mathf.Abs(factorX) > Mathf.Abs(factorY))
			{
				x = Mathf.RoundToInt(factorX);
				y = 0;
			}
			else
			{
				x = 0;
				y = Mathf.RoundToInt(factorY);
			}
		}
	}
	
	/// <summary>
	/// Copying the current values into the previous ones stops any edge from being reported until
	/// the axis changes again.
	/// </summary>
	public static void ResetInputAxes ()
	{
		Input.ResetInputAxes();
	
		oldX = x;
		oldY = y;
	}
	
	//______________________________________________________________________________________________________________________
	// Public API

	public static bool GetButtonUp (string button)
	{
		UpdateAxes();

		bool value = Input.GetButtonUp(button);
		
		switch (button)
		{
		// A release is the axis back at 0 this frame after pointing that way. A negative Y value
		// counts as UP.
		case "UP":		value |= (y == 0 && oldY == -1); break;
		case "DOWN":	value |= (y == 0 && oldY == 1); break;
		case "LEFT":	value |= (x == 0 && oldX == -1); break;
		case "RIGHT":	value |= (x == 0 && oldX == 1); break;
		}
		
		return value;
	}
	
	public static bool GetButtonDown (string button)
	{
		UpdateAxes();

		bool value = Input.GetButtonDown(button);
		
		switch (button)
		{
		// A press is the axis entering that direction this frame.
		case "UP":		value |= (y == -1 && oldY != y); break;
		case "DOWN":	value |= (y == 1 && oldY != y); break;
		case "LEFT":	value |= (x == -1 && oldX != x); break;
		case "RIGHT":	value |= (x == 1 && oldX != x); break;
		}
		
		return value;
	}
	
	public static bool GetButton (string button)
	{
		UpdateAxes();

		bool value = Input.GetButton(button);
		
		switch (button)
		{
		case "UP":		value |= (y == -1); break;
		case "DOWN":	value |= (y == 1); break;
		case "LEFT":	value |= (x == -1); break;
		case "RIGHT":	value |= (x == 1); break;
		}
		
		return value; 
	}
	
	public static bool IsAnyKeyDown ()
	{
		UpdateAxes();

		// && binds tighter than ||, so each axis reports a press only when it is non-zero and has
		// changed.
		return Input.anyKeyDown || x != 0 && oldX != x || y != 0 && oldY != y;
	}

	public static bool IsAnyKeyUp ()
	{
		return GetButtonUp("MENU") || GetButtonUp("BUTTON") || GetButtonUp("UP") || GetButtonUp("DOWN") || GetButtonUp("LEFT") || GetButtonUp("RIGHT");
	}
}
