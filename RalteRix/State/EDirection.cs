namespace RalteRix.State
{
    /// <summary>
    /// Origin is the released joystick; Motionless is a bat's heading before its first step.
    /// </summary>
    public enum EDirection
    {
        Origin,
        Up,
        Down,
        Left,
        Right,
        Motionless
    }
}
