/*
 * Keeps two background sections that leapfrog downward. BackgroundStart colours both.
 * AddNextBackground moves the current section height below the other, recolours it, swaps the
 * current and next tags and flips the index; for example, sections at 0 and -20 put the passed one
 * at -40. Colours go to shader properties _Color1, _Color2 and so on, in list order.
 */
using System.Collections.Generic;
using TalroDor.Spiral;
using UnityEngine;

public class BackgroundManager : MonoBehaviour
{
    [SerializeField]
    private MeshRenderer[] sections;
    [SerializeField]
    private float height = 20f;

    private int current = 0;

    public void BackgroundStart(List<Color> colors)
    {
        foreach (MeshRenderer section in sections)
        {
            SetColors(section, colors);
        }
    }

    public void AddNextBackground(List<Color> colors)
    {
        Transform passed = sections[current].transform;
        Transform next = sections[1 - current].transform;
        passed.position = new Vector3(next.position.x, next.position.y - height, next.position.z);
        SetColors(sections[current], colors);
        passed.gameObject.tag = Consts.TAG_BACKGROUND_NEXT;
        next.gameObject.tag = Consts.TAG_BACKGROUND_CURRENT;
        current = 1 - current;
    }

    void SetColors(MeshRenderer section, List<Color> colors)
    {
        for (int i = 0; i < colors.Count; i++)
        {
            section.material.SetColor("_Color" + (i + 1), colors[i]);
        }
    }
}
