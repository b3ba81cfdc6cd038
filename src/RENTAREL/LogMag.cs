/*
 * Passes every message unchanged to Unity's Debug.Log.
 */
using UnityEngine;

namespace RENTAREL
{
    public static class LogMag
    {
        public static void Log(string str)
        {
            Debug.Log(str);
        }



    }
}
