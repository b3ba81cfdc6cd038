using System.IO;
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
            // The digit bundles, as the boot copies them from StreamingAssets into the persistent bundle folder.
            string bundles = Path.Combine(Application.persistentDataPath, "Android");
            Directory.CreateDirectory(bundles);
            foreach (string f in Directory.GetFiles(Path.Combine(Application.streamingAssetsPath, "Android")))
                File.Copy(f, Path.Combine(bundles, Path.GetFileName(f)), true);
            Scenes.Register();
            Player.LoadScene(Scenes.Main);
            Player.RunFrames(2);
            s_built = true;
        }
    }
}
