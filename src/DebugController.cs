/*
 * Debug screen that shows the current save data and tuning values in named input fields and text
 * labels, and writes edits back. Start first hooks every InputField under the scroll content
 * object. When an edit finishes, the field sends "EndEdit_" plus its GameObject name, with the
 * typed text, to this object through SendMessage, so each public EndEdit_ method is tied to a
 * field with exactly that name. The handlers parse the text, clamp round and volume values, and
 * rewrite the field when a value was clamped. The button handlers wipe or save the data, then quit
 * or return to the previous scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// デバッグ用コントローラ
/// </summary>
public class DebugController : MonoBehaviour
{
    /// <summary>
    /// シーンの使用スクロールビュー名
    /// </summary>
    public string scrollContentsName = "ScrollContents";

    /// <summary>
    /// 画面のセット
    /// </summary>
	void Start()
    {
        AddEndEditListeners();
        
        // InputField系
        SetInputFieldValue("RoundIndex", SaveData.Instance.RoundIndex.ToString());
        SetInputFieldValue("PlayerHP", SaveData.Instance.PlayerHP.ToString());
        SetInputFieldValue("EnemyHP", SaveData.Instance.EnemyHP.ToString());
        SetInputFieldValue("EnemyMaxHP", SaveData.Instance.EnemyMaxHP.ToString());
        // Volumes are stored in the range 0 to 1 and shown as whole percentages; the int cast
        // truncates, so 0.755 shows as 75.
        SetInputFieldValue("BGMVolume", ((int)(SaveData.Instance.BGMVolume * 100)).ToString());
        SetInputFieldValue("SEVolume", ((int)(SaveData.Instance.SEVolume * 100)).ToString());

        // チューニング系
        SetInputFieldValue("PlayerHPRecoveryTime", TuningValues.Instance.playerHPRecoveryTime.ToString());
        // Periods are shown with two decimals, the bonus stage values with none.
        SetInputFieldValue("ChangeDamagePeriod", string.Format("{0:0.00}", TuningValues.Instance.changeDamagePeriod));
        SetInputFieldValue("CommandHistoryPeriod", string.Format("{0:0.00}", TuningValues.Instance.commandHistoryPeriod));
        SetInputFieldValue("SpeakChangePeriod", string.Format("{0:0.00}", TuningValues.Instance.speakChangePeriod));
        SetInputFieldValue("ComboChancePeriod", string.Format("{0:0.00}", TuningValues.Instance.comboChancePeriod));
        SetInputFieldValue("BonusStagePeriod", string.Format("{0:0}", TuningValues.Instance.bonusStagePeriod));
        SetInputFieldValue("BonusStageInterval", string.Format("{0:0}", TuningValues.Instance.bonusStageInterval));
        SetInputFieldValue("SNSSharePeriod", string.Format("{0:0.00}", TuningValues.Instance.snsSharePeriod));
        SetInputFieldValue("FadePeriod", string.Format("{0:0.00}", TuningValues.Instance.fadePeriod));

        // 日時系
        SetTextValue("StartDateTimePanel/Value", SaveData.Instance.StartDateTime);
        SetTextValue("RoundStartDateTimePanel/Value", SaveData.Instance.RoundStartDateTime);
    }

    /// <summary>
    /// 全ての入力フィールドに値更新時イベントを登録
    /// </summary>
    private void AddEndEditListeners()
    {
        // GameObject.Find returns only an active object with this name; if none is found, the next
        // line fails with a null reference.
        GameObject scrollContents = GameObject.Find(scrollContentsName);

        //InputFeilドのコンポーネントをすべて取得する。
        foreach (InputField childInputField in scrollContents.GetComponentsInChildren<InputField>())
        {
            //InpuFeildが値更新時に呼ばれるメソッドの名前（InPutFeildの名前と同じ）
            string methodName = "EndEdit_"+childInputField.name;

            //値が更新された時に呼ぶメソッドを登録。
            childInputField.onEndEdit.AddListener(value =>
            {
                // SendMessage calls the named method on every MonoBehaviour of this GameObject and
                // passes the edited text as its argument.
                this.SendMessage(methodName, value);
            });
        }
    }

    public void EndEdit_PlayerHP(string value)
    {
        // int.Parse throws on empty or non-numeric text, which leaves the save data unchanged. Any
        // nonzero value restarts the timer at the current time, even if the value did not change.
        int returnNum = int.Parse(value);

        // HPのタイマー初期化の仕様に合わせて値が0になったら初期化する
        if (returnNum == 0)
            SaveData.Instance.PlayerHPTimer = null;
        else
            SaveData.Instance.PlayerHPTimer = System.DateTime.Now;

        SaveData.Instance.PlayerHP = returnNum;
    }

    public void EndEdit_EnemyHP(string value)
    {
        // Compared with the stored maximum: with a maximum of 100, entering 100 clears the timer
        // and entering 60 starts it now.
        int returnNum = int.Parse(value);

        // HPのタイマー初期化の仕様に合わせて値が最大値なら初期化する
        if (returnNum == SaveData.Instance.EnemyMaxHP)
            SaveData.Instance.EnemyHPTimer = null;
        else
            SaveData.Instance.EnemyHPTimer = System.DateTime.Now;

        SaveData.Instance.EnemyHP = returnNum;
    }

    public void EndEdit_EnemyMaxHP(string value)
    {
        // Compared with the stored current HP: with HP at 50, a new maximum of 50 clears the timer
        // and 80 starts it. HP is not clamped to the new maximum.
        int returnNum = int.Parse(value);

        // HPのタイマー初期化の仕様に合わせて値が現在のHPなら初期化する
        if (returnNum == SaveData.Instance.EnemyHP)
            SaveData.Instance.EnemyHPTimer = null;
        else
            SaveData.Instance.EnemyHPTimer = System.DateTime.Now;

        SaveData.Instance.EnemyMaxHP = returnNum;
    }

    public void EndEdit_RoundIndex(string value)
    {
        // Clamped to valid round indices. With five round names, 9 becomes 4 and -2 becomes 0, and
        // the field is rewritten to show the corrected value.
        int returnNum = int.Parse(value);

        // 最終ラウンドの境界に修正
        if (returnNum > ConstNames.ROUND_NAMES.Length - 1)
        {
            returnNum = ConstNames.ROUND_NAMES.Length - 1;
            SetInputFieldValue("RoundIndex", returnNum.ToString());
        }
        else if (returnNum < 0)
        {
            returnNum = 0;
            SetInputFieldValue("RoundIndex", returnNum.ToString());
        }
        SaveData.Instance.RoundIndex = returnNum;
    }

    public void EndEdit_BGMVolume(string value)
    {
        // Clamped to the range 0 to 100 and stored divided by 100, so 150 becomes 1.0 and 40
        // becomes 0.4.
        int returnNum = int.Parse(value);

        // 上限を100に修正
        if (returnNum > 100)
        {
            returnNum = 100;
            SetInputFieldValue("BGMVolume", returnNum.ToString());
        }
        else if (returnNum < 0)
        {
            returnNum = 0;
            SetInputFieldValue("BGMVolume", returnNum.ToString());
        }

        SaveData.Instance.BGMVolume = returnNum / 100f;
        // Only the BGM volume is applied to SoundManager here; the SE handler just stores its
        // value.
        SoundManager.Instance.ChangeBGMVolume(SaveData.Instance.BGMVolume, 3f);
    }

    public void EndEdit_SEVolume(string value)
    {
        int returnNum = int.Parse(value);

        // 上限を100に修正
        if (returnNum > 100)
        {
            returnNum = 100;
            SetInputFieldValue("SEVolume", returnNum.ToString());
        }
        else if (returnNum < 0)
        {
            returnNum = 0;
            SetInputFieldValue("SEVolume", returnNum.ToString());
        }

        SaveData.Instance.SEVolume = returnNum / 100f;
    }

    public void EndEdit_PlayerHPRecoveryTime(string value)
    {
        // The tuning handlers parse without range checks, and int fields reject text such as "1.5"
        // with a FormatException.
        TuningValues.Instance.playerHPRecoveryTime = int.Parse(value);
    }

    public void EndEdit_ChangeDamagePeriod(string value)
    {
        // float.Parse follows the current culture's decimal separator.
        TuningValues.Instance.changeDamagePeriod = float.Parse(value);
    }

    public void EndEdit_CommandHistoryPeriod(string value)
    {
        TuningValues.Instance.commandHistoryPeriod = float.Parse(value);
    }

    public void EndEdit_SpeakChangePeriod(string value)
    {
        TuningValues.Instance.speakChangePeriod = float.Parse(value);
    }

    public void EndEdit_ComboChancePeriod(string value)
    {
        TuningValues.Instance.comboChancePeriod = float.Parse(value);
    }

    public void EndEdit_BonusStagePeriod(string value)
    {
        TuningValues.Instance.bonusStagePeriod = int.Parse(value);
    }

    public void EndEdit_BonusStageInterval(string value)
    {
        TuningValues.Instance.bonusStageInterval = int.Parse(value);
    }

    public void EndEdit_SNSSharePeriod(string value)
    {
        TuningValues.Instance.snsSharePeriod = float.Parse(value);
    }

    public void EndEdit_FadePeriod(string value)
    {
        TuningValues.Instance.fadePeriod = float.Parse(value);
    }

    /// <summary>
    /// セーブデータ初期化ボタン押下
    /// </summary>
    public void OnClick_InitData()
    {
        // Quits right after deleting and never calls SaveAll, so the in-memory SaveData is not
        // written back.
        PlayerPrefs.DeleteAll();
        Debug.Log("all data deleted.");
        Application.Quit();
    }

    /// <summary>
    /// セーブデータを保存してからアプリ終了
    /// </summary>
    public void OnClick_Save()
    {
        SaveData.Instance.SaveAll();
        Application.Quit();
    }

    /// <summary>
    /// セーブデータを保存してから遷移元へ戻る
    /// </summary>
    public void OnClick_Return()
    {
        SaveData.Instance.SaveAll();
        // Saves first, so the edits persist across the scene change.
        Application.LoadLevel(DebugContext.previousScene);
    }

    #region UI表示メソッド

    private void SetInputFieldValue(string fieldName, string value)
    {
        // Unlike the GameObjectUtil lookups, a missing object here causes a null reference
        // exception rather than an ArgumentException.
        InputField inputField = GameObject.Find(fieldName).GetComponent<InputField>();
        inputField.text = value;
    }

    private void SetTextValue(string fieldName, DateTime? value)
    {
        // A null date leaves the label's existing text untouched.
        if (value == null)
            return;
        
        // Two-line format, with the date first and the time on its own line.
        SetTextValue(fieldName, value.Value.ToString("yyyy/MM/dd\nHH:mm:ss"));
    }

    private void SetTextValue(string fieldName, string value)
    {
        // The name may be a path such as "StartDateTimePanel/Value"; the first Text on that object
        // or its children is used.
        Text text = GameObjectUtil.GetTextComponent(fieldName);
        text.text = value;
    }

    #endregion
}
