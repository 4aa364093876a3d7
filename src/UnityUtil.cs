using UnityEngine;
using UnityEngine.UI;

public static class UnityUtil
{
    /// <summary>
    /// Sets the alpha of a graphic's colour, keeping its rgb.
    /// </summary>
    public static void SetAlpha(Graphic graphic, float alpha)
    {
        Color color = graphic.color;
        color.a = alpha;
        graphic.color = color;
    }
}
