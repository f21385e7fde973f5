/*
 * Keeps the game's progress and settings in memory and persists them to PlayerPrefs. AwakeAtOnce,
 * run once by the singleton base, optionally wipes all prefs in debug mode and then loads every
 * value; SaveAll writes them all back and flushes. The properties expose the fields, except the
 * two volumes, which live on SoundManager, so that singleton must exist whenever they are read or
 * written. Nullable DateTimes go through SaveDateTime and LoadDateTime, where a missing key means
 * null.
 */
using System;
using UnityEngine;

public class SaveData : SingletonMonoBehaviour<SaveData>
{
	/// <summary>
	/// Only with debugMode set does deleteAllData wipe prefs at start, and only then are
	/// TuningValues saved and loaded too.
	/// </summary>
	public bool debugMode;
	public bool deleteAllData;

	/// <summary>
	/// PlayerPrefs key names; renaming one leaves previously saved values under the old name,
	/// unread.
	/// </summary>
	private const string KEY_FIRST_BOOT = "firstBoot";
	private const string KEY_START_DATETIME = "StartDateTime";
	private const string KEY_ROUND_START_DATETIME = "RoundStartDateTime";
	private const string KEY_ROUND_INDEX = "RoundIndex";
	private const string KEY_PLAYER_HP = "PlayerHP";
	private const string KEY_PLAYER_HP_TIMER = "PlayerHPTimer";
	private const string KEY_ENEMY_HP = "EnemyHP";
	private const string KEY_ENEMY_MAX_HP = "EnemyMaxHP";
	private const string KEY_ENEMY_HP_TIMER = "EnemyHPTimer";
	private const string KEY_ROUND_CLEAR_FLAGS = "RoundClearFlags";
	private const string KEY_ENDING_FLAGS = "EndingFlags";
	private const string KEY_BGM_VOLUME = "BGMVolume";
	private const string KEY_SE_VOLUME = "SEVolume";
	private const string KEY_LAST_BONUS_DATETIME = "LastBonusDateTime";
	private const string KEY_PRE_SCENE_NAME = "PreSceneName";

	private bool firstBoot = true;
	private DateTime? startDateTime = null;
	private DateTime? roundStartDateTime = null;
	private int roundIndex = 0;
	private int playerHP = 0;
	private DateTime? playerHPTimer = null;
	private int enemyHP = 0;
	private int enemyMaxHP = 0;
	private DateTime? enemyHPTimer = null;
	// ラウンドごとのクリアフラグ
	private string[] roundClearFlags = ROUND_CLEAR_FLAGS_DEFAULT;
	// エンディングごとのクリアフラグ
	private string[] endingFlags = ENDING_FLAGS_DEFAULT;
	private DateTime? lastBonusDateTime = null;
	private string preSceneName;



	/// <summary>
	/// One flag per entry of ConstNames.ROUND_NAMES; Load assigns this array itself when nothing is
	/// saved, so the field and this static then refer to the same array object.
	/// </summary>
	private static string[] ROUND_CLEAR_FLAGS_DEFAULT = new string[] { ConstNames.FLAG_OFF,
																ConstNames.FLAG_OFF,
																ConstNames.FLAG_OFF,
																ConstNames.FLAG_OFF,
																ConstNames.FLAG_OFF,
																ConstNames.FLAG_OFF,
																ConstNames.FLAG_OFF,
																ConstNames.FLAG_OFF };

	/// <summary>
	/// One flag per ending, in the order of the ConstNames END_INDEX values.
	/// </summary>
	private static string[] ENDING_FLAGS_DEFAULT = new string[] { ConstNames.FLAG_OFF,
	                                                              ConstNames.FLAG_OFF,
	                                                              ConstNames.FLAG_OFF
	};

	#region プロパティ宣言
	public bool IsFirstBoot
	{
		get
		{
			return firstBoot;
		}
		set
		{
			firstBoot = value;
		}
	}
	public DateTime? StartDateTime
	{
		get
		{
			return startDateTime;
		}
		set
		{
			startDateTime = value;
		}
	}
	public DateTime? RoundStartDateTime
	{
		get
		{
			return roundStartDateTime;
		}
		set
		{
			roundStartDateTime = value;
		}
	}
	public int RoundIndex
	{
		get
		{
			return roundIndex;
		}
		set
		{
			roundIndex = value;
		}
	}
	public int PlayerHP
	{
		get
		{
			return playerHP;
		}
		set
		{
			playerHP = value;
		}
	}

