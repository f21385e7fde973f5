using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

/// <summary>One test for each job of the game, played the way a player would.</summary>
public class JobTests : GameTest
{
	[Fact]
	public void Start_GoesToStoryOnFirstBootAndToTitleOtherwise()
	{
		// With firstBoot 0 the logo leads to Story. At 2.5 seconds the scene is still Logo and its
		// fade is running. By 3.1 seconds the scene has changed.
		Boot("Logo", ("firstBoot", 0));
		Do("wait 2.5");
		Assert.Equal("Logo", Scene);
		Assert.False(FadeFilter.Instance.IsIdle);
		Do("wait 0.6");
		Assert.Equal("Story", Scene);
		// Music clips start at volume 0.00 and are faded in from there.
		Assert.Contains("[audio] play 03 (volume 0.00)", Printed);

		Boot("Logo");
		// On a later boot a tap cuts the logo short, so Title is reached 1.1 seconds after the tap
		// instead of after the full wait.
		Do("tap", "wait 1.1");
		Assert.Equal("Title", Scene);
		Assert.Contains("[audio] play 01 (volume 0.00)", Printed);
	}

	[Fact]
	public void Title_StartsTheRoundAndClearsFirstBoot()
	{
		Boot("Title", ("firstBoot", 0));
		Assert.Contains("[audio] play 01 (volume 0.00)", Printed);
		Assert.True(PrintedStart("[ad] ADGUnitySDK banner hidden"));
		// The interstitial comes between 2.8 and 3.1 seconds after Title loads, so the two waits
		// pin its time from both sides.
		Do("wait 2.8");
		Assert.False(PrintedStart("[ad] ADGInterstitial1 interstitial shown"));
		Do("wait 0.3");
		Assert.True(PrintedStart("[ad] ADGInterstitial1 interstitial shown"));

		Do("click StartButton");
		Assert.Contains("[audio] sound 02 (volume 1.00)", Printed);
		// Starting play clears the first-boot state by storing 1 and records StartDateTime, which
		// the ending tests later use to pick an ending.
		Assert.Equal(1, PlayerPrefs.GetInt("firstBoot"));
		Assert.True(PlayerPrefs.HasKey("StartDateTime"));
		Do("wait 2.1");
		Assert.Equal("Profile", Scene);
		Do("wait 1");
		Assert.Contains("[audio] play 12 (volume 0.00)", Printed);
	}

	[Fact]
	public void Story_TypesTheEpilogueThenMovesToTheNextRound()
	{
		Boot("Story");
		// The epilogue text is typed out over time: at 0.5 seconds it is only partly shown, and a
		// tap completes the line at once.
		Do("wait 0.5");
		Assert.StartsWith("You won", Text("MainContents"));
		Assert.NotEqual("You won the first round.", Text("MainContents"));
		Do("tap");
		Assert.Equal("You won the first round.", Text("MainContents"));
		Assert.Equal("Round1.epilogue1", SpriteName("View/Charactor"));
		Assert.Equal("Round1.epilogueBackground", SpriteName("View/Background"));
		Do("tap", "wait 1");
		Assert.Equal("A letter came.", Text("MainContents"));
		Assert.Equal("Round1.epilogue2", SpriteName("View/Charactor"));

		// The last tap closes round 1. RoundIndex becomes 2, the enemy's HP is set to 4 for round
		// 2, and position 1 of the clear flags (counting from 0) is set.
		Do("tap");
		Assert.Equal(2, PlayerPrefs.GetInt("RoundIndex"));
		Assert.Equal(4, PlayerPrefs.GetInt("EnemyHP"));
		Assert.Equal(4, PlayerPrefs.GetInt("EnemyMaxHP"));
		Assert.Equal("0,1,0,0,0,0,0,0", PlayerPrefs.GetString("RoundClearFlags"));
		Do("wait 2.1");
		Assert.Equal("Profile", Scene);
	}

