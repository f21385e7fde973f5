/*
 * Runs the character's speech text in the hukidashi object and the reaction labels on the three
 * select buttons. Init must run first: it finds the scene objects, takes the speak lines from
 * RoundInfoHolder and loads the reaction lines from Data/Reaction. Each FixedUpdate either shows
 * the first line (Start) or counts fixed time and swaps to a different random line every
 * speakChangePeriod seconds (Update). StopSpeak and SetSpeakActive pause and resume that cycle
 * through the detering flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

class ActionLabel {
	private GameObject hukidashi;
	private Text hukidashiText;
	private List<string> speakList = new List<string>();
	private List<string> reactionList = new List<string>();
	private List<Text> buttonLabelList = new List<Text>();

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="roundInfoHolder"></param>
	/// <param name="changeAction"></param>
	internal void Init(RoundInfoHolder roundInfoHolder, Action changeAction = null) {
		this.changeAction = changeAction;
		hukidashi = GameObject.Find("Hukidashi");
		hukidashiText = GameObjectUtil.GetTextComponent(hukidashi);
		hukidashiText.color = roundInfoHolder.wordsColor;
		hukidashi.GetComponent<Image>().sprite = roundInfoHolder.hukidashi;
		buttonLabelList.Add(GameObjectUtil.GetTextComponent("SelectLeft"));
		buttonLabelList.Add(GameObjectUtil.GetTextComponent("SelectCenter"));
		buttonLabelList.Add(GameObjectUtil.GetTextComponent("SelectRight"));

		hukidashi.SetActive(false);

		this.speakList = roundInfoHolder.speakList;

		//返事一覧読み込み
		RoundInfoHolder.ReadTextFile("Data/Reaction", line => {
			reactionList.Add(line);
		}, () => {
			// Runs when the reaction file cannot be read, and leaves the battle for the error
			// scene.
			Application.LoadLevel(ConstNames.SCENE_ERROR);
		});

	}

	/// <summary>
	/// started turns true on the first Start, so FixedUpdate then calls Update instead.
	/// </summary>
	private bool started = false;
	private bool detering = false;
	private float speakElapsed;

	internal void FixedUpdate() {
		if (detering) {
			return;
		}

		if (started) {
			Update();
		} else {
			Start();
		}
	}

	internal void SetButtonLabel() {
		// Works on a copy so that removing used entries keeps reactionList whole, and reactionList
		// needs at least three lines. Example: with A, B, C, D, index 2 gives C, the copy becomes
		// A, B, D and the next draw is from 0 to 2.
		List<string> workReactionList = new List<string>(reactionList.ToArray());

		for (var num = 0; num < 3; ++num) {
			var index = UnityEngine.Random.Range(0, workReactionList.Count);

			buttonLabelList[num].text = workReactionList[index].Replace("<br>", "\r\n");

			//一度使用したラベルは削除
			workReactionList.RemoveAt(index);
		}
	}

	internal void StopSpeak() {
		detering = true;
	}

	internal void SetSpeakActive(bool isActive) {
		detering = !isActive;

		if (isActive) {
			// Start resets the timer and shows a new line at once, without waiting for the next
			// period.
			Start();
		} else {
			hukidashi.SetActive(false);
		}
	}

	#region private method

	private void Start() {
		started = true;
		speakElapsed = 0f;

		hukidashiText.text = GetNextSpeak();
		SoundManager.Instance.PlaySE(ConstNames.SE_SPEAK, 0f);
		hukidashi.SetActive(true);
	}

	private void Update() {
		//経過時間加算
		speakElapsed += Time.fixedDeltaTime;

		//ぶきだし文字変更
		if (TuningValues.Instance.speakChangePeriod <= speakElapsed) {
			// changeAction runs before the new line is chosen, and it is null unless Init received
			// one.
			if (changeAction != null) {
				changeAction();
			}

			string speak;

			//前と同じ文字列が続くとちょっと違和感が出るので毎回チェック
			while (true) {
				speak = GetNextSpeak();
				// Draws again until the line differs from the one shown, but accepts a repeat when
				// every entry is the same, since no other line exists.
				if (!speak.Equals(hukidashiText.text) || speakList.TrueForAll(s => s.Equals(speakList[0]))) {
					break;
				}
			}

			hukidashiText.text = speak;
			SoundManager.Instance.PlaySE(ConstNames.SE_SPEAK, 0f);

			speakElapsed = 0f;
		}
	}

	private Action changeAction;

	private string GetNextSpeak() {
		return (speakList[UnityEngine.Random.Range(0, speakList.Count)]).Replace("<br>", "\r\n");
	}

	#endregion
}
