/*
 * Shows the round held by RoundInfoHolder.GetInstance(0): its title image, profile text and
 * character sprite. It starts that round's BGM only when nothing is already playing. The start
 * button disables itself to block repeat taps, cancels any running fade, and fades to black before
 * loading the battle scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfileController : MonoBehaviour {

	private RoundInfoHolder roundInfoHolder;

	void Start() {
		roundInfoHolder = RoundInfoHolder.GetInstance (0);

		//ラウンドタイトルの取得と表示
		Image roundTitle = GameObjectUtil.GetImageComponent ("RoundTitle");
		roundTitle.sprite = roundInfoHolder.roundTitleImage;
		
		//プロフィールの取得と表示
		Text profileMain = GameObjectUtil.GetTextComponent ("ProfileMain");
		profileMain.text = roundInfoHolder.profile;
		
		//新キャラのスプライトを取得し表示
		SpriteRenderer profileCharacter = GameObjectUtil.GetSpriteRendererComponent ("Character");
		profileCharacter.sprite = roundInfoHolder.characterDefaultImage;

		if(!SoundManager.Instance.IsPlay) {
			// バトル BGM 再生
			string bgm = roundInfoHolder.bgmName;
			SoundManager.Instance.FadeOutFadeInBGM (bgm, 3f);
		}
	}

	/// <summary>
	/// Raises the click start event.
	/// </summary>
	public void OnClick_Start() {

		// ボタンを押下不可にする
		Button startButton = GameObjectUtil.GetButtonComponent("StartButton");
		startButton.interactable = false;

		// Cancelled first so the new fade is not mixed with one already running.
		FadeFilter.Instance.Cancel();
		FadeFilter.Instance.FadeOutFadeIn (Color.black, TuningValues.Instance.fadePeriod * 0.6f, 1f, () => {
			Application.LoadLevel(ConstNames.SCENE_BATTLE);
		});
	}

}
