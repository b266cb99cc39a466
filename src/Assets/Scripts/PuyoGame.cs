/*
 * Runs a falling-piece puzzle game as one Unity component that owns the game's state objects, the
 * level rules object, the grid, the active piece pair and the preview pair. Awake wires up the
 * menu controller, localizes every menu font and text, detects the device class and then lays out
 * cameras, ad banner and touch buttons, in that order because each step reads what the step before
 * it set. NewGame and NewGameTutorial rebuild the board through SetupGame and enter the ready
 * state. The remaining public methods move pieces into play, add score and explosions, show combo
 * banners and hand control to the menus. Score and level only advance in arcade mode.
 */
using UnityEngine;

public class PuyoGame : Game
{
    public enum GameMode
    {
        TUTORIAL,
        ARCADE
    }

    public enum TutorialType
    {
        DETONATOR,
        TWO_COLORS,
        ANGRY_PIECES,
        BOMB,
        ROCKET,
        DIAMOND,
        UNKNOWN,
        KARMA
    }

    public enum DeviceType
    {
        NO_DEVICE,
        PHONE,
        TABLET,
        WEB_PLAYER,
        EDITOR
    }

    /// <summary>
    /// Compared in DeviceTypeControl against a diagonal computed as pixels divided by dpi, so the
    /// unit is inches.
    /// </summary>
    public const float TABLET_MINIMUM_DIAGONAL = 7.0f;

    public const string ADMOB_ANDROID_UNIT_ID = "ADMOB_ANDROID_UNIT_ID_PLACEHOLDER";
    public const string ADMOB_IPHONE_UNIT_ID = "ADMOB_IPHONE_UNIT_ID_PLACEHOLDER";
    public const string ADMOB_IPAD_UNIT_ID = "ADMOB_IPAD_UNIT_ID_PLACEHOLDER";

    /// <summary>
    /// One per-language override of scoreTableId, applied in Localize when its language matches the
    /// current language.
    /// </summary>
    [System.Serializable]
    public class ScoreTableException
    {
        public SystemLanguage language;
        public int scoreTableId;
    }

    public LanguageManager languageManager;
    [HideInInspector()]
    public FontBundle fontBundle;
    public bool trialVersion;

    public Transform background;

    public int scoreTableId;
    public ScoreTableException[] scoreTableExceptions;

    [System.NonSerialized]
    public GameMode gameMode = GameMode.ARCADE;

    [System.NonSerialized]
    public TutorialType tutorialType;
    /// <summary>
    /// Upper bound for the level: AddExplosionsCount clamps to it, and SetLevel's speed curve
    /// reaches MAX_FALL_SPEED exactly at this level.
    /// </summary>
    public static readonly int MAX_LEVEL = 29;
    public static readonly float MIN_FALL_SPEED = 20.0f ;
    public static readonly float MAX_FALL_SPEED = 2000.0f;
    public static readonly float MAX_KARMA_SPEED = .200f;
    public static readonly float MIN_KARMA_SPEED;
    /// <summary>
    /// AddScore clamps the running score to this ceiling after every addition.
    /// </summary>
    public static readonly int MAX_SCORE = 999999999;

    public AudioClip[] stackedAudio ;

    public AudioClip	readyAudio;
    public AudioClip 	goAudio;
    
    public GameObject 	piecePrefab;
    public GameObject 	detonatorPrefab;
    public GameObject 	complexPiece1x3;
    public GameObject 	complexPiece3x1;
    public GameObject 	complexPiece2x2;
    public GameObject 	complexPiece2x3;
    public GameObject 	complexPiece3x2;
    public GameObject 	complexPiece3x3;
    public GameObject	diamondPrefab;
    public GameObject	bombPrefab;
    public GameObject	angryPrefab;
    public GameObject	rocketPrefab;
    public GameObject	unknownPrefab;
    public GameObject	timerPrefab;
    
    public GrowingBar 	karmaBar;
    public Scia 	scia;
    public GameObject	sciaContainer;
    public Scia 	scia2;
    public GameObject	sciaContainer2;
    
    public LevelGraphics levelGraphics;

    public Material[]	pieceMaterials;
    public Material[]	detonatorMaterials;
    public Material[]	karmaMaterials;
    public Material[]	timerMaterials;
    
    [System.NonSerialized]
    public Piece.ColorPiece[]	pieceColors = { Piece.ColorPiece.BLUE,Piece.ColorPiece.GREEN,Piece.ColorPiece.RED,Piece.ColorPiece.YELLOW };
    
    //Layout spanning
    public Transform gridTransform;
    public Transform nextPieceTransform;
    
    //Esult
    public GameObject esultSweet;
    public GameObject esultCool;
    public GameObject esultStylish;
    public GameObject esultAwesome;
    public GameObject esultUltra;
    

    //Input Buttons
    public GameObject leftButton;
    public GameObject rightButton;
    public GameObject downButton;
    public GameObject pauseButton;
    public GameObject changeButton;
	
    //texts
    public CCText scoreText;
    
    //Other icons
    public GameObject readyIcon;
    public GameObject gameOverIcon;
    public GameObject gameOverOverlay;
    
    /// <summary>
    /// Set only by WebScoreRecord and read through IsWebScoreRecord.
    /// </summary>
    private bool webRecord = false;
    [HideInInspector()]
    public bool webAck;

    [HideInInspector()]
    public DeviceType currentDevice;
    
    public Camera camera;
    public Camera guiCamera;
    
