/*
 * Per-level settings: plies start at 10, rise by one every ten levels (level 57 gives 15) and cap
 * at 30.
 */
using UnityEngine;

public class LevelData
{
    public int level;
    public Color floorColor;
    public Color obstacleColor;
    public Color backgroundColor1;
    public Color backgroundColor2;

    public int plies = 10;

    public LevelData(int _levelNum)
    {
        level = _levelNum;
        this.plies = 10 + this.level / 10;
        if (plies >= 30)
        {
            this.plies = 30;
        }
    }
}
