/*
 * Drives a level screen's overlay: a timed bonus banner, and a letter animation that ends by
 * showing an SNS panel. Start caches the UI objects, makes the fade panel and letter image
 * transparent and hides the canvases, so it must run before the other methods. ShowBonusChance
 * starts a countdown that FixedUpdate decrements and displays until it hides the banner and the
 * first SNS panel. PrepareNextScene starts a chain of iTween callbacks: the letter fades in, its
 * text slides down, and then snsMsg switches to the second message and the second SNS panel
 * appears.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

internal enum BonusStageState
{
    None,
    Processing,
    Dispatching,
    Dispatched
}

/// <summary>
/// Level画面 SubLayer 制御
/// </summary>
class SubLayerController : MonoBehaviour
{
    // 送信するURL
    public string snsUrl = "http://apps.studio.example/hangeki/";

    private RoundInfoHolder roundInfoHolder;

    private GameObject letterCanvas;
    private GameObject textCanvas;

    private GameObject snsPanel;
    private GameObject snsPanel2;

    private GameObject bonusBanner;
    private Text bonusCountdownText;

    private Image emptyPanel;
    private Image letterImage;

    private RectTransform textCanvasRect;

    internal string snsMsg;

    private BonusStageState bonusStageState;
    private float bonusCountDown = -1;

    void Start()
    {
        roundInfoHolder = RoundInfoHolder.GetInstance(0);

        // Fade用Panel
        emptyPanel = GameObjectUtil.GetImageComponent("LetterCanvas/EmptyPanel");
        Color emptyColor = emptyPanel.color;
        emptyPanel.color = new Color(emptyColor.r, emptyColor.g, emptyColor.b, 0);

        // Fade 手紙本体
        letterImage = GameObjectUtil.GetImageComponent("LetterCanvas/TextCanvas/LetterImage");
        Color letterColor = letterImage.color;
        letterImage.color = new Color(letterColor.r, letterColor.g, letterColor.b, 0);

        // Position 会いたい場所
        textCanvas = GameObject.Find("LetterCanvas/TextCanvas");
        textCanvasRect = textCanvas.GetComponent<RectTransform>();

        // Position 選出入力 画面
        letterCanvas = GameObject.Find("LetterCanvas");
        letterCanvas.SetActive(false);

        snsPanel = GameObject.Find("SNSPanel");
        snsPanel.SetActive(false);
        // snsMsg starts as the first post message and is replaced by the second one once the
        // letter animation finishes.
        snsMsg = roundInfoHolder.snsPostMessage1;

        snsPanel2 = GameObject.Find("SNSPanel2");
        snsPanel2.SetActive(false);

        // ボーナスバナー
        bonusBanner = GameObject.Find("BonusBanner");
        bonusCountdownText = GameObjectUtil.GetTextComponent("BonusBanner/CountdownText");
        bonusBanner.SetActive(false);
    }

    void FixedUpdate()
    {
        // A value of zero or below means no countdown is running; the field starts at -1.
        if (bonusCountDown <= 0)
        {
            return;
        }

        bonusCountDown -= Time.fixedDeltaTime;

        // The displayed number is the remaining time truncated, so 90.7 shows as 90. Once the
        // value drops below 1, the banner and SNS panel are hidden, and this repeats each step
        // until the value passes 0.
        int cnt = (int)bonusCountDown;
        if (cnt <= 0)
        {
            bonusBanner.SetActive(false);
            snsPanel.SetActive(false);
        }
        else
        {
            bonusCountdownText.text = cnt.ToString();
        }
    }

    internal void SetSnsPanelDisable()
    {
        snsPanel.SetActive(false);
        bonusBanner.SetActive(false);
    }

    public void SetSnsPanelActive()
    {
        bonusBanner.SetActive(false);
        snsPanel.SetActive(true);
    }

    public void OnClick_CloseButton()
    {
        bonusBanner.SetActive(false);
    }

    internal void ShowBonusChance()
    {
        bonusBanner.SetActive(true);
        // bonusStagePeriod is multiplied by 60 and counted down by fixedDeltaTime, so it is read
        // as minutes.
        bonusCountDown = TuningValues.Instance.bonusStagePeriod * 60;
    }

    internal void PrepareNextScene()
    {
        letterCanvas.SetActive(true);

        //サブレイヤーのセットアップ
        var dt = DateTime.Now;
        var appointment = GameObjectUtil.GetTextComponent("LetterCanvas/TextCanvas/MainText");
        // The text is the current month and day followed by the round's appointment string.
        appointment.text = dt.Month.ToString() + "月" + dt.Day.ToString() + "日" + roundInfoHolder.appointment;

        textCanvas.SetActive(false);

        // iTween invokes the onupdate and oncomplete handlers by name, so renaming those private
        // methods breaks the animation chain.
        iTween.ValueTo(gameObject, iTween.Hash("from", 0,
                                               "to", 0.7f,
                                               "time", TuningValues.Instance.fadePeriod,
                                               "onupdate", "OnUpdate_FadeInAppointment",
                                               "oncomplete", "OnComplete_FadeInAppointment"));

    }

    /// <summary>
    /// 手紙のフェードイン
    /// </summary>
    private void OnUpdate_FadeInAppointment(float value)
    {
        // The fade panel follows the tween only below 0.5, so it stops short of 0.5 while the
        // letter goes on to reach 0.7.
        if (value < 0.5)
        {
            var emptyColor = emptyPanel.color;
            emptyPanel.color = new Color(emptyColor.r, emptyColor.g, emptyColor.b, value);
        }
        var letterColor = letterImage.color;
        letterImage.color = new Color(letterColor.r, letterColor.g, letterColor.b, value);
    }

    private void OnComplete_FadeInAppointment()
    {
        textCanvas.SetActive(true);
        // The text starts 700 units up and slides down to y 0 over three seconds.
        textCanvasRect.anchoredPosition = new Vector2(textCanvasRect.anchoredPosition.x, 700.0f);

        iTween.ValueTo(gameObject, iTween.Hash("from", 700,
                                               "to", 0,
                                               "time", 3f,
                                               "onupdate", "OnUpdate_MoveAppointment",
                                               "oncomplete", "OnComplete_MoveAppointment"));
    }

    private void OnUpdate_MoveAppointment(float value)
    {
        textCanvasRect.anchoredPosition = new Vector2(textCanvasRect.anchoredPosition.x, value);
    }

    private void OnComplete_MoveAppointment()
    {
        snsMsg = roundInfoHolder.snsPostMessage2;
        snsPanel2.SetActive(true);
    }
}