	public DateTime? PlayerHPTimer
	{
		get
		{
			return playerHPTimer;
		}
		set
		{
			playerHPTimer = value;
		}
	}

	public int EnemyHP
	{
		get
		{
			return enemyHP;
		}
		set
		{
			enemyHP = value;
		}
	}
	public int EnemyMaxHP
	{
		get
		{
			return enemyMaxHP;
		}
		set
		{
			enemyMaxHP = value;
		}
	}
	public string[] RoundClearFlags
	{
		get
		{
			return roundClearFlags;
		}
		set
		{
			roundClearFlags = value;
		}

	}
	public string[] EndingFlags
	{
		get
		{
			return endingFlags;
		}
		set
		{
			endingFlags = value;
		}

	}
	public DateTime? EnemyHPTimer
	{
		get
		{
			return enemyHPTimer;
		}
		set
		{
			enemyHPTimer = value;
		}
	}

	public float BGMVolume
	{
		get
		{
			return SoundManager.Instance.bgmVolume;
		}
		set
		{
			SoundManager.Instance.bgmVolume = value;
		}
	}

	public float SEVolume
	{
		get
		{
			return SoundManager.Instance.seVolume;
		}
		set
		{
			SoundManager.Instance.seVolume = value;
		}
	}

	public DateTime? LastBonusDateTime
	{
		get
		{
			return lastBonusDateTime;
		}
		set
		{
			lastBonusDateTime = value;
		}
	}

	public string PreSceneName
	{
		get
		{
			return preSceneName;
		}
		set
		{
			preSceneName = value;
		}
	}
	#endregion

	public void SaveAll()
	{
		// The stored value is the reverse of the property: 0 means still on first boot, 1 means
		// not, and Load treats a missing key as first boot too.
		if (IsFirstBoot)
		{
			PlayerPrefs.SetInt(KEY_FIRST_BOOT, 0);
		}
		else
		{
			PlayerPrefs.SetInt(KEY_FIRST_BOOT, 1);
		}
		SaveDateTime(KEY_START_DATETIME, this.StartDateTime);
		SaveDateTime(KEY_ROUND_START_DATETIME, this.RoundStartDateTime);
		PlayerPrefs.SetInt(KEY_ROUND_INDEX, this.RoundIndex);
		PlayerPrefs.SetInt(KEY_ROUND_INDEX, this.RoundIndex);
		PlayerPrefs.SetInt(KEY_PLAYER_HP, this.PlayerHP);
		SaveDateTime(KEY_PLAYER_HP_TIMER, this.PlayerHPTimer);
		PlayerPrefs.SetInt(KEY_ENEMY_HP, this.EnemyHP);
		PlayerPrefs.SetInt(KEY_ENEMY_MAX_HP, this.EnemyMaxHP);
		SaveDateTime(KEY_ENEMY_HP_TIMER, this.EnemyHPTimer);
		// Flags are joined with commas, so {"1","0","0"} is stored as 1,0,0, and Load splits them
		// back the same way.
		PlayerPrefs.SetString(KEY_ROUND_CLEAR_FLAGS, string.Join(",", roundClearFlags));
		PlayerPrefs.SetString(KEY_ENDING_FLAGS, string.Join(",", endingFlags));
		PlayerPrefs.SetFloat(KEY_BGM_VOLUME, this.BGMVolume);
		PlayerPrefs.SetFloat(KEY_SE_VOLUME, this.SEVolume);
		SaveDateTime(KEY_LAST_BONUS_DATETIME, lastBonusDateTime);
		PlayerPrefs.SetString(KEY_PRE_SCENE_NAME, this.preSceneName);

		if (debugMode)
		{
			// デバッグ用
			TuningValues.Instance.Save();
		}
		// Flushes to disk now; otherwise Unity writes the prefs out at a normal application quit.
		PlayerPrefs.Save();
	}

