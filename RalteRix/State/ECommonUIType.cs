namespace RalteRix.State
{
    public enum ECommonUIType
    {
        Other,
        BuyDiamond,
        BuyTimer
    }
}
