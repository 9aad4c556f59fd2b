/*
 * Does the same wiring as the interaction facade, but for PlayerController.Rpc_TakeLoot. The first
 * After call installs one On hook per AppDomain. That hook runs the Before steps, and only when
 * none cancelled does it go on to the game's method and then the After steps. LootContext hands
 * After steps the player, the loot and, read live, the game score and the player's hunger.
 */
using System;
using System.Collections.Generic;

namespace LycansMods.Shared
{
    /// <summary>Ce que voit une règle de ramassage — les données de PlayerController.Rpc_TakeLoot.</summary>
    public sealed class LootContext
    {
        private readonly IDictionary<string, object> _data;

        internal LootContext(IDictionary<string, object> data)
        {
            _data = data;
        }

        public PlayerController Player
        {
            get { return (PlayerController)_data["player"]; }
        }

        public Loot Loot
        {
            get { return (Loot)_data["loot"]; }
        }

        /// <summary>Score de la partie, après le ramassage pour une étape After ; de même pour Hunger.</summary>
        public int Score
        {
            // The score is read from GameManager.Instance when asked rather than stored in the
            // data, so an After step sees the total after the pickup: a score of 0 plus loot score
            // 3 gives 3.
            get { return GameManager.Instance.Score; }
        }

        public int Hunger
        {
            get { return Player.Hunger; }
        }
    }

    /// <summary>Façade des hooks sur le ramassage : une étape Before qui annule l'empêche.</summary>
    public static class LootRules
    {
        public const string Method = "PlayerController.Rpc_TakeLoot";

        private const string InstalledKey = "lycans.mods.loot.installed";

        public static void After(int priority, string owner, Action<LootContext> step)
        {
            EnsureInstalled();
            HookPipeline.Register(Method, priority, owner, HookPhase.After, data => step(new LootContext(data)));
        }

        private static void EnsureInstalled()
        {
            if (AppDomain.CurrentDomain.GetData(InstalledKey) != null) return;
            AppDomain.CurrentDomain.SetData(InstalledKey, true);
            On.PlayerController.Rpc_TakeLoot += (orig, self, loot) =>
            {
                var data = new Dictionary<string, object>
                {
                    ["player"] = self,
                    ["loot"] = loot,
                    ["cancel"] = HookPipeline.False
                };
                HookPipeline.RunBefore(Method, data);
                // A cancelled pickup stops here, so neither the game's method nor any After step
                // runs for it.
                if (HookPipeline.IsCancelled(data)) return;
                orig(self, loot);
                HookPipeline.RunAfter(Method, data);
            };
        }
    }
}
