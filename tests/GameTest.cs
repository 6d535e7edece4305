using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// The engine, the stored values and the ad stand-in are shared by every test.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTest {
    protected GameScene scene;
    protected MainController main;

    public GameTest() {
        PlayerPrefs.DeleteAll();
        Advertisement.isVideoLoaded = true;
        Advertisement.resultToReport = ShowResult.Finished;
        Engine.playedSounds.Clear();
    }

    // A new scene and its first frame, then a fixed seed for the rest.
    protected void startGame() {
        scene = new GameScene();
        main = scene.mainController;
        scene.wait(GameScene.frameTime);
        UnityEngine.Random.InitState(11);
    }

    protected void startGameWithoutHowToPlay() {
        startGame();
        main.isHowToPlayNoMore = true;
    }

    /// <summary>
    /// Only children that are switched on count, so bridges hidden with SetActive(false) are left
    /// out; the rest come in child order.
    /// </summary>
    protected static List<BridgeController> bridgesUnder(GameObject pParent) {
        return Enumerable.Range(0, pParent.transform.childCount).Select(i => pParent.transform.GetChild(i))
            .Where(child => child.gameObject.activeSelf).Select(child => child.GetComponent<BridgeController>()).ToList();
    }

    protected BridgeController curBridge() {
        // Takes the last active bridge on the bridge canvas; with none there, Last throws and the
        // test fails.
        return bridgesUnder(main.bridgeCanvas).Last();
    }

    protected static bool isOnScreen(Vector2 pPoint) {
        return Math.Abs(pPoint.x) <= 200f && Math.Abs(pPoint.y) <= 200f * Screen.height / Screen.width;
    }

    protected void turnUntil(Func<bool> pCondition) {
        // Gives up after 240 frames, and the assert below then fails the test.
        for (int i = 0; i < 240 && pCondition() == false; i++) {
            scene.wait(GameScene.frameTime);
        }
        Assert.True(pCondition());
    }

    // The level drawn, its first bridge brought to the departure and turning.
    protected void bringFirstBridge() {
        scene.wait(0.5f);
        scene.tap();
        scene.wait(0.3f);
    }

    protected void loseLevel() {
        bringFirstBridge();
        turnUntil(() => isOnScreen(curBridge().getEndPosition()) == false);
        scene.tap();
    }

    protected static string spritesShown(GameObject pPanel) {
        // Joins the sprite names of the active digit images, so the sprites "1" and "2" read as
        // "12"; a child with no Image or no sprite throws.
        return string.Concat(Enumerable.Range(0, pPanel.transform.childCount).Select(i => pPanel.transform.GetChild(i))
            .Where(child => child.gameObject.activeSelf).Select(child => child.GetComponent<UnityEngine.UI.Image>().sprite.name));
    }
}
