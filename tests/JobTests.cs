using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test a job of the game, driven as a person plays it in play/.</summary>
public class JobTests : GameTest
{
    [Fact]
    public void Launch_OpensTheTutorialFirst_ThenTheMenuWithTheSavedSettingsAndPlayer()
    {
        // With no saves, the tutorial canvas is shown first and the main canvas is not.
        Open();
        Assert.True(scene.ui.tutorial_Gui.tutorialCanvas.activeSelf);
        Assert.False(scene.ui.main_Gui.mainCanvas.activeSelf);

        // A second Open resets the player and loads these saves instead. The loading panel covers
        // the first second, so only after wait 1 does the menu show sound off, music on and Plane
        // as the craft.
        Open("StartTutorial=0", "Sound=0", "Music=1", "Unlocked_Plane=1", "SelectedPlayer=Plane");
        Assert.True(scene.ui.loading_Gui.thisPanel.activeSelf);
        Do("wait 1");
        Assert.False(scene.ui.loading_Gui.thisPanel.activeSelf);
        Assert.True(scene.ui.main_Gui.thisPanel.activeInHierarchy);
        Assert.False(scene.ui.tutorial_Gui.tutorialCanvas.activeSelf);
        Assert.False(scene.ui.main_Gui.sound_Toggle.isOn);
        Assert.Same(scene.ui.main_Gui.soundIsOff, scene.ui.main_Gui.sound_Img.sprite);
        Assert.True(scene.ui.main_Gui.music_Toggle.isOn);
        // Sound off must also reach the listener volume, not only the toggle and its sprite.
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal("Plane", Craft.name);
    }

    [Fact]
    public void Tutorial_FliesItself_SpeedsUpNearObstacles_AndOkOpensTheMenu()
    {
        Open();
        // The tutorial has its own craft and camera, separate from the player craft that Craft
        // finds.
        var craft = scene.tutorialCraft;
        var camera = craft.cameraMovement.transform;
        // At 2.6 seconds the tutorial craft is speeding up near its first obstacle and the
        // pressed-finger image is shown. Half a second later the craft is more than 14 units ahead
        // of the camera.
        Do("wait 2.6");
        Assert.True(craft.isAccel);
        Assert.True(craft.usableSpeed > craft.speed);
        Assert.True(scene.ui.tutorial_Gui.fingerClicked_img.gameObject.activeSelf);
        Assert.False(scene.ui.tutorial_Gui.finger_img.gameObject.activeSelf);
        Do("wait 0.5");
        Assert.True(craft.transform.position.z - camera.position.z > 14f);

        // Three seconds on, the craft has stopped speeding up. The second obstacle is within 100
        // units ahead, its box alpha is between 0.9 and 0.99, the first chunk sits at z 300, and
        // the camera gap is back under 11.
        Do("wait 3");
        Assert.False(craft.isAccel);
        float ahead = craft.obstacle2.transform.position.z - craft.transform.position.z;
        Assert.InRange(ahead, 0f, 100f);
        Assert.InRange(craft.obstacle2.rotateArround.box1.material.color.a, 0.9f, 0.99f);
        Assert.Equal(300f, craft.chunk_0.transform.position.z, 3);
        Assert.True(craft.transform.position.z - camera.position.z < 11f);

        // Ok saves that the tutorial was seen, opens the menu and leaves three level chunks active
        // for a run.
        Do("tap ok", "wait 1");
        Assert.False(PlayerPrefs_Settings.LoadStartTutorial());
        Assert.True(scene.ui.main_Gui.thisPanel.activeInHierarchy);
        Assert.False(scene.ui.tutorial_Gui.tutorialParent.activeSelf);
        Assert.Equal(3, UnityPlayer.Objects.Count(o => o.name == "Level Chunk" && o.activeInHierarchy));

        // The menu's tutorial button brings the tutorial canvas and its craft back.
        Do("tap tutorial", "wait 1");
        Assert.True(scene.ui.tutorial_Gui.tutorialCanvas.activeSelf);
        Assert.True(craft.isActiveAndEnabled);
    }

