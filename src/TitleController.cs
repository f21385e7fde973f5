/*
 * Runs the title screen. It starts the title BGM unless something is playing, hides the top
 * banner, and shows an interstitial ad three seconds later. The start button disables itself,
 * plays a tap sound, crossfades to the round's BGM and fades to the profile scene. On a first boot
 * it also records StartDateTime, which the ending scene measures, and saves.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class TitleController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		SoundManager sound = SoundManager.Instance;

		if(!sound.IsPlay) {
			sound.FadeInBGM (ConstNames.BGM_TITLE, 3f);
		}

		// 広告を非表示に
		AdGenerationManager.Instance.HideADG(AdGenerationManager.ADGType.Top);

		// Started by name, which is also the name that StopCoroutine would need to stop it.
		StartCoroutine ("showInterstitial");
	}
	
	private IEnumerator showInterstitial() {
		yield return new WaitForSeconds (3f);

		AdGenerationManager.Instance.ShowInterstitial ();
	}

	/// <summary>
	/// Raises the click start event.
	/// </summary>
	public void OnClick_Start() {

		// ボタンを押下不可にする
		Button startButton = GameObjectUtil.GetButtonComponent("StartButton");
		startButton.interactable = false;
		
		SoundManager.Instance.PlaySE (ConstNames.SE_TITLE_TAP, 0);

		// 通常の戦闘 BGM 再生
		RoundInfoHolder nextRoundInfoHolder = RoundInfoHolder.GetInstance (0);
		string bgm = nextRoundInfoHolder.bgmName;
		SoundManager.Instance.FadeOutFadeInBGM (bgm, 3f);

		FadeFilter.Instance.Cancel();
		FadeFilter.Instance.FadeOutFadeIn (Color.black, TuningValues.Instance.fadePeriod, 1f, () => {
			Application.LoadLevel(ConstNames.SCENE_PROFILE);
		});

		// 初回起動フラグを有効にする
		if(SaveData.Instance.IsFirstBoot) {
			SaveData.Instance.IsFirstBoot = false;

			// ゲーム開始時刻セット
			SaveData.Instance.StartDateTime = DateTime.Now;
			SaveData.Instance.SaveAll ();
		}

		// 広告を表示
		AdGenerationManager.Instance.ShowADG(AdGenerationManager.ADGType.Top);
	}
}
