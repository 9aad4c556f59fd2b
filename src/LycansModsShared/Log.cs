using UnityEngine;

namespace LycansMods.Shared
{
    /// <summary>Journal des mods : passe par Unity, que le chargeur de mods affiche.</summary>
    public static class Log
    {
        public static void Warning(string message)
        {
            // Every mod warning, from pipeline steps or translations, goes through here.
            Debug.LogWarning(message);
        }
    }
}