	[Fact]
	public void Profile_ShowsTheRoundAndStartsTheBattle()
	{
		// RoundIndex 2 picks round 2's title, text, character and music clip 13.
		Boot("Profile", ("RoundIndex", 2));
		Assert.Equal("Round2.title", SpriteName("RoundTitle"));
		Assert.Equal("The second opponent: patient.", Text("ProfileMain"));
		Assert.Equal("Round2.character", SpriteName("Character"));
		Assert.Contains("[audio] play 13 (volume 0.00)", Printed);
		Do("click StartButton", "wait 1.3");
		Assert.Equal("Battle", Scene);
	}

	[Fact]
	public void Attack_HitsTheEnemyAndFillsThePlayer()
	{
		// Boot sets no PlayerHP, so it starts at 0. One attack takes EnemyHP from 6 to 5 and gives
		// the player 1. The buttons stay off while the hit plays out.
		Boot("Battle");
		Do("click SelectLeft");
		Assert.Equal(5, PlayerPrefs.GetInt("EnemyHP"));
		Assert.Equal(1, PlayerPrefs.GetInt("PlayerHP"));
		Assert.False(On("SelectCenter"));
		// After 1.1 seconds the damage sprite shows, sound 06 has played before 08, and the gauges
		// show 1 and 5 cells. By 2.1 seconds the normal sprite, the speech bubble and the buttons
		// are back.
		Do("wait 1.1");
		Assert.StartsWith("Round1.damage", SpriteName("Character"));
		Assert.True(Printed.IndexOf("[audio] sound 06 (volume 1.00)") < Printed.IndexOf("[audio] sound 08 (volume 1.00)"));
		Assert.Equal(1, Cells("PlayerGauge"));
		Assert.Equal(5, Cells("EnemyGauge"));
		Assert.False(Active("Hukidashi"));
		Do("wait 1");
		Assert.Equal("Round1.character", SpriteName("Character"));
		Assert.True(Active("Hukidashi"));
		Assert.True(On("SelectCenter"));

		// A round with one line to say keeps saying it when the bubble changes.
		var speakList = Get<RoundInfoHolder>("RoundInfo/Round1").speakList;
		speakList.RemoveRange(1, speakList.Count - 1);
		var speaking = new System.Threading.Thread(() => Do("wait 6")) { IsBackground = true };
		speaking.Start();
		Assert.True(speaking.Join(TimeSpan.FromSeconds(10)));
		Assert.Equal("Come on!", Text("Hukidashi/Text"));
	}

	[Fact]
	public void Attack_IsRefusedWhenFull()
	{
		// PlayerHP 10 is a full gauge, so the attack is refused: EnemyHP stays at 6, the fail sign
		// and sound 09 come up, and the buttons are back within 5 seconds.
		Boot("Battle", ("PlayerHP", 10));
		Do("click SelectLeft");
		Assert.Equal(6, Save.EnemyHP);
		Assert.True(Active("AttackFail"));
		Assert.Contains("[audio] sound 09 (volume 1.00)", Printed);
		Assert.False(On("SelectRight"));
		Do("wait 5");
		Assert.False(Active("AttackFail"));
		Assert.True(On("SelectRight"));
	}

	[Fact]
	public void Combo_ShowsItsButtonAndDealsItsDamage()
	{
		Boot("Battle");
		// Left, Center and Right in turn bring up the combo button. Three single attacks take
		// EnemyHP from 6 to 3 and PlayerHP from 0 to 3. The combo then deals 2 (3 to 1) without
		// adding to the player.
		Do("click SelectLeft", "wait 2.5", "click SelectCenter", "wait 2.5");
		Assert.False(Active("SelectCombo"));
		Do("click SelectRight", "wait 2.5");
		Assert.True(Active("SelectCombo"));
		Assert.Equal("combo0", SpriteName("SelectCombo"));
		Assert.Equal(3, Save.PlayerHP);
		Do("click SelectCombo");
		Assert.Equal(1, Save.EnemyHP);
		Assert.Equal(3, Save.PlayerHP);
		Do("wait 2.5");
		Assert.Contains("[audio] sound 28 (volume 1.00)", Printed);
		Assert.False(Active("SelectCombo"));
	}

