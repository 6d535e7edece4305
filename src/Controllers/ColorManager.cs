/*
 * Supplies colors in three ways. getColorFromHue turns a hue into a color with fixed saturation
 * and value. getRandomPastelColor picks a random entry from a fixed pastel list.
 * getNextPastelColor steps through that list in a cycle whose position is shared by every caller.
 * The Color32 literals are stored as Color and converted back to Color32 on return.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ColorManager : MonoBehaviour
{
    private static readonly float colorSaturation = 0.9f;
    private static readonly float colorValue = 0.8f;

    /// <summary>
    /// -1 marks that no pastel has been handed out yet by getNextPastelColor.
    /// </summary>
    private static int curColorIndex = -1;

    public static readonly List<Color> pastelColorList = new List<Color>() {
        new Color32(255, 173, 197, 255),
        new Color32(184, 243, 184, 255),
        new Color32(255, 169, 176, 255),
        new Color32(204, 209, 255, 255),
        new Color32(255, 221, 166, 255),
        new Color32(252, 158, 189, 255),
        new Color32(255, 204, 204, 255),
        new Color32(168, 200, 249, 255),
        new Color32(194, 224, 186, 255),
        new Color32(236, 175, 181, 255),
        new Color32(235, 219, 196, 255),
        new Color32(187, 209, 232, 255),
        new Color32(248, 229, 208, 255),
        new Color32(200, 238, 157, 255),
        new Color32(169, 226, 197, 255),
        new Color32(235, 229, 228, 255),
        new Color32(198, 214, 247, 255),
        new Color32(255, 189, 189, 255),
        new Color32(145, 151, 181, 255),
        new Color32(152, 223, 216, 255),
        new Color32(247, 185, 217, 255),
        new Color32(171, 149, 212, 255),
        new Color32(221, 221, 255, 255),
        new Color32(255, 221, 221, 255),
        new Color32(157, 221, 233, 255),
    };

    public static Color getColorFromHue(float colorHue)
    {
        // Hue is on Unity's 0..1 scale. For example, hue 0 gives RGB of about (0.8, 0.08, 0.08).
        return Color.HSVToRGB(colorHue, colorSaturation, colorValue);
    }

    public static Color32 getRandomPastelColor() {
        return pastelColorList[UnityEngine.Random.Range(0, pastelColorList.Count)];
    }

    public static Color32 getNextPastelColor() {
        if (curColorIndex == -1) {
            // The first call starts at a random entry. Later calls step forward and wrap to 0
            // after the last entry, so a color recurs every Count calls.
            curColorIndex = UnityEngine.Random.Range(0, pastelColorList.Count); 
        } else {
            curColorIndex++;
            if (curColorIndex >= pastelColorList.Count)
                curColorIndex = 0;
        }
        return pastelColorList[curColorIndex];
    }
}
