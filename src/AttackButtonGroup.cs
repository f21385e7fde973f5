/*
 * Tracks the order of attack button presses and reports when the latest presses match a combo rule
 * loaded from Data/ComboList. BattleController calls AddButtonIndex on every press. A left, center
 * or right press is added to a timed history, old entries are cut and the first matching rule is
 * kept in successCombo. A combo press clears both history lists and the match. ComboDamage,
 * ComboImageIndex and SetSelectComboActive read that match. buttonList is filled in the order
 * combo, left, center, right, so its positions equal the SELECT_ constants.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

class AttackButtonGroup {
	internal const int SELECT_LEFT = 1;
	internal const int SELECT_CENTER = 2;
	internal const int SELECT_RIGHT = 3;
	internal const int SELECT_COMBO = 0;
	internal const int SELECT_NOTHING = -1;

	private GameObject selectCombo;
	private List<Sprite> comboImageList;
	private Image selectComboImage;
	private int currentButtonIndex = SELECT_NOTHING;
	private List<Button> buttonList = new List<Button>();
	private List<ComboRule> comboRuleList;
	/// <summary>
	/// history and historyOfTime run in parallel: the same position holds a press and its time, and
	/// both are trimmed and appended together.
	/// </summary>
	private List<int> history = new List<int>();
	private List<DateTime> historyOfTime = new List<DateTime>();
	private ComboRule successCombo;

	/// <summary>
	/// コンボやってる中ならtrue
	/// </summary>
	internal bool IsComboAttackNow {
		get {
			return currentButtonIndex == SELECT_COMBO;
		}
	}

	/// <summary>
	/// 成功したコンボあったらtrue
	/// </summary>
	internal bool IsSuccessCombo {
		get {
			return successCombo != null;
		}
	}

	internal int ComboDamage {
		get {
			//nullの場合には0を返す
			return successCombo == null ? 0 : successCombo.Damage;
		}
	}

	internal int ComboImageIndex {
		get {
			//nullの場合は-1を返す
			return successCombo == null ? -1 : successCombo.ComboImageIndex;
		}
	}

	internal void Init(List<Sprite> comboImageList) {
		selectCombo = GameObject.Find("SelectCombo");
		selectComboImage = GameObjectUtil.GetImageComponent(selectCombo);

		buttonList.Add(GameObjectUtil.GetButtonComponent(selectCombo));
		buttonList.Add(GameObjectUtil.GetButtonComponent("SelectLeft"));
		buttonList.Add(GameObjectUtil.GetButtonComponent("SelectCenter"));
		buttonList.Add(GameObjectUtil.GetButtonComponent("SelectRight"));

		history = new List<int>();
		historyOfTime = new List<DateTime>();

		TextAsset textAsset = Resources.Load<TextAsset>("Data/ComboList");
		var ruleList = ComboRule.Parse(textAsset.text);

		this.comboImageList = comboImageList;
		this.comboRuleList = ruleList;
	}

	/// <summary>
	/// ボタンのindex追加
	/// </summary>
	/// <param name="buttonIndex"></param>
	internal void AddButtonIndex(int buttonIndex) {
		currentButtonIndex = buttonIndex;

		//コンボだったらhistory初期化して終了
		if (buttonIndex == SELECT_COMBO) {
			successCombo = null;
			history = new List<int>();
			historyOfTime = new List<DateTime>();
			return;
		}

		// Only left, center and right presses reach the history. Find then returns the first rule
		// in file order that matches, so earlier rows win when several fit.
		AddHistory(buttonIndex);

		//コンボチェック
		successCombo = comboRuleList.Find(rule => rule.IsValid(history));
	}

	internal void SetSelectComboActive() {
		// Call only when IsSuccessCombo is true, because with no match ComboImageIndex is -1,
		// which is not a list index.
		selectComboImage.sprite = comboImageList[ComboImageIndex];
		selectCombo.SetActive(true);
	}

	/// <summary>
	/// When labelOnly is true the method leaves the combo button as it is.
	/// </summary>
	internal void SetSelectComboDisable(bool labelOnly = false) {
		if (!labelOnly) {
			selectCombo.SetActive(false);
		}
	}

	internal void SetInteractable(bool interactable, int buttonIndex = SELECT_NOTHING) {
		for (var num = 0; num < buttonList.Count; ++num) {
			// The default SELECT_NOTHING (-1) matches no position, so every button changes.
			if (num == buttonIndex) {
				continue;
			}
			buttonList[num].interactable = interactable;
		}
	}

	#region private method

	/// <summary>
	/// コマンド履歴追加
	/// </summary>
	/// <param name="buttonIndex"></param>
	private void AddHistory(int buttonIndex) {
		//時刻取得
		var dateTime = DateTime.Now;

		//指定時間以上前をカット
		int removeCountOfHistory = historyOfTime.FindIndex(
			o => (dateTime - o).TotalMinutes < TuningValues.Instance.commandHistoryPeriod);

		// FindIndex gives the first entry younger than commandHistoryPeriod minutes. Times are
		// appended in order, so every entry before it is older, and -1 means all entries are old.
		// Example: with a period of 1 and entries 3, 2 and 0.5 minutes old, the index is 2 and the
		// first two entries are removed.
		if (removeCountOfHistory < 0) {
			removeCountOfHistory = historyOfTime.Count;
		}

		if (0 < removeCountOfHistory) {
			history.RemoveRange(0, removeCountOfHistory);
			historyOfTime.RemoveRange(0, removeCountOfHistory);
		}

		//履歴更新
		history.Add(buttonIndex);
		historyOfTime.Add(dateTime);
	}

	#endregion
}