	[Fact]
	public void Recovery_EmptiesThePlayerAndHealsTheEnemyOverTime()
	{
		// PlayerHP drops one step per 15 minutes: 35 minutes gives two steps, 5 to 3. The timer
		// moves forward by the 30 minutes used, keeping the 5 left over. The enemy gains one per
		// 30 minutes: 65 minutes gives two, 2 to 4.
		var playerTimer = DateTime.Now.AddMinutes(-35);
		Boot("Battle", ("PlayerHP", 5), ("PlayerHPTimer", playerTimer), ("EnemyHP", 2), ("EnemyHPTimer", DateTime.Now.AddMinutes(-65)));
		Assert.Equal(3, Save.PlayerHP);
		Assert.Equal(playerTimer.AddMinutes(30), Save.PlayerHPTimer);
		Assert.Equal(4, Save.EnemyHP);
		Assert.Equal(3, PlayerPrefs.GetInt("PlayerHP"));
		Assert.Equal(3, Cells("PlayerGauge"));
		Assert.Equal(4, Cells("EnemyGauge"));

		// Setting the timer 16 minutes back makes one more 15-minute step due on the next frame, 3
		// to 2.
		Save.PlayerHPTimer = DateTime.Now.AddMinutes(-16);
		Do("wait 0.1");
		Assert.Equal(2, Save.PlayerHP);
		Assert.Equal(2, Cells("PlayerGauge"));
	}

	[Fact]
	public void BonusStage_StartsAfterAShareAndEnds()
	{
		// bonusStagePeriod is in minutes: the banner counts down and the stage lasts one minute.
		TuningValues.Instance.bonusStagePeriod = 1;
		// PlayerHP 9 plus one attack fills the gauge to 10, which offers the bonus banner. Its
		// countdown starts at about 60 seconds because the period is one minute.
		Boot("Battle", ("PlayerHP", 9));
		Do("click SelectLeft", "wait 2.5");
		Assert.True(Active("BonusBanner"));
		Assert.InRange(int.Parse(Text("BonusBanner/CountdownText")), 50, 60);
		Do("click BonusBanner/ShareButton");
		Assert.True(Active("SNSPanel"));
		Do("click SNSPanel/FacebookButton");
		// The Facebook share saves its picture as share1.png in the save folder and closes the
		// panel.
		var image = Path.Combine(saveFolder, "share1.png");
		Assert.Contains("[share] Facebook: Fighting Round1! Help me! http://apps.studio.example/hangeki/ image " + image, Printed);
		Assert.True(File.Exists(image));
		Assert.False(Active("SNSPanel"));

		// The bonus stage begins after the app is paused and resumed. It empties the player's
		// gauge to 0 and stores LastBonusDateTime. After 30 seconds it is still on; after 60 the
		// round's background and music clip 12 return.
		Do("pause", "resume", "wait 1.1");
		Assert.Contains("[audio] play 23 (volume 0.00)", Printed);
		Assert.Equal("bonus.background", SpriteName("Background"));
		Assert.Equal(0, Save.PlayerHP);
		Assert.NotNull(Save.LastBonusDateTime);
		Assert.Equal(0, Cells("PlayerGauge"));
		Do("wait 30");
		Assert.Equal("bonus.background", SpriteName("Background"));
		Do("wait 30");
		Assert.Equal("Round1.background", SpriteName("Background"));
		Assert.Equal("[audio] play 12 (volume 0.00)", Printed.Last(line => line.StartsWith("[audio] play")));
	}

	[Fact]
	public void BonusStage_StartsOnTheIosCallbackAfterALineShare()
	{
		Boot("Battle", ("PlayerHP", 9));
		// A LINE share only opens a URL with the message URL-encoded. The bonus then starts when
		// the iOS callback message reaches BattleController.
		Do("click SelectLeft", "wait 2.5", "click BonusBanner/ShareButton", "click SNSPanel/LineButton");
		Assert.Contains("[url] line://msg/text/Fighting+Round1!+Help+me!+http%3a%2f%2fapps.studio.example%2fhangeki%2f", Printed);
		Do("send BattleController Callback_SocialConnector done", "wait 1.1");
		Assert.Equal("bonus.background", SpriteName("Background"));
	}

