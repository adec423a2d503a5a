/*
 * Reads the command line, then either prints usage to the parent console or opens
 * ServiceManagerForm. With -autostart the form opens at once, skipping the administrator check.
 * Otherwise Start relaunches the program elevated through the "runas" verb when the current user
 * is not an administrator. The form receives the last recognized command word, an autostart flag
 * and any culture given with -L:.
 */
using System;
using System.Diagnostics;
using System.Security.Principal;
using System.Windows.Forms;

namespace DorvaTro
{
    public static class Program
    {
        private static bool Autostart;

        /// <summary>
        /// Lets this windowed process write to the console of the process that launched it;
        /// ATTACH_PARENT_PROCESS (-1) selects the parent.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll",
        EntryPoint = "AttachConsole")]
        private static extern bool AttachConsole(int processId);
        private const int ATTACH_PARENT_PROCESS = -1;

        /// <summary>
        /// Empty means no culture was given, and Start then adds no -l: argument.
        /// </summary>
        static string Culture = "";

        [STAThread]
        public static void Main(string[] args)
        {

            // Each recognized keyword overwrites this, so "stopall startall" leaves "startall";
            // unknown words are ignored.
            string LastCommand = "";
            if (args.Length != 0)
            {
                foreach (string argument in args)
                {
                    if (argument.ToLower().Equals("-autostart"))
                    {
                        Autostart = true;
                    }
                    if (argument.ToLower().Equals("stopall"))
                    {
                        LastCommand = "stopall";
                    }
                    if(argument.ToLower().Equals("stopallandrestart"))
                    {
                      LastCommand = "stopallandrestart";
                    }
                    if (argument.ToLower().Equals("startall"))
                    {
                        LastCommand = "startall";
                    }
                    if (argument.ToLower().Equals("startstopext"))
                    {
                        LastCommand = "startstopext";
                    }
                    if (argument.ToLower().Equals("stopcmmdb"))
                    {
                        LastCommand = "stopcmmdb";
                    }
                   // For "-L:de-de" the split gives ["-L", "de-de"], so Culture becomes "de-de"
                   // with its case kept; a value with another colon yields three parts and is
                   // ignored.
                   if (argument.ToLower().StartsWith("-l:"))
                    {
                        string[] splitted = argument.Split(':');
                        if (splitted.Length == 2)
                        {
                            Culture = splitted[1];
                        }
                    }
                    // Help returns as soon as it is seen, so arguments after it are never
                    // processed and no form is shown.
                    if (argument.ToLower().Equals("-help"))
                    {
                        try
                        {
                            // The return value is not checked, so the lines below are written
                            // whether or not a console was attached.
                            AttachConsole(ATTACH_PARENT_PROCESS);
                            Console.WriteLine("");
                            Console.WriteLine("ServiceManager.exe [-help] [-autostart] [-L:{culture}] [{command}]");
                            Console.WriteLine("-help to see this");
                            Console.WriteLine("-autostart to run ServiceManager.exe from autostart menu without getting trouble with admin pup ups during start up");
                            Console.WriteLine("-L:{culture} to change Language");
                            Console.WriteLine("{culture} musst be complete Culture with language and country like en-us, fr-fr or de-de");
                            Console.WriteLine("{command}: can be one of stopall,startall,stopallandrestart and will perfom the command automatically on starting ServiceManager.exe");
                        }
                        catch
                        {
                            Console.WriteLine("Can not display help message.");
                        }
                        return;
                    }
                }

                if (Autostart)
                {
                    Application.SetCompatibleTextRenderingDefault(false);
                    // Passes true as the form's second argument, where the non-autostart path
                    // passes false.
                    Application.Run(new ServiceManagerForm(LastCommand,true,Culture));                    
                    
                }
                else
                {
                    Start(LastCommand,Culture);
                }
            }
            else
            {
                Start(LastCommand,Culture);
            }
        }

        /// <summary>
        /// When not elevated, a new elevated copy is started and this process shows no form, so it
        /// ends after Main returns.
        /// </summary>
        private static void Start(string lastcommand, string culture)
        {
            //Check if elevated (if run as admin)
            if (new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator) == false)
            {
                //Restart as admin
                ProcessStartInfo proc = new ProcessStartInfo();
                proc.UseShellExecute = true;
                proc.WorkingDirectory = Environment.CurrentDirectory;
                proc.FileName = Application.ExecutablePath;
                proc.Verb = "runas";
                // With lastcommand "stopall" and culture "fr-fr" this gives "stopall -l:fr-fr";
                // with both empty it gives "".
                proc.Arguments = lastcommand + (culture.Equals(string.Empty) ? "" : " -l:"+culture);

                try
                {
                    // Throws if the elevated start cannot happen, for example when the elevation
                    // prompt is declined.
                    Process.Start(proc);
                }
                catch
                {
                    Console.WriteLine("Can not start process.");
                    return;
                }                
            }
            else
            {
                // Must run before any window is created in the process, so it comes before the
                // form is constructed.
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new ServiceManagerForm(lastcommand,false,Culture));   
            }
        }
    }
}
