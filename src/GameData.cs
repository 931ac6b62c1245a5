/*
 * Holds the shared score, the game speed and the best score kept in PlayerPrefs under "bestCore".
 * UpLoadCore writes the score only when it is higher than the stored best, and reports whether it
 * wrote it.
 */
using UnityEngine;

public static class GameData
{
    // 实时的分数
    public static int core;
    // 最高分
    public static int BestCore { get => PlayerPrefs.GetInt("bestCore"); }
    // 游戏当前速度
    public static float speed = 2 * 0.01f;

    /// <summary>
    /// 更新最高分
    /// </summary>
    /// <returns></returns>
    public static bool UpLoadCore()
    {
        if (core > BestCore)
        {
            PlayerPrefs.SetInt("bestCore", core);
            return true;
        }
        return false;
    }

    public static void SpeedReset()
    {
        speed = 2 * 0.01f;
    }
}
