/*
 * Shows a rate as a truncated percentage; for example, 0.999 shows 99%.
 */
using UnityEngine;
using UnityEngine.UI;

public class MarkTextManager : MonoBehaviour
{
    [SerializeField]
    private Text text;

    public void NoniusMove(float rate)
    {
        text.text = (int)(rate * 100f) + "%";
    }
}
