/*
 * Lets mods add rule steps around PlayerController.Interact through the shared HookPipeline. After
 * registers a step that receives an InteractContext view of the call's data. The first After call
 * also installs one On hook, which builds that data, runs the Before steps, calls the game's
 * method only when none cancelled, and then runs the After steps in every case.
 */
using System;
using System.Collections.Generic;

namespace LycansMods.Shared
{
    /// <summary>Ce que voit une règle d'interaction — les données de PlayerController.Interact.</summary>
    public sealed class InteractContext
    {
        private readonly IDictionary<string, object> _data;

        internal InteractContext(IDictionary<string, object> data)
        {
            _data = data;
        }

        public PlayerController Player
        {
            get { return (PlayerController)_data["player"]; }
        }

        public bool IsPrimary
        {
            get { return (bool)_data["isPrimary"]; }
        }

        /// <summary>True si une étape Before a traité l'interaction elle-même, à la place du jeu.</summary>
        public bool Handled
        {
            get { return HookPipeline.IsCancelled(_data); }
        }
    }

    /// <summary>Façade des hooks sur l'interaction : une étape Before qui annule remplace celle du jeu.</summary>
    public static class InteractRules
    {
        public const string Method = "PlayerController.Interact";

        private const string InstalledKey = "lycans.mods.interact.installed";

        public static void After(int priority, string owner, Action<InteractContext> step)
        {
            EnsureInstalled();
            HookPipeline.Register(Method, priority, owner, HookPhase.After, data => step(new InteractContext(data)));
        }

        private static void EnsureInstalled()
        {
            // The flag is kept in AppDomain data rather than a static field, so the hook is added
            // once per AppDomain even if this class is loaded more than once.
            if (AppDomain.CurrentDomain.GetData(InstalledKey) != null) return;
            AppDomain.CurrentDomain.SetData(InstalledKey, true);
            On.PlayerController.Interact += (orig, self, isPrimary) =>
            {
                var data = new Dictionary<string, object>
                {
                    ["player"] = self,
                    ["isPrimary"] = HookPipeline.Box(isPrimary),
                    ["cancel"] = HookPipeline.False
                };
                HookPipeline.RunBefore(Method, data);
                // Unlike the loot hook, a cancelled interaction still reaches the After steps, and
                // Handled tells them that the game's method was skipped.
                if (!HookPipeline.IsCancelled(data)) orig(self, isPrimary);
                HookPipeline.RunAfter(Method, data);
            };
        }
    }
}