    [HideInInspector()]
    public PuyoStateReady	stateReady	;
    [HideInInspector()]
    public PuyoStatePlay	statePlay	;
    [HideInInspector()]
    public PuyoStateCluster	stateCluster	;
    [HideInInspector()]
    public PuyoStateExplode	stateExplode	;
    [HideInInspector()]
    public PuyoStateGameOver	stateGameOver	;
    [HideInInspector()]
    public PuyoStateFall	stateFall	;
    [HideInInspector()]
    public PuyoStateCrates	stateCrates	;
    [HideInInspector()]
    public PuyoStateRoulette	stateRoulette	;
    
    [System.NonSerialized]
    public float currentFallTime = 0.05f;
    [System.NonSerialized]
    public float desiredFallTime = 0.05f;
    
    protected MenuController menuController;
    protected Grid grid;
    
    [HideInInspector()]
    public Piece 	pivotPiece;			// player selected (pivot)
    [HideInInspector()]
    public Piece 	rotatingPiece;	// auxiliar, rotate only (no drop)
    
    [HideInInspector()]
    public Piece 	nextPivot;			// next pivot piece (droped on player key)
    [HideInInspector()]
    public Piece 	nextRotating;	// next piece
    
    public PuyoLevel	currentLevel;
    /// <summary>
    /// Arcade level index, 0 to MAX_LEVEL. Written only through SetLevel so that the fall speed and
    /// trial check stay in step with it.
    /// </summary>
    private int			level;
    private int 		score;
    
    /// <summary>
    /// Explosions gathered towards the next level-up. AddExplosionsCount carries the remainder over
    /// each threshold, and NewGame resets it.
    /// </summary>
    private int			explosions;
    public int			currentComboCounter;
    
    [System.NonSerialized]
    public PurchaseManager purchaseManager;

    [System.NonSerialized]
    public float bannerHeight = 0;
    
    /// <summary>
    /// Builds each state object once with a back-reference to this game, so the same instances are
    /// reused across games. The game starts paused, with arcade level rules, until a menu starts
    /// play.
    /// </summary>
    public PuyoGame()
    {
        statePlay	= new PuyoStatePlay(this);
        stateCluster= new PuyoStateCluster(this);
        stateExplode= new PuyoStateExplode(this);
        stateFall	= new PuyoStateFall(this);
        stateCrates	= new PuyoStateCrates(this);
        stateGameOver=new PuyoStateGameOver(this);
        stateReady	= new PuyoStateReady(this);
        stateRoulette= new PuyoStateRoulette(this);
        
        //Init Level
        currentLevel = new PuyoLevelArcade(this);
        
        paused = true;

        purchaseManager = new PurchaseManager();
    }
    
    public int GetLevel()
    {
        return level;
    }
    
    /// <summary>
    /// Stores the level, refreshes the arcade rules object and recomputes the fall time from a
    /// quadratic speed curve. In the trial build without the full game unlocked, any level above 2
    /// pauses play and opens the purchase menu instead of showing the level banner.
    /// </summary>
    public void SetLevel(int newLevel)
    {
        level = newLevel;
        currentLevel = currentLevel.GetArcadeLevel();
        
        // Speed rises with the square of the level from MIN_FALL_SPEED to MAX_FALL_SPEED. For
        // example, level 0 gives 1/20 = 0.05 s; level 10 gives 1980/841*100 + 20 ≈ 255.4 per
        // second, so about 0.0039 s; level 29 gives 1/2000 = 0.0005 s. The dividend is a float, so
        // the division is not integer division.
        desiredFallTime = 1.0f / ( (MAX_FALL_SPEED - MIN_FALL_SPEED)/(MAX_LEVEL*MAX_LEVEL)*(level*level) + MIN_FALL_SPEED);
        if(trialVersion && !purchaseManager.fullGamePlayable && level > 2) {
            Pause();
            menuController.enabled = true;
            menuController.purchaseMenuState.inGame = true;
            menuController.purchaseMenuState.continuePlay = false;
            menuController.currentMenuState = menuController.purchaseMenuState;
        } else if(level > 0) {
            levelGraphics.Show();
        }
    }
    
    /// <summary>
    /// Swaps in the tutorial rules and fixes a 0.005 s fall time that does not depend on the level.
    /// </summary>
    public void SetTutorial()
    {
        currentLevel = currentLevel.GetTutorial(this);
        desiredFallTime = 0.005f;
    }
    
    public static PuyoGame instance;
    
    /// <summary>
    /// Order matters here. Localize needs menuController. purchaseManager.Init runs before
    /// AdjustLayout, which reads fullGamePlayable. AdjustLayout needs currentDevice, which
    /// DeviceTypeControl sets.
    /// </summary>
    void Awake() 
    {
        instance = this;
        menuController = GetComponent<MenuController>();
        camera = Camera.mainCamera;
        Localize();
        if(trialVersion) {
            purchaseManager.Init(this, menuController);
        }
        DeviceTypeControl();
        AdjustLayout();
    }
    