    [Fact]
    public void Play_FadesToTheGame_FliesForward_AndHoldingSpeedsUpToMaxSpeed()
    {
        Launch();
        var craft = Craft;
        craft.unbeatable = true;
        // The first tail part and the first body renderer are kept so that their changes can be
        // followed frame by frame.
        var tail = craft.GetComponent<PlayerTailRotation>().tails[0].trans;
        var body = craft.GetComponent<PlayerColorToggle>().children[0].GetComponent<Renderer>();
        Play();
        Assert.False(scene.ui.main_Gui.thisPanel.activeSelf);
        Assert.Equal(1f, scene.ui.game_Gui.thisCanvasGroup.alpha);

        // Over 50 single steps the craft gains 30 units in z (checked to one decimal). The tail
        // turns, and the body shows exactly two colours across the frames.
        float z = craft.transform.position.z;
        Quaternion tailTurn = tail.localRotation;
        var bodyColors = new System.Collections.Generic.HashSet<Color>();
        for (int frame = 0; frame < 50; frame++)
        {
            UnityPlayer.Step();
            bodyColors.Add(body.material.color);
        }
        Assert.Equal(z + 30f, craft.transform.position.z, 1);
        Assert.NotEqual(tailTurn, tail.localRotation);
        Assert.Equal(2, bodyColors.Count);

        // Holding for 1.5 seconds brings usableSpeed to maxSpeed, the speed sound's pitch above
        // 1.5 and the camera gap past 14. After 1.5 seconds released, the speed is back to base
        // and the pitch is under 1.5.
        Do("hold 1.5");
        Assert.Equal(craft.maxSpeed, craft.usableSpeed);
        Assert.True(scene.ui.Speed_Audio.pitch > 1.5f);
        Assert.True(craft.transform.position.z - scene.cameraMovement.transform.position.z > 14f);

        Do("wait 1.5");
        Assert.Equal(craft.speed, craft.usableSpeed);
        Assert.True(scene.ui.Speed_Audio.pitch < 1.5f);
    }

    [Fact]
    public void Track_PlacesChunksAhead_SwitchesOffThoseBehind_AndAdvancesTheStageBehindAPeaceArea()
    {
        Launch();
        Craft.unbeatable = true;
        Play();
        Do("wait 2.5");
        // The list is taken once, so the later checks look at the same chunk objects as they move
        // or switch off.
        var chunks = UnityPlayer.Objects.Where(o => o.name == "Level Chunk").ToList();
        Assert.Contains(chunks, c => c.activeSelf && c.transform.position.z == 350f);
        Assert.Contains(UnityPlayer.Objects, o => o.activeInHierarchy && o.GetComponent<ObstacleParent>() != null && o.transform.position.z >= 390f && o.transform.position.z <= 410f);

        // Five seconds on, the chunk at z 50 behind the craft is off. Three peace chunks are
        // active, and the peace area runs from z 580 to 820.
        Do("wait 5");
        Assert.DoesNotContain(chunks, c => c.activeSelf && c.transform.position.z == 50f);
        Assert.Equal(3, UnityPlayer.Objects.Count(o => o.name == "Peace Chunk" && o.activeSelf));
        Assert.Equal(580f, scene.level.PeaceAreaEnter.transform.position.z);
        Assert.Equal(820f, scene.level.PeaceAreaExit.transform.position.z);

        // Each active mover's first child must change its position or its rotation within 0.3
        // seconds.
        var movers = UnityPlayer.Objects.Where(o => o.name == "Mover" && o.activeInHierarchy).ToList();
        var before = movers.Select(m => (m.transform.GetChild(0).position, m.transform.GetChild(0).rotation)).ToList();
        Do("wait 0.3");
        Assert.DoesNotContain(movers, m => before.Contains((m.transform.GetChild(0).position, m.transform.GetChild(0).rotation)));

        // Cutting the first rotator down to one child isolates a single bar, which must turn more
        // than 10 degrees in 0.2 seconds.
        var bars = movers.Select(m => m.GetComponent<ParentRotateChildren>()).First(r => r != null);
        bars.children = bars.children.Take(1).ToArray();
        Quaternion barTurn = bars.children[0].localRotation;
        Do("wait 0.2");
        Assert.True(Degrees(barTurn, bars.children[0].localRotation) > 10f);

        // Once past the peace area, chunks of the second stage are in use, one of them at z 850.
        Do("wait 1.5");
        Assert.Contains(scene.level.LevelStages[1].LevelChunksValues, v => v.Chunk.activeSelf && v.Chunk.transform.position.z == 850f);

        // The fourth child of an active chunk starts inactive and is active after its chunk is
        // switched off and on again.
        var prop = chunks.First(c => c.activeSelf).transform.GetChild(3).gameObject;
        Assert.False(prop.activeSelf);
        prop.transform.parent.gameObject.SetActive(false);
        prop.transform.parent.gameObject.SetActive(true);
        Assert.True(prop.activeSelf);
    }

