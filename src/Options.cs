/*
 * Static settings shared across scenes: the game mode, menu entries as text and multiplayer
 * numbers, which Initialize fills in and marks as initialized.
 */
using System.Collections.Generic;

public static class Options
{
    public enum gameModes
    {
        Singleplayer,
        Multiplayer
    }

    public static bool initialized;
    public static gameModes gameMode;
    public static Dictionary<string, string> Menu = new Dictionary<string, string>();
    public static Dictionary<string, float> Multiplayer = new Dictionary<string, float>();

    public static void Initialize()
    {
        initialized = true;
        Multiplayer["numStars"] = 100;
        Multiplayer["mapXSize"] = 50;
        Multiplayer["mapYSize"] = 50;
    }
}