    /// <summary>
    /// Picks the font bundle and score table for the current system language, then styles and fills
    /// in every menu label. The menus are switched on recursively for the length of the setup and
    /// switched off again at the end.
    /// </summary>
    protected void Localize()	{
        languageManager.Initialize();
        
        SystemLanguage systemLanguage = LanguageManager.currentLanguage;
        FontManager fm = languageManager.GetComponent<FontManager>();
        fontBundle = fm.GetFontBundle(systemLanguage);
        
        // Every matching entry is applied in turn, so if several entries share a language, the
        // last one wins.
        foreach(ScoreTableException scoreTableException in scoreTableExceptions) {
            if(scoreTableException.language == systemLanguage) {
                scoreTableId = scoreTableException.scoreTableId;
            }
        }
        
        // The language manager reference is cleared here, so later code cannot reach it through
        // this field; LanguageManager.Instance is still used below.
        languageManager = null;
        fm = null;
        
        menuController.menuFont = null;
        menuController.menuFont = fontBundle.ttFont;

        levelGraphics.gameObject.SetActiveRecursively(true);
        menuController.backButton.SetActiveRecursively(true);
        menuController.connectingMenu.gameObject.SetActiveRecursively(true);
        menuController.accountMenu.gameObject.SetActiveRecursively(true);
        menuController.coverMenu.gameObject.SetActiveRecursively(true);
        menuController.creditsMenu.gameObject.SetActiveRecursively(true);
        menuController.errorMenu.gameObject.SetActiveRecursively(true);
        menuController.firstPlayMenu.gameObject.SetActiveRecursively(true);
        menuController.globalHighscoreMenu.gameObject.SetActiveRecursively(true);
        menuController.highscoreMenu.gameObject.SetActiveRecursively(true);
        menuController.mainResumeMenu.gameObject.SetActiveRecursively(true);
        menuController.purchaseMenu.gameObject.SetActiveRecursively(true);
        menuController.recordMenu.gameObject.SetActiveRecursively(true);
        menuController.tutorialMenu.gameObject.SetActiveRecursively(true);
        TutorialManager.instance.gameObject.SetActiveRecursively(true);
        
        fontBundle.ApplyOutlinedLarge(levelGraphics.ccText);
        fontBundle.ApplySimple(menuController.backButtonText);
        fontBundle.ApplyOutlinedLarge(menuController.connectingMenu.connecting);
        fontBundle.ApplyOutlinedLarge(menuController.accountMenu.title);
        fontBundle.ApplyOutlinedLarge(menuController.accountMenu.username);
        fontBundle.ApplySimple(menuController.accountMenu.okButtonText);
        fontBundle.ApplyOutlinedLarge(menuController.coverMenu.tapScreen);
        fontBundle.ApplyOutlinedSmall(menuController.coverMenu.copyright);
        fontBundle.ApplyOutlinedLarge(menuController.creditsMenu.elterexTeam);
        fontBundle.ApplyOutlinedLarge(menuController.creditsMenu.dorrovex);
        fontBundle.ApplyOutlinedLarge(menuController.creditsMenu.mivolin);
        fontBundle.ApplyOutlinedLarge(menuController.creditsMenu.cydaza);
        fontBundle.ApplyOutlinedLarge(menuController.creditsMenu.talnetec);
        fontBundle.ApplyOutlinedLarge(menuController.creditsMenu.elterexLink);
        fontBundle.ApplyOutlinedLarge(menuController.creditsMenu.musicBy);
        fontBundle.ApplyOutlinedLarge(menuController.creditsMenu.allatra);
        fontBundle.ApplyOutlinedLarge(menuController.creditsMenu.mafLink);
        fontBundle.ApplyOutlinedLarge(menuController.errorMenu.title);
        fontBundle.ApplyOutlinedLarge(menuController.errorMenu.message);
        fontBundle.ApplySimple(menuController.errorMenu.okButtonText);
        fontBundle.ApplyOutlinedLarge(menuController.firstPlayMenu.welcome);
        fontBundle.ApplyOutlinedLarge(menuController.firstPlayMenu.tutorialInvitation);
        fontBundle.ApplySimple(menuController.firstPlayMenu.skipButtonText);
        fontBundle.ApplySimple(menuController.firstPlayMenu.yesButtonText);
        fontBundle.ApplyOutlinedLarge(menuController.globalHighscoreMenu.highscore);
        fontBundle.ApplyOutlinedSmall(menuController.globalHighscoreMenu.nameScore);
        fontBundle.ApplyOutlinedSmall(menuController.globalHighscoreMenu.score);
        fontBundle.ApplyOutlinedSmall(menuController.globalHighscoreMenu.level);
        for(int i = 0;i < menuController.globalHighscoreMenu.playerName.Length;i++) {
            fontBundle.ApplyOutlinedSmall(menuController.globalHighscoreMenu.playerName[i]);
            fontBundle.ApplyOutlinedSmall(menuController.globalHighscoreMenu.playerScore[i]);
            fontBundle.ApplyOutlinedSmall(menuController.globalHighscoreMenu.playerLevel[i]);
        }
        fontBundle.ApplyOutlinedLarge(menuController.highscoreMenu.highscore);
        fontBundle.ApplyOutlinedSmall(menuController.highscoreMenu.nameScore);
        fontBundle.ApplyOutlinedSmall(menuController.highscoreMenu.score);
        fontBundle.ApplyOutlinedSmall(menuController.highscoreMenu.level);
        for(int i = 0;i < menuController.highscoreMenu.playerName.Length;i++) {
            fontBundle.ApplyOutlinedSmall(menuController.highscoreMenu.playerName[i]);
            fontBundle.ApplyOutlinedSmall(menuController.highscoreMenu.playerScore[i]);
            fontBundle.ApplyOutlinedSmall(menuController.highscoreMenu.playerLevel[i]);
        }
        fontBundle.ApplyOutlinedLarge(menuController.mainResumeMenu.mainMenuButton);
        fontBundle.ApplyOutlinedLarge(menuController.mainResumeMenu.resumeGameButton);
        fontBundle.ApplyOutlinedLarge(menuController.mainResumeMenu.purchaseButton);
        fontBundle.ApplyOutlinedLarge(menuController.mainResumeMenu.newGameButton);
        fontBundle.ApplyOutlinedLarge(menuController.mainResumeMenu.accountButton);
        fontBundle.ApplyOutlinedLarge(menuController.mainResumeMenu.helpButton);
        fontBundle.ApplyOutlinedLarge(menuController.mainResumeMenu.creditsButton);
        fontBundle.ApplyOutlinedLarge(menuController.mainResumeMenu.localHighscoreButton);
        fontBundle.ApplyOutlinedLarge(menuController.mainResumeMenu.globalHighscoreButton);
        fontBundle.ApplyOutlinedLarge(menuController.mainResumeMenu.exitButton);
        fontBundle.ApplyOutlinedLarge(menuController.purchaseMenu.trialVersion);
        fontBundle.ApplyOutlinedLarge(menuController.purchaseMenu.purchaseInvitation);
        fontBundle.ApplyOutlinedLarge(menuController.purchaseMenu.purchaseUnavailableText);
        fontBundle.ApplySimple(menuController.purchaseMenu.purchaseButtonText);
        fontBundle.ApplySimple(menuController.purchaseMenu.backButtonText);
        fontBundle.ApplyOutlinedLarge(menuController.recordMenu.enterName);
        fontBundle.ApplyOutlinedLarge(menuController.recordMenu.newRecord);
        fontBundle.ApplySimple(menuController.recordMenu.okButtonText);
        fontBundle.ApplyOutlinedLarge(menuController.tutorialMenu.detonator);
        fontBundle.ApplyOutlinedLarge(menuController.tutorialMenu.twoColor);
        fontBundle.ApplyOutlinedLarge(menuController.tutorialMenu.angryPiece);
        fontBundle.ApplyOutlinedLarge(menuController.tutorialMenu.bomb);
        fontBundle.ApplyOutlinedLarge(menuController.tutorialMenu.rocket);
        fontBundle.ApplyOutlinedLarge(menuController.tutorialMenu.diamond);
        fontBundle.ApplyOutlinedLarge(menuController.tutorialMenu.unknown);
        fontBundle.ApplyOutlinedLarge(menuController.tutorialMenu.karma);
        fontBundle.ApplySimple(TutorialManager.instance.tutorialText1);
        fontBundle.ApplySimple(TutorialManager.instance.tutorialText2);
        fontBundle.ApplySimple(TutorialManager.instance.tutorialTextExit);
        fontBundle.ApplySimple(TutorialManager.instance.tutorialTextNext);

        menuController.connectingMenu.connecting.Text = LanguageManager.Instance["connecting"];
        menuController.accountMenu.title.Text = LanguageManager.Instance["account"];	
        menuController.accountMenu.username.Text = LanguageManager.Instance["username"];
        menuController.accountMenu.okButtonText.Text = LanguageManager.Instance["ok"];
        menuController.coverMenu.tapScreen.Text = LanguageManager.Instance["tap_the_screen"];
        menuController.creditsMenu.musicBy.Text = LanguageManager.Instance["musics_by"];
        menuController.errorMenu.title.Text = LanguageManager.Instance["error"];
        menuController.errorMenu.okButtonText.Text = LanguageManager.Instance["ok"];
        menuController.firstPlayMenu.welcome.Text = LanguageManager.Instance["welcome"];
        menuController.firstPlayMenu.tutorialInvitation.Text = LanguageManager.Instance["tutorial_invitation"];
        menuController.firstPlayMenu.skipButtonText.Text = LanguageManager.Instance["skip"];
        menuController.firstPlayMenu.yesButtonText.Text = LanguageManager.Instance["yes"];
        menuController.globalHighscoreMenu.highscore.Text = LanguageManager.Instance["global_high_scores"];
        menuController.globalHighscoreMenu.nameScore.Text = LanguageManager.Instance["name"];
        menuController.globalHighscoreMenu.score.Text = LanguageManager.Instance["score"];
        menuController.globalHighscoreMenu.level.Text = LanguageManager.Instance["rank"];
        menuController.highscoreMenu.highscore.Text = LanguageManager.Instance["local_high_scores"];
        menuController.highscoreMenu.nameScore.Text = LanguageManager.Instance["name"];
        menuController.highscoreMenu.score.Text = LanguageManager.Instance["score"];
        menuController.highscoreMenu.level.Text = LanguageManager.Instance["level"];
        menuController.mainResumeMenu.mainMenuButton.Text = LanguageManager.Instance["main_menu"];
        menuController.mainResumeMenu.resumeGameButton.Text = LanguageManager.Instance["resume_game"];
        menuController.mainResumeMenu.purchaseButton.Text = LanguageManager.Instance["purchase"];
        menuController.mainResumeMenu.newGameButton.Text = LanguageManager.Instance["new_game"];
        menuController.mainResumeMenu.accountButton.Text = LanguageManager.Instance["account"];
        menuController.mainResumeMenu.helpButton.Text = LanguageManager.Instance["help"];
        menuController.mainResumeMenu.creditsButton.Text = LanguageManager.Instance["credits"];
        menuController.mainResumeMenu.localHighscoreButton.Text = LanguageManager.Instance["local_high_scores"];
        menuController.mainResumeMenu.globalHighscoreButton.Text = LanguageManager.Instance["global_high_scores"] ;
        menuController.mainResumeMenu.exitButton.Text = LanguageManager.Instance["exit"];
        menuController.purchaseMenu.trialVersion.Text = LanguageManager.Instance["trial_version"];
        menuController.purchaseMenu.purchaseInvitation.Text = LanguageManager.Instance["purchase_invitation"];
        menuController.purchaseMenu.backButtonText.Text = LanguageManager.Instance["back"];
        menuController.purchaseMenu.purchaseButtonText.Text = LanguageManager.Instance["purchase"];
        menuController.purchaseMenu.purchaseUnavailableText.Text = LanguageManager.Instance["purchase_unavailable"];
        menuController.recordMenu.enterName.Text = LanguageManager.Instance["enter_name"] ;
        menuController.recordMenu.newRecord.Text = LanguageManager.Instance["new_record"];
        menuController.recordMenu.okButtonText.Text = LanguageManager.Instance["ok"];
        menuController.tutorialMenu.angryPiece.Text = LanguageManager.Instance["tutorial_name_angry_jelly"];
        menuController.tutorialMenu.bomb.Text = LanguageManager.Instance["tutorial_name_bomb"];
        menuController.tutorialMenu.detonator.Text = LanguageManager.Instance["tutorial_name_detonator"];
        menuController.tutorialMenu.diamond.Text = LanguageManager.Instance["tutorial_name_diamond"];
        menuController.tutorialMenu.karma.Text = LanguageManager.Instance["tutorial_name_karma"];
        menuController.tutorialMenu.rocket.Text = LanguageManager.Instance["tutorial_name_arrow"];
        menuController.tutorialMenu.twoColor.Text = LanguageManager.Instance["tutorial_name_two_colors"];
        menuController.tutorialMenu.unknown.Text = LanguageManager.Instance["tutorial_name_unknown"];
        TutorialManager.instance.tutorialTextExit.Text = LanguageManager.Instance["exit"];
        TutorialManager.instance.tutorialTextNext.Text = LanguageManager.Instance["next"];
        menuController.backButtonText.Text = LanguageManager.Instance["back"];

        // Switches the menus back off after styling. The tutorial manager's own object is
        // reactivated on the next lines while its children stay inactive.
        levelGraphics.gameObject.SetActiveRecursively(false);
        menuController.connectingMenu.gameObject.SetActiveRecursively(false);
        menuController.accountMenu.gameObject.SetActiveRecursively(false);
        menuController.coverMenu.gameObject.SetActiveRecursively(false);
        menuController.creditsMenu.gameObject.SetActiveRecursively(false);
        menuController.errorMenu.gameObject.SetActiveRecursively(false);
        menuController.firstPlayMenu.gameObject.SetActiveRecursively(false);
        menuController.globalHighscoreMenu.gameObject.SetActiveRecursively(false);
        menuController.highscoreMenu.gameObject.SetActiveRecursively(false);
        menuController.mainResumeMenu.gameObject.SetActiveRecursively(false);
        menuController.purchaseMenu.gameObject.SetActiveRecursively(false);
        menuController.recordMenu.gameObject.SetActiveRecursively(false);
        menuController.tutorialMenu.gameObject.SetActiveRecursively(false);
        TutorialManager.instance.gameObject.SetActiveRecursively(false);
        TutorialManager.instance.gameObject.active = true;
        menuController.backButton.SetActiveRecursively(false);
    }
    
