namespace RalteRix.State
{
    public enum EBuffType
    {
        AddSpeed,
        Rage,
        Reverse,
        Shield,
        SlowSpeed
    }
}
