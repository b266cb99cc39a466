// Stand-in for the game's online score-board server (not rebuilt here): accounts keyed by the password the game makes,
// each with a username no other account has and its best score per score table, and the ranking of a table.
// The board is kept in the file that the environment variable JELLY_SCOREBOARD names (default "scoreboard.txt"),
// so players with different PlayerPrefs files share it; when the file can't be read or written the call throws, as a lost connection would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public class ScoreBoard
{
	public class PlayerScore
	{
		public string username;
		public int score;
		public int position;
	}

	protected class Account
	{
		public string password;
		public string username;
		public Dictionary<int, int> bestScores = new Dictionary<int, int>();
	}

	public static void PublishScore(string password, int scoreTableId, int score)
	{
		List<Account> accounts = Load();
		Account account = FindOrCreate(accounts, password);
		int best;
		if(!account.bestScores.TryGetValue(scoreTableId, out best) || score > best)
			account.bestScores[scoreTableId] = score;
		Save(accounts);
	}

	public static PlayerScore[] GetRanking(int scoreTableId, int count)
	{
		List<PlayerScore> ranking = new List<PlayerScore>();
		foreach(Account account in Load().Where(a => a.bestScores.ContainsKey(scoreTableId)).OrderByDescending(a => a.bestScores[scoreTableId]).Take(count))
			ranking.Add(new PlayerScore { username = account.username, score = account.bestScores[scoreTableId], position = ranking.Count + 1 });
		return ranking.ToArray();
	}

	public static string GetUsername(string password)
	{
		List<Account> accounts = Load();
		Account account = FindOrCreate(accounts, password);
		Save(accounts);
		return account.username;
	}

	public static void SetUsername(string password, string username)
	{
		List<Account> accounts = Load();
		Account account = FindOrCreate(accounts, password);
		if(username.Length == 0 || username.Contains("\t") || accounts.Any(a => a != account && a.username == username))
			throw new InvalidOperationException("username not available");
		account.username = username;
		Save(accounts);
	}

	protected static Account FindOrCreate(List<Account> accounts, string password)
	{
		Account account = accounts.FirstOrDefault(a => a.password == password);
		if(account == null)
		{
			account = new Account { password = password };
			int n = accounts.Count + 1;
			while(accounts.Any(a => a.username == "player" + n))
				n++;
			account.username = "player" + n;
			accounts.Add(account);
		}
		return account;
	}

	protected static string Path()
	{
		return Environment.GetEnvironmentVariable("JELLY_SCOREBOARD") ?? "scoreboard.txt";
	}

	// One account a line: password, username, then table:score pairs, separated by tabs.
	protected static List<Account> Load()
	{
		List<Account> accounts = new List<Account>();
		if(!File.Exists(Path()))
			return accounts;
		foreach(string line in File.ReadAllLines(Path()))
		{
			string[] fields = line.Split('\t');
			if(fields.Length < 2)
				continue;
			Account account = new Account { password = fields[0], username = fields[1] };
			for(int i = 2; i < fields.Length; i++)
			{
				string[] pair = fields[i].Split(':');
				account.bestScores[int.Parse(pair[0])] = int.Parse(pair[1]);
			}
			accounts.Add(account);
		}
		return accounts;
	}

	protected static void Save(List<Account> accounts)
	{
		File.WriteAllLines(Path(), accounts.Select(a => a.password + "\t" + a.username + string.Concat(a.bestScores.Select(s => "\t" + s.Key + ":" + s.Value))));
	}
}
