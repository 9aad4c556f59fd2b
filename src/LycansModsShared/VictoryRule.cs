using System.Collections.Generic;

namespace LycansMods.Shared
{
    /// <summary>Ce que voit une règle de victoire — les données de GameManager.CheckForEndGame.</summary>
    public sealed class VictoryContext
    {
        /// <summary>
        /// Wraps the pipeline's dictionary; the getters cast directly, so a missing key or a value
        /// of another type throws.
        /// </summary>
        private readonly IDictionary<string, object> _data;

        internal VictoryContext(IDictionary<string, object> data)
        {
            _data = data;
        }

        /// <summary>True si la vérification vient du score.</summary>
        public bool FromScore
        {
            get { return (bool)_data["fromScore"]; }
        }

        /// <summary>Loups vivants au moment de l'appel.</summary>
        public int WolvesAlive
        {
            get { return (int)_data["wolves"]; }
        }

        /// <summary>Non-loups vivants au moment de l'appel.</summary>
        public int OthersAlive
        {
            get { return (int)_data["others"]; }
        }

        /// <summary>True pendant la phase de vote.</summary>
        public bool IsMeeting
        {
            // False when no game state exists.
            get { return GameManager.State != null && GameManager.State.Current == GameState.EGameState.Meeting; }
        }

        public int Score
        {
            get { return GameManager.Instance.Score; }
        }

        public int MaxScore
        {
            get { return GameManager.Instance.MaxScore; }
        }
    }

    /// <summary>
    /// Mode de victoire géré par un mod, branché sur GameManager.CheckForEndGame.
    /// </summary>
    public static class VictoryRules
    {
        public const string Method = "GameManager.CheckForEndGame";

        private const string DecisionKey = "decision";

        /// <summary>Enregistre une étape de décision ; toute décision autre que Continue arrête la suite.</summary>
        public static void Decide(int priority, string owner, System.Func<VictoryContext, VictoryDecision> step)
        {
            HookPipeline.Register(Method, priority, owner, HookPhase.Before, data =>
            {
                VictoryDecision decision = step(new VictoryContext(data));
                // Continue leaves the data untouched, so later steps still run.
                if (decision == VictoryDecision.Continue) return;

                // Reuses pre-boxed values; a decision outside 0..3 throws here.
                data[DecisionKey] = Boxed[(int)decision];
                // Setting cancel stops the remaining steps.
                data["cancel"] = HookPipeline.True;
            });
        }

        /// <summary>
        /// Exécute les règles enregistrées ; renvoie Continue si aucune n'a décidé.
        /// </summary>
        public static int Run(bool fromScore, int wolvesAlive, int othersAlive)
        {
            var data = new Dictionary<string, object>
            {
                ["fromScore"] = fromScore,
                ["wolves"] = wolvesAlive,
                ["others"] = othersAlive,
                [DecisionKey] = Boxed[(int)VictoryDecision.Continue],
                ["cancel"] = HookPipeline.False
            };
            HookPipeline.RunBefore(Method, data);
            // Unboxes as int, which holds because only Boxed values are stored here.
            return (int)data[DecisionKey];
        }

        /// <summary>
        /// One boxed object per decision value, indexed by its numeric value.
        /// </summary>
        private static readonly object[] Boxed = { 0, 1, 2, 3 };
    }
}
