namespace RalteRix.SceneElements
{
    public enum EStoneMoveType
    {
        NoMove,
        Down,
        Left,
        Right,
        PlayerLeft,
        playerRight
    }
}
