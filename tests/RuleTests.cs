using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class AdvertisementControllerTests : GameTest {

    private static string showAndReport(System.Action<ADSuccessDelegate, ADFailDelegate> pShow, ShowResult pResult) {
        Advertisement.resultToReport = pResult;
        string report = null;
        pShow(() => report = "success", reason => report = reason);
        return report;
    }

    [Fact]
    public void videoSucceedsWhenFinishedOrSkipped() {
        AdvertisementController.initAdvertisement("APPLE_GAME_ID", "GOOGLE_GAME_ID");
        Assert.Equal("success", showAndReport(AdvertisementController.showVideo, ShowResult.Finished));
        Assert.Equal("success", showAndReport(AdvertisementController.showVideo, ShowResult.Skipped));
        Assert.Equal("The ad was failed to be shown", showAndReport(AdvertisementController.showVideo, ShowResult.Failed));
    }

    [Fact]
    public void rewardVideoSucceedsOnlyWhenFinished() {
        AdvertisementController.initAdvertisement("APPLE_GAME_ID", "GOOGLE_GAME_ID");
        Assert.Equal("success", showAndReport(AdvertisementController.showRewardVideo, ShowResult.Finished));
        // The reward video counts only a Finished result; Skipped is a failure, although the plain
        // video accepts it.
        Assert.Equal("The ad was skipped before end", showAndReport(AdvertisementController.showRewardVideo, ShowResult.Skipped));
        Assert.Equal("The ad was failed to be shown", showAndReport(AdvertisementController.showRewardVideo, ShowResult.Failed));
    }

    [Fact]
    public void bothFailAtOnceWhenNoVideoIsReady() {
        AdvertisementController.initAdvertisement("APPLE_GAME_ID", "GOOGLE_GAME_ID");
        Advertisement.isVideoLoaded = false;
        Assert.False(AdvertisementController.isVideoReady());
        Assert.False(AdvertisementController.isRewardVideoReady());
        Assert.Equal("No video available", showAndReport(AdvertisementController.showVideo, ShowResult.Finished));
        Assert.Equal("No Rewarded video available", showAndReport(AdvertisementController.showRewardVideo, ShowResult.Finished));
    }
}

public class ColorManagerTests {

    [Fact]
    public void nextPastelColorStepsThroughTheListAndWraps() {
        List<Color> colours = ColorManager.pastelColorList;
        // The shared colour index can be anywhere when this test starts, so the loop starts from
        // the colour it just drew. It then checks one full round, wrapping back to the start;
        // comparing as Color32 compares bytes.
        int index = colours.IndexOf(ColorManager.getNextPastelColor());
        for (int i = 0; i < colours.Count; i++) {
            index = (index + 1) % colours.Count;
            Assert.Equal((Color32)colours[index], ColorManager.getNextPastelColor());
        }
    }

    [Fact]
    public void colorFromHueZeroIsRed() {
        Color red = ColorManager.getColorFromHue(0f);
        // The three components are checked to 4 decimals.
        Assert.Equal(0.8f, red.r, 4);
        Assert.Equal(0.08f, red.g, 4);
        Assert.Equal(0.08f, red.b, 4);
    }
}

public class TransformControllerTests : GameTest {

    [Fact]
    public void glideMovesBetweenItsPointsThenStops() {
        startGame();
        TransformController circle = main.departCircleImage.GetComponent<TransformController>();
        // Two numbers place the circle at once; with a time, it glides there over 0.3 s and is
        // partway at 0.1 s.
        circle.setPosition(0f, 0f);
        circle.setPosition(30f, -60f, 0.3f);
        scene.wait(0.1f);
        Assert.True(circle.isNowMoving());
        Assert.InRange(circle.getPosition().x, 1f, 29f);
        Assert.InRange(circle.getPosition().y, -59f, -1f);
        scene.wait(0.2f);
        Assert.False(circle.isNowMoving());
        Assert.Equal(new Vector2(30f, -60f), circle.getPosition());
    }

    [Fact]
    public void bridgeEndFollowsItsAngleAndTurnsUntilStopped() {
        startGame();
        BridgeController bridge = main.bridgeManager.getBridgeControllerFromPool();
        bridge.setStartPosition(10f, 20f);
        bridge.setLengthAndThick(100f, 20f);
        bridge.setAngle(90f);
        // A start of (10, 20), a length of 100 and an angle of 90 put the end at (10 + 100·cos
        // 90°, 20 + 100·sin 90°) = (10, 120).
        Assert.Equal(10f, bridge.getEndPosition().x, 3);
        Assert.Equal(120f, bridge.getEndPosition().y, 3);

        // Turning at -100 degrees a second for 0.5 s takes the angle from 90 to 40, and it stays
        // at 40 once stopped.
        bridge.startRotating(-100f);
        scene.wait(0.5f);
        Assert.Equal(40f, bridge.transformController.getAngle(), 2);
        bridge.stopRotating();
        scene.wait(0.5f);
        Assert.Equal(40f, bridge.transformController.getAngle(), 2);
    }
}

public class TimerControllerTests : GameTest {

    [Fact]
    public void oneShotTimerFiresOnceAfterItsTime() {
        startGame();
        int fired = 0;
        TimerController.setTimeout(0.5f, false, () => fired++);
        // Nothing has fired at 0.45 s, it has fired once by 0.55 s, and a further second adds
        // nothing.
        scene.wait(0.45f);
        Assert.Equal(0, fired);
        scene.wait(0.1f);
        Assert.Equal(1, fired);
        scene.wait(1f);
        Assert.Equal(1, fired);
    }

    [Fact]
    public void repeatingTimerFiresEachIntervalUntilCleared() {
        startGame();
        int fired = 0;
        int key = TimerController.setTimeout(0.25f, true, () => fired++);
        // Within 1.1 s, an interval of 0.25 fires at 0.25, 0.5, 0.75 and 1.0, four times; after
        // clearing, it stays at four.
        scene.wait(1.1f);
        Assert.Equal(4, fired);
        TimerController.clearTimeout(key);
        scene.wait(1f);
        Assert.Equal(4, fired);
    }
}

public class StringDisplayerTests : GameTest {

    [Fact]
    public void shownNumberReusesDigitImagesAndHidesTheRest() {
        GameObject panel = new GameObject("panel");
        // The panel is scaled by 2.7, so a digit parented while keeping its world scale would get
        // a local scale of 1 / 2.7 ≈ 0.37; a local scale of 1 shows the digits keep their own
        // scale.
        panel.transform.localScale = new Vector3(2.7f, 2.7f, 1f);
        StringDisplayer displayer = new StringDisplayer(panel);
        displayer.loadCharImages(1);
        float digitWidth = 30f * 23f / 40f;

        // Three digits 17.25 wide give 51.75, checked to 3 decimals, and the digits run left to
        // right.
        Assert.Equal(3 * digitWidth, displayer.displayIntNumber(120, 23f, TextDirection.right), 3);
        Assert.Equal("120", spritesShown(panel));
        Assert.Equal(1f, panel.transform.GetChild(2).localScale.x);
        Assert.True(panel.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition.x < panel.transform.GetChild(2).GetComponent<RectTransform>().anchoredPosition.x);

        // Showing 7 keeps all three images and hides two of them.
        Assert.Equal(digitWidth, displayer.displayIntNumber(7, 23f, TextDirection.right), 3);
        Assert.Equal("7", spritesShown(panel));
        Assert.Equal(3, panel.transform.childCount);
    }
}
