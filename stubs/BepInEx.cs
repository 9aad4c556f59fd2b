// Remplaçant (stand-in) de BepInEx : l'hôte (l'exemple, un test) charge le plug-in avec AddComponent.
using UnityEngine;

namespace BepInEx
{
    public class BaseUnityPlugin : MonoBehaviour
    {
    }

    public class BepInPlugin : System.Attribute
    {
        /// <summary>
        /// Ignores its arguments, unlike BepInEx, whose attribute keeps the GUID, name and version.
        /// </summary>
        public BepInPlugin(string guid, string name, string version)
        {
        }
    }
}
