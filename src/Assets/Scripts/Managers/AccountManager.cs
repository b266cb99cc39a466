using UnityEngine;
using System;
using System.Collections;

// Talks to the online score board for the player's account (the password PlayerData keeps).
// Each call is a coroutine: the answer comes a frame later, a failure reaches onError with its message.
public class AccountManager : MonoBehaviour {
	public static AccountManager instance;

	public void Awake() {
		instance = this;
	}

	public IEnumerator PublishScore(int scoreTableId, int score, Action onSuccess, Action<string> onError) {
		return Request(() => ScoreBoard.PublishScore(PlayerData.GetAccountPassword(), scoreTableId, score), onSuccess, onError);
	}

	public IEnumerator GetGlobalRanking(int scoreTableId, Action<ScoreBoard.PlayerScore[]> onRanking, Action<string> onError) {
		ScoreBoard.PlayerScore[] ranking = null;
		return Request(() => ranking = ScoreBoard.GetRanking(scoreTableId, 10), () => onRanking(ranking), onError);
	}

	public IEnumerator GetUsername(Action<string> onUsername, Action<string> onError) {
		string username = null;
		return Request(() => username = ScoreBoard.GetUsername(PlayerData.GetAccountPassword()), () => onUsername(username), onError);
	}

	public IEnumerator SetUsername(string username, Action onSuccess, Action<string> onError) {
		return Request(() => ScoreBoard.SetUsername(PlayerData.GetAccountPassword(), username), onSuccess, onError);
	}

	protected IEnumerator Request(Action request, Action onSuccess, Action<string> onError) {
		yield return null;

		string error = null;
		try {
			request();
		}
		catch(Exception e) {
			error = e.Message;
		}

		if(error != null) {
			if(onError != null)
				onError(error);
		}
		else if(onSuccess != null) {
			onSuccess();
		}
	}
}
