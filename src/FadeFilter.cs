using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// Persistent overlay that draws a single flat-colored texture over the whole screen with IMGUI;
/// only one fade should run at a time because all coroutines share currentState and alpha.
/// </summary>
public class FadeFilter : SingletonMonoBehaviour<FadeFilter>
{
	/// <summary>
	/// フェードの状態
	/// </summary>
	private enum State
	{
		Non, // フェード中ではない
		In, // フェードイン中
		Out, // フェードアウト中
	};

	/// <summary>
	/// 現在のフェードの状態
	/// </summary>
	private State currentState;

	/// <summary>
	/// フェード用のテクスチャ
	/// </summary>
	private Texture2D fadeTexture = null;

	/// <summary>
	/// フェードの色
	/// </summary>
	private Color fadeColor;

	/// <summary>
	/// フェードのアルファ値
	/// </summary>
	private float alpha = 0.0f;

	//--- プロパティ ---

	/// <summary>
	/// フェード実行中か判別
	/// </summary>
	public bool IsIdle
	{
		get
		{
			return currentState == State.Non;
		}
	}

	//--- メソッド ---

	override protected void AwakeAtOnce()
	{
		this.currentState = State.Non;

		// A 1x1 texture is enough: DrawTexture stretches it to the screen rect and GUI.color
		// supplies the tint and alpha.
		fadeTexture = new Texture2D(1, 1, TextureFormat.RGB24, false);
		fadeTexture.SetPixel(0, 0, Color.white);
		fadeTexture.Apply();
	}

	/// <summary>
	/// GUIを表示する際の処理
	/// </summary>
	void OnGUI()
	{
		// While idle nothing is drawn, so the overlay vanishes completely after a fade-in ends
		// rather than staying at alpha 0.
		if (IsIdle)
		{
			return;
		}

		GUI.color = new Color(fadeColor.r, fadeColor.g, fadeColor.b, alpha);
		var rect = new Rect(0, 0, Screen.width, Screen.height);
		GUI.DrawTexture(rect, fadeTexture);
	}

	/// <summary>
	/// フェード処理を止める
	/// </summary>
	public void Cancel()
	{
		// _FadeIn/_FadeOut are started with an IEnumerator, which a string-named stop does not
		// reach; they are this filter's only coroutines, so all of them are stopped.
		StopAllCoroutines();
	}

	/// <summary>
	/// フェードイン
	/// </summary>
	/// <param name="color">フェード色</param>
	/// <param name="period">フェード時間[sec]</param>
	public void FadeIn(Color color, float period, float border = 1.0f, Action action = null)
	{
		fadeColor = color;
		StartCoroutine(_FadeIn(period, border, action, true));
	}

	/// <summary>
	/// フェードアウト
	/// </summary>
	/// <param name="color">フェード色</param>
	/// <param name="period">フェード時間[sec]</param>
	public void FadeOut(Color color, float period, float border = 1.0f, Action action = null)
	{
		fadeColor = color;
		StartCoroutine(_FadeOut(period, border, action, true));
	}


	/// <summary>
	/// Fades out to border, runs fadeOutAction (for example a scene load), then fades back in; the
	/// state stays non-idle across the switch because the first half passes statusChangeable false.
	/// </summary>
	public void FadeOutFadeIn(Color color, float period, float border = 1.0f, Action fadeOutAction = null, Action fadeInAction = null)
	{
		fadeColor = color;
		StartCoroutine(
			_FadeOut(period, border, () =>
				{
					if (fadeOutAction != null)
					{
						fadeOutAction();
					}
					StartCoroutine(_FadeIn(period, border, fadeInAction, true));
				}, false));
	}


	/// <summary>
	/// フェードイン
	/// </summary>
	/// <param name="period">フェードにかかる時間[sec]</param>
	/// <returns></returns>
	private IEnumerator _FadeIn(float period, float border, Action action, bool statusChangeable = true)
	{
		currentState = State.In;
		var time = 0.0f;
		// Uses <= so the last frame can land at or just past period; with period 1 and 0.4 s
		// frames, alpha goes border, 0.6 border, 0.2 border, then the loop exits without reaching
		// exactly 0.
		while (time <= period)
		{
			// period of 0 divides by zero here, giving NaN on the single pass made when time is 0.
			alpha = Mathf.Lerp(border, 0.0f, (time / period));
			time += Time.deltaTime;
			yield return 0;
		}
		if (action != null)
		{
			action();
		}
		if (statusChangeable)
		{
			currentState = State.Non;
		}
	}

	/// <summary>
	/// フェードアウト
	/// </summary>
	/// <param name="period">フェードにかかる時間[sec]</param>
	/// <returns></returns>
	private IEnumerator _FadeOut(float period, float border, Action action, bool statusChangeable = true)
	{
		currentState = State.Out;
		var time = 0.0f;
		while (time <= period)
		{
			alpha = Mathf.Lerp(0.0f, border, (time / period));
			time += Time.deltaTime;
			yield return 0;
		}
		if (action != null)
		{
			action();
		}
		if (statusChangeable)
		{
			currentState = State.Non;
		}
	}
}
