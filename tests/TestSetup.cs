using System;
using System.IO;
using System.Runtime.CompilerServices;

static class TestSetup
{
    /// <summary>Every in-process test runs the engine against one fresh persistent folder, set before it is first read.</summary>
    [ModuleInitializer]
    internal static void FreshPersistentFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
    }
}
