namespace RalteRix.State
{
    /// <summary>
    /// How the hero died: Dia by a stone or a bat, Timer when the time ran out.
    /// </summary>
    public enum EHeroDiaType
    {
        Dia,
        Timer
    }
}
