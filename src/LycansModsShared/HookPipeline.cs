using System;
using System.Collections.Generic;
using Step = System.Tuple<int, string, System.Action<System.Collections.Generic.IDictionary<string, object>>>;

namespace LycansMods.Shared
{
    /// <summary>Moment d'une étape : avant ou après la méthode du jeu.</summary>
    public enum HookPhase
    {
        Before,
        After
    }

    /// <summary>Les étapes de règle de tous les mods, par méthode du jeu et par phase, de la priorité la plus
    /// basse à la plus haute ; dans l'AppDomain, comme les traductions, pour que chaque mod voie les mêmes.</summary>
    public static class HookPipeline
    {
        /// <summary>
        /// Every mod that compiles this file must use this same key to share one step table.
        /// </summary>
        private const string StepsKey = "lycans.mods.pipeline.steps";

        public static readonly object True = true;
        public static readonly object False = false;

        public static object Box(bool value)
        {
            return value ? True : False;
        }

        public static bool IsCancelled(IDictionary<string, object> data)
        {
            return data.TryGetValue("cancel", out object cancel) && cancel is bool cancelled && cancelled;
        }

        /// <summary>Enregistre une étape ; à priorité égale, dans l'ordre d'enregistrement. owner nomme le mod.</summary>
        public static void Register(string method, int priority, string owner, HookPhase phase, Action<IDictionary<string, object>> step)
        {
            List<Step> steps = Steps(method, phase);
            // Inserts after the last step of equal or lower priority: among 0, 5, 5, 10, a new 5
            // goes to index 3.
            steps.Insert(steps.FindLastIndex(s => s.Item1 <= priority) + 1, Tuple.Create(priority, owner, step));
        }

        /// <summary>Étapes Before de la méthode ; s'arrête dès que les données sont annulées.</summary>
        public static void RunBefore(string method, IDictionary<string, object> data)
        {
            // A step that registers for the same method and phase during the run breaks this
            // foreach.
            foreach (Step step in Steps(method, HookPhase.Before))
            {
                // Checked before each step, so a cancel already set when RunBefore is called runs
                // no step.
                if (IsCancelled(data)) return;
                Invoke(method, step, data);
            }
        }

        public static void RunAfter(string method, IDictionary<string, object> data)
        {
            foreach (Step step in Steps(method, HookPhase.After))
            {
                Invoke(method, step, data);
            }
        }

        /// <summary>Une étape en échec est journalisée et la suite continue.</summary>
        private static void Invoke(string method, Step step, IDictionary<string, object> data)
        {
            try
            {
                step.Item3(data);
            }
            catch (Exception e)
            {
                Log.Warning($"[HookPipeline] Règle de {step.Item2} en échec sur {method} : {e.Message}");
            }
        }

        /// <summary>
        /// Step uses only framework types, so the stored dictionary has the same type in every
        /// assembly and the is check matches.
        /// </summary>
        private static List<Step> Steps(string method, HookPhase phase)
        {
            if (!(AppDomain.CurrentDomain.GetData(StepsKey) is Dictionary<string, List<Step>> all))
            {
                all = new Dictionary<string, List<Step>>();
                AppDomain.CurrentDomain.SetData(StepsKey, all);
            }
            string key = method + "/" + phase;
            if (!all.TryGetValue(key, out List<Step> steps)) all[key] = steps = new List<Step>();
            return steps;
        }
    }
}
