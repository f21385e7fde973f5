/*
 * Keeps the on-screen HP gauges for the player and the enemy in step with the HP values and timers
 * held in the SaveData singleton. Init collects ten gauge objects per side and applies any
 * time-based HP change without drawing, then draws once. RecoveryHP can be called again later; it
 * saves and redraws only when it actually changed a value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ゲージの管理クラス
/// </summary>
class Gauge
{
  /// <summary>
  /// ゲージの最大数
  /// </summary>
  internal const int GAUGE_MAX = 10;

  /// <summary>
  /// プレイヤーのゲージ群
  /// </summary>
  private List<GameObject> playerGaugeList = new List<GameObject>();

  /// <summary>
  /// 相手のゲージ群
  /// </summary>
  private List<GameObject> enemyGaugeList = new List<GameObject>();

  /// <summary>
  /// 初期化
  /// </summary>
  internal void Init(RoundInfoHolder roundInfoHolder)
  {
    // Objects are found by two-digit names "01" to "10" under each gauge root; a missing one is
    // stored as null and fails later in DrawGauge.
    for (int i = 1; i <= GAUGE_MAX; i++)
    {
      var gaugeObj = GameObject.Find(string.Format("PlayerGauge/{0:00}", i));
      playerGaugeList.Add(gaugeObj);
    }

    for (int i = 1; i <= GAUGE_MAX; i++)
    {
      var gaugeObj = GameObject.Find(string.Format("EnemyGauge/{0:00}", i));
      enemyGaugeList.Add(gaugeObj);
    }

    // Drawing is held back here because DrawGauge follows unconditionally, so the gauges are drawn
    // exactly once whether or not HP changed.
    RecoveryHP(roundInfoHolder, false);
    DrawGauge();
  }

  /// <summary>
  /// HPゲージを回復させる
  /// </summary>
  internal void RecoveryHP(RoundInfoHolder roundInfoHolder, bool doDrawGauge = true)
  {
    bool isRecovery = false;

    //プレイヤーHP回復

    if (SaveData.Instance.PlayerHPTimer != null)
    {
      DateTime nowTime = DateTime.Now;
      TimeSpan ts = nowTime - SaveData.Instance.PlayerHPTimer.Value;
      // This counts the whole intervals elapsed since the timer, with the minutes truncated before
      // dividing. For example, an interval of 5 with 12.7 minutes elapsed gives 12 / 5 = 2.
      int countRecovery = (int)ts.TotalMinutes / TuningValues.Instance.playerHPRecoveryTime;
      if (0 != countRecovery)
      {
        Debug.Log("Player HP recovery: " + countRecovery);
        // Player HP goes down by one per interval and is clamped at 0. At 0 the timer is cleared,
        // so no further change is counted.
        int afterHP = SaveData.Instance.PlayerHP - countRecovery;
        if (0 > afterHP)
        {
          afterHP = 0;
        }
        SaveData.Instance.PlayerHP = afterHP;

        if (0 == afterHP)
        {
          Debug.Log("Player HP recovery clear");
          SaveData.Instance.PlayerHPTimer = null;
        }
        else
        {
          // The timer advances by whole intervals only, so leftover time carries over. In the
          // example above it moves 10 minutes, and the remaining 2.7 count toward the next step.
          SaveData.Instance.PlayerHPTimer = SaveData.Instance.PlayerHPTimer.Value.AddMinutes(countRecovery * (double)TuningValues.Instance.playerHPRecoveryTime);
          Debug.Log("Player HP last recovery: " + SaveData.Instance.PlayerHPTimer);
        }

        isRecovery = true;
      }
    }

    //エネミーHP回復

    if (SaveData.Instance.EnemyHPTimer != null)
    {
      DateTime nowTime = DateTime.Now;
      TimeSpan ts = nowTime - SaveData.Instance.EnemyHPTimer.Value;
      int healingInterval = roundInfoHolder.enemyHealingInterval;
      int countRecovery = (int)ts.TotalMinutes / healingInterval;

      // Enemy HP rises by one per interval up to EnemyMaxHP and is left alone while it is 0.
      // Reaching the maximum clears the timer; otherwise the timer advances by whole intervals,
      // like the player's.
      if (0 != countRecovery && 0 < SaveData.Instance.EnemyHP)
      {
        Debug.Log("Enemy HP recovery: " + countRecovery);

        int recoveryHpValue = countRecovery * 1;
        int hp = SaveData.Instance.EnemyHP;
        int maxHp = SaveData.Instance.EnemyMaxHP;
        int afterHP = hp + recoveryHpValue;
        if (maxHp < afterHP)
        {
          afterHP = SaveData.Instance.EnemyMaxHP;
        }

        SaveData.Instance.EnemyHP = afterHP;

        if (maxHp == afterHP)
        {
          Debug.Log("Enemy HP recovery clear");
          SaveData.Instance.EnemyHPTimer = null;
        }
        else
        {
          SaveData.Instance.EnemyHPTimer = SaveData.Instance.EnemyHPTimer.Value.AddMinutes(countRecovery * (double)roundInfoHolder.enemyHealingInterval);
          Debug.Log("Enemy HP last recovery: " + SaveData.Instance.EnemyHPTimer);
        }

        isRecovery = true;
      }
    }

    if (isRecovery)
    {
      // Saving and redrawing happen only when either side actually changed.
      SaveData.Instance.SaveAll();

      if (doDrawGauge)
      {
        DrawGauge();
      }
    }
  }

  /// <summary>
  /// ゲージの描画を行います。
  /// </summary>
  internal void DrawGauge()
  {
    // Every gauge object is hidden first, and then only the needed ones are lit again.
    playerGaugeList.ForEach((obj) =>
    {
      obj.SetActive(false);
    });
    enemyGaugeList.ForEach((obj) =>
    {
      obj.SetActive(false);
    });

    for (int i = 0; i < GAUGE_MAX && i < SaveData.Instance.PlayerHP; i++)
    {
      playerGaugeList[i].SetActive(true);
    }

    // The enemy gauge shows HP modulo ten, and a nonzero multiple of ten shows as a full gauge: 23
    // lights 3, 20 lights 10, and 0 lights none.
    int enemyNum = SaveData.Instance.EnemyHP % GAUGE_MAX;
    if ((0 == enemyNum) && (SaveData.Instance.EnemyHP != 0))
    {
      enemyNum = GAUGE_MAX;
    }

    for (int i = 0; i < GAUGE_MAX && i < enemyNum; i++)
    {
      enemyGaugeList[i].SetActive(true);
    }
  }
}
