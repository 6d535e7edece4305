/*
 * Builds the game's UI tree in code under one canvas, handing each part to a MainController field,
 * then drives it as the player and the clock would. The constructor comes first: it clears the
 * engine's scene, builds everything and leaves the overlay panels inactive. tap, clickOk and
 * clickNoMore pass input on only when the how-to-play panel's state allows it, wait runs whole
 * frames, and describe reports the canvas's active subtree.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Text;

// The engine's part of the game: the scene that Unity's scene file would hold, built in code, with the
// frames that the engine runs and the taps that reach the touch panel and the how-to-play buttons.
public class GameScene {
    /// <summary>
    /// Length of one game frame; wait cuts time into steps of this size, and Program runs exactly
    /// one before its first report.
    /// </summary>
    public const float frameTime = 1f / 60f;

    public readonly GameObject canvas;
    public readonly MainController mainController;

    public GameScene() {
        Engine.clearScene();
        // Width is fixed at 400 units and height follows the screen's aspect ratio: on a 1080 by
        // 1920 screen it is 400 * 1920 / 1080, about 711.1.
        canvas = makeObject("Canvas", null, 0f, 0f, 400f, 400f * Screen.height / Screen.width);
        canvas.AddComponent<TimerController>();
        MainController main = mainController = canvas.AddComponent<MainController>();

        main.backgroundImage = makeImage("Background", canvas, 0f, 0f, 400f, 400f);
        main.departCircleImage = makeImage("Departure", canvas, 0f, 0f, 40f, 40f);
        main.departCircleImage.AddComponent<TransformController>();
        main.destCircleImage = makeImage("Destination", canvas, 0f, 0f, 40f, 40f);
        main.destCircleImage.AddComponent<TransformController>();

        main.titleTextPanel = makeObject("Title", canvas, 0f, 150f, 300f, 60f);
        main.titleTextLetters = new List<GameObject>();
        foreach (char letter in "BRIDGE") {
            // Letters are 50 wide and placed 50 apart from -125, so B sits at -125 and E at 125,
            // filling the panel's 300 width from -150 to 150.
            main.titleTextLetters.Add(makeImage("Title " + letter, main.titleTextPanel, -125f + 50f * main.titleTextLetters.Count, 0f, 50f, 60f));
        }
        main.levelPanel = makeObject("Level", canvas, -185f, 335f, 0f, 23f);
        main.bestLevelPanel = makeObject("Best level", canvas, 0f, 0f, 0f, 23f);

        main.bridgeCanvas = makeObject("Bridges", canvas, 0f, 0f, 400f, 400f);
        // Built without a parent, so the manager sits at the scene root and never shows in
        // describe; only its waiting canvas hangs under the main canvas.
        GameObject bridgeManagerObject = makeObject("Bridge manager", null, 0f, 0f, 0f, 0f);
        main.bridgeManager = bridgeManagerObject.AddComponent<BridgeManager>();
        main.bridgeManager.waitingCanvas = makeObject("Waiting bridges", canvas, 0f, 0f, 400f, 400f);
        // The bridge template is also built at the root, so it is not part of the described tree.
        main.bridgeManager.oneBridge = makeBridgePrefab();

        main.tapToStartPanel = makeImage("Tap to start", canvas, 0f, -100f, 300f, 40f);
        main.tapToWatchAdsAndStartPanel = makeImage("Watch an ad and start", canvas, 0f, -100f, 300f, 40f);
        main.tapToContinuePanel = makeImage("Tap to continue", canvas, 0f, -100f, 300f, 40f);
        main.tapToWatchAdsAndContinuePanel = makeImage("Watch an ad and continue", canvas, 0f, -100f, 300f, 40f);
        main.tapToSetBridgePanel = makeImage("Tap to set", canvas, 0f, -100f, 300f, 40f);
        main.tapScreenPanel = makeImage("Tap screen", canvas, 0f, -100f, 300f, 40f);

        main.gameOverTextImage = makeImage("Game over", canvas, 0f, 60f, 300f, 60f);
        main.newRecordTextImage = makeImage("New record", canvas, 0f, 0f, 300f, 40f);
        main.levelClearTextImage = makeImage("Level clear", canvas, 0f, 60f, 300f, 60f);
        main.howToPlayPanel = makeImage("How to play", canvas, 0f, 0f, 360f, 500f);
        makeImage("OK", main.howToPlayPanel, -80f, -200f, 120f, 50f);
        makeImage("No more", main.howToPlayPanel, 80f, -200f, 120f, 50f);
        // The four overlays start inactive, so describe skips them with their children, and tap
        // reaches the touch panel because the how-to-play panel is not showing.
        foreach (GameObject hidden in new[] { main.gameOverTextImage, main.newRecordTextImage, main.levelClearTextImage, main.howToPlayPanel }) {
            hidden.SetActive(false);
        }

        main.startSound = new GameObject("start sound").AddComponent<AudioSource>();
        main.selectSound = new GameObject("select sound").AddComponent<AudioSource>();
        main.successSound = new GameObject("success sound").AddComponent<AudioSource>();
        main.failSound = new GameObject("fail sound").AddComponent<AudioSource>();
    }

    /// <summary>
    /// Assembles the bridge template: a root object carrying BridgeController and
    /// TransformController, plus three zero-sized image children whose references the
    /// BridgeController holds.
    /// </summary>
    private static GameObject makeBridgePrefab() {
        GameObject bridge = makeObject("Bridge", null, 0f, 0f, 0f, 0f);
        BridgeController bridgeController = bridge.AddComponent<BridgeController>();
        bridgeController.transformController = bridge.AddComponent<TransformController>();
        bridgeController.pathRect = makeImage("Path", bridge, 0f, 0f, 0f, 0f);
        bridgeController.startCircle = makeImage("Start circle", bridge, 0f, 0f, 0f, 0f);
        bridgeController.endCircle = makeImage("End circle", bridge, 0f, 0f, 0f, 0f);
        return bridge;
    }

    /// <summary>
    /// With a null parent the object stays at the scene root; either way its anchored position and
    /// size are set from the arguments.
    /// </summary>
    private static GameObject makeObject(string pName, GameObject pParent, float pPosX, float pPosY, float pWidth, float pHeight) {
        GameObject one = new GameObject(pName);
        if (pParent != null)
            one.transform.SetParent(pParent.transform);
        RectTransform rect = one.GetComponent<RectTransform>();
        rect.anchoredPosition = new Vector2(pPosX, pPosY);
        rect.sizeDelta = new Vector2(pWidth, pHeight);
        return one;
    }

    private static GameObject makeImage(string pName, GameObject pParent, float pPosX, float pPosY, float pWidth, float pHeight) {
        GameObject one = makeObject(pName, pParent, pPosX, pPosY, pWidth, pHeight);
        one.AddComponent<Image>();
        return one;
    }

    // A touch on the screen reaches the touch panel, unless the how-to-play panel covers it.
    public void tap() {
        if (mainController.howToPlayPanel.activeSelf == false)
            mainController.touchPanelTouched();
    }

    /// <summary>
    /// OK and No more are children of the how-to-play panel, so their clicks count only while that
    /// panel is active, the reverse of tap.
    /// </summary>
    public void clickOk() {
        if (mainController.howToPlayPanel.activeSelf)
            mainController.okButtonClicked();
    }

    public void clickNoMore() {
        if (mainController.howToPlayPanel.activeSelf)
            mainController.noMoreBtnClicked();
    }

    // Runs that much game time in frames of 1/60 s.
    public void wait(float pSeconds) {
        // The frame count is the rounded ratio: 0.5 s gives 30 frames, 0.01 s gives 1 and 0.005 s
        // gives 0; a negative time runs none.
        for (int i = 0; i < Math.Round(pSeconds / frameTime); i++) {
            Engine.runFrame(frameTime);
        }
    }

    // What the screen shows: each active object under the canvas, and the sounds played since the last call.
    public string describe() {
        StringBuilder screen = new StringBuilder();
        describeObject(canvas.transform, "", screen);
        if (Engine.playedSounds.Count > 0)
            screen.AppendLine("sounds: " + string.Join(", ", Engine.playedSounds));
        Engine.playedSounds.Clear();
        return screen.ToString();
    }

    /// <summary>
    /// Writes one line per object, then recurses into active children with two more spaces of
    /// indent, so an inactive object hides its whole subtree.
    /// </summary>
    private static void describeObject(Transform pTransform, string pIndent, StringBuilder pScreen) {
        RectTransform rect = (RectTransform)pTransform;
        pScreen.Append(pIndent + pTransform.gameObject.name + " at " + rect.anchoredPosition + " size " + rect.sizeDelta);
        // The angle is printed only when non-zero, with at most one decimal: 90 prints as 90 and
        // 12.34 as 12.3.
        if (pTransform.localEulerAngles.z != 0f)
            pScreen.Append(" angle " + pTransform.localEulerAngles.z.ToString("0.#"));
        Image image = pTransform.GetComponent<Image>();
        if (image != null)
            pScreen.Append(" colour " + (Color32)image.color + (image.sprite != null ? " sprite " + image.sprite.name : ""));
        pScreen.AppendLine();
        for (int i = 0; i < pTransform.childCount; i++) {
            if (pTransform.GetChild(i).gameObject.activeSelf)
                describeObject(pTransform.GetChild(i), pIndent + "  ", pScreen);
        }
    }
}
