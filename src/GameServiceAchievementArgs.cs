using System;
using UnityEngine;

/// <summary>
/// Carries an unlocked achievement's name, XP points and icon.
/// </summary>
public class GameServiceAchievementArgs : EventArgs
{
    public string name;
    public ulong xp;
    public Texture2D icon;

    public GameServiceAchievementArgs(string name, ulong xp, Texture2D icon)
    {
        this.name = name;
        this.xp = xp;
        this.icon = icon;
    }
}
