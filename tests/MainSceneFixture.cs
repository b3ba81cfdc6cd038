using UnityEngine;

/// <summary>The example's main scene, built once in the test process and started (MainMono.Start sets the
/// process-wide managers going). Tests that use it are in [Collection("Game")] and leave it as they found it.</summary>
public static class MainSceneFixture
{
    static readonly object s_lock = new object();
    static bool s_built;

    public static void Ensure()
    {
        lock (s_lock)
        {
            if (s_built) return;
            GameDataTests.UseTempDataFolder();
            Scenes.Register();
            Player.LoadScene(Scenes.Main);
            Player.RunFrames(2);
            s_built = true;
        }
    }
}
