/*
 * Keeps the high-score table and a few settings in PlayerPrefs. Load must run first, since it
 * creates the shared list with exactly RECORD_COUNT entries in stored order. Scores are stored
 * encrypted with Cypher under a per-install random password, while names and levels are stored as
 * plain values.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

public struct PlayerScore 
{
	public string name;
	public int score;
	public int level;

	public PlayerScore(string name, int score, int level)
	{
		this.name = name;
		this.score = score;
		this.level = level;
	}
}

public class PlayerData {
	private const string PASSWORD_FIELD = "code";
	
	public static int RECORD_COUNT = 8;
	
	private static LinkedList<PlayerScore> playersScores;
	
	public static bool IsScoreRecord(int score)
	{
		// True if the score is at least as high as any entry; false when the list is empty.
		foreach (PlayerScore ps in playersScores)
		{
			if (score >= ps.score) 
				return true;
		}
		
		return false;
	}
	
	public static void SaveScoreRecord(string name, int score, int level)
	{
		if (!IsScoreRecord(score)) 
			return;
		
		// Publishes the score online before the local insert; the error callback does nothing.
		AccountManager.instance.StartCoroutine(AccountManager.instance.PublishScore(PuyoGame.instance.scoreTableId, score, null, 
			delegate(string errorMessage)
			{
			}));
		

		LinkedListNode<PlayerScore> node = playersScores.First;
		
		// Inserts before the first entry with a score not above the new one, so a new score ranks
		// above older equal ones; e.g. [100, 80, 50] with 80 gives [100, 80 new, 80, 50], and
		// RemoveLast drops the 50.
		do 
		{
			if (node.Value.score <= score)
			{
				playersScores.AddBefore(node, new PlayerScore(name, score, level));

				break;
			}
				
			node = node.Next;
			
		} while (node != null);
		
		playersScores.RemoveLast();
		
		Save();
	}
	
	public static string GetAccountPassword()
	{
		string pass = PlayerPrefs.GetString(PASSWORD_FIELD, string.Empty);
		
		if (pass.Equals(string.Empty)) {
			// 16 random bytes become 32 hex characters, created once and then kept.
			byte[] randomBytes = new byte[16];
			new RNGCryptoServiceProvider().GetBytes(randomBytes);
			pass = BitConverter.ToString(randomBytes).Replace("-", string.Empty);
			
			PlayerPrefs.SetString(PASSWORD_FIELD, pass);
		}
		
		return pass;
	}
	
	public static void SetAccountPassword(string pass)
	{
		PlayerPrefs.SetString(PASSWORD_FIELD, pass);
		// Re-saves all scores so they are encrypted under the new password that Load will use.
		Save();
	}
	
	protected static void Save()
	{
		int i = 0;
		
		foreach (PlayerScore ps in playersScores) {
			PlayerPrefs.SetString("name_" + i, ps.name);

			int score = ps.score;

			string cipherScore = Cypher.Encrypt(string.Empty + score, GetAccountPassword());
			if (cipherScore != null)
				PlayerPrefs.SetString("cscore_" + i, cipherScore);
			else
				PlayerPrefs.SetString("cscore_" + i, string.Empty);
			
			PlayerPrefs.SetInt("level_" + i, ps.level);
			
			i++;
		}
	}
	
	public static void Load()
	{
		playersScores = new LinkedList<PlayerScore>();
		
		for (int i = 0; i < RECORD_COUNT; i++) {
			string name = PlayerPrefs.GetString("name_" + i, "Player");
			
			// Stays -1 if the entry is missing or fails Cypher's check; TryParse sets it to 0 on
			// non-numeric text.
			int score = -1;
			
			string cscore = PlayerPrefs.GetString("cscore_" + i, string.Empty);
			
			if (!cscore.Equals(string.Empty)) {
				string dscore = Cypher.Decrypt(cscore, GetAccountPassword());
				
				if (dscore != null) 
					int.TryParse(dscore, out score);
			}
			
			int level = PlayerPrefs.GetInt("level_" + i, 0);
			playersScores.AddLast(new PlayerScore(name, score, level));
		}
	}
	
	public static LinkedList<PlayerScore> GetPlayersScores()
	{
		return playersScores;
	}
	
	public static void SetAudioOn()
	{
		// Stored inverted: 0 means on and is also the default.
		PlayerPrefs.SetInt("audio", 0);
	}
	
	public static void SetAudioOff()
	{
		PlayerPrefs.SetInt("audio", 1);
	}
	
	public static bool GetAudioPref()
	{
		return PlayerPrefs.GetInt("audio", 0) != 1;
	}
	
	public static void SetFirstPlayOff()
	{
		PlayerPrefs.SetInt("firstPlay", 1);
	}
	
	public static bool GetFirstPlay()
	{
		return PlayerPrefs.GetInt("firstPlay", 0) != 1;
	}
}
