/*
 * Leaves the logo scene on a tap or after delayMoveTime seconds: it fades to white, loads
 * NextScenesName2 on first boot or NextScenesName1 otherwise, fades back in, and starts the
 * matching BGM.
 */
using System;
using UnityEngine;

public class LogoController : MonoBehaviour
{
	private float elapsedTime;

	// 次画面遷移中か判定
	private bool guardDuplicate = false;

	// フェードの時間
	private float fadePeriod = 1.0f;

	// 強制で画面遷移する時間
	private float delayMoveTime = 2.0f;

	public string NextScenesName1;
	public string NextScenesName2;

	void Update()
	{
		if (!FadeFilter.Instance.IsIdle)
		{
			return;
		}

		if (Input.GetMouseButtonUp(0))
		{
			MoveNext();
		}
	}

	void FixedUpdate()
	{
		this.elapsedTime += Time.fixedDeltaTime;
		if (this.elapsedTime >= delayMoveTime)
		{
			MoveNext();
		}
	}

	void MoveNext()
	{
		// Both the tap path and the timer, which keeps firing every fixed step, reach here, so
		// only the first call starts the transition.
		if (guardDuplicate)
		{
			return;
		}
		guardDuplicate = true;
		var filter = FadeFilter.Instance;
		Action act = () =>
			{
				var scenesName = NextScenesName1;
				if (SaveData.Instance.IsFirstBoot)
				{
					// 初回起動時は別シーンにいく。
					scenesName = NextScenesName2;
				}
				Application.LoadLevel(scenesName);
			};
		filter.FadeOutFadeIn(Color.white, fadePeriod, 1.0f, act);

		var sound = SoundManager.Instance;
		var bgmName = ConstNames.BGM_TITLE;
		if (SaveData.Instance.IsFirstBoot)
		{
			bgmName = ConstNames.BGM_STORY;
		}
		sound.StopBGM();
		sound.FadeInBGM(bgmName, 1.0f);
	}
}
