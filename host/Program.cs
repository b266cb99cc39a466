// The host program: loads the first scene, then runs the commands read from stdin and prints what they print.
using System;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Driver.Start();
		int urls = 0;
		string line;
		while((line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			string output = Driver.Execute(line);
			if(output.Length > 0)
				Console.WriteLine(output);
			for(; urls < PlayerLoop.openedUrls.Count; urls++)
				Console.WriteLine("open " + PlayerLoop.openedUrls[urls]);
			if(PlayerLoop.quitRequested)
			{
				Console.WriteLine("quit");
				break;
			}
		}
	}
}
