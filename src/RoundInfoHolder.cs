/*
 * Holds one round's content, set in the inspector, and offers static helpers to find the current
 * round's holder and to read a text resource line by line. GetInstance looks up the RoundInfo
 * object in the loaded scene and picks the round by its name in ConstNames.ROUND_NAMES, throwing
 * ArgumentException when the object or component is missing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// ラウンド用のレイアウト。参照だけ用意して、内容はインスペクタから差し込む
public class RoundInfoHolder : MonoBehaviour
{
	// フキダシのメッセージ
	public string post;

	public int maxHP;
	// x分間吹き出しのメッセージが０件だと回復
	public int enemyHealingInterval;

	// ラウンドのタイトル
	public string roundTitle;
	// ラウンドのタイトルの画像
	public Sprite roundTitleImage;
	// ラウンドのプロフィール
	[Multiline(5)]
	public string profile;
	// ラウンドのセリフ
	public List<string> speakList;
	// ラウンドのおジャマ予約
	[Multiline(3)]
	public string appointment;
	// ラウンドの終わりのセリフ
	[Multiline(5)]
	public string epilogue;
	// ラウンドの終わりのキャラクタ画像。バッド/グッド/ノーマル
	public List<Sprite> epilogueImageList;
	// ラウンドの終わりの背景画像
	public Sprite epilogueBackgroundImage;


	// キャラクタ画像
	public Sprite characterDefaultImage;
	// キャラクターのダメージ画像
	public List<Sprite> characterDamageImageList;

	// 背景画像
	public Sprite backgroundImage;

	// フキダシ画像
	public Sprite hukidashi;

	// この場面のBGM
	public string bgmName;

	// テキスト背景色
	public Color wordsColor;

	// SNSのメッセージ
	public string snsPostMessage1;
	public string snsPostMessage2;
	public string snsUploadImage;


	// ラウンドのインスタンスを取得
	public static RoundInfoHolder GetInstance(int additional = 0)
	{
		GameObject roundInfo = GameObject.Find("RoundInfo");

		if (roundInfo == null)
		{
			Debug.LogError("RoundInfo オブジェクトがツリー上に存在しません");
			throw new ArgumentException("RoundInfo オブジェクトがツリー上に存在しません");
		}

		// additional offsets from the saved round; for RoundIndex 2 and additional 1 the name is
		// ROUND_NAMES[3], Round3, and an index outside the array throws before any lookup.
		var roundName = ConstNames.ROUND_NAMES[SaveData.Instance.RoundIndex + additional];

		RoundInfoHolder info = GameObjectUtil.GetComponent<RoundInfoHolder>(roundInfo, roundName);

		if (info == null)
		{
			Debug.LogError("ラウンド情報が見つかりませんでした");
			throw new ArgumentException("ラウンド情報が見つかりませんでした。index=" + SaveData.Instance.RoundIndex);
		}

		return info;
	}

	public static void ReadTextFile(string path, Action<string> lineAction, Action fileNotFoundAction = null)
	{
		TextAsset txt = Resources.Load<TextAsset>(path);
		if (txt == null)
		{
			Debug.LogError(path + "が見つかりません");
			if (fileNotFoundAction != null)
			{
				fileNotFoundAction();
			}
			return;
		}
		// Splits on CRLF or LF. Blank lines and lines starting with # are skipped.
		foreach (string line in txt.text.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None))
		{
			// Lines holding only spaces are not empty and are passed on; the empty piece after a
			// trailing newline is skipped.
			if (string.IsNullOrEmpty(line) || line.StartsWith("#"))
			{
				continue;
			}
			lineAction(line);
		}
	}
}
