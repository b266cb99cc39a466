// The two scenes the game loads (MenuScene, GameScene), built as the Unity scenes held them, with blank art and sound.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each builder rebuilds a whole scene from code and then replaces the static fields below, so the
/// host always reads the objects of the scene built last.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Set only by BuildGameScene; BuildMenuScene sets it back to null so that nothing from the
	/// game scene is reached afterwards.
	/// </summary>
	public static PuyoGame game;
	public static MenuController menu;
	// What the screen print lists as "show NAME" when active: the logos and loading picture; icons, esults, roulette, level banner, menu handle, tutorial hand.
	public static GameObject[] shown = new GameObject[0];

	/// <summary>
	/// Only hands the two builders to PlayerLoop by scene name; no object exists until PlayerLoop
	/// runs a builder.
	/// </summary>
	public static void Register()
	{
		PlayerLoop.RegisterScene("MenuScene", BuildMenuScene);
		PlayerLoop.RegisterScene("GameScene", BuildGameScene);
	}

	// A GameObject at a local position (its parent's units), no renderer.
	static GameObject Node(string name, Transform parent, float x, float y, float z = 0)
	{
		GameObject go = new GameObject(name);
		// A null parent leaves the object at the root, where local and world positions are the
		// same.
		if(parent)
			go.transform.parent = parent;
		// Set after the parent, so the position is read in the parent's scaled units: a child at x
		// 0.5 under a parent scaled 0.3 wide sits 0.15 right of the parent's centre.
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	// A picture: MeshFilter + MeshRenderer with a blank material, w x h.
	static GameObject Obj(string name, Transform parent, float x, float y, float w, float h, float z = 0, bool active = true)
	{
		GameObject go = Node(name, parent, x, y, z);
		// The scale carries the picture's size, so children of a picture place and size themselves
		// in fractions of it; a child scaled 1 x 1 covers its parent exactly.
		go.transform.localScale = new Vector3(w, h, 1);
		go.AddComponent<MeshFilter>();
		// Each picture gets its own material, named after the object.
		go.AddComponent<MeshRenderer>().material = new Material(name);
		go.active = active;
		return go;
	}

	// A picture a player can touch.
	static GameObject Box(string name, Transform parent, float x, float y, float w, float h, float z = 0, bool active = true)
	{
		GameObject go = Obj(name, parent, x, y, w, h, z, active);
		// The collider takes its size from the transform's scale, so the touch area is the
		// picture's w x h.
		go.AddComponent<BoxCollider>();
		return go;
	}

	// A text; its collider is w x h. Menu items: 0.4 x 0.06.
	static CCText Text(string name, Transform parent, float x, float y, float w = 0.4f, float h = 0.06f, string text = null, float z = 0)
	{
		// Built on a Box because CCText.UpdateText writes its vertices into the MeshFilter that
		// Obj added; without it, setting Text fails.
		CCText t = Box(name, parent, x, y, w, h, z).AddComponent<CCText>();
		// A null text keeps CCText's empty default, which is how credit entries without a text are
		// made.
		if(text != null)
			t.Text = text;
		return t;
	}

	// A button with its text as a child just behind it (same box), so that a touch hits the button.
	static GameObject Button(string name, Transform parent, float x, float y, out CCText text, float z = 0)
	{
		GameObject b = Box(name, parent, x, y, 0.3f, 0.06f, z);
		// Scaled 1 x 1 inside the 0.3 x 0.06 button, so the text is exactly as large as the
		// button; z 0.5 local puts it 0.5 farther from the cameras at z -10.
		text = Text(name + "Text", b.transform, 0, 0, 1, 1, null, 0.5f);
		return b;
	}

	static T Menu<T>(string name) where T : Component
	{
		// Every menu root sits at z -1, one unit nearer the camera than the game at z 0.
		return Node(name, null, 0, 0, -1).AddComponent<T>();
	}

	static Camera Cam(string name)
	{
		Camera c = Node(name, null, 0, 0, -10).AddComponent<Camera>();
		// An orthographic size of 0.5 shows one unit of height, y from -0.5 to 0.5, the same
		// height as the 0.667 x 1 background frame.
		c.orthographicSize = 0.5f;
		return c;
	}

	static Material[] Mats(string name, int count)
	{
		Material[] m = new Material[count];
		// For example, Mats("timer", 5) makes timer0 to timer4.
		for(int i = 0; i < count; i++)
			m[i] = new Material(name + i);
		return m;
	}

	static void BuildMenuScene()
	{
		// Cleared first, so after a switch to the menu scene the host sees no game or menu
		// controller.
		game = null;
		menu = null;
		shown = new GameObject[0];
		Cam("camera");
		MenuScene s = Node("menuScene", null, 0, 0).AddComponent<MenuScene>();
		// Logos at z -1 lie in front of their backgrounds at z 0.
		s.logos = new GameObject[] { Obj("logo1", null, 0, 0, 0.5f, 0.3f, -1), Obj("logo2", null, 0, 0, 0.5f, 0.3f, -1) };
		s.logoBackgrounds = new GameObject[] { Obj("logoBackground1", null, 0, 0, 0.667f, 1), Obj("logoBackground2", null, 0, 0, 0.667f, 1) };
		s.loading = Obj("loading", null, 0, -0.3f, 0.3f, 0.06f, -1);
		s.loadingBackground = Obj("loadingBackground", null, 0, 0, 0.667f, 1);
		// One value for each of the two logos.
		s.logoTimes = new float[] { 1, 1 };
		// The backgrounds are left out, so a screen print never lists them.
		shown = new GameObject[] { s.logos[0], s.logos[1], s.loading };
	}

	// A piece prefab: PieceGraphics with explosion, eyes, mouth and the karma timer's number.
	static GameObject Prefab(string name)
	{
		GameObject go = Obj(name, null, 0, 0, 1, 1);
		Transform t = go.transform;
		PieceGraphics pg = go.AddComponent<PieceGraphics>();
		// The explosion and the pictures below are children of the piece, so their offsets are
		// fractions of the piece's size.
		pg.explosion = Node("explosion", t, 0, 0).AddComponent<ParticleSystem>();
		pg.explosionAudio = new AudioClip("explosion", 1f);
		// Eyes and mouth at z -0.1 lie in front of the piece's body.
		pg.eyeSprite1 = Obj("eye1", t, -0.2f, 0.15f, 0.3f, 0.3f, -0.1f).AddComponent<Sprite>();
		pg.eyeSprite2 = Obj("eye2", t, 0.2f, 0.15f, 0.3f, 0.3f, -0.1f).AddComponent<Sprite>();
		pg.mouthSprite = Obj("mouth", t, 0, -0.2f, 0.4f, 0.2f, -0.1f).AddComponent<MouthSprite>();
		pg.number = Obj("number", t, 0, 0, 0.5f, 0.5f, -0.1f);
		// Called only after every child and component has been attached.
		PlayerLoop.MakePrefab(go);
		return go;
	}

	// A trail: a container with the Scia (renderer) inside, and its stars.
	static Scia Trail(string name, string containerName, out GameObject container)
	{
		// The container sits at z 0.1, just behind the board at z 0; the Scia is its child and the
		// stars are the Scia's child.
		container = Node(containerName, null, 0, 0, 0.1f);
		Scia s = Obj(name, container.transform, 0, 0, 1, 1).AddComponent<Scia>();
		s.stars = Node(name + ".stars", s.transform, 0, 0).AddComponent<ParticleSystem>();
		return s;
	}

	static HighscoreMenu Highscores(string name)
	{
		HighscoreMenu h = Menu<HighscoreMenu>(name);
		Transform t = h.transform;
		// The header row is at y 0.3 in three columns at x -0.2, 0.02 and 0.2; the title sits
		// above it.
		h.highscore = Text(name + ".highscore", t, 0, 0.38f);
		h.nameScore = Text(name + ".nameScore", t, -0.2f, 0.3f, 0.18f, 0.05f);
		h.score = Text(name + ".score", t, 0.02f, 0.3f, 0.14f, 0.05f);
		h.level = Text(name + ".level", t, 0.2f, 0.3f, 0.08f, 0.05f);
		// The HighscoreMenu's three row arrays must already have at least ten slots, or the
		// indexing below throws.
		for(int i = 0; i < 10; i++)
		{
			// Rows run 0.055 apart: row 0 at 0.23, row 9 at 0.23 - 0.495 = -0.265.
			float y = 0.23f - 0.055f * i;
			h.playerName[i] = Text(name + ".playerName" + i, t, -0.2f, y, 0.18f, 0.05f);
			h.playerScore[i] = Text(name + ".playerScore" + i, t, 0.02f, y, 0.14f, 0.05f);
			h.playerLevel[i] = Text(name + ".playerLevel" + i, t, 0.2f, y, 0.08f, 0.05f);
		}
		return h;
	}

	static void BuildGameScene()
	{
		// Both cameras are identical: at z -10 with the same one-unit view.
		Camera camera = Cam("camera"), guiCamera = Cam("guiCamera");

		// Strings and fonts: a font of the printable ASCII characters.
		GameObject languages = Node("languages", null, 0, 0);
		LanguageManager languageManager = languages.AddComponent<LanguageManager>();
		FontManager fontManager = languages.AddComponent<FontManager>();
		FontBundle fontBundle = languages.AddComponent<FontBundle>();
		CCFont font = new CCFont();
		font.asciiChars = new CCFont.Char[95];
		// ids 32 to 126; CCFont.Advance gives 0.5 for any of them and 0 for any other character,
		// so a 10-character line is 5 units wide before scaling.
		for(int i = 0; i < 95; i++)
			font.asciiChars[i] = new CCFont.Char { id = 32 + i, xAdvance = 0.5f };
		fontBundle.font = font;
		fontBundle.simpleMaterial = new Material("simple");
		fontBundle.outlineSmallMaterial = new Material("outlineSmall");
		fontBundle.outlineLargeMaterial = new Material("outlineLarge");
		fontBundle.ttFont = new Font();
		fontManager.defaultFontBundle = fontBundle;
		// An empty array, not null.
		fontManager.fontExceptions = new FontManager.FontException[0];

		Node("accountManager", null, 0, 0).AddComponent<AccountManager>();
		AudioManager audioManager = Node("audioManager", null, 0, 0).AddComponent<AudioManager>();
		// The AudioSource is added to the manager's own GameObject; the same holds for the music
		// source below.
		audioManager.levelMusicSource = audioManager.gameObject.AddComponent<AudioSource>();
		MusicManager musicManager = Node("musicManager", null, 0, 0).AddComponent<MusicManager>();
		musicManager.menuMusic = new AudioClip("menuMusic", 200f);
		for(int i = 0; i < 5; i++)
			musicManager.gameMusic.Add(new AudioClip("gameMusic" + i, 200f));
		musicManager.musicSource = musicManager.gameObject.AddComponent<AudioSource>();

		// Background: the game's frame (0.667 x 1) and the changing images behind the board.
		GameObject background = Obj("background", null, 0, 0, 0.667f, 1, 5);
		// The frame at z 5 lies behind everything: the images at z 4, the board at z 0, the menus
		// at z -1 and nearer.
		background.AddComponent<UvScroll>();
		Background images = Node("backgroundImages", null, 0, 0, 4).AddComponent<Background>();
		images.images = new List<Material>(Mats("backgroundImage", 3));
		// Only the front image starts active; the back image is built hidden.
		images.backImage = Obj("backImage", images.transform, 0, 0, 0.667f, 1, 0, false);
		images.frontImage = Obj("frontImage", images.transform, 0, 0, 0.667f, 1, -0.1f);

		// Board: 0.5 x 0.85 from its top-left corner; the next pair to its right.
		GameObject gridTransform = Node("gridTransform", null, -0.3f, 0.42f);
		GridGraphics gridGraphics = gridTransform.AddComponent<GridGraphics>();
		// The board spans x -0.3 to 0.2 and y 0.42 down to -0.43, inside the camera's view of -0.5
		// to 0.5.
		gridGraphics.width = 0.5f;
		gridGraphics.height = 0.85f;
		// x 0.23 is just past the board's right edge at 0.2.
		GameObject nextPieceTransform = Node("nextPieceTransform", null, 0.23f, 0.42f);
		GameObject sciaContainer, sciaContainer2;
		Scia scia = Trail("scia", "sciaContainer", out sciaContainer);
		Scia scia2 = Trail("scia2", "sciaContainer2", out sciaContainer2);
		GrowingBar karmaBar = Obj("karmaBar", null, 0.27f, -0.1f, 0.05f, 0.4f).AddComponent<GrowingBar>();
		CCText scoreText = Text("scoreText", null, 0.27f, 0.25f, 0.1f, 0.04f);

		Roulette roulette = Node("roulette", null, -0.2f, 0.1f, -0.5f).AddComponent<Roulette>();
		// Slots sit at local x 0 to 4, so with this 0.08 scale they run from world x -0.2 to 0.12,
		// each 0.08 wide.
		roulette.transform.localScale = new Vector3(0.08f, 0.08f, 1);
		roulette.slots = new GameObject[5];
		for(int i = 0; i < 5; i++)
			roulette.slots[i] = Obj("roulette.slot" + i, roulette.transform, i, 0, 1, 1);
		roulette.blackMaterial = new Material("black");
		roulette.diamondMaterial = new Material("diamond");
		roulette.rocketMaterial = new Material("rocket");
		roulette.bombMaterial = new Material("bomb");

		LevelGraphics levelGraphics = Node("levelGraphics", null, 0, 0, -0.5f).AddComponent<LevelGraphics>();
		levelGraphics.ccText = Text("levelText", levelGraphics.transform, 0, 0, 0.4f, 0.08f);

		// Icons and the touch buttons (bottom row; pause top-left, where PuyoGameState looks for it). Hidden until a game.
		GameObject readyIcon = Obj("readyIcon", null, 0, 0.1f, 0.4f, 0.15f, -0.5f, false);
		GameObject gameOverIcon = Obj("gameOverIcon", null, 0, 0.1f, 0.5f, 0.15f, -0.5f, false);
		GameObject gameOverOverlay = Obj("gameOverOverlay", null, 0, 0, 0.667f, 1, -0.4f, false);
		string[] esultNames = { "esultSweet", "esultCool", "esultStylish", "esultAwesome", "esultUltra" };
		GameObject[] esults = new GameObject[5];
		for(int i = 0; i < 5; i++)
			esults[i] = Obj(esultNames[i], null, 0, 0.2f, 0.4f, 0.12f, -0.5f, false);
		// The bottom row spans y -0.495 to -0.425, just inside the view's lower edge at -0.5; all
		// five buttons start hidden.
		GameObject leftButton = Box("leftButton", null, -0.25f, -0.46f, 0.1f, 0.07f, 0, false);
		GameObject rightButton = Box("rightButton", null, -0.13f, -0.46f, 0.1f, 0.07f, 0, false);
		GameObject changeButton = Box("changeButton", null, 0.25f, -0.46f, 0.1f, 0.07f, 0, false);
		GameObject downButton = Box("downButton", null, 0.06f, -0.46f, 0.1f, 0.07f, 0, false);
		GameObject pauseButton = Box("pauseButton", null, -0.29f, 0.45f, 0.07f, 0.07f, 0, false);

		// Piece prefabs.
		GameObject piecePrefab = Prefab("piecePrefab"), detonatorPrefab = Prefab("detonatorPrefab");
		GameObject complexPiece1x3 = Prefab("complexPiece1x3"), complexPiece3x1 = Prefab("complexPiece3x1");
		GameObject complexPiece2x2 = Prefab("complexPiece2x2"), complexPiece2x3 = Prefab("complexPiece2x3");
		GameObject complexPiece3x2 = Prefab("complexPiece3x2"), complexPiece3x3 = Prefab("complexPiece3x3");
		GameObject diamondPrefab = Prefab("diamondPrefab"), bombPrefab = Prefab("bombPrefab"), angryPrefab = Prefab("angryPrefab");
		GameObject rocketPrefab = Prefab("rocketPrefab"), unknownPrefab = Prefab("unknownPrefab"), timerPrefab = Prefab("timerPrefab");

		// Tutorial: balloons, the moustache, the hand, texts, exit/next (each in its own parent) and the pictures.
		TutorialManager tm = Node("tutorialManager", null, 0, 0, -0.8f).AddComponent<TutorialManager>();
		Transform tt = tm.transform;
		tm.fumetto1 = Obj("fumetto1", tt, 0, 0.2f, 0.6f, 0.3f, 0.1f);
		tm.fumetto2 = Obj("fumetto2", tt, 0, 0.2f, 0.6f, 0.3f, 0.1f);
		tm.mustacchio = Obj("mustacchio", tt, -0.2f, -0.1f, 0.2f, 0.1f);
		tm.hand = Obj("hand", tt, 0, -0.2f, 0.08f, 0.08f, -0.1f);
		tm.tutorialText1 = Text("tutorialText1", tt, -0.27f, 0.3f, 0.045f, 0.045f);
		// Width is set after the text exists, since Text only sets the collider size.
		tm.tutorialText1.Width = 12;
		tm.tutorialText2 = Text("tutorialText2", tt, -0.27f, 0.3f, 0.045f, 0.045f);
		tm.tutorialText2.Width = 12;
		// The exit and next texts sit at 0,0 inside their own parent nodes, so moving those
		// parents moves the texts.
		tm.tutorialTextExit = Text("tutorialTextExit", Node("tutorialExit", tt, -0.15f, -0.36f).transform, 0, 0, 0.25f, 0.06f);
		tm.tutorialTextNext = Text("tutorialTextNext", Node("tutorialNext", tt, 0.15f, -0.36f).transform, 0, 0, 0.25f, 0.06f);
		GameObject[] pictures = new GameObject[8];
		string[] pictureNames = { "jellyPiece", "jellyStar", "bomb", "rocket", "diamond", "unknown", "karmaPiece", "angryPiece" };
		// All eight pictures share one spot; the names' order must match the fields assigned
		// below.
		for(int i = 0; i < 8; i++)
			pictures[i] = Obj(pictureNames[i], tt, 0.2f, -0.05f, 0.1f, 0.1f);
		tm.jellyPiece = pictures[0];
		tm.jellyStar = pictures[1];
		tm.bomb = pictures[2];
		tm.rocket = pictures[3];
		tm.diamond = pictures[4];
		tm.unknown = pictures[5];
		tm.karmaPiece = pictures[6];
		tm.angryPiece = pictures[7];

		// Menus, in front of the game (z -1). Items a state lays out itself get their places from it.
		CCText text;
		CoverMenu cover = Menu<CoverMenu>("coverMenu");
		cover.title = Obj("coverMenu.title", cover.transform, 0, 0.25f, 0.5f, 0.2f);
		cover.tapScreen = Text("tapScreen", cover.transform, 0, -0.2f);
		// The Text helper takes its text as an argument here, so it is laid out at creation.
		cover.copyright = Text("copyright", cover.transform, 0, -0.44f, 0.4f, 0.04f, "(c) Elterex");

		MainResumeMenu main = Menu<MainResumeMenu>("mainResumeMenu");
		Transform mt = main.transform;
		main.title = Obj("mainResumeMenu.title", mt, 0, 0.36f, 0.5f, 0.15f);
		string[] mainNames = { "purchaseButton", "resumeGameButton", "newGameButton", "accountButton", "localHighscoreButton",
			"globalHighscoreButton", "helpButton", "creditsButton", "exitButton", "mainMenuButton" };
		CCText[] mainItems = new CCText[10];
		for(int i = 0; i < 10; i++)
			mainItems[i] = Text(mainNames[i], mt, 0, 0.2f - 0.065f * i);
		main.purchaseButton = mainItems[0];
		main.resumeGameButton = mainItems[1];
		main.newGameButton = mainItems[2];
		main.accountButton = mainItems[3];
		main.localHighscoreButton = mainItems[4];
		main.globalHighscoreButton = mainItems[5];
		main.helpButton = mainItems[6];
		main.creditsButton = mainItems[7];
		main.exitButton = mainItems[8];
		main.mainMenuButton = mainItems[9];
		main.audioButton = Box("audioButton", mt, 0.25f, -0.42f, 0.07f, 0.07f);
		// Scaled 1 x 1 under the audio button, it covers the button exactly at z 0.5 behind it, so
		// touches still reach the button.
		main.audioOff = Obj("audioOff", main.audioButton.transform, 0, 0, 1, 1, 0.5f);
		main.blackAudio = new Texture2D(1, 1);
		main.wightAudio = new Texture2D(1, 1);

		ConnectingMenu connecting = Menu<ConnectingMenu>("connectingMenu");
		connecting.connecting = Text("connecting", connecting.transform, 0, 0);

		AccountMenu account = Menu<AccountMenu>("accountMenu");
		account.title = Text("accountMenu.title", account.transform, 0, 0.3f);
		account.username = Text("username", account.transform, 0, 0.15f);
		// Button hands its text through the shared variable text, which the next Button call
		// overwrites, so each text is copied into its field right away.
		account.okButton = Button("accountMenu.okButton", account.transform, 0, -0.2f, out text);
		account.okButtonText = text;

		CreditsMenu credits = Menu<CreditsMenu>("creditsMenu");
		string[] creditNames = { "elterexTeam", "dorrovex", "mivolin", "cydaza", "talnetec", "elterexLink", "musicBy", "allatra", "mafLink" };
		string[] creditTexts = { "Elterex team", "Dorrovex", "Mivolin", "Cydaza", "Talnetec", "www.elterex.example", null, "Allatra", "www.norneto.example" };
		CCText[] creditItems = new CCText[9];
		for(int i = 0; i < 9; i++)
			creditItems[i] = Text(creditNames[i], credits.transform, 0, 0.33f - 0.065f * i, 0.4f, 0.06f, creditTexts[i]);
		credits.elterexTeam = creditItems[0];
		credits.dorrovex = creditItems[1];
		credits.mivolin = creditItems[2];
		credits.cydaza = creditItems[3];
		credits.talnetec = creditItems[4];
		credits.elterexLink = creditItems[5];
		credits.musicBy = creditItems[6];
		credits.allatra = creditItems[7];
		credits.mafLink = creditItems[8];

		HighscoreMenu highscoreMenu = Highscores("highscoreMenu");
		// Two identical trees, told apart only by their name prefixes.
		HighscoreMenu globalHighscoreMenu = Highscores("globalHighscoreMenu");

		RecordMenu record = Menu<RecordMenu>("recordMenu");
		record.newRecord = Text("newRecord", record.transform, 0, 0.3f);
		record.enterName = Text("enterName", record.transform, 0, 0.15f);
		record.okButton = Button("recordMenu.okButton", record.transform, 0, -0.2f, out text);
		record.okButtonText = text;

		PurchaseMenu purchase = Menu<PurchaseMenu>("purchaseMenu");
		purchase.trialVersion = Text("trialVersion", purchase.transform, 0, 0.3f);
		purchase.purchaseInvitation = Text("purchaseInvitation", purchase.transform, 0, 0.15f);
		purchase.purchaseUnavailableText = Text("purchaseUnavailableText", purchase.transform, 0, 0);
		purchase.purchaseButton = Button("purchaseMenu.purchaseButton", purchase.transform, 0, -0.12f, out text);
		purchase.purchaseButtonText = text;
		purchase.backButton = Button("purchaseMenu.backButton", purchase.transform, 0, -0.26f, out text);
		purchase.backButtonText = text;

		ErrorMenu error = Menu<ErrorMenu>("errorMenu");
		error.title = Text("errorMenu.title", error.transform, 0, 0.3f);
		error.message = Text("message", error.transform, 0, 0.1f);
		error.okButton = Button("errorMenu.okButton", error.transform, 0, -0.2f, out text);
		error.okButtonText = text;

		TutorialMenu tutorial = Menu<TutorialMenu>("tutorialMenu");
		string[] tutorialNames = { "detonator", "twoColor", "angryPiece", "bomb", "rocket", "diamond", "unknown", "karma" };
		CCText[] tutorialItems = new CCText[8];
		for(int i = 0; i < 8; i++)
			tutorialItems[i] = Text("tutorialMenu." + tutorialNames[i], tutorial.transform, 0, 0.21f - 0.06f * i);
		tutorial.detonator = tutorialItems[0];
		tutorial.twoColor = tutorialItems[1];
		tutorial.angryPiece = tutorialItems[2];
		tutorial.bomb = tutorialItems[3];
		tutorial.rocket = tutorialItems[4];
		tutorial.diamond = tutorialItems[5];
		tutorial.unknown = tutorialItems[6];
		tutorial.karma = tutorialItems[7];

		FirstPlayMenu firstPlay = Menu<FirstPlayMenu>("firstPlayMenu");
		firstPlay.welcome = Text("welcome", firstPlay.transform, 0, 0.3f);
		firstPlay.tutorialInvitation = Text("tutorialInvitation", firstPlay.transform, 0, 0.15f);
		firstPlay.yesButton = Button("yesButton", firstPlay.transform, 0, -0.05f, out text);
		firstPlay.yesButtonText = text;
		firstPlay.skipButton = Button("skipButton", firstPlay.transform, 0, -0.2f, out text);
		firstPlay.skipButtonText = text;

		// What the menus share: background, frame, handle, the curtain, the back button.
		GameObject menuBackGround = Obj("menuBackGround", null, 0, 0, 0.667f, 1, -0.9f);
		// The frame and the handle start hidden; of these shared objects, only the background
		// starts visible.
		GameObject menuFrame = Obj("menuFrame", null, 0, 0, 1, 1, -0.95f, false);
		Framework frame = menuFrame.AddComponent<Framework>();
		frame.width = 0.5f;
		frame.height = 0.75f;
		// The frame is 0.5 x 0.75 with a 0.05 border.
		frame.border = 0.05f;
		GameObject handle = Obj("handle", null, 0, 0, 0.05f, 0.05f, -1.5f, false);
		handle.AddComponent<ObjectMaterialTune>();
		Separe tendina = Node("tendina", null, 0, 0, -2).AddComponent<Separe>();
		// The two halves, 0.333 wide at x -0.167 and 0.167, together cover x -0.333 to 0.333, the
		// frame's full 0.667 width; z -2 puts the curtain in front of everything.
		tendina.left = Obj("tendina.left", tendina.transform, -0.167f, 0, 0.333f, 1);
		tendina.right = Obj("tendina.right", tendina.transform, 0.167f, 0, 0.333f, 1);
		// The back button's text stays in text until MenuController reads it below; no Button call
		// may come between.
		GameObject backButton = Button("backButton", null, 0, -0.38f, out text, -1);

		// The game and its menus on one GameObject, made last: every Awake it relies on has run.
		GameObject g = Node("Game", null, 0, 0);
		// The game and the menu controller share one GameObject and are stored in the statics in
		// the same expression.
		PuyoGame p = game = g.AddComponent<PuyoGame>();
		MenuController m = menu = g.AddComponent<MenuController>();
		m.game = p;
		m.menuBackGround = menuBackGround;
		m.menuFrame = menuFrame;
		m.handle = handle;
		m.coverMenu = cover;
		m.mainResumeMenu = main;
		m.connectingMenu = connecting;
		m.accountMenu = account;
		m.creditsMenu = credits;
		m.highscoreMenu = highscoreMenu;
		m.globalHighscoreMenu = globalHighscoreMenu;
		m.recordMenu = record;
		m.purchaseMenu = purchase;
		m.errorMenu = error;
		m.tutorialMenu = tutorial;
		m.firstPlayMenu = firstPlay;
		m.gradientTextModifier = new CCTextModifier();
		m.tendina = tendina;
		m.backButton = backButton;
		// This is the text that the back button's Button call put into text.
		m.backButtonText = text;
		m.shareButton = new Texture2D(1, 1);

		p.trialVersion = true;
		p.languageManager = languageManager;
		p.background = background.transform;
		p.scoreTableId = 1;
		p.scoreTableExceptions = new PuyoGame.ScoreTableException[0];
		p.stackedAudio = new AudioClip[] { new AudioClip("stacked0", 1f), new AudioClip("stacked1", 1f) };
		p.readyAudio = new AudioClip("ready", 1f);
		p.goAudio = new AudioClip("go", 1f);
		p.piecePrefab = piecePrefab;
		p.detonatorPrefab = detonatorPrefab;
		p.complexPiece1x3 = complexPiece1x3;
		p.complexPiece3x1 = complexPiece3x1;
		p.complexPiece2x2 = complexPiece2x2;
		p.complexPiece2x3 = complexPiece2x3;
		p.complexPiece3x2 = complexPiece3x2;
		p.complexPiece3x3 = complexPiece3x3;
		p.diamondPrefab = diamondPrefab;
		p.bombPrefab = bombPrefab;
		p.angryPrefab = angryPrefab;
		p.rocketPrefab = rocketPrefab;
		p.unknownPrefab = unknownPrefab;
		p.timerPrefab = timerPrefab;
		p.karmaBar = karmaBar;
		p.scia = scia;
		p.sciaContainer = sciaContainer;
		p.scia2 = scia2;
		p.sciaContainer2 = sciaContainer2;
		p.levelGraphics = levelGraphics;
		// Materials piece0 to piece27.
		p.pieceMaterials = Mats("piece", 28);
		p.detonatorMaterials = Mats("detonator", 4);
		p.karmaMaterials = Mats("karma", 4);
		p.timerMaterials = Mats("timer", 5);
		p.gridTransform = gridTransform.transform;
		p.nextPieceTransform = nextPieceTransform.transform;
		p.esultSweet = esults[0];
		p.esultCool = esults[1];
		p.esultStylish = esults[2];
		p.esultAwesome = esults[3];
		p.esultUltra = esults[4];
		p.leftButton = leftButton;
		p.rightButton = rightButton;
		p.downButton = downButton;
		p.pauseButton = pauseButton;
		p.changeButton = changeButton;
		p.scoreText = scoreText;
		p.readyIcon = readyIcon;
		p.gameOverIcon = gameOverIcon;
		p.gameOverOverlay = gameOverOverlay;
		p.camera = camera;
		p.guiCamera = guiCamera;

		// Twelve objects, most of them built inactive; a screen print lists one only while it is
		// active.
		shown = new GameObject[] { readyIcon, gameOverIcon, esults[0], esults[1], esults[2], esults[3], esults[4],
			roulette.gameObject, levelGraphics.ccText.gameObject, main.audioOff, handle, tm.hand };
	}
}