    /// <summary>
    /// Sets up both cameras, the ad banner and the on-screen buttons for phones and tablets. Web
    /// player and editor skip all of it except resetting bannerHeight to 0 and passing it to
    /// UserInputManager.
    /// </summary>
    public void AdjustLayout()
    {
        bannerHeight = 0;
        var position = camera.transform.position;
        if(currentDevice == DeviceType.PHONE || currentDevice == DeviceType.TABLET) {
            float screenAspect = camera.aspect;
            float cameraAspect = 0.6666667f;
            float cameraSize = 0.5f;
            if(trialVersion && !purchaseManager.fullGamePlayable) {
                // In a trial without the full game unlocked, a banner is shown and the view is
                // enlarged by the banner's share of the screen.
                AdMobUnityProxy.ShowBanner(ADMOB_ANDROID_UNIT_ID);
                // Converts the banner's pixel height, plus one pixel, to a fraction of the screen.
                // For example, a 100 px banner on a 1280 px tall screen gives 101/1280 ≈ 0.079.
                bannerHeight = (GetBannerHeight() + 1) / Screen.height;
                // Rounds the orthographic size down to a multiple of 0.002. With a background y
                // scale of 1 and a banner fraction of 0.079, this gives floor(539.5)*0.001 =
                // 0.539.
                cameraSize = Mathf.Floor(500*(background.localScale.y + bannerHeight))*0.001f;
                // Narrows the fixed 2:3 view aspect by the same factor as the size grows:
                // 0.6667/1.079 ≈ 0.618 in the example above.
                cameraAspect /= background.localScale.y + bannerHeight;
            } else {
                AdMobUnityProxy.HideBanner();
            }
            // Raises both cameras by half the banner fraction, so the extra view height lies above
            // the original frame.
            position.y = 0.5f * bannerHeight;
            camera.transform.position = position;
            guiCamera.transform.position = position;
            camera.orthographicSize = cameraSize;
            guiCamera.orthographicSize = cameraSize;
            camera.aspect = cameraAspect;
            guiCamera.aspect = cameraAspect;
            // Both cameras are forced to cameraAspect while the screen keeps its own aspect.
            // Button widths are scaled by this ratio to cancel the stretch: for example,
            // 0.618/0.5625 on a 720x1280 screen ≈ 1.099. The factor multiplies the current scale,
            // so it compounds if AdjustLayout runs more than once.
            float distortion = cameraAspect / screenAspect;
            Transform[] buttons = { leftButton.transform,
                rightButton.transform,
                pauseButton.transform,
                downButton.transform,
                changeButton.transform};
            foreach(Transform button in buttons) {
                Vector3 scale = button.localScale;
                scale.x *= distortion;
                button.localScale = scale;
            }
            Vector3 bottomLeftPoint = camera.ViewportToWorldPoint(new Vector3(0, 0, 0));
            Vector3 topRightPoint = camera.ViewportToWorldPoint(new Vector3(1, 1, 0));
            // Moves the top reference line down by the full banner fraction (twice the camera
            // offset). The pause button placed below it then sits inside the game frame.
            topRightPoint.y -= 2.0f * position.y;
            // Tablets get a full placement: left and right buttons in the bottom-left corner 1.5
            // widths apart, pause in the top-left, and down at the right edge with change 1.5
            // heights above it. Phones only pin pause to the top and change to the right edge, and
            // keep the other positions from the scene.
            if(currentDevice == DeviceType.TABLET) {
                Transform trans = leftButton.transform;
                Vector3 pos = trans.position;
                pos.x = bottomLeftPoint.x + trans.localScale.x*0.75f;
                trans.position = pos;
                pos.x += trans.localScale.x * 1.5f;
                rightButton.transform.position = pos;
                
                trans = pauseButton.transform;
                pos = trans.position;
                pos.x = bottomLeftPoint.x + trans.localScale.x * 0.75f;
                pos.y = topRightPoint.y - trans.localScale.y * 0.75f;
                trans.position = pos;
                trans = downButton.transform;
                pos = trans.position;
                pos.x = topRightPoint.x - trans.localScale.x * 0.75f;
                trans.position = pos;
                pos.y += trans.localScale.y * 1.5f;
                changeButton.transform.position = pos;
            } else {
                Transform trans = pauseButton.transform;
                Vector3 pos = trans.position;
                pos.y = topRightPoint.y - trans.localScale.y * 0.75f;
                trans.position = pos;
                trans = changeButton.transform;
                pos = trans.position;
                pos.x = topRightPoint.x - trans.localScale.x * 0.75f;
                changeButton.transform.position = pos;
            }
        }
        // Runs on every device, so input always gets the current banner fraction, which is 0 when
        // no banner is shown.
        UserInputManager.Initialize(bannerHeight);
    }
    
