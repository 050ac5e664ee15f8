/*
 * Gives the spiral floor colour as the RGB inverse of the gradient's second colour, with alpha 1.
 */
using UnityEngine;

public class ColorManager
{
    public GardientColor GardientColor { get; } = new GardientColor();

    public Color GetSpiralFloorColor()
    {
        Color color = GardientColor.Color2;
        return new Color(1f - color.r, 1f - color.g, 1f - color.b);
    }
}
