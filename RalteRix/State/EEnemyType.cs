namespace RalteRix.State
{
    public enum EEnemyType
    {
        VampireBat
    }
}
