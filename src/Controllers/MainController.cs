/*
 * Runs the game as a state machine. Each tap goes to touchPanelTouched, which acts on
 * curGameStatus. From the menu it may show an ad, then draws a map. During play it settles the
 * swinging bridge and swings the next one. After a clear it raises the level, and after a loss it
 * records the best level and resets. A map is a departure circle, a destination circle and a row
 * of bridges sized from a hidden random path, to be laid end to end into the destination.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public enum GameStatus {
    MainMenu,
    OnGame,
    OnStageClear,
    GameOver,
    WatchingAds
}

public enum InfoTextType {
    TapToStart,
    TapToContinue,
    TapToSet,
    TapScreen
}

public class MainController : MonoBehaviour {
    /// <summary>
    /// PlayerPrefs keys behind bestLevel, playWithoutAdsCount and isHowToPlayNoMore.
    /// </summary>
    private const string bestLevelKey = "blk";
    private const string playWithoutAdsCountKey = "pwack";
    private const string isHowToPlayNoMoreKey = "ihtpnmk";

    //관리
    public GameObject bridgeCanvas;
    public BridgeManager bridgeManager;
    public GameObject departCircleImage;
    public GameObject destCircleImage;

    //GUI
    public GameObject levelPanel;
    public GameObject bestLevelPanel;

    public GameObject gameOverTextImage;
    public GameObject newRecordTextImage;

    public GameObject levelClearTextImage;

    public GameObject backgroundImage;

    public GameObject titleTextPanel;
    public List<GameObject> titleTextLetters;

    public GameObject tapToStartPanel;
    public GameObject tapToWatchAdsAndStartPanel;
    public GameObject tapToContinuePanel;
    public GameObject tapToWatchAdsAndContinuePanel;
    public GameObject tapToSetBridgePanel;
    public GameObject tapScreenPanel;

    // how to play
    public GameObject howToPlayPanel;

    public StringDisplayer levelDisplayer;
    public StringDisplayer bestLevelDisplayer;

    //소리
    public AudioSource startSound;
    public AudioSource selectSound;
    public AudioSource successSound;
    public AudioSource failSound;

    //변수
    private int curLevel = 1;
    /// <summary>
    /// An ad is offered only while playWithoutAdsCount is greater than this value.
    /// </summary>
    private readonly int maxPlayWithoutAdsCount = 20;
    private readonly float rotatingSpeed = -100;
    /// <summary>
    /// Sizes are in canvas units. The width is fixed at 400 and centered on 0. The height and the y
    /// bounds are rescaled to the screen's aspect ratio in initCanvasSizeFactor.
    /// </summary>
    private readonly float canvasWidth = 400f;
    private readonly float canvasXStart = -200f;
    private readonly float canvasXEnd = 200f;
    /// <summary>
    /// The posX and posY bounds are the canvas bounds pulled in by bridgeThick. Path points and the
    /// waiting bridge row stay inside them.
    /// </summary>
    private float posXStart = -200f;
    private float posXEnd = 200f;
    private float canvasHeight = 400;
    private float canvasYStart = -200f;
    private float canvasYEnd = 200f;
    private float posYStart = -200f;
    private float posYEnd = 200f;
    private readonly float bridgeThick = 20;
    /// <summary>
    /// Inset of the circle centers from the canvas sides. It is doubled for the vertical rows of
    /// the circles.
    /// </summary>
    private readonly float minPointGap = 50;

    private GameStatus curGameStatus;

    private float departPosX;
    private float departPosY;
    private float destPosX;
    private float destPosY;
    /// <summary>
    /// Radius of the goal zone, set per level in drawMapAsCurLevelWithoutCheckToShowHowToPlay.
    /// </summary>
    private float destRadius = 50;

    /// <summary>
    /// The bridge now swinging or last placed. It is null right after a map is drawn, so the next
    /// tap lays the first bridge from the departure circle.
    /// </summary>
    private BridgeController curBrdgCtrl;
    private List<BridgeController> drawnBridgeCtrlList = new List<BridgeController>();

    /// <summary>
    /// Index in drawnBridgeCtrlList of the bridge to connect next. It counts down from pointCount,
    /// and falling below 0 means every bridge is down.
    /// </summary>
    private int curBridgeIndex = -1;

    /// <summary>
    /// Key of the repeating title-color timer, kept so that hideTitleText can clear it.
    /// </summary>
    private int titleTextTimerKey = -1;


    /// <summary>
    /// This property and the two below read and write PlayerPrefs directly, with 0 as the value
    /// when the key is unset.
    /// </summary>
    public int bestLevel {
        set {
            PlayerPrefs.SetInt(bestLevelKey, value);
        }
        get {
            return PlayerPrefs.GetInt(bestLevelKey, 0);
        }
    }

    public int playWithoutAdsCount {
        set {
            PlayerPrefs.SetInt(playWithoutAdsCountKey, value);
        }
        get {
            return PlayerPrefs.GetInt(playWithoutAdsCountKey, 0);
        }
    }

    public bool isHowToPlayNoMore {
        set {
            PlayerPrefs.SetInt(isHowToPlayNoMoreKey, value ? 1 : 0);
        }
        get {
            return PlayerPrefs.GetInt(isHowToPlayNoMoreKey, 0) == 1;
        }
    }

    void Start() {
        // Seeds Unity's random generator from the clock, truncating the tick count to int.
        UnityEngine.Random.InitState((int)DateTime.Now.Ticks);

        // Must run before the background sizing below, which uses the canvasHeight computed here.
        initCanvasSizeFactor();

        // The background is a square whose side is the canvas height.
        backgroundImage.GetComponent<RectTransform>().sizeDelta = new Vector2(canvasHeight, canvasHeight);

        levelDisplayer = new StringDisplayer(levelPanel);
        levelDisplayer.loadCharImages(1);
        updateCurLevelText();

        bestLevelDisplayer = new StringDisplayer(bestLevelPanel);
        bestLevelDisplayer.loadCharImages(0);
        updateBestLevelText();

        initTitleText();

        showTitleText();
        showInstructionText(InfoTextType.TapToStart); 

        AdvertisementController.initAdvertisement("APPLE_GAME_ID", "GOOGLE_GAME_ID");
    }

    private void showInstructionText(InfoTextType textType) {
        // All six prompts are hidden first, then exactly one is shown.
        tapToStartPanel.SetActive(false);
        tapToWatchAdsAndStartPanel.SetActive(false);
        tapToContinuePanel.SetActive(false);
        tapToWatchAdsAndContinuePanel.SetActive(false);
        tapToSetBridgePanel.SetActive(false);
        tapScreenPanel.SetActive(false);

        switch (textType) {
            case InfoTextType.TapToStart:
                // The ad version of a prompt appears only when the ad threshold is passed and a
                // video is ready. checkIfToWatchAdsAndDrawMap later checks which panel is active.
                if (maxPlayWithoutAdsCount < playWithoutAdsCount && AdvertisementController.isVideoReady())
                    tapToWatchAdsAndStartPanel.SetActive(true);
                else
                    tapToStartPanel.SetActive(true);
                break;

            case InfoTextType.TapToContinue:
                if (maxPlayWithoutAdsCount < playWithoutAdsCount && AdvertisementController.isVideoReady())
                    tapToWatchAdsAndContinuePanel.SetActive(true);
                else
                    tapToContinuePanel.SetActive(true);
                break;

            case InfoTextType.TapToSet:
                tapToSetBridgePanel.SetActive(true);
                break;

            case InfoTextType.TapScreen:
                tapScreenPanel.SetActive(true);
                break;
        }
    }

    private void updateCurLevelText() {
        levelDisplayer.displayIntNumber(curLevel, 23, TextDirection.right);
    }

    private void updateBestLevelText() {
        float displayWidth = bestLevelDisplayer.displayIntNumber(bestLevel, 23, TextDirection.right);
        // Digits grow rightward from the panel's origin. Moving the origin left by their width
        // plus 15 keeps the number's right end 15 units left of the anchor, whatever the digit
        // count.
        bestLevelPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(-15f - displayWidth, -20f);
    }

    private void initCanvasSizeFactor() {
        // Example: on a 1080x1920 screen the height is 400*1920/1080, about 711.1. The y range is
        // then about -355.6..355.6, and the departure and destination rows sit at about -255.6 and
        // 255.6.
        canvasHeight = canvasWidth * Screen.height / Screen.width;

        canvasYStart = canvasHeight / -2f;
        canvasYEnd = canvasHeight / 2f;

        posXStart = canvasWidth / -2f + bridgeThick;
        posXEnd = canvasWidth / 2f - bridgeThick;
        posYStart = canvasHeight / -2f + bridgeThick;
        posYEnd = canvasHeight / 2f - bridgeThick;

        departPosY = canvasHeight / -2f + (minPointGap * 2f);
        destPosY = canvasHeight / 2f - (minPointGap * 2f);
    }

    

    private void checkIfToWatchAdsAndDrawMap() {
        // The ad plays only if the active ad prompt told the player about it. While it plays, the
        // status is WatchingAds, which touchPanelTouched ignores. A finished or skipped ad resets
        // the counter to 1, and a failed one counts the play. Both paths then draw the map and
        // return to OnGame.
        if (maxPlayWithoutAdsCount < playWithoutAdsCount && isWatchAdsNotified() && AdvertisementController.isVideoReady()) {
            curGameStatus = GameStatus.WatchingAds;

            AdvertisementController.showVideo(
                () => {
                    playWithoutAdsCount = 1;
                    drawMapAsCurLevel();
                    curGameStatus = GameStatus.OnGame;
                },
                (string s) => {
                    playWithoutAdsCount++;
                    drawMapAsCurLevel();
                    curGameStatus = GameStatus.OnGame;
                }
            );
        } else {
            // No ad: the play is counted and the map drawn at once. The caller has already set
            // OnGame.
            playWithoutAdsCount++;
            drawMapAsCurLevel();
        }
    }

    private bool isWatchAdsNotified() {
        if (tapToWatchAdsAndStartPanel.activeSelf ||
            tapToWatchAdsAndContinuePanel.activeSelf) {
            return true;
        }
        return false;
    }

    private void drawMapAsCurLevel() {
        // On level 1 the how-to-play panel shows instead of a map, unless the player opted out.
        // Its buttons draw the map afterwards.
        if (curLevel == 1 && isHowToPlayNoMore == false) {
            howToPlayPanel.SetActive(true);
        } else {
            drawMapAsCurLevelWithoutCheckToShowHowToPlay();
        }
    }

    private void drawMapAsCurLevelWithoutCheckToShowHowToPlay() {
        startSound.Play();

        // The destination shrinks with level: 150 at level 1, 100 at levels 2-3, 80 at levels 4-8
        // and 50 from level 9 on.
        if (curLevel < 2) {
            destRadius = 150f;
        } else if (curLevel < 4) {
            destRadius = 100f;
        } else if (curLevel < 9) {
            destRadius = 80f;
        } else {
            destRadius = 50f;
        }
        destCircleImage.GetComponent<TransformController>().setSize(destRadius * 2, destRadius * 2, 0.5f);

        // Path points grow with the square root of the level. Level 5 gives ceil(2.24) = 3 points
        // and so 4 bridges. The cap of 10 only applies above level 100.
        int pointCount = (int)Mathf.Ceil(Mathf.Sqrt(curLevel));
        if (pointCount > 10) {
            pointCount = 10;
        }

        drawRandomMap(pointCount);

        showInstructionText(InfoTextType.TapToSet);
    }

    // methods drawing map on canvas
    private void drawRandomMap(int pointCount) {
        // Old bridges go back to the pool before new ones are taken from it.
        clearDrawnBridgeList();

        // Departure and destination x stay minPointGap inside the canvas sides. Their y rows were
        // fixed by initCanvasSizeFactor.
        departPosX = UnityEngine.Random.Range((canvasWidth / -2f) + minPointGap, (canvasWidth / 2f) - minPointGap);
        destPosX = UnityEngine.Random.Range((canvasWidth / -2f) + minPointGap, (canvasWidth / 2f) - minPointGap);

        departCircleImage.GetComponent<TransformController>().setPosition(departPosX, departPosY, 0.5f);
        // Each circle and each bridge takes the next color in ColorManager's shared cycle.
        departCircleImage.GetComponent<Image>().color = ColorManager.getNextPastelColor();

        destCircleImage.GetComponent<TransformController>().setPosition(destPosX, destPosY, 0.5f);
        destCircleImage.GetComponent<Image>().color = ColorManager.getNextPastelColor();

        float prevPosX = departPosX;
        float prevPosY = departPosY;
        // Path points are spread over pointCount + 1 equal bands between posYStart and posYEnd.
        float posYOffset = (posYEnd - posYStart) / (pointCount + 1);

        for (int i = 0; i < pointCount; i++) {
            // availableStartX..availableEndX is the x range within canvasWidth/8 (50 units) of the
            // previous point, clamped to the pos bounds. The new x is drawn to fall outside this
            // range.
            float availableStartX = Mathf.Max(posXStart, prevPosX - canvasWidth / 8f);
            float availableEndX = Mathf.Min(posXEnd, prevPosX + canvasWidth / 8f);

            float invalidStartX = 0;
            float invalidEndX = 0;

            // For the last point, the range within 50 units of destPosX is skipped as well. If the
            // two ranges are apart, they are ordered so the available pair is the left one, which
            // the shifts below rely on. If they overlap, they merge into one range and the invalid
            // pair becomes zero width.
            if (i == pointCount - 1) {
                invalidStartX = Mathf.Max(posXStart, destPosX - canvasWidth / 8f);
                invalidEndX = Mathf.Min(posXEnd, destPosX + canvasWidth / 8f);

                if (invalidEndX < availableStartX || invalidStartX > availableEndX) {
                    if (availableStartX > invalidStartX) {
                        (availableStartX, invalidStartX) = (invalidStartX, availableStartX);
                        (availableEndX, invalidEndX) = (invalidEndX, availableEndX);
                    }
                } else {
                    availableStartX = Mathf.Min(availableStartX, invalidStartX);
                    availableEndX = Mathf.Max(availableEndX, invalidEndX);
                    invalidStartX = 0;
                    invalidEndX = 0;
                }
            }

            float availablePosBoxWidth = availableEndX - availableStartX;
            float invalidPosBoxWidth = invalidEndX - invalidStartX;

            // Draws from the pos range shortened by the skipped widths, then shifts past each
            // skipped range from left to right. With prevPosX 0 and bounds -180..180, the draw is
            // from -180..80: 10 becomes 110, while -60 stays.
            float nextX = UnityEngine.Random.Range(posXStart, posXEnd - availablePosBoxWidth - invalidPosBoxWidth);
            if (nextX >= availableStartX) {
                nextX = nextX + availablePosBoxWidth;
            }
            if (nextX >= invalidStartX) {
                nextX = nextX + invalidPosBoxWidth;
            }

            // The y lands in its band plus up to 15% of the canvas height either way, then is
            // clamped to the pos bounds.
            float nextY = posYStart + posYOffset * (i + 1) + canvasHeight * UnityEngine.Random.Range(-0.15f, 0.15f);

            if (nextY < posYStart)
                nextY = posYStart;
            if (posYEnd < nextY)
                nextY = posYEnd;

            // Each bridge length is the straight distance between consecutive path points. The
            // points themselves are not kept.
            float distance = Mathf.Abs(Vector2.Distance(new Vector2(prevPosX, prevPosY), new Vector2(nextX, nextY)));

            // Bridges wait upright at 90 degrees in a row along the bottom, twice bridgeThick (40
            // units) apart.
            drawOneBridge(posXStart + bridgeThick * 2 * i, posYStart, distance, 90);

            prevPosX = nextX;
            prevPosY = nextY;
        }

        // The final bridge spans from the last path point to the destination center, so pointCount
        // + 1 bridges are drawn in all.
        float lastBrdgLength = Mathf.Abs(Vector2.Distance(new Vector2(prevPosX, prevPosY), new Vector2(destPosX, destPosY)));

        drawOneBridge(posXStart + bridgeThick * 2 * pointCount, posYStart, lastBrdgLength, 90);


        curBrdgCtrl = null;
        // Play starts at the highest index. The first bridge laid is the one drawn last, sized for
        // the final hop, and the rest follow in reverse draw order.
        curBridgeIndex = pointCount;
    }

    private void clearDrawnBridgeList() {
        foreach (BridgeController oneBridgeCtrl in drawnBridgeCtrlList) {
            bridgeManager.returnBridgeControllerToPool(oneBridgeCtrl);
        }
        // A new list replaces the old one, so the pooled bridges are no longer referenced here.
        drawnBridgeCtrlList = new List<BridgeController>();
    }

    private BridgeController drawOneBridge(float posX, float posY, float length, float angle) {
        BridgeController newBrdgCtrl = bridgeManager.getBridgeControllerFromPool();

        newBrdgCtrl.setStartPosition(posX, posY);
        newBrdgCtrl.setLengthAndThick(length, bridgeThick);
        newBrdgCtrl.setAngle(angle);
        newBrdgCtrl.setColor(ColorManager.getNextPastelColor());

        drawnBridgeCtrlList.Add(newBrdgCtrl);

        return newBrdgCtrl;
    }

    // methods bridge game
    private void settleCurBridgeAndConnectNext() {
        if (curBrdgCtrl != null) {
            // Taps are ignored while the current bridge is still moving into place.
            if (curBrdgCtrl.isNowSettable() == false) {
                return;
            }

            curBrdgCtrl.stopRotating();

            // The index is lowered before the checks, so reaching -1 means the bridge just stopped
            // was the last one.
            curBridgeIndex--;

            Vector2 endPos = curBrdgCtrl.getEndPosition();

            if (curBridgeIndex < 0) {
                if (isInDestArea(endPos.x, endPos.y)) {
                    curGameStatus = GameStatus.OnStageClear;
                    successSound.Play();
                    levelClearTextImage.SetActive(true);
                    showInstructionText(InfoTextType.TapToContinue);
                } else {
                    handleGameOver();
                }
            } else {
                // An end point off the canvas cannot start the next bridge, so it ends the game.
                if (isThisPointInScreen(endPos) == false) {
                    handleGameOver();
                    return;
                }
                selectSound.Play();
                connectBridge(curBridgeIndex, endPos.x, endPos.y);
            }
        } else {
            // First tap on a map: the bridge at curBridgeIndex is laid from the departure center.
            selectSound.Play();
            connectBridge(curBridgeIndex, departPosX, departPosY);
        }
    }

    private bool isInDestArea(float posX, float posY) {
        // The test is strict, so a point exactly destRadius away does not count as inside.
        if (Mathf.Sqrt(Mathf.Pow(destPosX - posX, 2) + Mathf.Pow(destPosY - posY, 2)) < destRadius)
            return true;
        return false;
    }

    private bool isThisPointInScreen(Vector2 pointToCheck) {
        if (pointToCheck.x < canvasXStart || pointToCheck.x > canvasXEnd || pointToCheck.y < canvasYStart || pointToCheck.y > canvasYEnd) {
            return false;
        } else {
            return true;
        }
    }

    private void connectBridge(int bridgeIndex, float startPosX, float startPosY) {
        // The bridge moves from waitingCanvas to bridgeCanvas, slides to its start and turns to
        // 180 degrees over 0.3 s, then begins swinging. The timer lambda reads curBrdgCtrl when it
        // fires.
        curBrdgCtrl = drawnBridgeCtrlList[bridgeIndex];

        bool isThisPuttable = isPuttable(startPosX, startPosY, curBrdgCtrl.getLength());

        if (isThisPuttable) {
            curBrdgCtrl.gameObject.transform.SetParent(bridgeCanvas.transform);
            curBrdgCtrl.setStartPosition(startPosX, startPosY, 0.3f);
            curBrdgCtrl.setAngle(180f, 0.3f);
            TimerController.setTimeout(0.3f, false, () => { curBrdgCtrl.startRotating(rotatingSpeed); });
        } else {
            handleGameOver();
        }
    }

    private bool isPuttable(float startPosX, float startPosY, float length) {
        float farthestDot;

        // The test is true as soon as one corner is farther than length. If no corner is, no
        // canvas point is either, so the bridge's end would land on or beyond the canvas edge
        // whichever way it stopped.
        farthestDot = Mathf.Sqrt(Mathf.Pow(canvasXStart - startPosX, 2) + Mathf.Pow(canvasYEnd - startPosY, 2));
        if (farthestDot > length)
            return true;

        farthestDot = Mathf.Sqrt(Mathf.Pow(canvasXStart - startPosX, 2) + Mathf.Pow(canvasYStart - startPosY, 2));
        if (farthestDot > length)
            return true;

        farthestDot = Mathf.Sqrt(Mathf.Pow(canvasXEnd - startPosX, 2) + Mathf.Pow(canvasYEnd - startPosY, 2));
        if (farthestDot > length)
            return true;

        farthestDot = Mathf.Sqrt(Mathf.Pow(canvasXEnd - startPosX, 2) + Mathf.Pow(canvasYStart - startPosY, 2));
        if (farthestDot > length)
            return true;

        return false;
    }

    // methods title text image
    private void initTitleText() {
        for(int i=0; i<titleTextLetters.Count; i++) {
            // Each title letter starts with its own random pastel.
            titleTextLetters[i].GetComponent<Image>().color = ColorManager.getRandomPastelColor();
        }
    }

    private void showTitleText() {
        titleTextPanel.SetActive(true);
        // A repeating 0.2 s timer recolors one random letter per tick until hideTitleText clears
        // it.
        titleTextTimerKey = TimerController.setTimeout(0.2f, true, () => {
            titleTextLetters[UnityEngine.Random.Range(0, titleTextLetters.Count)].GetComponent<Image>().color = ColorManager.getRandomPastelColor();
        });
    }

    private void hideTitleText() {
        titleTextPanel.SetActive(false);
        TimerController.clearTimeout(titleTextTimerKey);
    }

    // methods touch event listener
    public void touchPanelTouched() {
        // WatchingAds has no case here, so taps during an ad do nothing.
        switch (curGameStatus) {
            case GameStatus.MainMenu:
                // OnGame is set before checkIfToWatchAdsAndDrawMap, which may replace it with
                // WatchingAds.
                curGameStatus = GameStatus.OnGame;
                hideTitleText();
                checkIfToWatchAdsAndDrawMap();
                break;
            case GameStatus.OnGame:
                settleCurBridgeAndConnectNext();
                break;

            case GameStatus.OnStageClear:
                curGameStatus = GameStatus.OnGame;
                curLevel++;
                updateCurLevelText();
                checkIfToWatchAdsAndDrawMap();
                levelClearTextImage.SetActive(false);
                break;
            case GameStatus.GameOver:
                curGameStatus = GameStatus.MainMenu;

                showTitleText();
                gameOverTextImage.SetActive(false);
                newRecordTextImage.SetActive(false);
                departCircleImage.GetComponent<TransformController>().setPosition(0, 0, 0.5f);
                destCircleImage.GetComponent<TransformController>().setPosition(0, 0, 0.5f);

                // The best level is saved here, on the tap after a loss, using the level that was
                // lost on.
                if (curLevel > bestLevel) {
                    bestLevel = curLevel;
                    updateBestLevelText();
                }
                // The level resets to 1 and the bridges return to the pool before the start prompt
                // appears.
                curLevel = 1;
                updateCurLevelText();
                clearDrawnBridgeList();

                showInstructionText(InfoTextType.TapToStart);

                break;
        }
    }

    // methods game manage
    private void handleGameOver() {
        curGameStatus = GameStatus.GameOver;
        failSound.Play();
        // Stops the swinging bridge and clears the reference. The new-record image uses the same
        // comparison that the next tap uses to save bestLevel.
        if (curBrdgCtrl != null) {
            curBrdgCtrl.stopRotating();
            curBrdgCtrl = null;
        }
        if (curLevel > bestLevel) {
            newRecordTextImage.SetActive(true);
        }
        gameOverTextImage.SetActive(true);
        showInstructionText(InfoTextType.TapScreen);
    }

    //method for how to play panel
    public void noMoreBtnClicked() {
        // Stores the opt-out so later level 1 maps skip the panel, then draws the map that the
        // panel held back.
        isHowToPlayNoMore = true;
        howToPlayPanel.SetActive(false);
        drawMapAsCurLevelWithoutCheckToShowHowToPlay();
    }

    public void okButtonClicked() {
        // Closes the panel for this map only. It shows again on the next level 1 map unless the
        // player opts out.
        howToPlayPanel.SetActive(false);
        drawMapAsCurLevelWithoutCheckToShowHowToPlay();
    }
}
