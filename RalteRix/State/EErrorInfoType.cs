namespace RalteRix.State
{
    public enum EErrorInfoType
    {
    }
}
