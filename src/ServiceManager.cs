using Microsoft.Win32;
using System.ServiceProcess;
using System.Windows.Forms;
using static System.Net.Mime.MediaTypeNames;
using System.ComponentModel.Design;
using System.Resources;
using System.CodeDom.Compiler;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.TrackBar;
using System.Runtime.CompilerServices;
using System.Security.Policy;
using System.Runtime.InteropServices.ComTypes;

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
        /// Defaults to 15; this class only stores the value, and the code here does not show what
        /// it is used for.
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