	[Fact]
	public void BonusStage_IsNotOfferedWithinTheInterval()
	{
		// A bonus 10 minutes ago blocks the banner even though the attack fills the gauge to 10.
		Boot("Battle", ("PlayerHP", 9), ("LastBonusDateTime", DateTime.Now.AddMinutes(-10)));
		Do("click SelectLeft", "wait 2.5");
		Assert.False(Active("BonusBanner"));
	}

	[Fact]
	public void RoundClear_ShowsTheLetterAndMovesToTheStory()
	{
		// With EnemyHP 1, one attack ends the round. Sound 10 plays at 1.1 seconds and the letter
		// is up by 2.1 with the buttons off. Music 11 starts by 5.6 seconds. The letter text,
		// which carries today's month and day, and the share panel show by 7.6.
		Boot("Battle", ("EnemyHP", 1));
		Do("click SelectLeft", "wait 1.1");
		Assert.Contains("[audio] sound 10 (volume 1.00)", Printed);
		Do("wait 1");
		Assert.True(Active("LetterCanvas"));
		Assert.False(On("SelectLeft"));
		Do("wait 3.5");
		Assert.Contains("[audio] play 11 (volume 0.00)", Printed);
		Assert.False(Active("SNSPanel2"));
		Do("wait 2");
		var today = DateTime.Now;
		Assert.Equal(today.Month + "月" + today.Day + "日at the station", Text("LetterCanvas/TextCanvas/MainText"));
		Assert.True(Active("SNSPanel2"));
		Do("click SNSPanel2/TwitterButton");
		Assert.True(PrintedStart("[share] Twitter: I cleared Round1!"));
		Do("click SNSPanel2/NextButton", "wait 2.1");
		Assert.Equal("Story", Scene);
	}

	[Fact]
	public void Kitchen_PlaysItsSoundAndShowsAnAd()
	{
		Boot("Battle");
		Do("click KitchenButton");
		Assert.Contains("[audio] sound 22 (volume 1.00)", Printed);
		Assert.True(PrintedStart("[ad] ADGInterstitial1 interstitial shown"));
	}

	[Fact]
	public void Diary_PagesThroughClearedRoundsAndEndings()
	{
		// The round and ending flags unlock the pages walked here: Round1, Round2, then the normal
		// ending, which is position 1 of the ending flags. The first page has nothing to its left,
		// so noImage shows there and the left button is off.
		Boot("Diary", ("RoundClearFlags", "1,1,1,0,0,0,0,0"), ("EndingFlags", "0,1,0"));
		Assert.Equal("The first opponent: quick and hungry.", Text("MainContents"));
		Assert.Equal("noImage", SpriteName("ScrollPanel/LeftImage"));
		Assert.Equal("Round1.character", SpriteName("ScrollPanel/CenterImage"));
		Assert.Equal("Round2.character", SpriteName("ScrollPanel/RightImage"));
		Assert.False(On("Frame/LeftButton"));
		Assert.True(On("Frame/RightButton"));
		Assert.True(PrintedStart("[ad] ADGInterstitial2 interstitial shown"));

		// On an ending page the frame image is turned off and only the left button works.
		Do("click Frame/RightButton", "wait 0.6", "click Frame/RightButton", "wait 0.6");
		Assert.Equal("Normal ending.", Text("MainContents"));
		Assert.Equal("NormalEnd.background", SpriteName("Background"));
		Assert.False(Get<Image>("Frame/FrameImage").enabled);
		Assert.True(On("Frame/LeftButton"));
		Assert.False(On("Frame/RightButton"));
		Do("click TwitterButton");
		Assert.True(PrintedStart("[share] Twitter: I cleared NormalEnd!"));
		Do("click BackButton");
		Assert.Equal("Battle", Scene);
	}

