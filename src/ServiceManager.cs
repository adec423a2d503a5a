namespace DorvaTro
{
    public class SSMConfig
    {
        public bool AutoHide;

        public SSMConfig()
        {
        }
    }

    public class STSConfig
    {
        public bool ShowNotInstalled;
        /// <summary>
        /// Seconds a restart waits between the last stop and the start; defaults to 15.
        /// </summary>
        public int WaitTime = 15;
        public bool ShowBalloon = true;
        /// <summary>
        /// Name, IP, UserName and Password start empty rather than null.
        /// </summary>
        public string Name = "";
        public string IP = "";
        public string UserName = "";
        public string Password = "";

        public STSConfig()
        {
        }
    }
}    
