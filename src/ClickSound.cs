/*
 * Plays the configured click or cancel sound effect through the shared SoundManager when a UI
 * event calls OnClick or OnCancel.
 */
using UnityEngine;

public class ClickSound : MonoBehaviour
{
	public string onClickSEName = ConstNames.SE_CLICK1;
	public string onCancelSEName = ConstNames.SE_CANCEL;

	public void OnClick()
	{
		var sound = SoundManager.Instance;
		sound.PlaySE(onClickSEName);
	}

	public void OnCancel()
	{
		var sound = SoundManager.Instance;
		sound.PlaySE(onCancelSEName);
	}
}
