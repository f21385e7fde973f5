/*
 * Sets up a top and a bottom banner ad and up to two interstitial ads from Inspector fields when
 * the component starts, then offers show and hide calls by slot. Start copies location IDs, the
 * size name and centered alignment into ADGUnitySDK for the top banner and ADGBottom for the
 * bottom one, and shows each banner only if its flag is set. The interstitial lists are read in
 * parallel by index: entry 0 configures ADGInterstitial1 and entry 1 configures ADGInterstitial2,
 * and each is gated by the length of Span. ShowADG, HideADG and FinishADG then work on the slots
 * set up there.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdGenerationManager : SingletonMonoBehaviour<AdGenerationManager>
{
    /// ////////////////////////////////////////////////////////////////////////////
    ///																Enum Type
    /// ////////////////////////////////////////////////////////////////////////////

    public enum BackgroundType
    {
        /// <summary>
        /// Cast to int in the interstitial setup, so the declaration order fixes the values passed
        /// on: Normal is 0 and Orange is 4.
        /// </summary>
        Normal = 0,
        White,
        Black,
        Blue,
        Orange,
    }
    public enum CloseButtonType
    {
        /// <summary>
        /// Also passed on as an int: 0 for Japanese1 and 1 for English1.
        /// </summary>
        Japanese1 = 0,
        English1
    }
    public enum AdType
    {
        /// <summary>
        /// Passed on by name through ToString, so the member name, such as "RECT", reaches the
        /// banner and not its number.
        /// </summary>
        SP = 1,
        LARGE,
        RECT,
        TABLET
    }
    public enum ADGType
    {
        /// <summary>
        /// Selects the slot in ShowADG and HideADG, where Interstitial always means the first
        /// interstitial slot.
        /// </summary>
        Top = 1,
        Bottom,
        Interstitial
    }

    /// ////////////////////////////////////////////////////////////////////////////
    ///																Parameter
    /// ////////////////////////////////////////////////////////////////////////////

    public string TopIosLocationID;
    public string TopAndroidLocationID;
    public AdType TopAdType;
    /// <summary>
    /// Checked only in Start; when false, the banner is still configured but is shown only by a
    /// later ShowADG call.
    /// </summary>
    public bool TopIsShow = true;
    public string BottomIosLocationID;
    public string BottomAndroidLocationID;
    public AdType BottomAdType;
    public bool BottomIsShow = true;

    public List<string> IosInterLocationID;
    public List<string> AndroidInterLocationID;
    public List<BackgroundType> Background;
    public List<CloseButtonType> CloseButton;
    /// <summary>
    /// Span.Count alone decides how many interstitial slots are configured, at most two. The other
    /// four lists need at least as many entries, or Start throws an index error.
    /// </summary>
    public List<int> Span;

    /// ////////////////////////////////////////////////////////////////////////////
    ///																Method
    /// ////////////////////////////////////////////////////////////////////////////

    private void Start()
    {
        // Top
        ADGUnitySDK.IOSLocationID = TopIosLocationID;
        ADGUnitySDK.AndroidLocationID = TopAndroidLocationID;
        ADGUnitySDK.AdType = TopAdType.ToString();
        // Every setting is written before ShowADG, so the values are in place when the slot is
        // first initialized.
        ADGUnitySDK.IsIOSEasyPosition = true;
        ADGUnitySDK.Horizontal = "CENTER";
        ADGUnitySDK.Vertical = "TOP";
        if(TopIsShow)
            ShowADG(ADGType.Top);

        // Bottom
        ADGBottom.IOSLocationID = BottomIosLocationID;
        ADGBottom.AndroidLocationID = BottomAndroidLocationID;
        ADGBottom.AdType = BottomAdType.ToString();
        ADGBottom.IsIOSEasyPosition = true;
        ADGBottom.Horizontal = "CENTER";
        ADGBottom.Vertical = "BOTTOM";
        if(BottomIsShow)
            ShowADG(ADGType.Bottom);

        // Interstitial
        if (0 < Span.Count)
        {
            ADGInterstitial1.IOSInterLocationID = IosInterLocationID[0];
            ADGInterstitial1.AndroidInterLocationID = AndroidInterLocationID[0];
            ADGInterstitial1.BackgroundType = (int)Background[0];
            ADGInterstitial1.CloseButtonType = (int)CloseButton[0];
            ADGInterstitial1.Span = Span[0];
            ADGInterstitial1.IsPercentage = false;
            ADGInterstitial1.IsPreventAccidentClick = false;
            // Called only after every property is set. Slot two is set up only when Span has two
            // or more entries, and ShowInterstitial(1) relies on that.
            ADGInterstitial1.initInterADG();
        }
        if (1 < Span.Count)
        {
            ADGInterstitial2.IOSInterLocationID = IosInterLocationID[1];
            ADGInterstitial2.AndroidInterLocationID = AndroidInterLocationID[1];
            ADGInterstitial2.BackgroundType = (int)Background[1];
            ADGInterstitial2.CloseButtonType = (int)CloseButton[1];
            ADGInterstitial2.Span = Span[1];
            ADGInterstitial2.IsPercentage = false;
            ADGInterstitial2.IsPreventAccidentClick = false;
            ADGInterstitial2.initInterADG();
        }
    }

    /// <summary>
    /// Uses the same Span.Count gates as Start, so an interstitial slot is finished only if Start
    /// configured it. Both banners are finished in every case.
    /// </summary>
    private void FinishADG()
    {
        // Top
        ADGUnitySDK.finishADG();

        // Bottom
        ADGBottom.finishADG();

        // Interstitial
        if (0 < Span.Count)
        {
            ADGInterstitial1.finishADG();
        }
        if (1 < Span.Count)
        {
            ADGInterstitial2.finishADG();
        }
    }

    /// <summary>
    /// adG広告の表示
    /// </summary>
    public void ShowADG(ADGType type)
    {
        // For a banner, initADG runs when canCallADG returns false and showADG runs otherwise, so
        // one entry point covers both the first display and later ones.
        switch (type)
        {
            case ADGType.Top:
                if (!ADGUnitySDK.canCallADG())
                    ADGUnitySDK.initADG();
                else
                    ADGUnitySDK.showADG();
                break;
            case ADGType.Bottom:
                if (!ADGBottom.canCallADG())
                    ADGBottom.initADG();
                else
                    ADGBottom.showADG();
                break;
            case ADGType.Interstitial:
                ADGInterstitial1.showInterADG();
                break;
        }
    }

    /// <summary>
    /// インタースティシャル広告の表示
    /// </summary>
    public void ShowInterstitial()
    {
        ADGInterstitial1.showInterADG();
    }

    /// <summary>
    /// インタースティシャル広告の表示
    /// </summary>
    /// <param name="index"></param>
    public void ShowInterstitial(int index)
    {
        // Indices other than 0 and 1 do nothing.
        switch (index)
        {
            case 0:
                ADGInterstitial1.showInterADG();
                break;
            case 1:
                ADGInterstitial2.showInterADG();
                break;
        }
    }

    /// <summary>
    /// adG広告の非表示
    /// </summary>
    public void HideADG(ADGType type)
    {
        // A banner is hidden only when canCallADG is true; otherwise the call does nothing.
        switch (type)
        {
            case ADGType.Top:
                if (ADGUnitySDK.canCallADG())
                    ADGUnitySDK.hideADG();
                break;
            case ADGType.Bottom:
                if (ADGBottom.canCallADG())
                    ADGBottom.hideADG();
                break;
            // Only the first interstitial is dismissed; no method here dismisses the second.
            case ADGType.Interstitial:
                ADGInterstitial1.dismissInterADG();
                break;
        }
    }

    /// <summary>
    /// adGインタースティシャル広告の非表示
    /// </summary>
    public void HideInterADG()
    {
        ADGInterstitial1.dismissInterADG();
    }
}
