/*
 * Plays the ending scene and chooses good, normal or bad from the hours elapsed since SaveData's
 * start time. Start records the chosen ending flag, saves, shows the ending's background and
 * starts its BGM. After one fade period the background alpha tweens from 0 to 0.75, and
 * SetNextLine then types the epilogue out in Update. A tap skips the typing. A tap on the finished
 * text fades the alpha to 1 and reveals the retry button, which marks the next start as a first
 * boot and returns to the title.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class EndingController : MonoBehaviour {

	/// <summary>
	/// Seconds per character. The whole text takes its length times this value.
	/// </summary>
	[SerializeField, Range(0.001f, 0.3f)]
	float intervalForCharacterDisplay = 0.05f;

	private string currentText = string.Empty;
	private string contents;
	private float timeUntilDisplay;
	private float timeElapsed;
	private int currentLine;
	private int lastUpdateCharacter = -1;

	private SpriteRenderer backgroundImage;
	private Text mainContentsText;
	private Image emptyPanel;
	private GameObject letterCanvas;
	private GameObject retryButton;

	// Use this for initialization
	void Start () {
		// ラウンド情報の取得
		RoundInfoHolder roundInfoHolder = GetRoundInfoHolder ();
		
		letterCanvas = GameObject.Find ("LetterCanvas");

		emptyPanel = GameObjectUtil.GetImageComponent ("LetterCanvas/EmptyPanel");
		mainContentsText = GameObjectUtil.GetTextComponent ("MainContents");

		retryButton = GameObject.Find ("RetryButton");

		// Both objects are looked up while still active, because GameObject.Find skips inactive
		// ones. They then stay hidden until the text and retry steps need them.
		letterCanvas.SetActive (false);
		retryButton.SetActive (false);

		this.contents = roundInfoHolder.epilogue;
		backgroundImage = GameObjectUtil.GetSpriteRendererComponent ("Background");

		backgroundImage.sprite = roundInfoHolder.backgroundImage;

		SoundManager.Instance.StopBGM ();
		// The BGM fades in over half the fade period, and the text sequence starts after the full
		// period.
		SoundManager.Instance.FadeInBGM (roundInfoHolder.bgmName, TuningValues.Instance.fadePeriod / 2);

		Invoke ("FadeInText", TuningValues.Instance.fadePeriod);
	}
	
	// Update is called once per frame
	void Update () {

		if(!FadeFilter.Instance.IsIdle) {
			return;
		}

		// Stays 0 until SetNextLine records the start time, so nothing is typed during the
		// background fade.
		if (timeElapsed == 0f) {
			return;
		}


		if (!IsCompleteDisplayText && Input.GetMouseButtonDown(0))
		{
			timeUntilDisplay = 0f;
		}
		
		
		// Example: 100 characters at 0.05 s give timeUntilDisplay 5. Two seconds after the start
		// the ratio is 0.4, so 40 characters show. A tap sets timeUntilDisplay to 0, which drives
		// the clamped ratio to 1.
		int displayCharacterCount = (int)(Mathf.Clamp01((Time.time - timeElapsed) / timeUntilDisplay) * currentText.Length);
		// The text is written only when the count changes. SetNextLine resets lastUpdateCharacter
		// to -1, so its first frame always writes.
		if (displayCharacterCount != lastUpdateCharacter) {

			mainContentsText.text = currentText.Substring(0, displayCharacterCount);

			lastUpdateCharacter = displayCharacterCount;
		}
	}

	public void OnClick_Text() {
		if (!IsCompleteDisplayText) {
			return;
		}

		mainContentsText.text = string.Empty;

		letterCanvas.SetActive (false);

		// Continues the background alpha from 0.75, where FadeInText stopped, up to fully opaque.
		iTween.ValueTo (this.gameObject, iTween.Hash ("from", 0.75f, "to", 1.0f, "time", TuningValues.Instance.fadePeriod * 1.5f, "onupdate", "OnUpdate_FadeInText", "oncomplete", "OnComplete_CloseText"));
	}

	public void OnClick_Retry() {
		retryButton.SetActive (false);

		// Setting IsFirstBoot below lets the title's start button record a fresh start time on the
		// next run.
		SoundManager.Instance.FadeOutFadeInBGM (ConstNames.BGM_TITLE, 3);

		FadeFilter.Instance.FadeOutFadeIn (Color.white, TuningValues.Instance.fadePeriod, 1f, () => {
			Application.LoadLevel (ConstNames.SCENE_TITLE);
		});

		// ゲーム開始日時を初期化
		SaveData.Instance.IsFirstBoot = true;

		// セーブ
		SaveData.Instance.SaveAll();
	}
	
	#region private method

	/// <summary>
	/// ラウンド情報を取得する
	/// </summary>
	/// <returns>The targetted round.</returns>
	private RoundInfoHolder GetRoundInfoHolder() {

		GameObject roundInfo = GameObject.Find ("RoundInfo");

		if(roundInfo == null) {
			Debug.LogError ("RoundInfo オブジェクトがツリー上に存在しません");
			throw new System.ArgumentException ("RoundInfo オブジェクトがツリー上に存在しません");
		}

		string name = ConstNames.ENDING_NORMAL;
		int flagIndex = ConstNames.END_INDEX_NORMAL;
		SaveData saveData = SaveData.Instance;
		// Below goodEndLimitTime hours gives good and above badEndLimitTime gives bad. Anything in
		// between, or no recorded start time, gives normal.
		if(saveData.StartDateTime != null) {
			TimeSpan timeSpan = DateTime.Now - saveData.StartDateTime.Value;
			if(timeSpan.TotalHours < TuningValues.Instance.goodEndLimitTime) {
				name = ConstNames.ENDING_GOOD;
				flagIndex = ConstNames.END_INDEX_GOOD;
			}
			else if(TuningValues.Instance.badEndLimitTime < timeSpan.TotalHours) {
				name = ConstNames.ENDING_BAD;
				flagIndex = ConstNames.END_INDEX_BAD;
			}
		}

		// ラウンド情報を取得
		RoundInfoHolder result = GameObjectUtil.GetComponent<RoundInfoHolder> (roundInfo, name);

		if(result == null) {
			Debug.LogError ("ラウンド情報が見つかりませんでした");
			throw new System.ArgumentException ("ラウンド情報が見つかりませんでした。index=" + SaveData.Instance.RoundIndex);
		}

		// Set and saved as the scene starts, before any text is shown.
		saveData.EndingFlags [flagIndex] = ConstNames.FLAG_ON;

		saveData.SaveAll ();

		return result;
	}


	bool IsCompleteDisplayText{
		get{
			return Time.time > timeElapsed + timeUntilDisplay;
		}
	}

	private void FadeInText() {
		iTween.ValueTo (this.gameObject, iTween.Hash ("from", 0f, "to", 0.75f, "time", TuningValues.Instance.fadePeriod * 1.5f, "onupdate", "OnUpdate_FadeInText", "oncomplete", "SetNextLine"));
	}

	private void OnUpdate_FadeInText(float value) {
		Color color = backgroundImage.color;
		backgroundImage.color = new Color (color.r, color.g, color.b, value);
	}

	/// <summary>
	/// Pins the alpha at 0.75, shows the letter panel and starts typing the whole epilogue as a
	/// single block.
	/// </summary>
	private void SetNextLine() {

		Color color = backgroundImage.color;
		backgroundImage.color = new Color (color.r, color.g, color.b, 0.75f);

		letterCanvas.SetActive (true);

		currentText = this.contents;
		timeUntilDisplay = currentText.Length * intervalForCharacterDisplay;
		timeElapsed = Time.time;
		currentLine++;
		lastUpdateCharacter = -1;
	}

	private void OnComplete_CloseText() {
		retryButton.SetActive(true);

		letterCanvas.SetActive (false);
	}
	
	#endregion
}