    void Start() 
    {
        PlayerData.Load();
        
        ScoreGraphics.ResetScore();
        
        // Seeds Unity's random generator from the clock. For example, 1.5 s real time and 1.2 s
        // since level load give 31*(1500+12000) = 418500. The sum is truncated to int before the
        // multiplication.
        Random.seed = 31*(int)(Time.realtimeSinceStartup*1000+Time.timeSinceLevelLoad*10000);
        
        MenuUserInput.guiCamera = guiCamera;
        TutorialInput.guiCamera = guiCamera;
    }
    
    /// <summary>
    /// Promotes the preview pair into play: the pivot goes to column 2 row 0 and its partner to
    /// column 2 row 1 under gridTransform, with the partner linked to the pivot for rotation. A
    /// fresh preview pair is then generated. generateNextPieces must have run first, because
    /// nextPivot and nextRotating are used without a null check.
    /// </summary>
    public void nextPieces()
    {
        Piece np, nr;
        np =  nextPivot;
        np.graphics.transform.parent = gridTransform;
        np.setPosition(2,0);
        pivotPiece=np;
        np.graphics.Invalidate();
        np.graphics.Update();
        
        nr =  nextRotating;
        nr.graphics.transform.parent = gridTransform;
        
        
        nr.setPosition(2,1);
        rotatingPiece=nr;								
        
        nr.graphics.SetPivot(np);
        nr.graphics.Invalidate();
        nr.graphics.Update();
        
        generateNextPieces();
    }

