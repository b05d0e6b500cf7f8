namespace UnityFramework
{
    /// <summary>
    /// 项目配置
    /// </summary>
    public class ConfigManager
    {
        private static ConfigManager _instance = null;
        public static ConfigManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ConfigManager();
                }
                return _instance;
            }
        }

        // The screen width that the UI was made for.
        public float BuildWidth = 1920f;
    }
}
