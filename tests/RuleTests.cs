/*
 * Tests the game's rules: combo parsing and matching, HP that changes by whole 15-minute
 * intervals, the enemy gauge display, the save format and reload, the fade filter's busy state,
 * and name lookup. Most tests start a scene through Boot with preset save values, then check Save,
 * PlayerPrefs or scene objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The rules that the jobs rest on.</summary>
public class RuleTests : GameTest
{
	[Fact]
	public void ComboRule_SkipsCommentsAndMatchesTheNewestPresses()
	{
		// Comment and blank lines are skipped, so only two rules remain.
		var rules = ComboRule.Parse("# image,damage,commands\r\n\r\n1,4,左→中\r\n0,2,右→上\r\n");
		Assert.Equal(2, rules.Count);
		Assert.Equal(1, rules[0].ComboImageIndex);
		Assert.Equal(4, rules[0].Damage);
		// Only the newest presses count: the earlier 3s are ignored, a trailing 3 fails, and one
		// press is too short.
		Assert.True(rules[0].IsValid(new List<int> { 3, 3, 1, 2 }));
		Assert.False(rules[0].IsValid(new List<int> { 1, 2, 3 }));
		Assert.False(rules[0].IsValid(new List<int> { 2 }));
		foreach (var last in new[] { 1, 2, 3 })
		{
			Assert.False(rules[1].IsValid(new List<int> { 3, last }));
		}
	}

	[Fact]
	public void Gauge_RecoversWholeIntervalsAndClampsTheEnemy()
	{
		var timer = DateTime.Now.AddMinutes(-25);
		Boot("Battle", ("PlayerHP", 5), ("PlayerHPTimer", timer));
		// 25 minutes hold one 15-minute interval, so HP goes from 5 to 4 and the timer moves 15
		// minutes, keeping the 10 leftover.
		Assert.Equal(4, Save.PlayerHP);
		Assert.Equal(timer.AddMinutes(15), Save.PlayerHPTimer);

		// 40 minutes hold two intervals, but HP stops at 0 and the timer is cleared.
		Boot("Battle", ("PlayerHP", 1), ("PlayerHPTimer", DateTime.Now.AddMinutes(-40)));
		Assert.Equal(0, Save.PlayerHP);
		Assert.Null(Save.PlayerHPTimer);

		Boot("Battle", ("EnemyHP", 5), ("EnemyHPTimer", DateTime.Now.AddMinutes(-100)));
		// 100 minutes would add six, yet HP ends at 6.
		Assert.Equal(6, Save.EnemyHP);
		Assert.Null(Save.EnemyHPTimer);

		timer = DateTime.Now.AddMinutes(-100);
		Boot("Battle", ("EnemyHP", 0), ("EnemyHPTimer", timer));
		// At 0 the enemy stays at 0 and its timer is kept.
		Assert.Equal(0, Save.EnemyHP);
		Assert.Equal(timer, Save.EnemyHPTimer);
		Assert.Equal(0, Cells("EnemyGauge"));
	}

	[Fact]
	public void Gauge_ShowsTheEnemyModuloTen()
	{
		foreach (var (hp, cells) in new[] { (23, 3), (20, 10), (7, 7) })
		{
			Boot("Battle", ("EnemyHP", hp), ("EnemyMaxHP", 30));
			// An exact multiple of ten shows a full gauge: 20 gives 10 cells.
			Assert.Equal(cells, Cells("EnemyGauge"));
		}
	}

	[Fact]
	public void SaveData_StoresFirstBootInvertedAndRoundTripsFlagsAndDates()
	{
		Boot("Logo", ("firstBoot", 0));
		Save.SaveAll();
		Assert.Equal(0, PlayerPrefs.GetInt("firstBoot"));
		var start = new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Local);
		Save.IsFirstBoot = false;
		Save.StartDateTime = start;
		Save.RoundClearFlags = new[] { "1", "0", "1" };
		Save.LastBonusDateTime = start;
		Save.SaveAll();
		// firstBoot is stored inverted: IsFirstBoot false is saved as 1.
		Assert.Equal(1, PlayerPrefs.GetInt("firstBoot"));
		Save.LastBonusDateTime = null;
		Save.SaveAll();
		Assert.Equal("1,0,1", PlayerPrefs.GetString("RoundClearFlags"));

		Application.Quit();
		Program.Start(saveFolder);
		Assert.False(Save.IsFirstBoot);
		Assert.Equal(start, Save.StartDateTime);
		Assert.Equal(new[] { "1", "0", "1" }, Save.RoundClearFlags);
		// Saving a null date overwrites the date stored before.
		Assert.Null(Save.LastBonusDateTime);
	}

	[Fact]
	public void FadeFilter_StaysBusyAcrossTheLoadAndACancel()
	{
		void BusyUntilLeaving(string scene)
		{
			while (Scene == scene)
			{
				Assert.False(FadeFilter.Instance.IsIdle);
				Do("wait 0.02");
			}
		}
		Boot("Logo");
		Do("wait 2.02");
		BusyUntilLeaving("Logo");
		Do("wait 0.5");
		Assert.False(FadeFilter.Instance.IsIdle);
		// Start during the fade-in: the new fade must not be ended by the old one.
		Do("click StartButton");
		BusyUntilLeaving("Title");
		Do("wait 2.1");
		Assert.True(FadeFilter.Instance.IsIdle);
	}

	[Fact]
	public void GameObjectUtil_ThrowsForANameNotFound()
	{
		Boot("Title");
		Assert.Throws<ArgumentException>(() => GameObjectUtil.GetTextComponent("Nothing"));
		Assert.Throws<ArgumentException>(() => GameObjectUtil.GetTextComponent("DebugLog"));
	}
}
