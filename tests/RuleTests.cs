using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : GameTest
{
    /// <summary>
    /// Counts occurrences as split pieces minus one: "a-x-a" split on "a" gives three pieces, so 2.
    /// </summary>
    static int Count(string text, string part) { return text.Split(part).Length - 1; }

    [Fact]
    public void LevelChunkPicks_EmptyThePickedRange_AndAMissResetsTheRangesAndPlacesAFreeChunk()
    {
        Launch();
        var chunks = scene.level.LevelStages[0].LevelChunksValues;
        for (int i = 0; i < chunks.Length; i++)
        {
            // Four chunks get ranges 0-25, 25-50, 50-75 and 75-100. Picking chunk 1 empties its
            // range to 0-0 and spreads 0 to 100 over the other three in thirds: 0-33.33,
            // 33.33-66.67 and 66.67-100.
            chunks[i].rangeA = 25 * i;
            chunks[i].rangeB = 25 * (i + 1);
        }
        scene.level.ReEvaluateLevelPossibilities(1);
        Assert.Equal(new[] { 0f, 0f, 33.33f, 66.67f }, chunks.Select(c => (float)Math.Round(c.rangeA, 2)));
        Assert.Equal(new[] { 33.33f, 0f, 66.67f, 100f }, chunks.Select(c => (float)Math.Round(c.rangeB, 2)));

        // With every range at zero, no pick can land. Activation then resets the ranges to equal
        // quarters and still leaves all four chunks active.
        foreach (var chunk in chunks) chunk.rangeA = chunk.rangeB = 0;
        scene.level.LevelChunkActivation();
        Assert.Equal(new[] { 25f, 50f, 75f, 100f }, chunks.Select(c => c.rangeB));
        Assert.All(chunks, c => Assert.True(c.Chunk.activeSelf));
    }

    [Fact]
    public void ObstaclePicks_FallBackToAnotherTypeWhenThePickedPoolIsUsedUp()
    {
        Launch();
        var types = scene.level.LevelStages[0].ObstaclesChunksValues;
        // All obstacle odds go to type 0, whose pooled chunks are all already in use. Placing at z
        // 500 must take a chunk of another type and reset the type ranges to quarters.
        foreach (var type in types) type.rangeA = type.rangeB = 0;
        types[0].rangeB = 100;
        foreach (var pooled in types[0].ChunksValues) pooled.Chunk.SetActive(true);

        scene.level.ObstacleChunkActivation(500, 0);
        Assert.Contains(types.Skip(1).SelectMany(t => t.ChunksValues), c => c.Chunk.activeSelf && c.Chunk.transform.position.z == 500f);
        Assert.Equal(new[] { 25f, 50f, 75f, 100f }, types.Select(t => t.rangeB));
    }

    [Fact]
    public void Stages_AdvanceBehindThreePeaceChunks_AndTheLastStageAddsAPeaceAreaEveryTenChunks()
    {
        Launch();
        var level = scene.level;
        // Activating, clearing and activating again reaches the stage end. Peace chunks sit at
        // 550, 650 and 750, and the area runs from 580 (30 past the first) to 820 (70 past the
        // last).
        level.LevelChunkActivation();
        level.DisableAllLevelChunks();
        level.LevelChunkActivation();
        var peace = UnityPlayer.Objects.Where(o => o.name == "Peace Chunk" && o.activeSelf).Select(o => o.transform.position.z).OrderBy(z => z);
        Assert.Equal(new[] { 550f, 650f, 750f }, peace);
        Assert.Equal(580f, level.PeaceAreaEnter.transform.position.z);
        Assert.Equal(820f, level.PeaceAreaExit.transform.position.z);

        // For nine more clear-and-activate rounds the entry stays at 580. The tenth moves it to
        // 1880, and second-stage chunks are then active.
        for (int i = 1; i <= 10; i++)
        {
            level.DisableAllLevelChunks();
            level.DisableAllPeaceChunks();
            level.LevelChunkActivation();
            Assert.Equal(i < 10 ? 580f : 1880f, level.PeaceAreaEnter.transform.position.z);
        }
        Assert.Contains(level.LevelStages[1].LevelChunksValues, v => v.Chunk.activeSelf);
    }

    [Fact]
    public void SetIndexColor_NeverRepeatsTheLastPalette()
    {
        Launch();
        int last = scene.level.previousIndex;
        // Each of 100 calls returns an index within the palette array that differs from the one
        // just before.
        for (int i = 0; i < 100; i++)
        {
            int next = scene.level.SetIndexColor();
            Assert.NotEqual(last, next);
            Assert.InRange(next, 0, scene.level.ColorValues.Length - 1);
            last = next;
        }
    }

    [Fact]
    public void ObstacleSpeed_GrowsWithTheScoreUpToItsCap_OrIsMaxedOrMined()
    {
        Launch();
        var chunk = scene.level.LevelStages[0].ObstaclesChunksValues[0].ChunksValues[0].Chunk;
        chunk.SetActive(true);
        UnityPlayer.Step();
        var rotate = chunk.GetComponent<ObstacleParent>().rotateAround;
        // Equal min and max speed fix the base at 100 degrees per second. The local function sets
        // score and flags, re-runs Init, plays 0.1 seconds and divides the turn by 0.1.
        rotate.minSpeed = rotate.maxSpeed = 100;
        float DegreesPerSecond(int score, bool maxed, bool mined)
        {
            scene.ui.Score = score;
            scene.ui.maxed = maxed;
            scene.ui.mined = mined;
            rotate.Init();
            Quaternion before = rotate.transform.localRotation;
            UnityPlayer.Run(0.1f);
            return Degrees(before, rotate.transform.localRotation) / 0.1f;
        }
        // Score adds 4 degrees per second per point: 10 points give 140. The cap is 300, which 100
        // points reach, where 500 would be uncapped. Maxed gives 300 even at score 0, and mined
        // keeps 100 even at score 100.
        Assert.Equal(100f, DegreesPerSecond(0, false, false), 1f);
        Assert.Equal(140f, DegreesPerSecond(10, false, false), 1f);
        Assert.Equal(300f, DegreesPerSecond(100, false, false), 1f);
        Assert.Equal(300f, DegreesPerSecond(0, true, true), 1f);
        Assert.Equal(100f, DegreesPerSecond(100, false, true), 1f);
    }

    [Fact]
    public void BackButton_IgnoredBetweenScreens_ClosesTheRatePopUp_QuitsOnGameOver()
    {
        Launch();
        // Back pressed right after tapping shop, before the wait, is ignored and the shop opens.
        // Once the shop is open, back closes it.
        Do("tap shop", "back", "wait 1");
        Assert.True(scene.ui.shop_Gui.thisPanel.activeSelf);
        Do("back", "wait 1");
        Assert.False(scene.ui.shop_Gui.thisPanel.activeSelf);

        Play();
        Pass(3);
        Lose();
        // On game over with the rate pop-up open, the first back closes the pop-up without
        // quitting, and the second quits.
        Do("back", "wait 0.5");
        Assert.False(scene.ui.rate_Gui.thisPanel.activeSelf);
        Assert.False(UnityPlayer.quitRequested);
        Do("back");
        Assert.True(UnityPlayer.quitRequested);
    }

    [Fact]
    public void RatePopUp_OpensFromTheThresholdScore_UntilItsNoIsPressed()
    {
        Launch();
        Play();
        // A score of 2 shows no pop-up and 3 does. Its no button saves that it should not show, so
        // a later score of 3 shows none.
        Pass(2);
        Lose();
        Assert.False(scene.ui.rate_Gui.thisPanel.activeSelf);

        Do("tap restart", "wait 1");
        Play();
        Pass(3);
        Lose();
        Assert.True(scene.ui.rate_Gui.thisPanel.activeSelf);
        Do("tap popup_no", "wait 0.5");
        Assert.False(scene.ui.rate_Gui.thisPanel.activeSelf);
        Assert.False(PlayerPrefs_Settings.LoadShowRatePopUp());

        Do("tap restart", "wait 1");
        Play();
        Pass(3);
        Lose();
        Assert.False(scene.ui.rate_Gui.thisPanel.activeSelf);
    }

    [Fact]
    public void Interstitial_PlaysEveryThirdLoss_AndNeverWithAdsOff()
    {
        // Output accumulates across launches, so each loop subtracts the count it started with.
        // With ads on, only the third loss prints an interstitial; with ads off, none does.
        foreach (bool adsOn in new[] { true, false })
        {
            Launch("StartTutorial=0", "CanShowAds=" + (adsOn ? 1 : 0));
            int before = Count(output.ToString(), "interstitial played");
            for (int round = 1; round <= 3; round++)
            {
                Play();
                Lose();
                Assert.Equal(adsOn && round == 3 ? 1 : 0, Count(output.ToString(), "interstitial played") - before);
                Do("tap restart", "wait 1");
            }
        }
    }

    [Fact]
    public void Revive_IsOfferedOncePerRun()
    {
        Launch();
        Play();
        Lose();
        // After one revive and continue, a second loss in the same run hides revive but keeps the
        // coin button. Tapping revive then returns an error, and no second video plays. A restart
        // offers revive again.
        Do("tap revive", "wait 1", "tap continue", "wait 0.7");
        Lose();
        Assert.False(scene.ui.gameOver_Gui.revive_Btn.gameObject.activeSelf);
        Assert.True(scene.ui.gameOver_Gui.consumables_Btn.gameObject.activeSelf);
        Assert.NotNull(scene.Do("tap revive"));
        Assert.Equal(1, Count(output.ToString(), "rewarded video played"));

        Do("tap restart", "wait 1");
        Play();
        Lose();
        Assert.True(scene.ui.gameOver_Gui.revive_Btn.gameObject.activeSelf);
    }

    [Fact]
    public void RewardedVideo_FallsBackToUnityAds_AndItsButtonsHideWithNoVideoReady()
    {
        // With the first video source empty, the coins come from Unity Ads. With both sources
        // empty after that, both video buttons are hidden.
        Chartboost.RewardedVideo.NoFill = true;
        Launch("StartTutorial=0", "Consumables=5");
        Play();
        Lose();
        Assert.True(scene.ui.gameOver_Gui.consumables_Btn.gameObject.activeSelf);
        UnityAds.RewardedVideo.NoFill = true;
        Do("tap coins");
        Assert.Contains("Unity Ads: rewarded video played", output.ToString());
        Assert.Equal(15, SavedCoins);
        Assert.False(scene.ui.gameOver_Gui.consumables_Btn.gameObject.activeSelf);
        Assert.False(scene.ui.gameOver_Gui.revive_Btn.gameObject.activeSelf);
    }

    [Fact]
    public void Shop_WithTooFewCoins_FlashesTheLockAndBuysNothing()
    {
        Launch("StartTutorial=0", "Consumables=10");
        // 10 coins are too few for the 50 price. The lock turns non-white with the cancel sound
        // and is white again after a second. Coins, craft, shop and saves stay as they were.
        Do("tap shop", "wait 1", "tap Button Plane");
        var lockImage = UnityPlayer.Objects.First(o => o.name == "Button Plane").transform.GetChild(1).GetComponent<UnityEngine.UI.Image>();
        Assert.NotEqual(Color.white, lockImage.color);
        Assert.True(scene.ui.PlayerCancel_Audio.isPlaying);
        Do("wait 1");
        Assert.Equal(Color.white, lockImage.color);
        Assert.True(lockImage.gameObject.activeSelf);
        Assert.Equal(10, SavedCoins);
        Assert.Equal("Rocket", Craft.name);
        Assert.True(scene.ui.shop_Gui.thisPanel.activeSelf);
        Assert.False(PlayerPrefs.HasKey("Unlocked_Plane"));
    }

    [Fact]
    public void Saves_StartEmpty_KeepOnlyANewBest_AddAndSpendCoins_AndLastToTheNextLaunch()
    {
        // On an empty save, coins and best are 0 and ads are allowed. SaveBestScore returns true
        // only for a higher score: 5 does, a repeat 5 or a 3 do not. SaveConsumables adds, so 10
        // then -4 leaves 6.
        Assert.Equal(0, PlayerPrefs_Saves.LoadConsumables());
        Assert.Equal(0, PlayerPrefs_Saves.LoadBestScore());
        Assert.True(PlayerPrefs_Saves.LoadCanShowAds());
        Assert.True(PlayerPrefs_Saves.SaveBestScore(5));
        Assert.False(PlayerPrefs_Saves.SaveBestScore(5));
        Assert.False(PlayerPrefs_Saves.SaveBestScore(3));
        PlayerPrefs_Saves.SaveConsumables(10);
        PlayerPrefs_Saves.SaveConsumables(-4);

        UnityPlayer.Reset();
        Assert.Equal(5, PlayerPrefs_Saves.LoadBestScore());
        Assert.Equal(6, PlayerPrefs_Saves.LoadConsumables());
    }

    [Fact]
    public void Settings_StartOn_AndASavedOffLastsToTheNextLaunch()
    {
        // Each setting starts true on an empty save, and each saved false is read back after the
        // reset.
        Assert.True(PlayerPrefs_Settings.LoadStartTutorial());
        Assert.True(PlayerPrefs_Settings.LoadSoundSetUp());
        Assert.True(PlayerPrefs_Settings.LoadMusicSetUp());
        Assert.True(PlayerPrefs_Settings.LoadShowRatePopUp());
        PlayerPrefs_Settings.SaveStartTutorial(false);
        PlayerPrefs_Settings.SaveSoundSetUp(false);
        PlayerPrefs_Settings.SaveMusicSetUp(false);
        PlayerPrefs_Settings.SaveCanShowRatePopUp(false);

        UnityPlayer.Reset();
        Assert.False(PlayerPrefs_Settings.LoadStartTutorial());
        Assert.False(PlayerPrefs_Settings.LoadSoundSetUp());
        Assert.False(PlayerPrefs_Settings.LoadMusicSetUp());
        Assert.False(PlayerPrefs_Settings.LoadShowRatePopUp());
    }
}
