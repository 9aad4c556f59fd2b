using BepInEx;

namespace LycansMod.Replay
{
    /// <summary>Le plug-in : BepInEx l'ajoute à un objet du jeu et son Awake branche l'enregistrement.</summary>
    [BepInPlugin("lycans.mods.replay", "LycansModsReplay", "1.0.0")]
    public class ReplayPlugin : BaseUnityPlugin
    {
        private void Awake()
        {
            // The hooks go in when the component is added and its Awake runs.
            GameplayReplayHooks.Install();
        }
    }
}
