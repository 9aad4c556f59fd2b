using System.Collections.Generic;

namespace LycansMods.Shared
{
    /// <summary>Ce que voit une règle de vote — les données de GameManager.EndVote.</summary>
    public sealed class VoteContext
    {
        private readonly IDictionary<string, object> _data;

        internal VoteContext(IDictionary<string, object> data)
        {
            _data = data;
        }

        /// <summary>
        /// Shared with every step of the same vote, keyed by PlayerId.
        /// </summary>
        private Dictionary<int, int> Weights
        {
            get { return (Dictionary<int, int>)_data["weights"]; }
        }

        /// <summary>Poids courant du voteur : 1 par défaut.</summary>
        public int GetWeight(PlayerController voter)
        {
            // A voter with no entry weighs 1, so only changed weights need storing.
            return Weights.TryGetValue(voter.Ref.PlayerId, out int weight) ? weight : 1;
        }

        /// <summary>Pose le poids du voteur.</summary>
        public void SetWeight(PlayerController voter, int weight)
        {
            // Overwrites any earlier weight, so the last step to set it wins.
            Weights[voter.Ref.PlayerId] = weight;
        }

        /// <summary>Joueur éliminé s'il est connu ; null sinon.</summary>
        public PlayerController Eliminated
        {
            get
            {
                // Null until something stores "eliminated"; a non-null value of another type
                // throws.
                return _data.TryGetValue("eliminated", out object value) ? (PlayerController)value : null;
            }
        }

        /// <summary>True pour annuler la suite.</summary>
        public bool Cancel
        {
            get { return HookPipeline.IsCancelled(_data); }
            set { _data["cancel"] = HookPipeline.Box(value); }
        }
    }

    /// <summary>Façade des hooks sur le vote.</summary>
    public static class VoteRules
    {
        public const string Method = "GameManager.EndVote";

        /// <summary>Données initiales d'un vote.</summary>
        public static IDictionary<string, object> NewData()
        {
            // Fresh weights per vote so nothing carries over; no "eliminated" key yet.
            return new Dictionary<string, object>
            {
                ["weights"] = new Dictionary<int, int>(),
                ["cancel"] = HookPipeline.False
            };
        }

        public static void Before(int priority, string owner, System.Action<VoteContext> step)
        {
            // Each step gets a new context over the same dictionary, so weights and cancel set by
            // one step are seen by the next.
            HookPipeline.Register(Method, priority, owner, HookPhase.Before, data => step(new VoteContext(data)));
        }

        public static void After(int priority, string owner, System.Action<VoteContext> step)
        {
            HookPipeline.Register(Method, priority, owner, HookPhase.After, data => step(new VoteContext(data)));
        }
    }
}
