using RalteRix.Singletons;

namespace RalteRix.Managers
{
    public partial class LocalManager
    {
        /// <summary>
        /// Adds T to the level root once; SetInstance runs before Init, and the release is queued for
        /// OnApplicationQuit, as GlobalManager.AddSingletonManager does for the global managers.
        /// </summary>
        private static void AddSingletonManagerLevel<T>() where T : SingletonTemplate<T>
        {
            if (s_GameRoot.GetComponent<T>() == null)
            {
                T t = s_GameRoot.AddComponent<T>();
                t.SetInstance(t);
                t.Init();
                m_Singletonreleaselist.Add(() =>
                {
                    t.Release();
                });
            }
        }
    }
}
