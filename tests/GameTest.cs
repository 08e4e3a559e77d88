using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in holds one scene: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test gets its own data folder, a closed more-games address, and the printed output.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;
    readonly string dataPath = Path.Combine(Path.GetTempPath(), "roaddraw-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        Environment.SetEnvironmentVariable("WWW_BASE_URL", "http://127.0.0.1:1");
        Console.SetOut(output);
        // The game's statics as a new start of the program has them.
        UIController.CurrentScreen = UIController.GAMESCREENS.MAINSCREEN;
        DrawLine2D.EnableDrawing = false;
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Engine.Clear();
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }

    protected static UIController UI => UIController.Instance;

    /// <summary>Loads the game scene as the start program does and runs its first frame.</summary>
    protected static void StartGame()
    {
        Scenes.Game();
        Engine.Frame();
    }

    protected static bool Shown(UIController.GAMESCREENS screen) => UI.GameScreens[(int)screen].activeSelf;
}
