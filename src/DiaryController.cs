/*
 * Builds a pager over the rounds and endings the player has cleared, and shows one entry in the
 * center with its neighbours on either side. Start reads the clear flags from SaveData and fills
 * roundInfoList from components under the RoundInfo object. Slot 0 of that list is a null
 * placeholder. The left and right buttons start an iTween slide whose update callbacks move the
 * images. The completion callback then changes currentIndex and redraws the entries through
 * SetImages and SetEnableButtons. The share buttons post the center entry's message to a social
 * service.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DiaryController : MonoBehaviour {

	/// <summary>
	/// Shown in any slot whose entry is null or past the end of the list, and in the center for
	/// endings, whose artwork goes to the background instead.
	/// </summary>
	public Sprite noImageSprite;

	private Text mainContentsText;
	private Image backgroundImage;
	private Sprite backgroundDefaultImage;
	private Image frameImage;
	private Image leftImage;
	private Image centerImage;
	private Image rightImage;
	/// <summary>
	/// Captured in Start. Scrolling moves the images relative to these positions, and SetImages
	/// puts the images back on them after every scroll.
	/// </summary>
	private Vector2 leftImageInitPosition;
	private Vector2 centerImageInitPosition;
	private Vector2 rightImageInitPosition;
	private Button leftButton;
	private Button rightButton;

	/// <summary>
	/// Duration, in seconds, of one scroll tween.
	/// </summary>
	public float scrollSpeed = 0.5f;

	/// <summary>
	/// Index into roundInfoList of the centered entry. It starts at 1 because slot 0 is the null
	/// placeholder, so the left button is disabled on the first entry.
	/// </summary>
	private int currentIndex = 1;
	private List<RoundInfoHolder> roundInfoList = new List<RoundInfoHolder>();
	private string snsUrl = "http://apps.studio.example/hangeki/";

	/// <summary>
	/// Static, so it keeps its value across scene loads. OnClick_Back runs it once and clears it,
	/// and loads the battle scene when it is null.
	/// </summary>
	public static System.Action backAction = null;


	// Use this for initialization
	void Start () {
		mainContentsText = GameObjectUtil.GetTextComponent ("MainContents");

		leftImage = GameObjectUtil.GetImageComponent ("ScrollPanel/LeftImage");
		centerImage = GameObjectUtil.GetImageComponent ("ScrollPanel/CenterImage");
		rightImage = GameObjectUtil.GetImageComponent ("ScrollPanel/RightImage");

		leftImageInitPosition = leftImage.rectTransform.anchoredPosition;
		centerImageInitPosition = centerImage.rectTransform.anchoredPosition;
		rightImageInitPosition = rightImage.rectTransform.anchoredPosition;

		backgroundImage = GameObjectUtil.GetImageComponent ("Background");
		// Kept so the default background can be restored when the center moves from an ending back
		// to a round.
		backgroundDefaultImage = backgroundImage.sprite;
		
		frameImage = GameObjectUtil.GetImageComponent ("Frame/FrameImage");

		leftButton = GameObjectUtil.GetButtonComponent ("Frame/LeftButton");
		rightButton = GameObjectUtil.GetButtonComponent ("Frame/RightButton");

		DebugManager.Log ("RoundClearFlags: " + string.Join(",", SaveData.Instance.RoundClearFlags));
		DebugManager.Log ("EndingFlags    : " + string.Join(",", SaveData.Instance.EndingFlags));

		// GameObject.Find returns only active objects. Without this object the list cannot be
		// built, so Start logs an error and throws.
		GameObject roundInfo = GameObject.Find ("RoundInfo");

		if(roundInfo == null) {
			Debug.LogError ("RoundInfo オブジェクトがツリー上に存在しません");
			throw new System.ArgumentException ("RoundInfo オブジェクトがツリー上に存在しません");
		}

		// 0 番目は null を入れておく
		roundInfoList.Add (null);

		string[] flags = SaveData.Instance.RoundClearFlags;
		// Starts at 1, so round flag 0 never adds an entry. Cleared rounds come first in flag
		// order, then cleared endings. Example: round flags on at 1 and 3 and ending flag 0 on
		// give [null, round 1, round 3, ending 0].
		for(int i = 1; i < flags.Length; i ++) {
			if(flags[i] == ConstNames.FLAG_ON) {
				roundInfoList.Add (GameObjectUtil.GetComponent<RoundInfoHolder> (roundInfo, ConstNames.ROUND_NAMES[i]));
				DebugManager.Log ("round name: " + ConstNames.ROUND_NAMES[i]);
			}
		}

		flags = SaveData.Instance.EndingFlags;
		for(int i = 0; i < flags.Length; i ++) {
			if(flags[i] == ConstNames.FLAG_ON) {
				roundInfoList.Add (GameObjectUtil.GetComponent<RoundInfoHolder> (roundInfo, ConstNames.ENDING_NAMES[i]));
				DebugManager.Log ("ending name: " + ConstNames.ENDING_NAMES[i]);
			}
		}

		// With nothing cleared the list is just [null]. A second null makes index 1 valid, so the
		// center shows the question-mark placeholder and both buttons stay disabled.
		if(roundInfoList.Count == 1) {
			roundInfoList.Add (null);
		}

		SetImages ();
		SetEnableButtons ();

		AdGenerationManager.Instance.ShowInterstitial (ConstNames.AD_INTERS_SOMETIME);
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// iOS 用のコールバック
	/// </summary>
	/// <param name="value">Value.</param>
	public void Callback_SocialConnector(string value) {
		DebugManager.Log ("iOS callback: " + value);
	}

	public void OnClick_Back() {
		if(backAction == null) {
			Application.LoadLevel (ConstNames.SCENE_BATTLE);
		}
		else {
			backAction();
			backAction = null;
		}
	}

	public void OnClick_LeftButton() {
		if(currentIndex == 0) {
			return;
		}

		// Both buttons stay disabled until OnComplete_Scroll re-enables them, so a second tap cannot
		// start a second tween mid-scroll.
		leftButton.interactable = false;
		rightButton.interactable = false;

		// Tweens from 0 to leftImageInitPosition.x. currentIndex changes only in
		// OnComplete_LeftScroll, after the slide ends.
		iTween.ValueTo (this.gameObject, iTween.Hash ("from", 0f, "to", leftImageInitPosition.x, "time", scrollSpeed, "onupdate", "OnUpdate_LeftScroll", "oncomplete", "OnComplete_LeftScroll"));
	}

	void OnUpdate_LeftScroll(float value) {
		OnUpdate_Scroll (true, value);
	}

	void OnComplete_LeftScroll() {
		OnComplete_Scroll (true);
	}

	public void OnClick_RightButton() {
		// Mirrors OnClick_LeftButton. It returns at the last index and tweens toward
		// rightImageInitPosition.x.
		if(currentIndex == roundInfoList.Count - 1) {
			return;
		}

		rightButton.interactable = false;
		leftButton.interactable = false;

		iTween.ValueTo (this.gameObject, iTween.Hash ("from", 0f, "to", rightImageInitPosition.x, "time", scrollSpeed, "onupdate", "OnUpdate_RightScroll", "oncomplete", "OnComplete_RightScroll"));
	}

	void OnUpdate_RightScroll(float value) {
		OnUpdate_Scroll (false, value);
	}

	void OnComplete_RightScroll() {
		OnComplete_Scroll (false);
	}

	/// <summary>
	/// Shifts the moving neighbour and the center image by the same value, so the neighbour ends at
	/// x 0. Example: with leftImageInitPosition.x = -600 the value runs from 0 to -600, the left
	/// image moves from -600 to 0, and the center image moves 600 to the right.
	/// </summary>
	void OnUpdate_Scroll(bool isLeft, float value) {
		if(isLeft) {
			leftImage.rectTransform.anchoredPosition = new Vector2 (leftImageInitPosition.x - value, leftImage.rectTransform.anchoredPosition.y);
		}
		else {
			rightImage.rectTransform.anchoredPosition = new Vector2 (rightImageInitPosition.x - value, rightImage.rectTransform.anchoredPosition.y);
		}

		centerImage.rectTransform.anchoredPosition = new Vector2 (centerImageInitPosition.x - value, centerImage.rectTransform.anchoredPosition.y);
	}

	/// <summary>
	/// After the index steps, SetImages reloads all three sprites and resets their positions. The
	/// slid images therefore snap back into their slots showing the new neighbours.
	/// </summary>
	void OnComplete_Scroll(bool isLeft) {
		if(isLeft) {
			currentIndex --;
		}
		else {
			currentIndex ++;
		}
		SetImages ();
		SetEnableButtons ();
	}
	
	public void OnClick_FacebookButton() {
		postMessage (SocialConnector.ServiceType.Facebook);
	}
	
	public void OnClick_TwitterButton() {
		postMessage (SocialConnector.ServiceType.Twitter);
	}
	
	public void OnClick_LineButton() {
		postMessage (SocialConnector.ServiceType.Line);
	}

	/// <summary>
	/// Loads the sprite named by snsUploadImage from Resources/Sprites and writes its encoded
	/// texture under persistentDataPath. Returns that file path, or an empty string when no image
	/// is named or any step throws.
	/// </summary>
	private string getTextureUrl() {
		string path = string.Empty;
		if(!string.IsNullOrEmpty (roundInfoList [currentIndex].snsUploadImage)) {
			try {
				Sprite sprite = Resources.Load<Sprite> ("Sprites/" + roundInfoList [currentIndex].snsUploadImage);
				byte[] bytes = sprite.texture.EncodeToJPG();
				System.IO.File.WriteAllBytes (Application.persistentDataPath + "/" + roundInfoList [currentIndex].snsUploadImage + ".png", bytes);
				path = Application.persistentDataPath + "/" + roundInfoList [currentIndex].snsUploadImage + ".png";
			}
			catch(System.Exception e) {
				DebugManager.Log (e.Message);
			}
		}
		
		return path;
	}

	private void postMessage(SocialConnector.ServiceType serviceType) {
		try {
			switch(serviceType) {
			case SocialConnector.ServiceType.Twitter:
			case SocialConnector.ServiceType.Facebook:
				string imagePath = getTextureUrl ();
				if(string.IsNullOrEmpty (imagePath)) {
					SocialConnector.PostMessage (serviceType, roundInfoList [currentIndex].snsPostMessage2, snsUrl);
				}
				else {
					SocialConnector.PostMessage (serviceType, roundInfoList [currentIndex].snsPostMessage2, snsUrl, imagePath);
				}
				break;
			case SocialConnector.ServiceType.Line:
				Application.OpenURL ("line://msg/text/" + WWW.EscapeURL (roundInfoList [currentIndex].snsPostMessage2 + " " + snsUrl, System.Text.Encoding.UTF8));
				break;
			}
		}
		catch(System.Exception e) {
			DebugManager.Log (e.Message);
		}
	}

	/// <summary>
	/// Left is disabled when the previous entry is null, which at index 1 is the slot-0
	/// placeholder. Right is disabled at the end of the list or in front of the padding null.
	/// </summary>
	void SetEnableButtons() {
		if(roundInfoList[currentIndex - 1] == null) {
			leftButton.interactable = false;
		}
		else {
			leftButton.interactable = true;
		}

		if(currentIndex + 1 >= roundInfoList.Count ||
		   roundInfoList[currentIndex + 1] == null) {
			rightButton.interactable = false;
		}
		else {
			rightButton.interactable = true;
		}
	}

	/// <summary>
	/// Fills the slots from entries currentIndex-1, currentIndex and currentIndex+1. A centered
	/// ending hides the frame and puts its artwork on the background. An ending shown as a
	/// neighbour is placed at y 0.
	/// </summary>
	void SetImages() {
		if(roundInfoList[currentIndex - 1] == null) {
			leftImage.sprite = noImageSprite;
			leftImage.rectTransform.anchoredPosition = new Vector2 (leftImageInitPosition.x, leftImageInitPosition.y);
		}
		else {
			leftImage.sprite = GetCharacterSprite(roundInfoList[currentIndex - 1]);
			if(IsEndingInfo (roundInfoList[currentIndex - 1])) {
				leftImage.rectTransform.anchoredPosition = new Vector2 (leftImageInitPosition.x, 0);
			}
			else {
				leftImage.rectTransform.anchoredPosition = new Vector2 (leftImageInitPosition.x, leftImageInitPosition.y);
			}
		}

		if(roundInfoList[currentIndex] == null) {
			mainContentsText.text = "[？？？]\n？？？";
			centerImage.sprite = noImageSprite;
			centerImage.rectTransform.anchoredPosition = new Vector2 (centerImageInitPosition.x, centerImageInitPosition.y);
			frameImage.enabled = true;
		}
		else if(IsEndingInfo (roundInfoList[currentIndex])) {
			string profile = roundInfoList[currentIndex].profile;
			mainContentsText.text = profile;
			centerImage.sprite = noImageSprite;
			centerImage.rectTransform.anchoredPosition = new Vector2 (centerImageInitPosition.x, centerImageInitPosition.y);
			frameImage.enabled = false;
			backgroundImage.sprite = GetCharacterSprite(roundInfoList[currentIndex]);
		}
		else {
			string profile = roundInfoList[currentIndex].profile;
			mainContentsText.text = profile;
			centerImage.sprite = GetCharacterSprite(roundInfoList[currentIndex]);
			centerImage.rectTransform.anchoredPosition = new Vector2 (centerImageInitPosition.x, centerImageInitPosition.y);
			frameImage.enabled = true;
			backgroundImage.sprite = backgroundDefaultImage;
		}

		if(currentIndex + 1 >= roundInfoList.Count ||
		   roundInfoList[currentIndex + 1] == null) {
			rightImage.sprite = noImageSprite;
			rightImage.rectTransform.anchoredPosition = new Vector2 (rightImageInitPosition.x, rightImageInitPosition.y);
		}
		else {
			rightImage.sprite = GetCharacterSprite(roundInfoList[currentIndex + 1]);
			if(IsEndingInfo (roundInfoList[currentIndex + 1])) {
				rightImage.rectTransform.anchoredPosition = new Vector2 (rightImageInitPosition.x, 0);
			}
			else {
				rightImage.rectTransform.anchoredPosition = new Vector2 (rightImageInitPosition.x, rightImageInitPosition.y);
			}
		}
	}

	/// <summary>
	/// Endings supply their backgroundImage and rounds their characterDefaultImage. The argument is
	/// dereferenced, so it must not be null.
	/// </summary>
	Sprite GetCharacterSprite(RoundInfoHolder roundInfoHolder) {
		Sprite sprite = null;
		if(IsEndingInfo (roundInfoHolder)) {
			sprite = roundInfoHolder.backgroundImage;
		}
		else {
			sprite = roundInfoHolder.characterDefaultImage;
		}

		return sprite;
	}

	/// <summary>
	/// Every round-or-ending decision in this class goes through this test: an empty or null
	/// roundTitle marks an ending.
	/// </summary>
	bool IsEndingInfo(RoundInfoHolder roundInfoHolder) {
		return string.IsNullOrEmpty (roundInfoHolder.roundTitle);
	}
}