    [Fact]
    public void Score_PassingAnObstacleAddsOne()
    {
        Launch();
        Play();
        // A single pass through a score trigger shows a score of 1.
        Pass();
        Assert.Equal("1", scene.ui.game_Gui.score_Txt.text);
    }

    [Fact]
    public void Coins_TouchingACoinHidesAndCountsIt()
    {
        Launch();
        Play();
        // The coin is the first one whose parent is active in the hierarchy. It is switched on and
        // put one unit ahead of the craft, and one step is enough for the touch to count.
        var coin = UnityPlayer.Objects.First(o => o.CompareTag("Consumable") && o.transform.parent.gameObject.activeInHierarchy);
        coin.SetActive(true);
        coin.transform.position = Craft.transform.position + new Vector3(0, 0, 1);
        UnityPlayer.Step();
        Assert.False(coin.activeSelf);
        Assert.Equal(1, scene.ui.Consumables);
        Assert.True(scene.ui.Consumables_Audio.isPlaying);
        Assert.True(scene.ui.consParticle.isPlaying);
        // The coin particle effect is played at the coin's position.
        Assert.Equal(coin.transform.position, scene.ui.consParticle.transform.position);
    }

    [Fact]
    public void Colours_FadeToThePeacePaletteInAPeaceArea_AndToANewPaletteOut()
    {
        Launch();
        Craft.unbeatable = true;
        Play();
        // Moving the entry trigger onto the craft enters the peace area. After a second, the
        // ground and steel colours match the peace palette, compared as Color32 so that 8-bit
        // values are compared.
        scene.level.PeaceAreaEnter.transform.position = Craft.transform.position;
        Do("wait 1");
        Assert.Equal(scene.level.PeaceColorValue.floorColor, (Color32)scene.level.groundMaterial.color);
        Assert.Equal(scene.level.PeaceColorValue.steelColor, (Color32)scene.level.steelMaterial.color);
        Assert.True(scene.ui.ColorChange_Audio.isPlaying);

        // Leaving the area selects a palette other than index 0, and the ground takes that
        // palette's floor colour.
        scene.level.PeaceAreaExit.transform.position = Craft.transform.position;
        Do("wait 1");
        Assert.NotEqual(0, scene.level.previousIndex);
        Assert.Equal(scene.level.ColorValues[scene.level.previousIndex].floorColor, (Color32)scene.level.groundMaterial.color);
    }

