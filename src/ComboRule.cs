/*
 * Holds one combo rule and tests whether the latest presses end with its command sequence. Parse
 * builds one rule per CSV row of image index, damage and commands joined by "→", skipping empty
 * rows and rows that start with "#". Example: the row "2,5,左→中→右" gives image index 2, damage 5
 * and commands 1, 2, 3.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// コンボ条件
/// </summary>
class ComboRule {
	private int damage;
	private int comboImageIndex;
	private int[] commandList;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	private ComboRule(string[] columnList) {
		var index = 0;
		comboImageIndex = int.Parse(columnList[index++]);
		damage = int.Parse(columnList[index++]);

		var splitedCommandList = columnList[index++].Split(new string[] { "→" }, StringSplitOptions.None);
		commandList = new int[splitedCommandList.Length];
		for (var num = 0; num < splitedCommandList.Length; ++num) {
			// A token that matches none of the three cases leaves 0 in that slot.
			switch (splitedCommandList[num]) {
			case "左":
				commandList[num] = AttackButtonGroup.SELECT_LEFT;
				break;
			case "中":
				commandList[num] = AttackButtonGroup.SELECT_CENTER;
				break;
			case "右":
				commandList[num] = AttackButtonGroup.SELECT_RIGHT;
				break;
			}
		}
	}

	#region property
	internal int Damage {
		get {
			return damage;
		}
	}

	internal int ComboImageIndex {
		get {
			return comboImageIndex;
		}
	}
	#endregion

	#region public method

	/// <summary>
	/// CSVをパースしてList<ComboRule>を返す
	/// </summary>
	internal static List<ComboRule> Parse(string csv) {
		var list = new List<ComboRule>();

		// CRLF or LF splits rows.
		var rowList = csv.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);

		foreach (var line in rowList) {
			if (string.IsNullOrEmpty(line) || line.StartsWith("#")) {
				continue;
			}

			var columnList = line.Split(new string[] { "," }, StringSplitOptions.None);
			if (columnList.Length == 0) {
				continue;
			}

			list.Add(new ComboRule(columnList));
		}

		return list;
	}

	/// <summary>
	/// 入力履歴と条件を比較して、条件にマッチしてたらtrue
	/// </summary>
	internal bool IsValid(List<int> history) {
		// A history shorter than the rule can never match.
		if (history.Count < commandList.Length) {
			return false;
		}

		var commandIndex = commandList.Length - 1;  //必要な件数からコマンド履歴のindexを逆引き
		var historyIndex = history.Count - 1;       // historyの件数からコマンド履歴のindexを逆引き
		var result = true;

		//条件に入力履歴がマッチしてるか末尾からチェック
		for (var num = 0; num < commandList.Length; ++num) {
			// Compares from the end backwards, so only the tail of the history must match.
			// Example: commands 1, 2 against history 3, 1, 2 check 2 against 2 and then 1 against
			// 1, and return true. History 1, 2, 3 fails at once on 2 against 3.
			if (commandList[commandIndex - num] == history[historyIndex - num]) {
				continue;
			}

			//一件でもマッチしてなければfalse
			result = false;
			break;
		}

		return result;
	}
	#endregion
}
