/*
 * Holds adjustable timing values in one eagerly created instance, which outlives scene loads
 * because it is a plain static object. SaveData calls Load at start and Save from SaveAll, both
 * only when its debugMode is set. Load and Save use the same literal key names, which must stay in
 * step.
 */
using UnityEngine;

public class TuningValues
{
	// シーンを切り替えた際のフェード時間。
	public float fadePeriod = 2.0f;
	// 画像を変更する際のフェード時間。
	public float changeDamagePeriod = 1.0f;
	// 戦闘で押したコマンドの変更
	public float commandHistoryPeriod = 30.0f;
	// 吹き出しを変更する間隔
	public float speakChangePeriod = 2.5f;
	// コンボのチャンスが発生する間隔（秒）
	public float comboChancePeriod = 30.0f;
	// ボーナスステージを開催する時間(分)
	public int bonusStagePeriod = 20;
	// ボーナスステージの開催間隔(分)
	public int bonusStageInterval = 120;
	// SNSシェアの待ち時間
	public float snsSharePeriod = 10.0f;
	// プレイヤーHP回復時間（分)
	public int playerHPRecoveryTime = 15;

	// GoodENDの時間制限（時間）
	public int goodEndLimitTime = 100;
	// BadENDの時間制限（時間）
	public int badEndLimitTime = 140;

	/// <summary>
	/// Private so that Instance is the only instance.
	/// </summary>
	private TuningValues()
	{
	}

	private static TuningValues singleton = new TuningValues();

	public static TuningValues Instance
	{
		get
		{
			return singleton;
		}
	}

	/// <summary>
	/// Load's fallbacks differ from several initializers: with debugMode set and nothing saved,
	/// goodEndLimitTime becomes 48 rather than 100, and bonusStagePeriod 15 rather than 20.
	/// </summary>
	public void Load()
	{
		fadePeriod = PlayerPrefs.GetFloat("fadePeriod", 2.0f);
		changeDamagePeriod = PlayerPrefs.GetFloat("changeDamagePeriod", 1.0f);
		commandHistoryPeriod = PlayerPrefs.GetFloat("commandHistoryPeriod", 30.0f);
		speakChangePeriod = PlayerPrefs.GetFloat("speakChangePeriod", 2f);
		comboChancePeriod = PlayerPrefs.GetFloat("comboChancePeriod", 30.0f);
		bonusStagePeriod = PlayerPrefs.GetInt("bonusStagePeriod", 15);
		bonusStageInterval = PlayerPrefs.GetInt("bonusStageInterval", 120);
		snsSharePeriod = PlayerPrefs.GetFloat("snsSharePeriod", 10f);
		playerHPRecoveryTime = PlayerPrefs.GetInt("playerHPRecoveryTime", 10);
		goodEndLimitTime = PlayerPrefs.GetInt("goodEndLimitTime", 48);
		badEndLimitTime = PlayerPrefs.GetInt("badEndLimitTime", 24);
	}

	/// <summary>
	/// Writes without flushing; SaveAll calls PlayerPrefs.Save right after.
	/// </summary>
	public void Save()
	{
		PlayerPrefs.SetFloat("fadePeriod", fadePeriod);
		PlayerPrefs.SetFloat("changeDamagePeriod", changeDamagePeriod);
		PlayerPrefs.SetFloat("commandHistoryPeriod", commandHistoryPeriod);
		PlayerPrefs.SetFloat("speakChangePeriod", speakChangePeriod);
		PlayerPrefs.SetFloat("comboChancePeriod", comboChancePeriod);
		PlayerPrefs.SetInt("bonusStagePeriod", bonusStagePeriod);
		PlayerPrefs.SetInt("bonusStageInterval", bonusStageInterval);
		PlayerPrefs.SetFloat("snsSharePeriod", snsSharePeriod);
		PlayerPrefs.SetInt("playerHPRecoveryTime", playerHPRecoveryTime);
		PlayerPrefs.SetInt("goodEndLimitTime", goodEndLimitTime);
		PlayerPrefs.SetInt("badEndLimitTime", badEndLimitTime);
	}
}
