/*
 * Draws integers as rows of digit sprites inside a panel. loadCharImages must run first to fill
 * the sprite table from Resources. displayIntNumber then reuses the child image objects in
 * charImageList, creating new ones only when a number has more digits than any shown before, and
 * hides the leftovers.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public enum TextDirection {
    right,
    left
}

public class CharSpriteInfo {
    public Sprite charSprite;
    public float width;
    public float height;
    public float defaultX;
    public float defaultY;

    /// <summary>
    /// Width, height and offsets are in sprite units. displayIntNumber scales them to the requested
    /// height.
    /// </summary>
    public CharSpriteInfo(string spriteUrl, float pWidth, float pHeight, float pDefaultX, float pDefaultY) {
        charSprite = Resources.Load<Sprite>(spriteUrl);
        width = pWidth;
        height = pHeight;
        defaultX = pDefaultX;
        defaultY = pDefaultY;
    }
}

public class StringDisplayer {
    private readonly GameObject panel;
    /// <summary>
    /// Indexed by digit value, so entry 3 holds the sprite for '3'.
    /// </summary>
    private readonly List<CharSpriteInfo> charInfoList = new List<CharSpriteInfo>();
    private readonly List<GameObject> charImageList = new List<GameObject>();

    public StringDisplayer(GameObject pPanel) {
        panel = pPanel;
    }

    // pCharSetIndex picks the set of digit images: 1 for the level, 0 for the best level.
    public void loadCharImages(int pCharSetIndex) {
        charInfoList.Clear();
        for (int i = 0; i < 10; i++) {
            // Every digit gets a nominal 30x40 size and no offset.
            charInfoList.Add(new CharSpriteInfo("Numbers/" + pCharSetIndex + "/" + i, 30f, 40f, 0f, 0f));
        }
    }

    // Shows the digits from the panel's origin to the right, or to the left; returns the width of the whole number.
    public float displayIntNumber(int pNumber, float pHeight, TextDirection pDirection) {
        string digits = pNumber.ToString();
        float totalWidth = 0f;
        for (int i = 0; i < digits.Length; i++) {
            char digit = pDirection == TextDirection.left ? digits[digits.Length - 1 - i] : digits[i];
            // Only digit characters map to an entry, so pNumber is expected to be zero or
            // positive.
            CharSpriteInfo charInfo = charInfoList[digit - '0'];
            float scale = pHeight / charInfo.height;
            // Each digit keeps its aspect ratio. At height 23 the 30x40 entries scale by 0.575 to
            // 17.25 wide, so 120 spans 51.75.
            float width = charInfo.width * scale;

            // New image objects are only needed when this number has more digits than any shown
            // before.
            if (i >= charImageList.Count) {
                GameObject charImage = new GameObject("digit" + i);
                charImage.AddComponent<Image>();
                charImage.transform.SetParent(panel.transform, false);
                charImageList.Add(charImage);
            }
            charImageList[i].SetActive(true);
            charImageList[i].GetComponent<Image>().sprite = charInfo.charSprite;
            RectTransform rect = charImageList[i].GetComponent<RectTransform>();
            rect.sizeDelta = new Vector2(width, pHeight);
            // Leftward text is walked from the last digit, and each glyph is placed left of those
            // already laid, so the number ends at the origin.
            float posX = pDirection == TextDirection.left ? -totalWidth - width : totalWidth;
            rect.anchoredPosition = new Vector2(posX + charInfo.defaultX * scale, charInfo.defaultY * scale);
            totalWidth += width;
        }
        // Image objects beyond this number's length are hidden, not destroyed, so a later longer
        // number can reuse them.
        for (int i = digits.Length; i < charImageList.Count; i++) {
            charImageList[i].SetActive(false);
        }
        return totalWidth;
    }
}
