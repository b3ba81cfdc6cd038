// Stands in for the platform SDK's lygame.LyGames: the toast is printed to the log.
namespace lygame
{
    public static class LyGames
    {
        public static void showToast(string text) { UnityEngine.Debug.Log("[Toast] " + text); }
    }
}
