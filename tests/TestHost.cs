using System;
using System.IO;
using UnityEngine;

/// <summary>A fresh engine and a fresh PlayerPrefs file for each test.</summary>
public abstract class TestHost : IDisposable
{
    protected TestHost()
    {
        Engine.Reset();
        Debug.quiet = true;
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        File.Delete(PlayerPrefs.path);
    }
}
