/*
 * A serializable value type that bundles level progress, score, mode and location counters with
 * per-level arrays.
 */
using System;

[Serializable]
public struct PlayerData
{
    public int LevelCurrent;
    public int LevelEnded;
    public int LevelMax;
    public int Score;
    public int GAMEMODE;
    public int Location;
    public int[] LevelsCurrent;
    public int[] LevelsEnded;
    public int[] LevelsMax;
}