	[Fact]
	public void Diary_ShowsUnknownWhenNothingIsUnlocked()
	{
		// With every flag 0 there is only a placeholder page, and neither button works.
		Boot("Diary");
		Assert.Equal("[？？？]\n？？？", Text("MainContents"));
		Assert.False(On("Frame/LeftButton"));
		Assert.False(On("Frame/RightButton"));
	}

	[Fact]
	public void Tutorial_PagesAndReturnsToWhereItWasOpened()
	{
		Boot("Battle");
		// The tutorial opens on its first page with the left button off. Right and Left step
		// between pages. Right on the last page goes back to Battle, where the tutorial was
		// opened.
		Do("click TutorialButton", "wait 0.1");
		Assert.Equal("Tutorial", Scene);
		Assert.False(On("Canvas/LeftButton"));
		Do("click Canvas/RightButton");
		Assert.Equal("tutorial2", SpriteName("Canvas/TutorialImage"));
		Assert.True(On("Canvas/LeftButton"));
		Do("click Canvas/LeftButton");
		Assert.Equal("tutorial1", SpriteName("Canvas/TutorialImage"));
		Assert.False(On("Canvas/LeftButton"));
		Do("click Canvas/RightButton", "click Canvas/RightButton", "click Canvas/RightButton");
		Assert.Equal("Battle", Scene);

		// Opened after Story, the tutorial's close button leads on to Profile rather than back to
		// Story.
		Boot("Tutorial", ("PreSceneName", "Story"));
		Do("click Canvas/CloseButton", "wait 2.1");
		Assert.Equal("Profile", Scene);
	}

	[Fact]
	public void Ending_FollowsRound7AndRetryGoesToTitle()
	{
		// Finishing round 7 goes to Ending. A start 10 hours ago gives the good ending and sets
		// ending flag 0. Round-clear flag 7 is set and RoundIndex goes back to 1.
		Boot("Story", ("RoundIndex", 7), ("StartDateTime", DateTime.Now.AddHours(-10)));
		Do("wait 1", "tap", "wait 2", "tap", "wait 2.1");
		Assert.Equal("Ending", Scene);
		Assert.Equal("1,0,0", PlayerPrefs.GetString("EndingFlags"));
		Assert.Equal("1,0,0,0,0,0,0,1", PlayerPrefs.GetString("RoundClearFlags"));
		Assert.Equal(1, PlayerPrefs.GetInt("RoundIndex"));
		Assert.Equal("GoodEnd.background", SpriteName("Background"));
		Assert.Contains("[audio] play 19 (volume 0.00)", Printed);

		// The letter appears 5.2 seconds after the ending loads, and a tap shows its whole text.
		// Clicking it closes it within 3.1 seconds and shows Retry, which returns to Title with
		// firstBoot 0.
		Do("wait 5.2");
		Assert.True(Active("LetterCanvas"));
		Do("tap");
		Assert.Equal("You did it in time.\r\nEveryone smiled.", Text("LetterCanvas/MainContents"));
		Do("click LetterCanvas/MainContents", "wait 3.1");
		Assert.False(Active("LetterCanvas"));
		Assert.True(Active("RetryButton"));
		Do("click RetryButton", "wait 2.1");
		Assert.Equal("Title", Scene);
		Assert.Equal(0, PlayerPrefs.GetInt("firstBoot"));
	}

	[Fact]
	public void Ending_DependsOnThePlayTime()
	{
		// A start 120 hours ago gives the normal ending and 200 hours the bad one. With no
		// StartDateTime saved, the normal ending is chosen. Each Boot deletes the prefs file, so
		// flags from one case never carry into the next.
		foreach (var (hours, ending, flags) in new (int?, string, string)[] { (120, "NormalEnd", "0,1,0"), (200, "BadEnd", "0,0,1"), (null, "NormalEnd", "0,1,0") })
		{
			Boot("Ending", hours == null ? new (string, object)[0] : new (string, object)[] { ("StartDateTime", DateTime.Now.AddHours(-hours.Value)) });
			Assert.Equal(ending + ".background", SpriteName("Background"));
			Assert.Equal(flags, PlayerPrefs.GetString("EndingFlags"));
		}
	}

