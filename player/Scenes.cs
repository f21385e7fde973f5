/*
 * Scenes are built in code when the Engine loads them, each by a builder registered under its
 * name. Every builder starts from Common, which makes the GameSystem object with the components
 * all scenes share and, where asked, the debug buttons and the RoundInfo data; it then adds its
 * controller on an object named after the controller type, sets the controller's inspector fields
 * and makes the named objects and buttons around it. Awake for each component added while a
 * builder runs waits until the builder returns, so a controller can look up objects made after it.
 * Register must run before the first scene loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

/// <summary>
/// Builds each scene when it is loaded, as Unity's scene files would: the objects, the components,
/// the inspector's values and the buttons' wiring that the game's scripts look up.
/// </summary>
public static class Scenes
{
	/// <summary>SaveData's two inspector switches.</summary>
	public static bool DebugMode;
	public static bool DeleteAllData;

	/// <summary>
	/// A name with no builder is only logged as an error when loaded; registering a name again
	/// replaces its builder.
	/// </summary>
	public static void Register()
	{
		Engine.RegisterScene(ConstNames.SCENE_LOGO, Logo);
		Engine.RegisterScene(ConstNames.SCENE_TITLE, Title);
		Engine.RegisterScene(ConstNames.SCENE_STORY, Story);
		Engine.RegisterScene(ConstNames.SCENE_PROFILE, Profile);
		Engine.RegisterScene(ConstNames.SCENE_BATTLE, Battle);
		Engine.RegisterScene(ConstNames.SCENE_DIARY, Diary);
		Engine.RegisterScene(ConstNames.SCENE_TUTORIAL, Tutorial);
		Engine.RegisterScene(ConstNames.SCENE_ENDING, Ending);
		Engine.RegisterScene(ConstNames.SCENE_DEBUG, Debug);
		// The error scene has no method of its own: ErrorController sits on the GameSystem object
		// itself.
		Engine.RegisterScene(ConstNames.SCENE_ERROR, () => Common(false, false).AddComponent<ErrorController>());
	}

	#region pieces

	/// <summary>
	/// The game's scripts and the player's click and type commands find objects by these names, so
	/// a rename here breaks those lookups.
	/// </summary>
	private static GameObject Obj(string name, GameObject parent = null)
	{
		return new GameObject(name, parent);
	}

	private static T Add<T>(string name, GameObject parent = null) where T : Component
	{
		return Obj(name, parent).AddComponent<T>();
	}

	// A blank placeholder for a sprite that only the inspector assigns.
	private static Sprite Blank(string name)
	{
		return new Sprite { name = name };
	}

	/// <summary>
	/// With clickSound, the button also gets a ClickSound component, whose OnClick is added as a
	/// listener before the handler.
	/// </summary>
	private static Button Button(string name, Action onClick, GameObject parent = null, bool clickSound = false)
	{
		var button = Add<Button>(name, parent);
		if (clickSound)
		{
			button.onClick.AddListener(button.gameObject.AddComponent<ClickSound>().OnClick);
		}
		button.onClick.AddListener(() => onClick());
		return button;
	}

	/// <summary>
	/// The object is named after the type, e.g. BattleController, and returned so Battle can add
	/// SubLayerController beside it.
	/// </summary>
	private static GameObject Controller<T>(out T controller) where T : Component
	{
		var gameObject = Obj(typeof(T).Name);
		controller = gameObject.AddComponent<T>();
		return gameObject;
	}

	/// <summary>
	/// What every scene holds: the object with SaveData, SoundManager, FadeFilter and
	/// AdGenerationManager, and where asked the debug buttons and RoundInfo.
	/// </summary>
	private static GameObject Common(bool debugButtons, bool roundInfo)
	{
		// A fresh GameSystem each time, since LoadScene destroys the previous scene's root objects
		// unless they are kept.
		var system = Obj("GameSystem");
		var save = system.AddComponent<SaveData>();
		// Copied when the scene is built, so a change to the switches reaches only scenes built
		// later.
		save.debugMode = DebugMode;
		save.deleteAllData = DeleteAllData;
		system.AddComponent<SoundManager>();
		system.AddComponent<FadeFilter>();
		var ads = system.AddComponent<AdGenerationManager>();
		// Placeholder IDs; the inter lists below each hold two entries, kept in matching order.
		ads.TopIosLocationID = "10001";
		ads.TopAndroidLocationID = "20001";
		ads.TopAdType = AdGenerationManager.AdType.SP;
		ads.BottomIosLocationID = "10002";
		ads.BottomAndroidLocationID = "20002";
		ads.BottomAdType = AdGenerationManager.AdType.SP;
		ads.IosInterLocationID = new List<string> { "10003", "10004" };
		ads.AndroidInterLocationID = new List<string> { "20003", "20004" };
		ads.Background = new List<AdGenerationManager.BackgroundType> { AdGenerationManager.BackgroundType.Normal, AdGenerationManager.BackgroundType.White };
		ads.CloseButton = new List<AdGenerationManager.CloseButtonType> { AdGenerationManager.CloseButtonType.Japanese1, AdGenerationManager.CloseButtonType.English1 };
		ads.Span = new List<int> { 1, 3 };

		if (debugButtons)
		{
			// Only Title, Battle and Diary ask for these; they are root objects of their own, not
			// children of GameSystem.
			var debugManager = Add<DebugManager>("DebugManager");
			Add<Text>("DebugLog");
			Button("DebugButton", debugManager.OnClick_Debug);
			Button("DebugLogButton", debugManager.OnClick_DebugLogOpen);
		}
		if (roundInfo)
		{
			RoundInfo();
		}
		return system;
	}

	private static void RoundInfo()
	{
		// Each round is a RoundInfoHolder child of RoundInfo, in this order: Prologue, Round1 to
		// Round7, then the three endings.
		var root = Obj("RoundInfo");
		Round(root, "Prologue", "Prologue", "How it all began.", "Hello.|Who are you?", "at the gate", "It was a quiet town.|Then the first one came.", "03", 1);
		// Round1 alone names an SNS upload image; every other round keeps the empty default.
		Round(root, "Round1", "Round 1", "The first opponent: quick and hungry.", "Come on!|Is that all?|I'm still here.", "at the station", "You won the first round.|A letter came.", "12", 6, "share1");
		Round(root, "Round2", "Round 2", "The second opponent: patient.", "Slowly.|Not yet.", "by the river", "The second one left.", "13", 4);
		Round(root, "Round3", "Round 3", "The third opponent: loud.", "Ha!|Louder!", "at the market", "The market went quiet.", "14", 4);
		Round(root, "Round4", "Round 4", "The fourth opponent: shy.", "Um...|Sorry.", "in the library", "The library closed.", "15", 5);
		Round(root, "Round5", "Round 5", "The fifth opponent: proud.", "Kneel.|Hmph.", "at the castle", "The castle fell.", "16", 5);
		Round(root, "Round6", "Round 6", "The sixth opponent: tired.", "Yawn.|Five more minutes.", "on the hill", "The hill was still.", "17", 6);
		Round(root, "Round7", "Round 7", "The last opponent.", "So you came.|This is the end.", "at the top", "It was over.|Everyone went home.", "18", 6);
		// The endings have an empty title and appointment and a maxHP of 1.
		Round(root, "GoodEnd", "", "Good ending: quick and kind.", "Thank you.|See you.", "", "You did it in time.|Everyone smiled.", "19", 1);
		Round(root, "NormalEnd", "", "Normal ending.", "Well.|Bye.", "", "It took a while.|Still, it ended.", "20", 1);
		Round(root, "BadEnd", "", "Bad ending: too late.", "Too late.|Goodbye.", "", "It took too long.|Nobody was left.", "21", 1);
	}

	// Placeholder round data: speak and epilogue lines are separated by '|'.
	private static void Round(GameObject root, string name, string title, string profile, string speak, string appointment, string epilogue, string bgmName, int maxHP, string snsUploadImage = "")
	{
		var holder = Add<RoundInfoHolder>(name, root);
		holder.maxHP = maxHP;
		holder.enemyHealingInterval = 30;
		holder.roundTitle = title;
		holder.roundTitleImage = Blank(name + ".title");
		holder.profile = profile;
		// Split on '|': Round2's "Slowly.|Not yet." gives two lines.
		holder.speakList = speak.Split('|').ToList();
		holder.appointment = appointment;
		// The epilogue stays one text with CRLF breaks but gets one placeholder image per line;
		// Round1's two lines give Round1.epilogue1 and Round1.epilogue2.
		holder.epilogue = epilogue.Replace("|", "\r\n");
		holder.epilogueImageList = epilogue.Split('|').Select((line, i) => Blank(name + ".epilogue" + (i + 1))).ToList();
		holder.epilogueBackgroundImage = Blank(name + ".epilogueBackground");
		holder.characterDefaultImage = Blank(name + ".character");
		holder.characterDamageImageList = new List<Sprite> { Blank(name + ".damage1"), Blank(name + ".damage2") };
		holder.backgroundImage = Blank(name + ".background");
		holder.hukidashi = Blank(name + ".hukidashi");
		holder.bgmName = bgmName;
		holder.wordsColor = Color.black;
		// Built from the object name, e.g. "Fighting Round3! Help me!".
		holder.snsPostMessage1 = "Fighting " + name + "! Help me!";
		holder.snsPostMessage2 = "I cleared " + name + "!";
		holder.snsUploadImage = snsUploadImage;
	}

	#endregion

	#region scenes

	private static void Logo()
	{
		Common(false, false);
		// Which of the two names is loaded next is left to LogoController.
		Controller(out LogoController logo);
		logo.NextScenesName1 = ConstNames.SCENE_TITLE;
		logo.NextScenesName2 = ConstNames.SCENE_STORY;
	}

	private static void Title()
	{
		Common(true, true);
		Controller(out TitleController title);
		Button("StartButton", title.OnClick_Start);
	}

	private static void Story()
	{
		Common(false, true);
		Controller(out StoryController story);
		Add<Text>("MainContents");
		var view = Obj("View");
		Add<SpriteRenderer>("Charactor", view);
		Add<SpriteRenderer>("Background", view);
	}

	private static void Profile()
	{
		Common(false, true);
		Controller(out ProfileController profile);
		Add<Image>("RoundTitle");
		Add<Text>("ProfileMain");
		Add<SpriteRenderer>("Character");
		Button("StartButton", profile.OnClick_Start);
	}

	private static void Battle()
	{
		Common(true, true);
		// battle is the controller's object; SubLayerController is added beside BattleController,
		// and the bonus banner's share and close buttons call into it.
		var battle = Controller(out BattleController controller);
		var subLayer = battle.AddComponent<SubLayerController>();
		controller.bonusBackground = Blank("bonus.background");
		controller.comboImageList = new List<Sprite> { Blank("combo0"), Blank("combo1") };
		controller.damageActionList = new List<Sprite> { Blank("damage.normal"), Blank("damage.combo"), Blank("damage.bonus") };
		controller.AttackFail = Obj("AttackFail");
		// AttackFail is handed to the controller directly, as a root object with its own Text.
		controller.AttackFail.AddComponent<Text>().text = "Too full to eat any more!";
		foreach (var name in new[] { "Character", "CutinPlayer", "Background", "DamageAction" })
		{
			Add<SpriteRenderer>(name);
		}
		Button("KitchenButton", controller.OnClick_KitchenButton);
		Button("DiaryButton", controller.OnClick_DiaryButton);
		Button("TutorialButton", controller.OnClick_TutorialButton);

		var hukidashi = Obj("Hukidashi");
		hukidashi.AddComponent<Image>();
		Add<Text>("Text", hukidashi);

		controller.AttackButtonList = new List<Button>();
		// Each select button gets a Label text child and joins AttackButtonList in left, center,
		// right order.
		foreach (var (name, onClick) in new (string, Action)[] { ("SelectLeft", controller.OnClick_SelectLeft),
			("SelectCenter", controller.OnClick_SelectCenter), ("SelectRight", controller.OnClick_SelectRight) })
		{
			var select = Button(name, onClick);
			Add<Text>("Label", select.gameObject);
			controller.AttackButtonList.Add(select);
		}
		// SelectCombo also answers clicks but stays out of AttackButtonList, and carries an Image.
		Button("SelectCombo", controller.OnClick_SelectCombo).gameObject.AddComponent<Image>();

		foreach (var gauge in new[] { "PlayerGauge", "EnemyGauge" })
		{
			var root = Obj(gauge);
			for (int i = 1; i <= Gauge.GAUGE_MAX; i++)
			{
				// Cells are children of their gauge, padded to two digits (cell 7 is 07), and hold
				// no component.
				Obj(i.ToString("00"), root);
			}
		}

		var letter = Obj("LetterCanvas");
		Add<Image>("EmptyPanel", letter);
		var textCanvas = Obj("TextCanvas", letter);
		Add<Image>("LetterImage", textCanvas);
		Add<Text>("MainText", textCanvas);

		// The two panels carry the same share buttons under the same names, told apart only by
		// their parent; SNSPanel2 alone adds NextButton.
		foreach (var name in new[] { "SNSPanel", "SNSPanel2" })
		{
			var panel = Obj(name);
			Button("FacebookButton", controller.OnClick_FacebookButton, panel);
			Button("TwitterButton", controller.OnClick_TwitterButton, panel);
			Button("LineButton", controller.OnClick_LineButton, panel);
			if (name == "SNSPanel2")
			{
				Button("NextButton", controller.MoveNextScene, panel);
			}
		}

		var banner = Obj("BonusBanner");
		Add<Text>("CountdownText", banner);
		Button("ShareButton", subLayer.SetSnsPanelActive, banner);
		Button("CloseButton", subLayer.OnClick_CloseButton, banner);
	}

	private static void Diary()
	{
		Common(true, true);
		Controller(out DiaryController diary);
		diary.noImageSprite = Blank("noImage");
		Add<Text>("MainContents");
		var scroll = Obj("ScrollPanel");
		// The three page images sit at x offsets of -300, 0 and 300, all at height 40.
		Add<Image>("LeftImage", scroll).rectTransform.anchoredPosition = new Vector2(-300f, 40f);
		Add<Image>("CenterImage", scroll).rectTransform.anchoredPosition = new Vector2(0f, 40f);
		Add<Image>("RightImage", scroll).rectTransform.anchoredPosition = new Vector2(300f, 40f);
		// Of the images in this scene, only Background starts with a sprite.
		Add<Image>("Background").sprite = Blank("diary.background");
		var frame = Obj("Frame");
		Add<Image>("FrameImage", frame);
		// Every button in Diary plays a click sound.
		Button("LeftButton", diary.OnClick_LeftButton, frame, true);
		Button("RightButton", diary.OnClick_RightButton, frame, true);
		Button("BackButton", diary.OnClick_Back, null, true);
		Button("FacebookButton", diary.OnClick_FacebookButton, null, true);
		Button("TwitterButton", diary.OnClick_TwitterButton, null, true);
		Button("LineButton", diary.OnClick_LineButton, null, true);
	}

	private static void Tutorial()
	{
		Common(false, false);
		Controller(out TutorialController tutorial);
		// Three placeholder pages; the buttons below all play a click sound.
		tutorial.TutorialImageList = new List<Sprite> { Blank("tutorial1"), Blank("tutorial2"), Blank("tutorial3") };
		var canvas = Obj("Canvas");
		Add<Image>("TutorialImage", canvas);
		Button("LeftButton", tutorial.OnClick_LeftButton, canvas, true);
		Button("RightButton", tutorial.OnClick_RightButton, canvas, true);
		Button("CloseButton", tutorial.OnClick_CloseButton, canvas, true);
	}

	private static void Ending()
	{
		Common(false, true);
		Controller(out EndingController ending);
		var letter = Obj("LetterCanvas");
		Add<Image>("EmptyPanel", letter);
		var contents = Obj("MainContents", letter);
		contents.AddComponent<Text>();
		// The letter's text is itself clickable: a bare Button on MainContents calls OnClick_Text,
		// with no click sound.
		contents.AddComponent<Button>().onClick.AddListener(ending.OnClick_Text);
		Button("RetryButton", ending.OnClick_Retry);
		Add<SpriteRenderer>("Background");
	}

	private static void Debug()
	{
		Common(false, false);
		Controller(out DebugController debug);
		// The scroll content object is named by a field of DebugController, so that component must
		// be added first; the input fields below hang under it.
		var contents = Obj(debug.scrollContentsName);
		foreach (var name in new[] { "RoundIndex", "PlayerHP", "EnemyHP", "EnemyMaxHP", "BGMVolume", "SEVolume",
			"PlayerHPRecoveryTime", "ChangeDamagePeriod", "CommandHistoryPeriod", "SpeakChangePeriod", "ComboChancePeriod",
			"BonusStagePeriod", "BonusStageInterval", "SNSSharePeriod", "FadePeriod" })
		{
			Add<InputField>(name, contents);
		}
		// Both panels hold a child Text named Value; only the parent's name tells them apart.
		Add<Text>("Value", Obj("StartDateTimePanel"));
		Add<Text>("Value", Obj("RoundStartDateTimePanel"));
		Button("InitDataButton", debug.OnClick_InitData, null, true);
		Button("SaveButton", debug.OnClick_Save, null, true);
		Button("ReturnButton", debug.OnClick_Return, null, true);
	}

	#endregion
}