    [Fact]
    public void Lose_StopsTheCraft_SavesCoinsAndBest_AndOpensGameOver()
    {
        // Starting from 5 coins and a best of 2, one coin added directly and three passes give 6
        // coins and a best of 3. Both are saved, and the score is reported, at the moment of the
        // hit, before any wait.
        Launch("StartTutorial=0", "Consumables=5", "BestScore=2");
        Play();
        scene.ui.IncreaseConsumables();
        Pass(3);
        var craft = Craft;
        Hit();
        Assert.False(craft.mesh.activeSelf);
        Assert.False(craft.tempCollider.enabled);
        Assert.True(scene.ui.Fail_Audio.isPlaying);
        Assert.True(craft.particle.isPlaying);
        Assert.Equal(6, SavedCoins);
        Assert.Equal(3, PlayerPrefs_Saves.LoadBestScore());
        Assert.Contains("score 3 reported", output.ToString());

        // During the 2-second wait the craft stays where it hit. The game-over screen then shows
        // score and best 3, the highscore image and colour, revive and coin buttons, and the rate
        // pop-up for this score of 3.
        float z = craft.transform.position.z;
        Do("wait 2");
        Assert.Equal(z, craft.transform.position.z);
        var over = scene.ui.gameOver_Gui;
        Assert.True(over.thisPanel.activeSelf);
        Assert.Equal("3", over.score_Txt.text);
        Assert.Equal("3", over.bestScore_Txt.text);
        Assert.True(over.highscoreImage.activeSelf);
        Assert.Equal(over.highscorePanelColor, over.panelImage.color);
        Assert.True(over.revive_Btn.gameObject.activeSelf);
        Assert.True(over.consumables_Btn.gameObject.activeSelf);
        Assert.True(scene.ui.rate_Gui.thisPanel.activeSelf);
    }

    [Fact]
    public void Restart_ResetsTheTrackAndCraft_AndOpensTheMenu()
    {
        Launch();
        Play();
        // Flying 3 seconds first moves the track away from its start, so the checks after restart
        // show a real reset: craft, camera and deactivator at their start points, and chunks at
        // 50, 150 and 250.
        Do("wait 3");
        Lose();
        Do("tap restart", "wait 1");
        var craft = Craft;
        Assert.True(scene.ui.main_Gui.thisPanel.activeSelf);
        Assert.Equal(1f, scene.ui.main_Gui.thisCanvasGroup.alpha);
        Assert.False(scene.ui.vignette.gameObject.activeSelf);
        Assert.Equal(new Vector3(0, 5, 10), craft.transform.position);
        Assert.True(craft.mesh.activeSelf);
        Assert.True(craft.tempCollider.enabled);
        Assert.Equal(new Vector3(0, 8, 0), scene.cameraMovement.transform.position);
        Assert.Equal(new Vector3(0, 5, -20), scene.deActivator.transform.position);
        var placed = UnityPlayer.Objects.Where(o => o.name == "Level Chunk" && o.activeSelf).Select(o => o.transform.position.z).OrderBy(z => z);
        Assert.Equal(new[] { 50f, 150f, 250f }, placed);
    }

    [Fact]
    public void Revive_AfterTheVideo_HidesTheObstacle_AndContinuesWithTheSameScore()
    {
        Launch();
        Play();
        Pass();
        // Hit returns the chunk that holds the obstacle, and that chunk must be switched off after
        // the revive video.
        var obstacle = Hit();
        Do("wait 2", "tap revive");
        Assert.Contains("rewarded video played", output.ToString());
        Assert.False(scene.ui.gameOver_Gui.thisPanel.activeSelf);
        Assert.False(obstacle.activeSelf);
        // A second after the revive, the craft is back at unit scale and the menu offers continue.
        Do("wait 1");
        Assert.Equal(Vector3.one, Craft.transform.localScale);
        Assert.True(scene.ui.main_Gui.continue_Btn.gameObject.activeSelf);

        // Continue keeps the score at 1, and the craft covers more than 20 units in the next
        // second.
        float z = Craft.transform.position.z;
        Do("tap continue", "wait 1");
        Assert.True(scene.ui.game_Gui.thisPanel.activeSelf);
        Assert.Equal("1", scene.ui.game_Gui.score_Txt.text);
        Assert.True(Craft.transform.position.z > z + 20f);
    }

    [Fact]
    public void EarnCoins_AfterTheVideo_AddsTheRewardToTheSavedCoins()
    {
        Launch("StartTutorial=0", "Consumables=5");
        Play();
        Lose();
        // The loss offers +10 coins. Tapping coins adds them to the 5 saved (15 in all), then dims
        // the button to alpha 0.4 and stops it taking taps.
        Assert.Equal("+10", scene.ui.gameOver_Gui.consumablesReward_Txt.text);
        Do("tap coins");
        Assert.Equal(15, SavedCoins);
        Assert.Equal("15", scene.ui.main_Gui.consumables_Txt.text);
        var group = scene.ui.gameOver_Gui.consumables_Btn.GetComponent<CanvasGroup>();
        Assert.Equal(0.4f, group.alpha);
        Assert.False(group.interactable);
    }