	[Fact]
	public void Debug_EditsTheSaveAndReturns()
	{
		// Passing the DateTime in saved makes Boot store it as its ToBinary number, which the
		// Debug scene shows as "2026/01/02\n03:04:05".
		Boot("Title", ("StartDateTime", new DateTime(2026, 1, 2, 3, 4, 5)));
		Assert.False(Active("DebugLog"));
		Do("click DebugLogButton");
		Assert.StartsWith("[Debug Log]", Text("DebugLog"));
		Do("click DebugLogButton");
		Assert.False(Active("DebugLog"));

		// No wait: the new scene is started before the next command reaches it.
		Do("click DebugButton");
		Assert.Equal("Debug", Scene);
		Assert.Equal("1", Get<InputField>("RoundIndex").text);
		Assert.Equal("2026/01/02\n03:04:05", Text("StartDateTimePanel/Value"));
		// Typed values are limited and converted. RoundIndex 9 becomes 7. BGMVolume 150 shows as
		// 100 and is saved as 1. PlayerHP 0 clears its timer and 4 sets one. FadePeriod goes into
		// TuningValues.
		Do("type RoundIndex 9", "type BGMVolume 150", "type PlayerHP 0", "type FadePeriod 1.5");
		Assert.Equal("7", Get<InputField>("RoundIndex").text);
		Assert.Equal(7, Save.RoundIndex);
		Assert.Equal("100", Get<InputField>("BGMVolume").text);
		Assert.Equal(1f, Save.BGMVolume);
		Assert.Null(Save.PlayerHPTimer);
		Assert.Equal(1.5f, TuningValues.Instance.fadePeriod);
		Do("type PlayerHP 4");
		Assert.Equal(4, Save.PlayerHP);
		Assert.NotNull(Save.PlayerHPTimer);
		Do("click ReturnButton");
		Assert.Equal("Title", Scene);
		Assert.Equal(7, PlayerPrefs.GetInt("RoundIndex"));
	}

	[Fact]
	public void Debug_SaveAndInitDataQuit()
	{
		// The save button writes PlayerPrefs.txt, where an int is stored as key, "i" and value
		// separated by tabs, and then quits. InitData leaves the file empty and also quits.
		Boot("Debug");
		Do("type RoundIndex 3", "click SaveButton");
		Assert.True(Engine.Quitted);
		var prefs = File.ReadAllText(Path.Combine(saveFolder, "PlayerPrefs.txt"));
		Assert.Contains("RoundIndex\ti\t3", prefs);

		Boot("Debug");
		Do("click InitDataButton");
		Assert.True(Engine.Quitted);
		Assert.Equal("", File.ReadAllText(Path.Combine(saveFolder, "PlayerPrefs.txt")));
	}

	[Fact]
	public void SavedProgress_ComesBackAfterARestart()
	{
		// After quitting, Program.Start on the same folder restores the first-boot state, HP
		// values, timer and last scene from the saved prefs.
		Boot("Battle");
		Do("click SelectLeft", "quit");
		Program.Start(saveFolder);
		Assert.False(Save.IsFirstBoot);
		Assert.Equal(1, Save.RoundIndex);
		Assert.Equal(1, Save.PlayerHP);
		Assert.Equal(5, Save.EnemyHP);
		Assert.NotNull(Save.PlayerHPTimer);
		Assert.Equal("Battle", Save.PreSceneName);

		// In debug mode TuningValues changes survive a restart once SaveAll has run. With
		// DeleteAllData the next start wipes everything: fadePeriod goes back to 2, first boot is
		// set again, and PlayerHP is 0.
		Scenes.DebugMode = true;
		Program.Start(saveFolder);
		TuningValues.Instance.fadePeriod = 1.25f;
		Save.SaveAll();
		Program.Start(saveFolder);
		Assert.Equal(1.25f, TuningValues.Instance.fadePeriod);
		Scenes.DeleteAllData = true;
		Program.Start(saveFolder);
		Assert.Equal(2f, TuningValues.Instance.fadePeriod);
		Assert.True(Save.IsFirstBoot);
		Assert.Equal(0, Save.PlayerHP);
	}

