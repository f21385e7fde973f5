/*
 * Pages through TutorialImageList with left and right buttons, hiding the top and bottom ads while
 * the tutorial is open. Stepping right past the last page or pressing close shows the ads again
 * and leaves. If the previous scene was the story scene it fades to the profile scene; otherwise
 * it loads SaveData.PreSceneName, the scene that opened the tutorial.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TutorialController : MonoBehaviour {
	public List<Sprite> TutorialImageList;

	private int pageIndex;
	private Image tutorialImage;
	private Button leftButton;

	private void  Start() {
		pageIndex = 0;
		tutorialImage = GameObjectUtil.GetImageComponent("Canvas/TutorialImage");
		tutorialImage.sprite = TutorialImageList[pageIndex];

		leftButton = GameObjectUtil.GetButtonComponent("Canvas/LeftButton");
		// Page 0 has nothing before it, so the back button starts disabled.
		leftButton.interactable = false;

		AdGenerationManager.Instance.HideADG(AdGenerationManager.ADGType.Top);
		AdGenerationManager.Instance.HideADG(AdGenerationManager.ADGType.Bottom);
	}

	/// <summary>
	/// 次ボタンクリック時の処理
	/// </summary>
	public void OnClick_RightButton() {
		// The index is raised before the check. With three images, a press on page 2 makes the
		// index 3, which is not below Count, so the tutorial closes.
		pageIndex++;
		leftButton.interactable = true;

		if (pageIndex < TutorialImageList.Count) {
			tutorialImage.sprite = TutorialImageList[pageIndex];
		} else {
			AdGenerationManager.Instance.ShowADG(AdGenerationManager.ADGType.Top);
			AdGenerationManager.Instance.ShowADG(AdGenerationManager.ADGType.Bottom);
			if (ConstNames.SCENE_STORY.Equals(SaveData.Instance.PreSceneName)) {
				FadeFilter.Instance.FadeOutFadeIn(Color.black, TuningValues.Instance.fadePeriod, 1f,
					() => Application.LoadLevel(ConstNames.SCENE_PROFILE));
			} else {
				Application.LoadLevel(SaveData.Instance.PreSceneName);
			}
		}
	}

	/// <summary>
	/// 戻るボタンクリック時の処理
	/// </summary>
	public void OnClick_LeftButton() {
		if (0 < pageIndex) {
			pageIndex--;
			tutorialImage.sprite = TutorialImageList[pageIndex];

			// The back button is disabled again on reaching the first page.
			if (pageIndex <= 0) {
				leftButton.interactable = false;
			}
		}
	}

	/// <summary>
	/// ✕ボタンクリック時の処理
	/// </summary>
	public void OnClick_CloseButton() {
		AdGenerationManager.Instance.ShowADG(AdGenerationManager.ADGType.Top);
		AdGenerationManager.Instance.ShowADG(AdGenerationManager.ADGType.Bottom);
		if (ConstNames.SCENE_STORY.Equals(SaveData.Instance.PreSceneName)) {
			FadeFilter.Instance.FadeOutFadeIn(Color.black, TuningValues.Instance.fadePeriod, 1f,
				() => Application.LoadLevel(ConstNames.SCENE_PROFILE));
		} else {
			Application.LoadLevel(SaveData.Instance.PreSceneName);
		}
	}
}
