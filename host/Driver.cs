// Runs the game from text commands (frames, buttons, taps, typing) the way Unity's player loop would, and prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class Driver
{
	/// <summary>
	/// These are the names that press, hold and release accept. The argument is upper-cased before
	/// the lookup, so "left" works too.
	/// </summary>
	static readonly string[] buttons = { "MENU", "BUTTON", "UP", "DOWN", "LEFT", "RIGHT" };

	// Registers the scenes, applies JELLY_PLATFORM (editor, phone, tablet) and loads the first scene.
	public static void Start(string scene = "MenuScene")
	{
		Scenes.Register();
		string platform = Environment.GetEnvironmentVariable("JELLY_PLATFORM");
		// An unset or empty JELLY_PLATFORM counts as editor; any other unknown value throws before
		// a scene loads.
		switch(string.IsNullOrEmpty(platform) ? "editor" : platform)
		{
		case "editor": Settings(RuntimePlatform.WindowsEditor, 320, 480, 160); break;
		case "phone": Settings(RuntimePlatform.Android, 480, 800, 240); break;
		case "tablet": Settings(RuntimePlatform.Android, 800, 1280, 160); break;
		default: throw new ArgumentException("JELLY_PLATFORM must be editor, phone or tablet, not " + platform);
		}
		AdMobUnityProxy.bannerShown = false;	// a fresh launch shows no banner (the editor layout never hides one)
		// Both are static, so clearing them lets Start run again without a stale quit or old URLs.
		PlayerLoop.quitRequested = false;
		PlayerLoop.openedUrls.Clear();
		PlayerLoop.LoadScene(scene);
	}

	static void Settings(RuntimePlatform platform, int width, int height, float dpi)
	{
		Application.platform = platform;
		UnityEngine.Screen.width = width;
		UnityEngine.Screen.height = height;
		UnityEngine.Screen.dpi = dpi;
	}

	// Runs one command line; returns what it prints ("" for none).
	public static string Execute(string commandLine)
	{
		string line = commandLine.Trim();
		if(line.Length == 0 || line[0] == '#')
			return "";
		// Example: "  press   left " trims to give command "press", arg "left" and button "LEFT".
		int space = line.IndexOf(' ');
		string command = space < 0 ? line : line.Substring(0, space);
		string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
		string button = arg.ToUpperInvariant();
		switch(command)
		{
		case "frames":
			int n;
			// Zero is accepted and runs no frame; negative or non-numeric counts give the error.
			if(!int.TryParse(arg, out n) || n < 0)
				return "error: frames needs a count";
			Frames(n);
			return "";
		case "press":
		case "hold":
		case "release":
			if(Array.IndexOf(buttons, button) < 0)
				return "error: no button " + arg + " (MENU, BUTTON, UP, DOWN, LEFT, RIGHT)";
			// Down for press and hold, up for release, then one frame so the game sees it. press
			// lifts the button after that frame, so it is down for exactly one frame.
			Input.SetButton(button, command != "release");
			Frames(1);
			if(command == "press")
			{
				Input.SetButton(button, false);
				Frames(1);
			}
			return "";
		case "tap":
			return Tap(arg);
		case "touch":
			string[] xy = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			float x, y;
			if(xy.Length != 2 || !float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
				|| !float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
				return "error: touch needs X Y";
			Touch(x, y);
			return "";
		case "type":
			GUI.Type(arg);
			Frames(1);
			return "";
		case "screen":
			return Screen();
		case "quit":
			// Prints nothing; Program's loop stops at a quit line before calling Execute.
			return "";
		}
		return "error: unknown command " + command;
	}

	static void Frames(int n)
	{
		// Stops early once the game asks to quit: after a quit on the third frame, "frames 100"
		// runs three.
		for(int i = 0; i < n && !PlayerLoop.quitRequested; i++)
			PlayerLoop.Frame();
	}

	static bool InGame
	{
		// Needs both the scene name and a non-null Scenes.game.
		get { return PlayerLoop.currentScene == "GameScene" && Scenes.game; }
	}

	// Touches the middle of the named active object (one with a collider first), as the game's GUI camera sees it.
	static string Tap(string name)
	{
		GameObject found = null;
		foreach(GameObject go in PlayerLoop.sceneObjects)
		{
			// Among active objects with this name, the first with a collider wins, else the first
			// found. If the first "Play" lacks a collider and the second has one, the second is
			// tapped.
			if(go.name != name || !go.active)
				continue;
			if(go.GetComponent<Collider>())
			{
				found = go;
				break;
			}
			if(!found)
				found = go;
		}
		if(!found)
			return "error: no active object " + name;
		Collider collider = found.GetComponent<Collider>();
		// Aims at the collider's box, else the renderer's, else the bare position.
		Vector3 center = collider ? collider.bounds.center : found.renderer ? found.renderer.bounds.center : found.transform.position;
		Camera camera = InGame ? Scenes.game.guiCamera : Camera.mainCamera;
		// The screen point then goes through Touch, the same path as "touch X Y".
		Vector3 point = camera.WorldToScreenPoint(center);
		Touch(point.x, point.y);
		return "";
	}

	// A touch that begins in one frame and ends in the next.
	static void Touch(float x, float y)
	{
		Vector2 position = new Vector2(x, y);
		// Began in one frame and Ended in the next; UserInputManager turns left, right and rotate
		// only on Began.
		Input.SetTouch(position, TouchPhase.Began);
		Frames(1);
		Input.SetTouch(position, TouchPhase.Ended);
		Frames(1);
		Input.ClearTouch();
	}

	// What a player reads: scene, menu and game state, texts, text field, icons, banner, board, next pair, score.
	public static string Screen()
	{
		StringBuilder s = new StringBuilder();
		s.Append("scene ").Append(PlayerLoop.currentScene).Append("  frame ").Append(PlayerLoop.frameCount).Append('\n');
		PuyoGame game = InGame ? Scenes.game : null;
		GameState state = game ? game.GetCurrentState() : null;
		if(game)
		{
			MenuState menu = Scenes.menu.currentMenuState;
			s.Append("menu ").Append(menu == null ? "none" : menu.GetType().Name).Append('\n');
			s.Append("state ").Append(state == null ? "none" : state.GetType().Name).Append(" paused=").Append(game.paused).Append('\n');
		}
		foreach(GameObject go in PlayerLoop.sceneObjects)
		{
			// Inactive objects are skipped; newlines are escaped below so each text stays on one
			// line.
			CCText text = go.active ? go.GetComponent<CCText>() : null;
			if(text)
				s.Append("text ").Append(go.name).Append(": ").Append((text.Text ?? "").Replace("\n", "\\n")).Append(text.Modifier ? " (gradient)" : "").Append('\n');
		}
		// Only a field drawn during the current frame is listed, so one the game stopped drawing
		// drops out.
		if(GUI.lastTextField != null && GUI.lastTextFieldFrame == PlayerLoop.frameCount)
			s.Append("field ").Append(GUI.lastTextField).Append('\n');
		// Entries that are null, destroyed or inactive are skipped; menu hands also name the text
		// they point at.
		foreach(GameObject go in Scenes.shown)
			if(go && go.active)
				s.Append("show ").Append(go.name).Append(PointedText(go)).Append('\n');
		if(game)
			foreach(GameObject b in new[] { game.leftButton, game.rightButton, game.downButton, game.changeButton, game.pauseButton })
				if(b.active)
				{
					Vector3 p = game.guiCamera.WorldToScreenPoint(b.transform.position);
					s.Append("button ").Append(b.name).Append(" at ").Append((int)p.x).Append(' ').Append((int)p.y).Append('\n');
				}
		if(AdMobUnityProxy.bannerShown)
			s.Append("banner shown\n");
		Grid grid = Grid.instance;
		if(game && grid != null && state != null)
		{
			char[,] cells = new char[grid.width, grid.height];
			for(int y = 0; y < grid.height; y++)
				for(int x = 0; x < grid.width; x++)
					cells[x, y] = Letter(grid.GetPiece(x, y));
			// The falling pair is drawn over the grid only in the play state, and only where it
			// lies inside the grid.
			if(state == game.statePlay)
				foreach(Piece p in new[] { game.pivotPiece, game.rotatingPiece })
					if(p != null && grid.IsValidPosition(p.gridX, p.gridY))
						cells[p.gridX, p.gridY] = Letter(p);
			s.Append("board\n");
			for(int y = 0; y < grid.height; y++)
			{
				for(int x = 0; x < grid.width; x++)
					s.Append(cells[x, y]);
				s.Append('\n');
			}
			// Each complex piece (a normal one bigger than a cell) once, at its top-left cell.
			List<Piece> normal = new List<Piece>();
			// GetPieceOfType adds a piece once however many cells it covers, so a 2x2 piece is
			// listed once.
			grid.GetPieceOfType(normal, Piece.PieceType.NORMAL);
			foreach(Piece p in normal)
				if(p.GetPieceSize() > 1)
					s.Append("complex ").Append(p.sizeX).Append('x').Append(p.sizeY).Append(' ').Append(Letter(p))
						.Append(" at ").Append(p.gridX).Append(' ').Append(p.gridY).Append('\n');
			s.Append("next ").Append(Letter(game.nextPivot)).Append(Letter(game.nextRotating)).Append('\n');
			// The level is shown one-based, so GetLevel 0 prints level 1; karma prints with two
			// decimals in invariant culture.
			s.Append("score ").Append(game.GetScore()).Append(" level ").Append(game.GetLevel() + 1)
				.Append(" karma ").Append(game.stateCrates.karma.ToString("0.00", CultureInfo.InvariantCulture)).Append('\n');
		}
		return s.ToString().TrimEnd('\n');
	}

	// A hand on a menu points at the text on its right, at its height.
	static string PointedText(GameObject hand)
	{
		// && binds tighter than ||. A text is sought only when a menu exists and the hand is the
		// menu's handle, or is the tutorial hand while no tutorial is active.
		if(!Scenes.menu || hand != Scenes.menu.handle && (hand != TutorialManager.instance.hand || TutorialManager.instance.tutorialActive))
			return "";
		GameObject pointed = null;
		float best = float.MaxValue;
		foreach(GameObject go in PlayerLoop.sceneObjects)
		{
			if(!go.active || !go.GetComponent<CCText>())
				continue;
			Vector3 d = go.renderer.bounds.center - hand.transform.position;
			// Only texts to the right count, scored by height gap plus 1% of horizontal gap. A
			// text 0.2 off at 1 right scores 0.21, so it loses to one 0.1 off at 5 right, which
			// scores 0.15.
			if(d.x > 0 && Mathf.Abs(d.y) + 0.01f * d.x < best)
			{
				best = Mathf.Abs(d.y) + 0.01f * d.x;
				pointed = go;
			}
		}
		return pointed ? " at " + pointed.name : "";
	}

	static char Letter(Piece p)
	{
		if(p == null)
			return '.';
		switch(p.pieceType)
		{
		// The colour index picks a letter: lower case for normal pieces, upper case for
		// detonators.
		case Piece.PieceType.NORMAL: return "bgry"[(int)p.colorPiece];
		case Piece.PieceType.DETONATOR: return "BGRY"[(int)p.colorPiece];
		case Piece.PieceType.ANGRY: return 'a';
		case Piece.PieceType.BOMB: return 'o';
		case Piece.PieceType.ROCKET: return '^';
		case Piece.PieceType.DIAMOND: return 'd';
		case Piece.PieceType.UNKNOWN: return '?';
		// Karma pieces show their value clamped to one digit: 12 prints 9 and -3 prints 0.
		case Piece.PieceType.KARMA: return (char)('0' + Mathf.Clamp(p.karmaValue, 0, 9));
		}
		return '?';
	}
}