    /// <summary>
    /// Asks the current level rules for two new pieces and places them at preview positions 0 and
    /// 1. They are not reparented here.
    /// </summary>
    protected void generateNextPieces()
    {
        nextPivot = currentLevel.GeneratePiece();
        nextRotating = currentLevel.GeneratePiece();

        nextPivot.setPosition(0,0,0);
        nextRotating.setPosition(0,1,0);


        nextPivot.graphics.Invalidate();
        nextPivot.graphics.Update();

        nextRotating.graphics.Update();
        nextRotating.graphics.Invalidate();
    }
    
    /// <summary>
    /// Creates the scene object for one piece type. The colour index is used only by the detonator
    /// and default branches, to choose a material, and must be within pieceMaterials or
    /// detonatorMaterials. Any type not listed in the cases gets the plain piece prefab.
    /// </summary>
    public GameObject InstantiatePieceObject(Piece.PieceType type, int color = 0)
    {
        GameObject content;
        switch(type) {
        case Piece.PieceType.DETONATOR:
            content = (GameObject) Instantiate(detonatorPrefab);
            content.renderer.material = detonatorMaterials[color];
            break;
        case Piece.PieceType.DIAMOND:
            content = (GameObject) Instantiate(diamondPrefab);
            break;
        case Piece.PieceType.BOMB:
            content = (GameObject) Instantiate(bombPrefab);
            break;
        case Piece.PieceType.ANGRY:
            content = (GameObject) Instantiate(angryPrefab);
            break;
        case Piece.PieceType.ROCKET:
            content = (GameObject) Instantiate(rocketPrefab);
            break;
        case Piece.PieceType.UNKNOWN:
            content = (GameObject) Instantiate(unknownPrefab);
            break;
        default:
            content = (GameObject) Instantiate(piecePrefab);
            content.renderer.material = pieceMaterials[color];
            break;
        }

        return content;
    }
    
