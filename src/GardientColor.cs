/*
 * Holds a three-color gradient of random colors in which each color differs from the one before
 * it; Reset moves the gradient forward by reusing the last color as the first, so consecutive
 * gradients share an end color.
 */
using System.Collections.Generic;
using UnityEngine;

public class GardientColor
{
    Color color1, color2, color3;

    string[,] colors = new string[,]{ { "008F75", "E3D434", "008EA1" , "EDEC8C" , "E80013"}, { "F2960C", "E60013" ,"FFEF94" , "504C9E" , "BFDEB8"
            },
            { "BF402C","F09800","752A5E","CCA9BA","6B4D6B"},
            { "314B82","3A9699","829899","CF5B5B","E6C04E" } ,{ "029ED9", "81FF38" ,"FF7438" ,"FF4238" , "A3159A" },
            { "41BCA4", "A5ED53" ,"FFFD91" ,"FFD353" ,"FF7268" }};


    Color[] currentColorArray = new Color[5];

    public GardientColor()
    {
        color1 = RandomColor();
        
        color2 = RandomColor();
        
        color3 = RandomColor();

        // Reroll until each color differs from its neighbour; color1 and color3 are never compared
        // and may match.
        while (CompareColor(color1, color2))
        {
            color2 = RandomColor();
        }

        while (CompareColor(color2, color3))
        {
            color3 = RandomColor();
        }
    }

    public void Reset()
    {
        // Carrying color3 over as color1 makes the new gradient start where the previous one
        // ended.
        color1 = color3;

        color2 = RandomColor();

        color3 = RandomColor();

        while (CompareColor(color1, color2))
        {
            color2 = RandomColor();
        }

        while (CompareColor(color2, color3))
        {
            color3 = RandomColor();
        }
    }

    /// <summary>
    /// Each channel is uniform in 0 to 1, and any value above 0.8 drops by 0.1, so no channel
    /// exceeds 0.9; for example 0.95 becomes 0.85 while 0.8 stays.
    /// </summary>
    Color RandomColor()
    {
        float r = Random.Range(0f, 1f);
        if(r > 0.8f)
        {
            r -= 0.1f;
        }
        float g = Random.Range(0f, 1f);
        if (g > 0.8f)
        {
            g -= 0.1f;
        }
        float b = Random.Range(0f, 1f);
        if (b > 0.8f)
        {
            b -= 0.1f;
        }
        return new Color(r,g,b);
    }

    /// <summary>
    /// True only when red, green and blue match exactly; alpha is ignored.
    /// </summary>
    private bool CompareColor(Color _color1, Color _color2)
    {
        if (_color1.r != _color2.r || _color1.g != _color2.g || _color1.b != _color2.b)
        {
            return false;
        }
        return true;
    }

    public List<Color> ToList()
    {
        // Order is color1, color2, color3.
        return new List<Color> { color1, color2, color3 };
    }

    public Color Color1
    {
        get
        {
            return color1;
        }
        set
        {
            color1 = value;
        }
    }

    public Color Color2
    {
        get
        {
            return color2;
        }
        set
        {
            color2 = value;
        }
    }

    public Color Color3
    {
        get
        {
            return color3;
        }
        set
        {
            color3 = value;
        }
    }
}