	protected override void AwakeAtOnce()
	{
		if (debugMode && deleteAllData)
		{
			// 保存データをすべて削除しておく
			PlayerPrefs.DeleteAll();
			Debug.Log("all data deleted.");
		}

		// Runs after any DeleteAll, so a wiped store loads the defaults below.
		Load();

		if (debugMode)
		{
			// デバッグ用
			TuningValues.Instance.Load();
		}
	}

	private void Load()
	{
		if (!PlayerPrefs.HasKey(KEY_FIRST_BOOT) || (PlayerPrefs.GetInt(KEY_FIRST_BOOT) == 0))
		{
			this.IsFirstBoot = true;
		}
		else
		{
			this.IsFirstBoot = false;
		}
		this.StartDateTime = LoadDateTime(KEY_START_DATETIME);
		this.RoundStartDateTime = LoadDateTime(KEY_ROUND_START_DATETIME);
		this.RoundIndex = PlayerPrefs.GetInt(KEY_ROUND_INDEX, 0);
		this.PlayerHP = PlayerPrefs.GetInt(KEY_PLAYER_HP, 0);
		this.PlayerHPTimer = LoadDateTime(KEY_PLAYER_HP_TIMER);
		// Enemy HP falls back to 10 when absent, although the fields start at 0.
		this.EnemyHP = PlayerPrefs.GetInt(KEY_ENEMY_HP, 10);
		this.EnemyMaxHP = PlayerPrefs.GetInt(KEY_ENEMY_MAX_HP, 10);
		this.EnemyHPTimer = LoadDateTime(KEY_ENEMY_HP_TIMER);
		var flags = PlayerPrefs.GetString(KEY_ROUND_CLEAR_FLAGS);
		if (string.IsNullOrEmpty(flags))
		{
			this.roundClearFlags = ROUND_CLEAR_FLAGS_DEFAULT;
		}
		else
		{
			// StringSplitOptions.None keeps empty pieces, so "1,,0" gives three flags with an
			// empty middle one; the count comes from the saved text, not from the defaults.
			this.roundClearFlags = flags.Split(new string[] { "," }, StringSplitOptions.None);
		}
		flags = PlayerPrefs.GetString(KEY_ENDING_FLAGS);
		if (string.IsNullOrEmpty(flags))
		{
			this.endingFlags = ENDING_FLAGS_DEFAULT;
		}
		else
		{
			this.endingFlags = flags.Split(new string[] { "," }, StringSplitOptions.None);
		}
		// Setting these writes through to SoundManager, so its volumes come from the save rather
		// than its inspector values.
		this.BGMVolume = PlayerPrefs.GetFloat(KEY_BGM_VOLUME, SoundManager.BGM_DEFAULT_VOLUME);
		this.SEVolume = PlayerPrefs.GetFloat(KEY_SE_VOLUME, SoundManager.SE_DEFAULT_VOLUME);
		this.LastBonusDateTime = LoadDateTime(KEY_LAST_BONUS_DATETIME);
		this.preSceneName = PlayerPrefs.GetString(KEY_PRE_SCENE_NAME);
	}

	/// <summary>
	/// DateTime.ToBinary packs ticks and Kind into one long, stored as decimal text because
	/// PlayerPrefs has no 64-bit type; null deletes the key so it reads back as null.
	/// </summary>
	private void SaveDateTime(string key, DateTime? time)
	{
		if (time != null)
		{
			// 64bitに変換して保存
			PlayerPrefs.SetString(key, time.Value.ToBinary().ToString());
		}
		else
		{
			PlayerPrefs.DeleteKey(key);
		}
	}

	private DateTime? LoadDateTime(string key)
	{
		DateTime? value = null;
		// DateTimeをそのまま保存できないので、Stringに変換
		var binary = PlayerPrefs.GetString(key);
		if (!string.IsNullOrEmpty(binary))
		{
			// Convert.ToInt64 throws FormatException if the stored text is not a whole number.
			value = DateTime.FromBinary(Convert.ToInt64(binary));
		}
		return value;
	}
}