    /// <summary>
    /// Fills row 0 of the grid, across its full width, with karma pieces of one colour. The colour
    /// is always index 0 in the tutorial and random from 0 to 3 otherwise; Random.Range with ints
    /// excludes 4, which matches the four entries in pieceColors.
    /// </summary>
    public void generateKarmaLine()
    {
        int col;
        if(gameMode == GameMode.TUTORIAL) {
            col = 0;
        } else {
            col = Random.Range(0,4);
        }
        for(int i=0;i<grid.width;i++) {
            Piece np = new Piece();
            GameObject content =  (GameObject) Instantiate(timerPrefab);
            content.renderer.material=karmaMaterials[col];
            np.pieceType=Piece.PieceType.KARMA;
            PieceGraphics pg=content.GetComponent<PieceGraphics>();
            np.graphics=pg;
            pg.piece=np;
            np.colorPiece = pieceColors[col];
            // The number overlay's material is picked by karmaValue - 1, so karmaValue must be
            // between 1 and the length of timerMaterials.
            pg.number.renderer.material = timerMaterials[np.karmaValue-1];
            pg.transform.parent=gridTransform;
            np.setPosition(i,0,0);
            // Registers the piece in the grid cell as well as placing its graphics, so the grid
            // and the visuals agree about row 0.
            grid.SetPiece(np,i,0);
            np.graphics.Invalidate();
            np.graphics.Update();
        }
    }
    
    /// <summary>
    /// Resets score and level before SetupGame. SetLevel(0) sets the fall time to 0.05 s and
    /// neither shows the level banner nor triggers the trial check. The explosion count is cleared
    /// last, after the board is rebuilt.
    /// </summary>
    public void NewGame() 
    {
        gameMode = GameMode.ARCADE;
        ResetScore ();
        
        SetLevel(0);
        
        ScoreGraphics.ResetScore();
        
        SetupGame();
        
        UserInputManager.ShowButton();
        explosions = 0;
    }
    
    /// <summary>
    /// Leaves score, level and explosions as they were. They cannot change during the tutorial
    /// anyway, because AddScore and AddExplosionsCount ignore that mode.
    /// </summary>
    public void NewGameTutorial() 
    {
        gameMode = GameMode.TUTORIAL;
        SetTutorial ();
        
        ScoreGraphics.HideScore();
        
        SetupGame();
    }
    
    /// <summary>
    /// Creates a new 6-by-17 grid and destroys every PieceGraphics object in the scene before
    /// generating the preview pair. Reversing those two steps would destroy the new preview pieces
    /// as well. Then it enters the ready state with karma at 0.
    /// </summary>
    private void SetupGame() 
    {
        grid = new Grid(6,17);
        DestroyPieces();
        generateNextPieces();
        
        SetCurrentState(stateReady);
        stateCrates.karma = 0;
    }
    
    public void AddExplosionsCount(int exp)
    {
        if(gameMode == PuyoGame.GameMode.ARCADE) {
            explosions += exp;
            // The level rises each time the count goes strictly above the threshold, and the
            // excess carries over. For example, with a threshold of 10, 9 + 5 = 14 leaves 4 and
            // raises the level once. At MAX_LEVEL the clamp keeps the level at 29, but each
            // crossing still calls SetLevel and changes the background.
            while(explosions > currentLevel.GetExplosionsThreshold()) {
                explosions = explosions - currentLevel.GetExplosionsThreshold();
                SetLevel(Mathf.Clamp(GetLevel()+1,0,MAX_LEVEL) );
                Background.instance.ChangeBackground();
            }
            // Every explosion lowers karma by 0.05; for example, 5 explosions subtract 0.25.
            stateCrates.UpdateKarma(-(exp*0.05f));
        }
    }
    
    public void AddScore(int baseScore)
    {
        if(gameMode == PuyoGame.GameMode.ARCADE) {
            // Multiplies by level + 1, so level 0 scores at face value; for example, 100 points at
            // level 3 add 400.
            score += (GetLevel()+1) * baseScore;
            if(score > MAX_SCORE) {
                score = MAX_SCORE;
            }
            ScoreGraphics.SetScore (score);
        }
    }
    
    public int GetScore()
    {
        return score;
    }
    
    public void ResetScore()
    {
        score = 0;
    }
    
    /// <summary>
    /// Searches the whole scene, so this removes preview pieces and karma pieces as well as pieces
    /// on the grid.
    /// </summary>
    public void DestroyPieces()
    {
        foreach (PieceGraphics go in FindObjectsOfType(typeof(PieceGraphics)))
        {
            Destroy(go.gameObject);
        }
    }
    
    /// <summary>
    /// Opens the main menu marked as in-game, hides the touch buttons and pauses the music. Resume
    /// undoes each of these steps.
    /// </summary>
    public void Pause() 
    {
        paused = true;
        menuController.mainMenuState.inGame = true;
        menuController.currentMenuState = menuController.mainMenuState;
        menuController.enabled = true;
        
        UserInputManager.HideButton();
        MusicManager.instance.Pause();
    }
    
    public void Resume() 
    {
        paused = false;
        menuController.currentMenuState = null;
        menuController.enabled = false;
        // Touch buttons stay hidden on resume in tutorial mode.
        if(gameMode != GameMode.TUTORIAL) {
            UserInputManager.ShowButton();
        }
        MusicManager.instance.Play();
    }
    
    /// <summary>
    /// Opens the name-entry menu and flags the high-score menu to return to the cover menu
    /// afterwards.
    /// </summary>
    public void NewRecord() 
    {
        paused = true;
        menuController.highscoresMenuState.toCoverMenu = true;
        menuController.currentMenuState = menuController.recordMenuState;
        menuController.enabled = true;
        UserInputManager.HideButton();
    }
    
