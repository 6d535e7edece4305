/*
 * Plays the game's flows end to end through GameScene. Each test builds a scene, sends taps,
 * clicks and waits, and then checks MainController's panels, the bridges, the played sounds and
 * the stored best level.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// One test a job of shared/JOBS.md, through the scene that the example builds.
public class JobTests : GameTest {

    [Fact]
    public void startShowsTitleLevelsAndTapToStart() {
        // Builds the scene by hand so that bestLevel is set before the first frame runs, which
        // startGame does not allow; the first frame then draws 12 as the best level.
        scene = new GameScene();
        main = scene.mainController;
        main.bestLevel = 12;
        scene.wait(GameScene.frameTime);

        Color[] colours = main.titleTextLetters.Select(letter => letter.GetComponent<UnityEngine.UI.Image>().color).ToArray();
        Assert.All(colours, colour => Assert.Contains(colour, ColorManager.pastelColorList));
        // Two seconds later, at least one title letter has a different colour.
        scene.wait(2f);
        Assert.NotEqual(colours, main.titleTextLetters.Select(letter => letter.GetComponent<UnityEngine.UI.Image>().color));

        Assert.Equal("1", spritesShown(main.levelPanel));
        Assert.Equal("12", spritesShown(main.bestLevelPanel));
        // With digits 30 * 23 / 40 = 17.25 wide, the two digits of "12" move the panel two widths
        // left: -15 - 34.5 = -49.5, checked to 3 decimals.
        Assert.Equal(-15f - 2 * 30f * 23f / 40f, main.bestLevelPanel.GetComponent<RectTransform>().anchoredPosition.x, 3);
        Assert.True(main.titleTextPanel.activeSelf);
        Assert.True(main.tapToStartPanel.activeSelf);
        Assert.False(main.tapToWatchAdsAndStartPanel.activeSelf);
        Assert.True(AdvertisementController.isVideoReady());
    }

    [Fact]
    public void howToPlayShowsOnLevelOneUntilNoMore() {
        startGame();
        scene.tap();
        Assert.False(main.titleTextPanel.activeSelf);
        Assert.True(main.howToPlayPanel.activeSelf);
        // While how-to-play is open, no bridges are waiting yet; they appear only once it is
        // closed.
        Assert.Empty(bridgesUnder(main.bridgeManager.waitingCanvas));
        scene.clickOk();
        Assert.False(main.howToPlayPanel.activeSelf);
        Assert.Equal(2, bridgesUnder(main.bridgeManager.waitingCanvas).Count);

        // A new scene shows how-to-play again after Ok, but not after No more, so only No more is
        // remembered across scenes.
        startGame();
        scene.tap();
        scene.clickNoMore();
        Assert.False(main.howToPlayPanel.activeSelf);
        Assert.Equal(2, bridgesUnder(main.bridgeManager.waitingCanvas).Count);

        startGame();
        scene.tap();
        Assert.False(main.howToPlayPanel.activeSelf);
        Assert.Equal(2, bridgesUnder(main.bridgeManager.waitingCanvas).Count);
    }

    [Fact]
    public void levelIsDrawn() {
        startGameWithoutHowToPlay();
        scene.tap();
        Assert.Equal(new[] { "start sound" }, Engine.playedSounds);
        Assert.True(main.tapToSetBridgePanel.activeSelf);
        BridgeController[] bridges = bridgesUnder(main.bridgeManager.waitingCanvas).ToArray();
        // Level one waits with two upright bridges, at x -180 and -140.
        Assert.Equal(new[] { -180f, -140f }, bridges.Select(bridge => bridge.transformController.getPosition().x));
        Assert.All(bridges, bridge => Assert.Equal(90f, bridge.transformController.getAngle()));
        Assert.All(bridges, bridge => Assert.True(bridge.getLength() > 0f));

        scene.wait(0.5f);
        // Half a second after the start, level one's destination circle is 300 wide; level two's
        // is 200.
        Assert.Equal(new Vector2(300f, 300f), main.destCircleImage.GetComponent<RectTransform>().sizeDelta);
        Assert.True(main.departCircleImage.GetComponent<TransformController>().getPosition().y < 0f);
        Assert.True(main.destCircleImage.GetComponent<TransformController>().getPosition().y > 0f);
        Assert.Contains(main.destCircleImage.GetComponent<UnityEngine.UI.Image>().color, ColorManager.pastelColorList);
    }

    [Fact]
    public void tapBringsTurnsAndFixesBridges() {
        startGameWithoutHowToPlay();
        scene.tap();
        scene.wait(0.5f);
        // The sounds are cleared so that only the sounds of the next taps are checked.
        Engine.playedSounds.Clear();
        scene.tap();
        BridgeController first = curBridge();
        Assert.True(first.transformController.isNowMoving());
        scene.wait(0.1f);
        // A second tap while the first bridge is still moving adds no bridge and plays no second
        // sound.
        scene.tap();
        Assert.Single(bridgesUnder(main.bridgeCanvas));
        Assert.Equal(new[] { "select sound" }, Engine.playedSounds);

        scene.wait(0.2f);
        Assert.Equal(main.departCircleImage.GetComponent<TransformController>().getPosition(), first.transformController.getPosition());
        float angle = first.transformController.getAngle();
        // The bridge arrives leaning between 170 and 180 degrees and then turns 50 degrees in 0.5
        // s, that is 100 degrees a second with a falling angle; the 0 asks for a match to whole
        // degrees.
        Assert.InRange(angle, 170f, 180f);
        scene.wait(0.5f);
        Assert.Equal(angle - 50f, first.transformController.getAngle(), 0);

        turnUntil(() => isOnScreen(first.getEndPosition()));
        Vector2 end = first.getEndPosition();
        // Fixing the bridge keeps its end where it was, and the next bridge starts from that end.
        scene.tap();
        scene.wait(0.5f);
        Assert.Equal(end, first.getEndPosition());
        Assert.Equal(2, bridgesUnder(main.bridgeCanvas).Count);
        Assert.Equal(end, curBridge().transformController.getPosition());
    }

    [Fact]
    public void lastBridgeInDestinationClearsLevel() {
        startGameWithoutHowToPlay();
        scene.tap();
        bringFirstBridge();
        Vector2 dest = main.destCircleImage.GetComponent<TransformController>().getPosition();
        float nextLength = bridgesUnder(main.bridgeManager.waitingCanvas).Last().getLength();
        // Waits until the end is on screen and its distance to the destination is within 150 of
        // the next bridge's length, so that the next bridge can reach the destination.
        turnUntil(() => isOnScreen(curBridge().getEndPosition()) && Mathf.Abs(Vector2.Distance(curBridge().getEndPosition(), dest) - nextLength) < 150f);
        scene.tap();
        scene.wait(0.3f);
        turnUntil(() => Vector2.Distance(curBridge().getEndPosition(), dest) < 150f);
        Engine.playedSounds.Clear();
        scene.tap();
        Assert.Equal(new[] { "success sound" }, Engine.playedSounds);
        Assert.True(main.levelClearTextImage.activeSelf);
        Assert.True(main.tapToContinuePanel.activeSelf);

        scene.tap();
        Assert.False(main.levelClearTextImage.activeSelf);
        Assert.Equal("2", spritesShown(main.levelPanel));
        Assert.Equal(3, bridgesUnder(main.bridgeManager.waitingCanvas).Count);
        scene.wait(0.5f);
        Assert.Equal(new Vector2(200f, 200f), main.destCircleImage.GetComponent<RectTransform>().sizeDelta);
    }

    [Fact]
    public void gameOverThenTitleWithBestLevelStored() {
        startGameWithoutHowToPlay();
        scene.tap();
        BridgeController[] bridges = bridgesUnder(main.bridgeManager.waitingCanvas).ToArray();
        loseLevel();
        Assert.Contains("fail sound", Engine.playedSounds);
        Assert.True(main.gameOverTextImage.activeSelf);
        // On the first game no level is stored yet, so losing level one counts as a new record and
        // stores 1 as the best level.
        Assert.True(main.newRecordTextImage.activeSelf);
        Assert.True(main.tapScreenPanel.activeSelf);

        scene.tap();
        Assert.True(main.titleTextPanel.activeSelf);
        Assert.False(main.gameOverTextImage.activeSelf);
        Assert.False(main.newRecordTextImage.activeSelf);
        Assert.Equal(1, main.bestLevel);
        Assert.Equal("1", spritesShown(main.bestLevelPanel));
        Assert.True(main.tapToStartPanel.activeSelf);
        Assert.Empty(bridgesUnder(main.bridgeCanvas));
        Assert.Empty(bridgesUnder(main.bridgeManager.waitingCanvas));
        scene.wait(0.5f);
        // Back on the title, the destination circle sits at the centre.
        Assert.Equal(new Vector2(0f, 0f), main.destCircleImage.GetComponent<TransformController>().getPosition());

        scene.tap();
        // The next game reuses the same bridge objects, in reverse order.
        Assert.Equal(bridges.Reverse(), bridgesUnder(main.bridgeManager.waitingCanvas));
    }

    [Fact]
    public void videoAdPlaysAfterMoreThanTwentyPlays() {
        startGameWithoutHowToPlay();
        // A count above twenty offers an ad at the next start. A finished ad leaves the count at 1
        // and a failed one at 22, and the level starts either way.
        main.playWithoutAdsCount = 21;
        scene.tap();
        loseLevel();
        scene.tap();
        Assert.True(main.tapToWatchAdsAndStartPanel.activeSelf);
        scene.tap();
        Assert.Equal(1, main.playWithoutAdsCount);
        Assert.True(main.tapToSetBridgePanel.activeSelf);

        main.playWithoutAdsCount = 21;
        loseLevel();
        scene.tap();
        UnityEngine.Advertisements.Advertisement.resultToReport = UnityEngine.Advertisements.ShowResult.Failed;
        scene.tap();
        Assert.Equal(22, main.playWithoutAdsCount);
        Assert.True(main.tapToSetBridgePanel.activeSelf);
    }
}
