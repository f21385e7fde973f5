/*
 * Drives the battle scene. Start builds ActionLabel, AttackButtonGroup and Gauge from
 * RoundInfoHolder instance 0 and records this scene as SaveData.PreSceneName. An attack press goes
 * through Attack, which updates and saves PlayerHP and EnemyHP and then plays an iTween cut-in and
 * a shake. The shake's start and end callbacks show the damage effect, and ChangeToDefaultImage
 * runs changeDamagePeriod later to either move to the next scene or re-enable input. A separate
 * bonus stage runs from the SNS buttons through bonusStageState: Dispatching, then Dispatched on
 * pause, then StartBonusStage on resume or on the iOS callback, and finally CompleteBonusStage
 * after bonusStagePeriod minutes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

public class BattleController : MonoBehaviour {
	public Sprite bonusBackground;
	public List<Sprite> comboImageList;
	public List<Sprite> damageActionList;
	public GameObject AttackFail;
	public List<Button> AttackButtonList;
	private RoundInfoHolder roundInfoHolder;
	private Gauge gauge;
	private AttackButtonGroup attackButtonGroup;
	private ActionLabel actionLabel;
	private SubLayerController subLayerController;
	private SpriteRenderer backgroundImage;
	private SpriteRenderer characterSprite;
	private SpriteRenderer cutinPlayerSprite;
	private BonusStageState bonusStageState;
	/// <summary>
	/// True only while gauge.Init runs inside Start, and FixedUpdate calls RecoveryHP only when it
	/// is false.
	/// </summary>
	private bool gaugeInitGuard;
	private Button kitchenButton;
	private Button diaryButton;
	private Button tutorialButton;
	private SpriteRenderer damageAction;

	/// <summary>
	/// 開始処理
	/// </summary>
	private void Start() {
		roundInfoHolder = RoundInfoHolder.GetInstance(0);
		subLayerController = gameObject.GetComponent<SubLayerController>();

		actionLabel = new ActionLabel();
		actionLabel.Init(roundInfoHolder);

		attackButtonGroup = new AttackButtonGroup();
		attackButtonGroup.Init(comboImageList);

		characterSprite = GameObjectUtil.GetSpriteRendererComponent("Character");
		characterSprite.sprite = roundInfoHolder.characterDefaultImage;
		cutinPlayerSprite = GameObjectUtil.GetSpriteRendererComponent("CutinPlayer");

		backgroundImage = GameObjectUtil.GetSpriteRendererComponent("Background");
		backgroundImage.sprite = roundInfoHolder.backgroundImage;

		kitchenButton = GameObjectUtil.GetButtonComponent("KitchenButton");
		diaryButton = GameObjectUtil.GetButtonComponent("DiaryButton");
		tutorialButton = GameObjectUtil.GetButtonComponent("TutorialButton");
		damageAction = GameObjectUtil.GetSpriteRendererComponent("DamageAction");
		damageAction.enabled = false;

		actionLabel.SetButtonLabel();
		attackButtonGroup.SetSelectComboDisable();

		gaugeInitGuard = true;
		gauge = new Gauge();
		gauge.Init(roundInfoHolder);
		gaugeInitGuard = false;

		// The round BGM starts only if nothing is playing, so a track already running is left
		// alone.
		if (!SoundManager.Instance.IsPlay){
			var bgmName = roundInfoHolder.bgmName;
			SoundManager.Instance.FadeOutFadeInBGM(bgmName, 3f);
		}

		AttackFail.SetActive(false);
		// TutorialController reads this name to come back to this scene.
		SaveData.Instance.PreSceneName = Application.loadedLevelName;
	}

	public void OnApplicationPause(bool pause) {
		DebugManager.Log("OnApplicationPause: " + pause + "\nin " + DateTime.Now);

		//SNS連携モーダルからの戻りを検出
		if (pause) {
			// Only a pause while Dispatching sets Dispatched, and only the resume after it starts
			// the bonus, so other pauses and resumes change nothing.
			if (bonusStageState == BonusStageState.Dispatching) {
				bonusStageState = BonusStageState.Dispatched;
			}
		} else {
			if (bonusStageState == BonusStageState.Dispatched) {
				StartBonusStage();
			}
		}
	}

	// iOS設定完了時のコールバックを定義
	public void Callback_SocialConnector(string value) {
		DebugManager.Log("iOS callback: " + value);

		// On iOS completion arrives as this callback instead of a pause and resume pair;
		// StartBonusStage ignores a second start while Processing.
		if ("done".Equals(value)) {
			StartBonusStage();
		}
	}

	/// <summary>
	/// ボーナスステージ開始処理
	/// </summary>
	private void StartBonusStage() {
		//攻撃画像表示中はスルー
		if (bonusStageState == BonusStageState.Processing) {
			return;
		}

		//最終段階の場合はスルー
		if (SaveData.Instance.EnemyHP == 0) {
			return;
		}

		//ﾎﾞｰﾅｽｽﾃｰｼﾞ状態を更新
		bonusStageState = BonusStageState.Processing;

		//戦闘メッセージ
		AttackFail.SetActive(false);

		//音楽変更
		SoundManager.Instance.FadeOutFadeInBGM(ConstNames.BGM_BONUS, 1f);

		//画像変更
		backgroundImage.sprite = bonusBackground;

		//更新
		SaveData.Instance.PlayerHP = 0;
		// Setting PlayerHP to 0 empties the full gauge so that normal attacks are accepted again.
		// LastBonusDateTime is where ChangeToDefaultImage measures bonusStageInterval from.
		SaveData.Instance.LastBonusDateTime = DateTime.Now;
		// Invoke takes seconds, so bonusStagePeriod is in minutes: a value of 3 ends the stage
		// after 180 s.
		gauge.DrawGauge();

		//ﾎﾞｰﾅｽｽﾃｰｼﾞ開始
		Invoke("CompleteBonusStage", TuningValues.Instance.bonusStagePeriod * 60);
	}

	/// <summary>
	/// ﾎﾞｰﾅｽｽﾃｰｼﾞ完了処理
	/// </summary>
	private void CompleteBonusStage() {
		// Returns unless a bonus is running, so the call from ChangeToDefaultImage changes nothing
		// outside a bonus. With EnemyHP 0 the state stays Processing.
		if (bonusStageState != BonusStageState.Processing) {
			return;
		}

		//最終段階の場合はスルー
		if (SaveData.Instance.EnemyHP == 0) {
			return;
		}

		SoundManager.Instance.FadeOutFadeInBGM(roundInfoHolder.bgmName, 1f);
		backgroundImage.sprite = roundInfoHolder.backgroundImage;
		bonusStageState = BonusStageState.None;
	}

	// Update is called once per frame
	private void Update() {
	}

	/// <summary>
	/// 実際に動く物　fps基準
	/// </summary>
	private void FixedUpdate() {
		// Gauge recovery runs on every fixed step, even during fades, and only the speech is held
		// while FadeFilter is busy.
		if (!gaugeInitGuard) {
			gauge.RecoveryHP(roundInfoHolder, true);
		}

		//フェードフィルターが動作中には動かさない
		if (!FadeFilter.Instance.IsIdle) {
			return;
		}
		actionLabel.FixedUpdate();
	}

	/// <summary>
	/// 左ボタンクリックした時の処理
	/// </summary>
	public void OnClick_SelectLeft() {
		Attack(AttackButtonGroup.SELECT_LEFT, 1);
	}

	/// <summary>
	/// 中央ボタンクリックした時の処理
	/// </summary>
	public void OnClick_SelectCenter() {
		Attack(AttackButtonGroup.SELECT_CENTER, 1);
	}

	/// <summary>
	/// 右ボタンクリックした時の処理
	/// </summary>
	public void OnClick_SelectRight() {
		Attack(AttackButtonGroup.SELECT_RIGHT, 1);
	}

	/// <summary>
	/// コンボボタンクリックした時の処理
	/// </summary>
	public void OnClick_SelectCombo() {
		// A combo passes playerDamage 0, so it never fills the gauge and is never refused by the
		// full check in Attack. Its enemy damage comes from the matched rule and is 0 with no
		// match.
		Attack(AttackButtonGroup.SELECT_COMBO, attackButtonGroup.ComboDamage, 0);
	}

	/// <summary>
	/// レシピボタンクリックした時の処理
	/// </summary>
	public void OnClick_KitchenButton() {
		SoundManager.Instance.PlaySE(ConstNames.SE_FOOTER_CLICK);
		AdGenerationManager.Instance.ShowInterstitial();
	}

	/// <summary>
	/// 食事記録ボタンクリックした時の処理
	/// </summary>
	public void OnClick_DiaryButton() {
		SoundManager.Instance.PlaySE(ConstNames.SE_FOOTER_CLICK);
		Application.LoadLevel(ConstNames.SCENE_DIARY);
	}

	/// <summary>
	/// Facebookログインボタンクリックした時の処理
	/// </summary>
	public void OnClick_FacebookButton() {
		// Dispatching is set before posting so that the pause caused by the share screen is caught
		// in OnApplicationPause.
		subLayerController.SetSnsPanelDisable();

		//ﾎﾞｰﾅｽｽﾃｰｼﾞ状態を更新
		bonusStageState = BonusStageState.Dispatching;

		DebugManager.Log("facebook: " + subLayerController.snsMsg);
		postMessage(SocialConnector.ServiceType.Facebook);
	}

	/// <summary>
	/// Twitterログインボタンクリックした時の処理
	/// </summary>
	public void OnClick_TwitterButton() {
		subLayerController.SetSnsPanelDisable();

		//ﾎﾞｰﾅｽｽﾃｰｼﾞ状態を更新
		bonusStageState = BonusStageState.Dispatching;


		DebugManager.Log("twitter: " + subLayerController.snsMsg);
		postMessage(SocialConnector.ServiceType.Twitter);
	}

	/// <summary>
	/// Lineログインボタンクリックした時の処理
	/// </summary>
	public void OnClick_LineButton() {
		subLayerController.SetSnsPanelDisable();

		//ﾎﾞｰﾅｽｽﾃｰｼﾞ状態を更新
		bonusStageState = BonusStageState.Dispatching;


		DebugManager.Log("line: " + subLayerController.snsMsg);
		postMessage(SocialConnector.ServiceType.Line);
	}

	#region privateメソッド

	/// <summary>
	/// Textureのurl取得処理
	/// </summary>
	private string getTextureUrl() {
		var url = string.Empty;
		// Loads Sprites/ plus snsUploadImage, encodes it as JPG, writes it under
		// persistentDataPath and returns that path. With no image name or on any exception the url
		// stays empty and the post goes out without an image.
		if (!string.IsNullOrEmpty(roundInfoHolder.snsUploadImage)) {
			try {
				var sprite = Resources.Load<Sprite>("Sprites/" + roundInfoHolder.snsUploadImage);
				var jpgBytes = sprite.texture.EncodeToJPG();
				File.WriteAllBytes(Application.persistentDataPath + "/" + roundInfoHolder.snsUploadImage + ".png", jpgBytes);
				url = Application.persistentDataPath + "/" + roundInfoHolder.snsUploadImage + ".png";
			} catch (Exception ex) {
				DebugManager.Log(ex.Message);
			}
		}
		return url;
	}

	private void postMessage(SocialConnector.ServiceType serviceType) {
		// Exceptions from the share calls are only logged, and bonusStageState stays Dispatching.
		try {
			switch (serviceType) {
			case SocialConnector.ServiceType.Twitter:
			case SocialConnector.ServiceType.Facebook:
				var imageUrl = getTextureUrl();
				if (string.IsNullOrEmpty(imageUrl)) {
					SocialConnector.PostMessage(serviceType, subLayerController.snsMsg, subLayerController.snsUrl);
				} else {
					SocialConnector.PostMessage(serviceType, subLayerController.snsMsg, subLayerController.snsUrl, imageUrl);
				}
				break;
			case SocialConnector.ServiceType.Line:
				// LINE gets text only: the message and snsUrl, one escaped text.
				Application.OpenURL("line://msg/text/" + WWW.EscapeURL(subLayerController.snsMsg + " " + subLayerController.snsUrl, Encoding.UTF8));

				break;
			}
		} catch (Exception ex) {
			DebugManager.Log(ex.Message);
		}
	}

	/// <summary>
	/// 攻撃処理
	/// </summary>
	/// <param name="buttonIndex"></param>
	/// <param name="damage"></param>
	private void Attack(int buttonIndex, int enemyDamage, int playerDamage = 1) {
		// A PlayerHP of 10 is full. A normal attack then disables AttackButtonList and shows
		// AttackFail, and hiddenImage restores both after 5 seconds. In that case no HP changes
		// and nothing is saved.
		var saveData = SaveData.Instance;
		// メッセージを表示させて「はらがいっぱいでたべられない」
		if (playerDamage != 0 && saveData.PlayerHP >= 10) {
			foreach (Button AttackButton in AttackButtonList) {
				AttackButton.interactable = false;
			}

			SoundManager.Instance.PlaySE(ConstNames.SE_ATTACK_CANCEL, 0f);
			AttackFail.SetActive(true);
			AttackFail.transform.SetAsLastSibling();
			StartCoroutine("hiddenImage");

			return;
		}

		//食事記録ボタンは押せないように
		kitchenButton.interactable = false;
		diaryButton.interactable = false;
		tutorialButton.interactable = false;

		//喋り内容変更を停止
		actionLabel.StopSpeak();

		//攻撃ボタンを停止
		attackButtonGroup.SetInteractable(false);

		//攻撃ボタンの使用回数更新
		attackButtonGroup.AddButtonIndex(buttonIndex);

		//選択ボタンの表示状態更新
		attackButtonGroup.SetSelectComboDisable(attackButtonGroup.IsComboAttackNow);

		//満腹ゲージ操作
		//選択パネルを非表示
		subLayerController.SetSnsPanelDisable();

		// The player timer starts when the gauge first leaves 0. PlayerHP is capped at 10, so 9
		// plus 1 gives 10 and the next normal attack is refused.
		if (playerDamage != 0 && saveData.PlayerHP == 0) {
			saveData.PlayerHPTimer = DateTime.Now;
			Debug.Log("add p timer" + saveData.PlayerHPTimer);
		}
		var updatedPlayerHP = saveData.PlayerHP + playerDamage;
		if (updatedPlayerHP > 10) {
			updatedPlayerHP = 10;
		}
		saveData.PlayerHP = updatedPlayerHP;

		//ゲージ操作
		if (saveData.EnemyHP == roundInfoHolder.maxHP) {
			saveData.EnemyHPTimer = DateTime.Now;
			Debug.Log("add e timer" + saveData.EnemyHPTimer);
		}
		// The enemy timer starts on the first hit from maxHP. EnemyHP is floored at 0, so HP 2
		// with combo damage 5 gives -3, which is stored as 0.
		var updatedEnemyHP = saveData.EnemyHP - enemyDamage;
		if (updatedEnemyHP < 0) {
			updatedEnemyHP = 0;
		}
		saveData.EnemyHP = updatedEnemyHP;

		// Both values are saved before the effects start.
		saveData.SaveAll();

		//ダメージアクション
		var se = ConstNames.SE_ATTACK;
		// Combo wins over bonus when the sound and damage sprite are picked, and damageActionList
		// needs at least three entries.
		damageAction.sprite = damageActionList[0];
		if (attackButtonGroup.IsComboAttackNow) {
			se = ConstNames.SE_COMBO_ATTACK;
			damageAction.sprite = damageActionList[1];
		} else if (bonusStageState == BonusStageState.Processing) {
			se = ConstNames.SE_BONUS_ATTACK;
			damageAction.sprite = damageActionList[2];
		}

		// The shake starts after the 0.5 s cut-in and grows by 0.1 per point of enemyDamage, so
		// damage 3 shakes 0.3. updatedEnemyHP goes to OnStart_ShakePosition and buttonIndex goes
		// to OnComplete_ShakePosition through the iTween parameters.
		SoundManager.Instance.PlaySE(se);

		//カットイン登場
		iTween.MoveTo(cutinPlayerSprite.gameObject, iTween.Hash(
			"x", 1.3f, //位置
			"islocal", true, //ローカル座標指定
			"time", 0.5f, //演出時間
			"easetype", iTween.EaseType.linear));

		//キャラ画像シェイク演出
		iTween.ShakePosition(characterSprite.gameObject, iTween.Hash(
			"delay", 0.5f, //ディレイ
			"x", 0.1 * enemyDamage,
			"y", 0.1 * enemyDamage, //キャラの振れる大きさ
			"islocal", true, //ローカル座標指定
			"time", 0.5f, //演出時間
			"onstart", "OnStart_ShakePosition", //シェイク演出が始まる時に呼び出す関数
			"onstarttarget", gameObject,
			"onstartparams", updatedEnemyHP, //シェイク演出が始まる時に呼び出す関数の引数
			"oncomplete", "OnComplete_ShakePosition", //シェイク演出終了時に呼び出す関数
			"oncompletetarget", gameObject,
			"oncompleteparams", buttonIndex)); //シェイク演出終了時に呼び出す関数の引数
	}


	private IEnumerator hiddenImage() {
		// Waits 5 seconds of scaled game time, then hides the message and re-enables the attack
		// buttons.
		yield return new WaitForSeconds(5);
		AttackFail.SetActive(false);

		foreach (Button AttackButton in AttackButtonList) {
			AttackButton.interactable = true;
		}
	}

	/// <summary>
	/// キャラ画像シェイク演出が始まる時に呼び出される処理
	/// </summary>
	private void OnStart_ShakePosition(int enemyHP) {
		//damageActionを表示
		damageAction.enabled = true;

		// SEを鳴らす
		string se = ConstNames.SE_DAMAGE;
		// The sound is chosen in this order: a beaten enemy, then a combo, then a bonus, and
		// otherwise the plain damage sound. SetSpeakActive(false) below also hides the hukidashi.
		if (enemyHP <= 0) {
			se = ConstNames.SE_ENEMY_BROKEN;
		} else if (attackButtonGroup.IsComboAttackNow) {
			se = ConstNames.SE_COMBO_DAMAGE;
		} else if (bonusStageState == BonusStageState.Processing) {
			se = ConstNames.SE_BONUS_DAMAGE;
		}
		SoundManager.Instance.PlaySE(se);

		//話しを停止
		actionLabel.SetSpeakActive(false);
	}

	/// <summary>
	/// キャラ画像シェイク演出終了時に呼び出される処理
	/// </summary>
	private void OnComplete_ShakePosition(int buttonIndex) {
		//ダメージ時の画像を切り替える
		var index = UnityEngine.Random.Range(0, roundInfoHolder.characterDamageImageList.Count);
		// characterDamageImageList must not be empty. The random entry stays shown until
		// ChangeToDefaultImage resets the sprite changeDamagePeriod seconds later.
		characterSprite.sprite = roundInfoHolder.characterDamageImageList[index];
		gauge.DrawGauge();

		//化けるまでの時間が経過したら戻す
		Invoke("ChangeToDefaultImage", TuningValues.Instance.changeDamagePeriod);

		//カットイン退場
		iTween.MoveTo(cutinPlayerSprite.gameObject, iTween.Hash(
			"delay", 0.75f, //ディレイ
			"x", 6f, //位置
			"islocal", true, //ローカル座標指定
			"time", 0.4f, //演出時間
			"easetype", iTween.EaseType.easeInQuad));

		//ダメージアクションを非表示
		damageAction.enabled = false;

		//トラモツがやられてなければボタン操作可能になる
		if (0 < SaveData.Instance.EnemyHP) {
			// With the enemy beaten, the footer buttons stay disabled while ChangeToDefaultImage
			// moves on to the next scene.
			kitchenButton.interactable = true;
			diaryButton.interactable = true;
			tutorialButton.interactable = true;
		}
	}

	/// <summary>
	/// ダメージを与え終わって一定時間経過時に呼ばれます
	/// </summary>
	private void ChangeToDefaultImage() {
		//最終段階で攻撃ボタンを選んだ場合には次画面へ
		if (SaveData.Instance.EnemyHP <= 0) {
			// Returns before any button is re-enabled, so input stays off during the win sequence.
			NextScene();
			return;
		}

		//コンボ中ならコンボボタンを表示する
		if (attackButtonGroup.IsSuccessCombo) {
			SoundManager.Instance.PlaySE(ConstNames.SE_COMBO_CHANCE);
			attackButtonGroup.SetSelectComboActive();
		} else {
			// After a combo press successCombo is null, so the combo button is hidden again.
			attackButtonGroup.SetSelectComboDisable();
		}

		//満腹ゲージ相殺
		if (SaveData.Instance.PlayerHP == 10) {
			//ﾎﾞｰﾅｽゲージが表示中は相殺しない
			bool passesBonusInterval = false;
			// A full gauge offers a bonus when none has run yet or when at least
			// bonusStageInterval minutes have passed since the last start. Example: with an
			// interval of 60 and a last bonus 90 minutes ago, the check passes.
			if (SaveData.Instance.LastBonusDateTime != null) {
				var elapsedTimeAfterLastBonus = (DateTime.Now - SaveData.Instance.LastBonusDateTime.Value);
				passesBonusInterval = TuningValues.Instance.bonusStageInterval <= elapsedTimeAfterLastBonus.TotalMinutes;
			}
			if (SaveData.Instance.LastBonusDateTime == null || passesBonusInterval) {
				// Ends any bonus still running, so the round music and background return before
				// the new chance is shown.
				CompleteBonusStage();
				subLayerController.ShowBonusChance();
			}
		}

		//画像切り替え
		characterSprite.sprite = roundInfoHolder.characterDefaultImage;

		//喋り再開
		actionLabel.SetSpeakActive(true);

		//ラベル部分更新
		actionLabel.SetButtonLabel();

		//攻撃ボタン動作可能に
		attackButtonGroup.SetInteractable(true);
	}

	/// <summary>
	/// 選択ボタンを反転しないと無効になるバグの誤魔化しボタン無効化処理
	/// </summary>
	private void ChangeToDisableSelectCombo() {
		attackButtonGroup.SetSelectComboDisable();
	}

	/// <summary>
	/// シーン遷移開始
	/// </summary>
	private void NextScene() {
		SoundManager.Instance.FadeOutFadeInBGM(ConstNames.BGM_WIN, 3f);
		subLayerController.PrepareNextScene();
	}

	/// <summary>
	/// シーン遷移完了
	/// </summary>
	public void MoveNextScene() {
		// Loads the story scene only in the fade callback, after the fade over fadePeriod.
		FadeFilter.Instance.FadeOutFadeIn(Color.black, TuningValues.Instance.fadePeriod, 1f,
			() => Application.LoadLevel(ConstNames.SCENE_STORY));
	}
	#endregion

	/// <summary>
	/// チュートリアル画面表示
	/// </summary>
	public void OnClick_TutorialButton() {
		// Start stored this scene in PreSceneName, which lets the tutorial come back here.
		Application.LoadLevel(ConstNames.SCENE_TUTORIAL);
	}
}

class Atest {

}
