/*
 * Plays a round's epilogue one line at a time with a typewriter effect, and swaps the character
 * sprite line by line. Update starts the first line once the fade filter is idle. Each tap either
 * finishes the current line or acts on windowStatus. That means advancing a line, starting the
 * next round, or, after the last round, going to the ending. Both exits save the next round's
 * index, enemy HP and clear flags through SaveRoundData.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class StoryController : MonoBehaviour {

	private Text mainContentsText;
	private int roundIndex;
	private string[] lineList;
	private Sprite[] lineImage;
	private Sprite currentImage;
	private float timeUntilDisplay;
	private float timeElapsed;
	private int currentLine;
	/// <summary>
	/// 0 before any line is drawn, 1 while lines remain, 2 after the last line of a round that is
	/// not the final one, and 3 after the last line of the final round.
	/// </summary>
	private int windowStatus = 0;
	
	[SerializeField, Range(0.001f, 0.3f)]
	float intervalForCharacterDisplay = 0.05f;
	
	private string currentText = string.Empty;
	private int lastUpdateCharacter = -1;
	
	// Use this for initialization
	void Start () {
		roundIndex = SaveData.Instance.RoundIndex;
		RoundInfoHolder nextRoundInfoHolder = RoundInfoHolder.GetInstance (0);

		//メイン部分の文章取得
		mainContentsText = GameObjectUtil.GetTextComponent ("MainContents");

		lineImage = nextRoundInfoHolder.epilogueImageList.ToArray();
		currentImage = GameObject.Find ("View/Charactor").GetComponent<SpriteRenderer>().sprite;
		GameObject.Find("View/Background").GetComponent<SpriteRenderer>().sprite = nextRoundInfoHolder.epilogueBackgroundImage;

		windowStatus = 0;

		ReadScenario (nextRoundInfoHolder);

		SaveData.Instance.PreSceneName = Application.loadedLevelName;
	}

	// Update is called once per frame
	void Update () {

		if(!FadeFilter.Instance.IsIdle) {
			return;
		}

		if (timeElapsed == 0f) {
			SetNextLine();
		}


		if (Input.GetMouseButtonDown(0)) {

			if (!IsCompleteDisplayText) {
				//表示中なら
				timeUntilDisplay = 0f;
			} else {
				switch(windowStatus) {
				case 0:
					break;
				case 1:
					SetNextLine();
					break;
				case 2:
					OnClick_Start();
					break;
				case 3:
					OnClick_Retry();
					break;
				}
			}
		}



		// The guard lets a skipped line, with timeUntilDisplay 0, show in full without dividing by
		// zero.
		int displayCharacterCount = timeUntilDisplay > 0f ? (int)(Mathf.Clamp01((Time.time - timeElapsed) / timeUntilDisplay) * currentText.Length) : currentText.Length;
		if (displayCharacterCount != lastUpdateCharacter) {
			
			mainContentsText.text = currentText.Substring(0, displayCharacterCount);
			GameObject.Find("View/Charactor").GetComponent<SpriteRenderer>().sprite = currentImage;	
			
			lastUpdateCharacter = displayCharacterCount;

			// 表示中なら行を進められる
			if(windowStatus == 0) {
				// Moves from 0 to 1 on the first draw. A state of 2 or 3 already set by
				// SetNextLine for a one-line epilogue is kept.
				windowStatus = 1;
			}
		}
	}
	
	
	/// <summary>
	/// Raises the click start event.
	/// </summary>
	public void OnClick_Start() {
		// The scene is chosen before IsFirstBoot is cleared below, so the tutorial runs only on
		// the first start.
		if(SaveData.Instance.IsFirstBoot) {
			FadeFilter.Instance.FadeOutFadeIn(Color.black, TuningValues.Instance.fadePeriod, 1f, () => {
				Application.LoadLevel(ConstNames.SCENE_TUTORIAL);
			});
		}
		else {
			FadeFilter.Instance.FadeOutFadeIn (Color.black, TuningValues.Instance.fadePeriod, 1f, () => {    
				Application.LoadLevel (ConstNames.SCENE_PROFILE);
			});
		}

		RoundInfoHolder nextRoundInfoHolder = RoundInfoHolder.GetInstance (1);
		
		// 通常の戦闘 BGM 再生
		string bgm = nextRoundInfoHolder.bgmName;
		SoundManager.Instance.FadeOutFadeInBGM (bgm, 3f);
		
		// 初回起動フラグを有効にする
		if(SaveData.Instance.IsFirstBoot) {
			SaveData.Instance.IsFirstBoot = false;
			// ゲーム開始時刻セット
			SaveData.Instance.StartDateTime = DateTime.Now;
		}
		
		SaveRoundData (roundIndex + 1);
	}

	public void OnClick_Retry() {
		SoundManager.Instance.FadeOutBGM (3);
		
		// The current round is marked cleared, then SaveRoundData(1) sets RoundIndex back to 1
		// without touching RoundStartDateTime.
		FadeFilter.Instance.FadeOutFadeIn (Color.black, TuningValues.Instance.fadePeriod, 1f, () => {
			Application.LoadLevel (ConstNames.SCENE_ENDING);
		});

		// クリアフラグをたてる（エンディング分岐のため）
		SaveData.Instance.RoundClearFlags [SaveData.Instance.RoundIndex] = ConstNames.FLAG_ON;

		// 上記は繰り返し分岐のために戻す
		SaveRoundData (1);
	}
	
	#region private method
	private void ReadScenario(RoundInfoHolder roundInfoHolder) {
		
		// Each CRLF-separated line is one page, and a <br> inside a line becomes a break within
		// that page.
		lineList = roundInfoHolder.epilogue.Split (new string[]{"\r\n"}, System.StringSplitOptions.None);
	}
	
	bool IsCompleteDisplayText{
		get{
			return Time.time > timeElapsed + timeUntilDisplay;
		}
	}
	
	private void SetNextLine() {
		currentText = lineList [currentLine].Replace ("<br>", "\r\n");

		// Lines beyond the image list keep the previous image.
		if (currentLine < lineImage.Length) {
			currentImage = lineImage [currentLine];
		}

		timeUntilDisplay = currentText.Length * intervalForCharacterDisplay;
		timeElapsed = Time.time;
		currentLine++;
		
		lastUpdateCharacter = -1;

		if(currentLine >= lineList.Length) {
			if(roundIndex != ConstNames.ROUND_NAMES.Length - 1) {
				windowStatus = 2;
			}
			else {
				windowStatus = 3;
			}
		}
	}

	/// <summary>
	/// Example: from round 2 this is called with 3. It sets RoundIndex to 3, stamps
	/// RoundStartDateTime, and turns on RoundClearFlags[2] for the round just finished.
	/// GetInstance(0) is read only after RoundIndex is written.
	/// </summary>
	private void SaveRoundData(int nextRoundIndex) {

		// ラウンド情報をセット
		SaveData.Instance.RoundIndex = nextRoundIndex;
		RoundInfoHolder nextRoundInfoHolder = RoundInfoHolder.GetInstance (0);

		// 敵体力をセット
		SaveData.Instance.EnemyHP = nextRoundInfoHolder.maxHP;
		SaveData.Instance.EnemyMaxHP = nextRoundInfoHolder.maxHP;

		// 開始時刻をセット
		if(nextRoundIndex != 1) {
			SaveData.Instance.RoundStartDateTime = DateTime.Now;
		}

		// 指輪無セット
		SaveData.Instance.RoundClearFlags [nextRoundIndex - 1] = ConstNames.FLAG_ON;

		// セーブ
		SaveData.Instance.SaveAll();
	}

	#endregion
}