    [Fact]
    public void Share_SavesAScreenshot_AndOpensTheShareSheetWithTheScore()
    {
        Launch();
        Play();
        Pass();
        Lose();
        // With the data folder removed, share opens no sheet. Once the folder exists, share writes
        // a screenshot there starting with the PNG signature and prints a send intent with the
        // passed count and the store link.
        Directory.Delete(Application.persistentDataPath, true);
        Do("tap share");
        Assert.DoesNotContain("[share sheet]", output.ToString());
        Directory.CreateDirectory(Application.persistentDataPath);
        Do("tap share");
        var png = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "SkyRockets.png"));
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
        string shared = output.ToString();
        Assert.Contains("action=android.intent.action.SEND", shared);
        Assert.Contains("I passed 1 obstacles", shared);
        Assert.Contains("https://play.google.com/store/apps/details?id=com.example.skyrockets", shared);
    }

    [Fact]
    public void Rate_OpensTheStorePage_AndThePopUpsRateNeverAsksAgain()
    {
        Launch();
        Play();
        Pass(3);
        Lose();
        // Rate on game over opens the store page, and the rate pop-up shown for a score of 3 stays
        // open.
        Do("tap rate");
        Assert.Contains("opened market://details?id=com.bellara.rockets", output.ToString());
        Assert.True(scene.ui.rate_Gui.thisPanel.activeSelf);

        // The pop-up's rate opens the store a second time, saves that the pop-up should not show
        // again, and closes it.
        Do("tap popup_rate", "wait 0.5");
        Assert.Equal(2, output.ToString().Split("opened market://").Length - 1);
        Assert.False(PlayerPrefs_Settings.LoadShowRatePopUp());
        Assert.False(scene.ui.rate_Gui.thisPanel.activeSelf);
    }

    [Fact]
    public void Pause_FreezesTheRun_ResumeGoesOn_MenuResetsTheTrack()
    {
        Launch();
        Craft.unbeatable = true;
        Play();
        // Pause swaps the game panel for the pause panel and holds the craft still for a second.
        // After resume, the craft covers more than 20 units in a second.
        Do("tap pause");
        Assert.True(scene.ui.pause_Gui.thisPanel.activeSelf);
        Assert.False(scene.ui.game_Gui.thisPanel.activeSelf);
        float z = Craft.transform.position.z;
        Do("wait 1");
        Assert.Equal(z, Craft.transform.position.z);

        Do("tap resume", "wait 1");
        Assert.False(scene.ui.pause_Gui.thisPanel.activeSelf);
        Assert.True(Craft.transform.position.z > z + 20f);

        // Menu from pause puts the craft back at its start and leaves Time.timeScale at 1.
        Do("tap pause", "tap menu", "wait 1");
        Assert.True(scene.ui.main_Gui.thisPanel.activeSelf);
        Assert.Equal(new Vector3(0, 5, 10), Craft.transform.position);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void Shop_BuysALockedPlayerWithSavedCoins_WhichStaysBoughtOnTheNextLaunch()
    {
        // The canvas is scaled to half before the game starts, and the Plane button must still
        // keep unit local scale.
        canvasScale = Vector3.one * 0.5f;
        Launch("StartTutorial=0", "Consumables=100");
        Do("tap shop", "wait 1");
        Assert.True(scene.ui.shop_Gui.thisPanel.activeSelf);
        Assert.Equal("100", scene.ui.shop_Gui.consumables_Txt.text);
        // In a shop button, child 1 is the lock and child 3 the price text. Plane is locked at 50,
        // and Rocket has no lock.
        var plane = UnityPlayer.Objects.First(o => o.name == "Button Plane").transform;
        Assert.True(plane.GetChild(1).gameObject.activeSelf);
        Assert.Equal("50", plane.GetChild(3).GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal(Vector3.one, plane.localScale);
        Assert.False(UnityPlayer.Objects.First(o => o.name == "Button Rocket").transform.GetChild(1).gameObject.activeSelf);

        // Buying spends 50 of the 100 coins, removes the lock, selects Plane and closes the shop.
        Do("tap Button Plane", "wait 1");
        Assert.Equal(50, SavedCoins);
        Assert.False(plane.GetChild(1).gameObject.activeSelf);
        Assert.Equal("Plane", Craft.name);
        Assert.False(scene.ui.shop_Gui.thisPanel.activeSelf);

        // The next launch keeps Plane selected and its status unlocked. Switching back to Rocket
        // costs nothing, leaving 50 coins.
        Launch();
        Assert.Equal("Plane", Craft.name);
        Assert.Equal("unlocked", scene.ui.playerPrefs_Players.Players_SetUp[1].status);
        Do("tap shop", "wait 1", "tap Button Rocket", "wait 1");
        Assert.Equal("Rocket", Craft.name);
        Assert.Equal(50, SavedCoins);
    }

    [Fact]
    public void SoundAndMusic_TogglesSwitchTheVolume_SavedForTheNextLaunch()
    {
        Launch();
        // Both toggles off set the listener and music volumes to 0 and swap both icons. The next
        // launch reads both as off, and one music tap restores volume 1.
        Do("tap sound", "tap music");
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(0f, scene.ui.Music_Audio.volume);
        Assert.Same(scene.ui.main_Gui.soundIsOff, scene.ui.main_Gui.sound_Img.sprite);
        Assert.Same(scene.ui.main_Gui.musicIsOff, scene.ui.main_Gui.music_Img.sprite);

        Launch();
        Assert.False(scene.ui.main_Gui.sound_Toggle.isOn);
        Assert.False(scene.ui.main_Gui.music_Toggle.isOn);
        Assert.Equal(0f, scene.ui.Music_Audio.volume);
        Do("tap music");
        Assert.Equal(1f, scene.ui.Music_Audio.volume);
    }

    [Fact]
    public void AchievementsAndLeaderboards_OpenThePlayGamesScreens()
    {
        Launch();
        // Each button opens its screen, which is seen as the printed line.
        Do("tap achievements", "tap leaderboard");
        Assert.Contains("achievements screen opened", output.ToString());
        Assert.Contains("leaderboards screen opened", output.ToString());
    }

    [Fact]
    public void BackButton_IgnoredWhileLoading_PausesAndResumesARun_ClosesTheShop_QuitsOnTheMenu()
    {
        // Back during the first second of loading does not quit. In a run it pauses and then
        // resumes, in the shop it closes the shop, and only on the menu does it request quit.
        Open("StartTutorial=0");
        Do("back");
        Assert.False(UnityPlayer.quitRequested);
        Do("wait 1");
        Play();
        Do("back");
        Assert.True(scene.ui.pause_Gui.thisPanel.activeSelf);
        Do("back");
        Assert.True(scene.ui.game_Gui.thisPanel.activeSelf);
        Do("tap pause", "tap menu", "wait 1", "tap shop", "wait 1", "back", "wait 1");
        Assert.False(scene.ui.shop_Gui.thisPanel.activeSelf);
        Assert.False(UnityPlayer.quitRequested);
        Do("back");
        Assert.True(UnityPlayer.quitRequested);
    }

    [Fact]
    public void NoAdsButton_ShowsTheNoAdsSpriteWhileAdsAreOn_AndProOtherwise()
    {
        // With ads on, the button shows no_Ads until the purchase call swaps it to pro_Ads. A
        // launch with CanShowAds=0 starts with pro_Ads.
        Launch();
        var image = scene.ui.main_Gui.noAds_Btn.GetComponent<UnityEngine.UI.Image>();
        Assert.Same(scene.ui.main_Gui.no_Ads, image.sprite);
        scene.ui.SetNoAdsButton_Purchase();
        Assert.Same(scene.ui.main_Gui.pro_Ads, image.sprite);

        Launch("StartTutorial=0", "CanShowAds=0");
        Assert.Same(scene.ui.main_Gui.pro_Ads, scene.ui.main_Gui.noAds_Btn.GetComponent<UnityEngine.UI.Image>().sprite);
    }
}
