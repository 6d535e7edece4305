using UnityEngine;
using UnityEngine.UI;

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

    public CharSpriteInfo(string spriteUrl, float pWidth, float pHeight, float pDefaultX, float pDefaultY) {
        charSprite = Resources.Load<Sprite>(spriteUrl);
        width = pWidth;
        height = pHeight;
        defaultX = pDefaultX;
        defaultY = pDefaultY;
    }
}
