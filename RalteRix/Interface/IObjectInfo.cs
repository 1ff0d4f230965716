namespace RalteRix.Interface
{
    /// <summary>
    /// A pooled object: Init when it leaves the pool, Recover when it goes back.
    /// </summary>
    public interface IObjectInfo
    {
        void Init();

        void Recover();
    }
}
