namespace RalteRix.Props
{
    /// <summary>
    /// Empty first: a bullet without a direction does not move.
    /// </summary>
    public enum EBulletMoveType
    {
        Empty,
        Up,
        Down,
        Left,
        Right
    }
}
