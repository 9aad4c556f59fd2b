namespace LycansMods.Shared
{
    /// <summary>Décision d'une règle de victoire ; toute autre que Continue arrête la suite.</summary>
    public enum VictoryDecision
    {
        /// <summary>
        /// Zero, so a default decision lets the following rules decide.
        /// </summary>
        Continue = 0,
        /// <summary>La partie continue, sans laisser décider les suivantes.</summary>
        KeepPlaying,
        WolvesWin,
        VillagersWin
    }
}
