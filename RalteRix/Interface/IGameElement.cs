namespace RalteRix.Interface
{
    /// <summary>
    /// A piece placed on the level grid: x is the row and y the column of LevelManager.m_Maps.
    /// </summary>
    public interface IGameElement
    {
        void SetPosition(int x, int y);
    }
}
