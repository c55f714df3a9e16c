// The console start: begins at the menu as the game does, taps start, reaches the map, picks
// level 1, builds towers on its slots, calls the waves, plays it to its end and is back on the map
// showing the stars won.
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Exits 0 when the walk ends on the map after a victory or game over, 1 on a timeout or any
/// error the engine logged, 2 on a crash.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "play-" + Guid.NewGuid().ToString("N") + ".prefs");
        Debug.quiet = true;
        Menus.Register();
        Level.Register();
        Level.Result result = null;
        try
        {
            Menus.Walk(n => { result = Level.PlayLevel(n, Console.WriteLine); Console.WriteLine(result); });
        }
        catch (Exception e)
        {
            Console.WriteLine("CRASH: " + e);
            return 2;
        }
        foreach (string error in Engine.errors)
            Console.WriteLine("ENGINE ERROR: " + error);
        File.Delete(PlayerPrefs.path);
        return Engine.errors.Count == 0 && result != null && !result.timeout && Application.loadedLevelName == "MapSelect" ? 0 : 1;
    }
}
