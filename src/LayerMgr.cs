/*
 * Maps a render layer id and a y position to a z value used for depth ordering.
 */
using UnityEngine;

class LayerMgr
{
    /// <summary>
    ///死亡单位在最下面
    /// </summary>
    public const int TK_UNIT_DEAD = 10;
    public const int TK_UNIT = 12;
    public const int TK_UNIT_FOOT = 11;
    public const int TK_UNIT_FRONT = 13;

    public const int TK_MAIN_SKILL = 14;

    static int[] m_Layers = new int[] { 600, 300, 100, 50 };
    public LayerMgr()
    {

    }

    /// <summary>
    /// Ids 10 to 14 are valid; any other logs an error and returns y unchanged. Dead units get 600,
    /// units 300 and main skills 50, while foot and front layers take y times UnitPosZScale, plus
    /// or minus 50.
    /// </summary>
    public static float GetLayer(int layer, float y)
    {
        if (layer > TK_MAIN_SKILL || layer < TK_UNIT_DEAD)
        {
            Logger.LogError("the layer is invalid layer:" + layer);
            return y;
        }
        switch (layer)
        {
            case TK_UNIT_DEAD:
                return m_Layers[0];
            case TK_UNIT_FOOT:
                return y * BattleSysConf.UnitPosZScale + 50;
            case TK_UNIT:
                return m_Layers[1];
            case TK_UNIT_FRONT:
                return y * BattleSysConf.UnitPosZScale - 50;
            case TK_MAIN_SKILL:
                return m_Layers[3];
            default:
                return m_Layers[3];

        }
    }
}