	[Fact]
	public void Sound_PlaysFadesAndStopsByClipName()
	{
		Boot("Tutorial");
		var sound = SoundManager.Instance;
		// An unknown clip name throws ArgumentException, while an empty name plays nothing and
		// prints no line.
		Assert.Throws<ArgumentException>(() => sound.PlaySE("nothing"));
		Assert.Throws<ArgumentException>(() => sound.FadeInBGM("nothing"));
		var count = Printed.Count;
		sound.PlaySE("");
		sound.PlayBGM("");
		Assert.Equal(count, Printed.Count);

		Func<string, AudioSource> source = name => sound.gameObject.GetComponentsInChildren<AudioSource>().Single(a => a.clip?.name == name);
		// FadeInBGM brings clip 12 up to 0.8 within 1.1 seconds. FadeOutFadeInBGM stops 12 and
		// starts 13 at volume 0. ChangeBGMVolume then moves 13 to 0.5.
		sound.FadeInBGM("12", 1f);
		Do("wait 1.1");
		Assert.Equal(0.8f, source("12").volume, 3);
		sound.FadeOutFadeInBGM("13", 1f);
		Do("wait 1.1");
		Assert.Contains("[audio] stop 12", Printed);
		Assert.Contains("[audio] play 13 (volume 0.00)", Printed);
		sound.ChangeBGMVolume(0.5f, 1f);
		Do("wait 2.1");
		Assert.Equal(0.5f, source("13").volume, 3);
		sound.StopBGM();
		Assert.False(sound.IsPlay);

		Do("click Canvas/RightButton");
		Assert.Contains("[audio] sound click1 (volume 1.00)", Printed);
	}

	[Fact]
	public void Ads_AreSetUpAtStartAndHiddenAndShownByTheScenes()
	{
		// All four ad units are set up when the logo scene starts, each with its location number.
		// The second interstitial gets span 3 and a white background.
		Boot("Logo");
		Assert.Contains("[ad] ADGUnitySDK banner shown (TOP SP, location 20001)", Printed);
		Assert.Contains("[ad] ADGBottom banner shown (BOTTOM SP, location 20002)", Printed);
		Assert.Contains("[ad] ADGInterstitial1 interstitial ready (location 20003)", Printed);
		Assert.Contains("[ad] ADGInterstitial2 interstitial ready (location 20004)", Printed);
		Assert.Equal(3, ADGInterstitial2.Span);
		Assert.Equal((int)AdGenerationManager.BackgroundType.White, ADGInterstitial2.BackgroundType);

		// The tutorial opened from Battle hides the bottom banner, and its close button shows the
		// banner again.
		Boot("Tutorial", ("PreSceneName", "Battle"));
		Assert.True(PrintedStart("[ad] ADGBottom banner hidden"));
		Do("click Canvas/CloseButton");
		Assert.True(PrintedStart("[ad] ADGBottom banner shown"));
	}

	[Fact]
	public void Error_IsShownWithoutReactions()
	{
		// Everything under Resources except paths containing "Reaction" is copied into the save
		// folder and used as the resources path. Battle then goes to the Error scene. Dispose
		// restores the path and deletes the copy, and expectErrors keeps the logged errors from
		// failing the test.
		expectErrors = true;
		var copy = Path.Combine(saveFolder, "Resources");
		foreach (var file in Directory.GetFiles(Engine.ResourcesPath, "*", SearchOption.AllDirectories).Where(f => !f.Contains("Reaction")))
		{
			var target = Path.Combine(copy, Path.GetRelativePath(Engine.ResourcesPath, file));
			Directory.CreateDirectory(Path.GetDirectoryName(target));
			File.Copy(file, target);
		}
		Engine.ResourcesPath = copy;
		Boot("Battle");
		Do("wait 0.1");
		Assert.Equal("Error", Scene);
	}
}
