/*
 * Implements a minimal state machine. Game holds one GameState and forwards Update to it while not
 * paused. On each switch it leaves the old state, zeroes the new state's timer and enters it.
 */
using UnityEngine;
using System;

public class Game : MonoBehaviour
{
	protected GameState currentState;
	[NonSerialized] public bool paused = true;
	
	public void SetCurrentState(GameState nextState)
	{
		if(currentState != null)
		{
			currentState.LeaveState();
		}
		currentState = nextState;
		currentState.ResetTimer();
		currentState.EnterState();
	}
	
	public GameState GetCurrentState()
	{
		return currentState;
	}
	
	public virtual void Update()
	{
		if(!paused)
			currentState.Update();
	}
}

[System.Serializable]
public class GameState
{
	protected float timeInThisState;
	protected Game game;
	
	public GameState(Game game)
	{
		this.game = game;
	}
	
	public virtual void Update()
	{
		// Per-state elapsed time, reset by SetCurrentState before EnterState.
		timeInThisState += Time.deltaTime;
	}
	
	public virtual void EnterState(){}
	
	public void ResetTimer() { timeInThisState = 0; }
	
	public virtual void LeaveState() { }
}