    /// <summary>
    /// Returns to the cover menu with the main menu marked as not in a game. The music keeps
    /// playing, unlike in Pause.
    /// </summary>
    public void GameOver() 
    {
        paused = true;
        menuController.mainMenuState.inGame = false;
        menuController.currentMenuState = menuController.coverMenuState;
        menuController.enabled = true;
        UserInputManager.HideButton();
    }
    
    public void TutorilMenu() 
    {
        paused = true;
        // Clears pending input before opening the tutorial menu, and flags that menu as opened
        // from a tutorial.
        CustomInput.ResetInputAxes();
        menuController.mainMenuState.inGame = true;
        menuController.tutorialMenuState.fromTutorial = true;
        menuController.currentMenuState = menuController.tutorialMenuState;
        menuController.enabled = true;
        UserInputManager.HideButton();
        MusicManager.instance.Pause();
    }
    
    public void HideEsults()
    {
        esultSweet.active = false;
        esultCool.active = false;
        esultStylish.active = false;
        esultAwesome.active = false;
        esultUltra.active = false;
    }
    
    private float textTimer;
    
    /// <summary>
    /// Two seconds; Update counts this down and hides the combo banner when it runs out.
    /// </summary>
    public void ResetEsultTimer() 
    {
        textTimer = 2;
    }
    
    /// <summary>
    /// Shows one combo banner for the given combo count and restarts its two-second timer. A count
    /// of 1 shows nothing, 2 to 5 each show their own banner, and every other value, including 6
    /// and above, reaches the default branch and shows the last one.
    /// </summary>
    public void Exult(int combos)
    {
        HideEsults();
        ResetEsultTimer();
        switch(combos) {
        case 1:
            break;
        case 2:
            esultSweet.active = true;
            break;
        case 3:
            esultCool.active = true;
            break;
        case 4:
            esultStylish.active = true;
            break;
        case 5:
            esultAwesome.active = true;
            break;
        default:
            esultUltra.active = true;
            break;
        }
    }
    
    public override void Update()
    {
        // While a tutorial page is active, the base game update is skipped, but the banner timer
        // below keeps running.
        if(!TutorialManager.instance.tutorialActive) {
            base.Update ();
        }
        if(textTimer > 0) {
            textTimer -= Time.deltaTime;
            // The banners are hidden once, on the frame the timer crosses zero. After that the
            // timer stays at or below zero until it is reset.
            if(textTimer <= 0) {
                HideEsults();
            }
        }
    }
    
    public void ShowReadyIcon()
    {
        readyIcon.active = true;
    }
    
    public void HideReadyIcon()
    {
        readyIcon.active = false;
    }
    
    public void ShowGameOverIcon()
    {
        gameOverIcon.active = true;
        gameOverOverlay.active = true;
    }
    
    public void HideGameOverIcon()
    {
        gameOverIcon.active = false;
        gameOverOverlay.active = false;
    }
    
    /// <summary>
    /// The string argument is ignored; any call sets both the acknowledgement flag and the record
    /// flag.
    /// </summary>
    public void WebScoreRecord(string nothing) 
    {
        webAck = true;
        webRecord = true;
    }
    
    public bool IsWebScoreRecord()
    {
        return webRecord;
    }

    /// <summary>
    /// Returns the banner height in pixels: 50 dp, or 90 dp on tablets on both iOS and other
    /// platforms, scaled by dpi/160. For example, a phone at 320 dpi gets 100 px and a tablet at
    /// 320 dpi gets 180 px. It depends on currentDevice, so DeviceTypeControl must run first.
    /// </summary>
    public float GetBannerHeight()
    {
        float androidBannerHeightInDp = 50.0f;
        float dpi = Screen.dpi;

        if(Application.platform == RuntimePlatform.IPhonePlayer) {
            if(currentDevice == DeviceType.TABLET) { //ipad
                androidBannerHeightInDp = 90.0f;
            } //else iphone
        } else {
            if(currentDevice == DeviceType.TABLET) { //tablet
                androidBannerHeightInDp = 90.0f;
            } //else phone
        }
        return androidBannerHeightInDp * dpi/160.0f;
    }

    /// <summary>
    /// Sorts the device into a category. Android uses the physical screen diagonal: for example,
    /// 1280x800 at 213 dpi is about 6.01 by 3.76 inches, which makes 7.09 inches and so TABLET. iOS
    /// checks the device name. Web players are recognised by platform, and anything else counts as
    /// EDITOR.
    /// </summary>
    public void DeviceTypeControl()
    {
        if(Application.platform == RuntimePlatform.Android) { 
            // The int dimensions are divided by a float dpi. If the dpi is reported as 0, the
            // sizes become infinite and the device is classed as TABLET.
            float width = Screen.width/Screen.dpi;
            float height = Screen.height/Screen.dpi;
            float diagonal = Mathf.Sqrt(width*width+height*height);
            if ( diagonal >= TABLET_MINIMUM_DIAGONAL ) {
                currentDevice = DeviceType.TABLET;
            } else {
                currentDevice = DeviceType.PHONE;
            }
        } else if(Application.platform == RuntimePlatform.IPhonePlayer) {
            string deviceName = SystemInfo.deviceName;
            if(deviceName.Contains("iPad")) {
                currentDevice = DeviceType.TABLET;
            } else {
                currentDevice = DeviceType.PHONE;
            }
        } else if(Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer) {
            currentDevice = DeviceType.WEB_PLAYER;
        } else {
            currentDevice = DeviceType.EDITOR;
        }
    }
}
