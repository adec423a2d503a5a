/*
 * Runs a tray window that stops, starts and restarts a fixed set of Windows services on the local
 * machine and shows their states in a list. A 500 ms timer calls UpdateAll, which refreshes the
 * states, rebuilds the list when a state changes, and locks the controls while any service is
 * pending or a restart wait is running. Stops run on worker threads. Each counted stop raises
 * _stopAllDone under _lockObject, and StatusCallBack lowers it; when a restart is marked and the
 * count reaches zero, it waits WaitTime seconds and starts the services again. Without
 * administrator rights, an action relaunches the program elevated with a command word and closes
 * this instance; TimerLastCommandTick acts on the same command words.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Security.Principal;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;
using SolneDor.Base;

namespace DorvaTro
{
    /// <summary>
    /// Closing hides the form to the tray unless _exit is set or Windows is shutting down, so the
    /// timers and the tray icon keep running after the window is closed.
    /// </summary>
    public class ServiceManagerForm : Form
    {
        /// <summary>
        /// Base name of the string table. It is the form's namespace plus
        /// ".ServiceManagerResource", and it must match the embedded resource name, or GetString
        /// finds nothing.
        /// </summary>
        private static readonly string ResName =
            typeof(ServiceManagerForm).Namespace + ".ServiceManagerResource";
        /// <summary>
        /// Looks up strings for the thread's CurrentUICulture, so SetCulture has to run before any
        /// string is read.
        /// </summary>
        private static readonly ResourceManager Resources = new ResourceManager(ResName, 
            typeof(ServiceManagerForm).Assembly);

        private static readonly ILogger Log = LoggerFactory.GetLogger(typeof (ServiceManagerForm));

        /// <summary>
        /// Created on the first Load and set as the list's ItemSorter;
        /// ListViewSolneDorServicesColumnClick changes its column and order.
        /// </summary>
        private ListViewColumnSorter _lvwColumnSorter;

        /// <summary>
        /// Set only by the parameterised constructor; TimerInitTick then hides the window at once.
        /// </summary>
        private readonly bool _autoStartCalled;
        private bool _stopping;
        private bool _starting;
        private bool _exit;
        /// <summary>
        /// Asks StatusCallBack to start services again once the last counted stop has finished;
        /// StatusCallBack clears it when the restart runs.
        /// </summary>
        private bool _markedForRestart;
        /// <summary>
        /// Set by the double-click handler while NotifyIconCoreMouseClick pauses, so that a double
        /// click does not also show the balloon.
        /// </summary>
        private bool _doubleClicked;
        /// <summary>
        /// Set in Form1Load and again by GetAdminRights; each bulk action checks it before touching
        /// services.
        /// </summary>
        private bool _hasAdminRights;
        /// <summary>
        /// Number of stops started but not yet reported by StatusCallBack. It is read and written
        /// only under _lockObject.
        /// </summary>
        private int _stopAllDone;
        /// <summary>
        /// Tracks LockUi's last call, so UpdateAll switches the controls only when the busy state
        /// changes.
        /// </summary>
        private bool _isUiLocked;
        /// <summary>
        /// Negated offset of the mouse-down point inside the dragged control; the move handlers add
        /// it to the cursor position.
        /// </summary>
        private Point _myMousePosition;

        private IContainer components;
        private Button button1;
        private Button button2;
        private System.Windows.Forms.Timer timerCheckServices;
        private NotifyIcon notifyIconCore;
        private ContextMenuStrip contextMenuStripTray;
        private ToolStripMenuItem toolStripMenuItemStop;
        private ToolStripMenuItem toolStripMenuItemStart;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem toolStripMenuItemExit;
        private ToolStripMenuItem toolStripMenuItemShow;
        private System.Windows.Forms.Timer timerInit;
        private ToolTip toolTipIcon;
        private System.Windows.Forms.Timer timerKillBallonText;
        private System.Windows.Forms.Timer timerLastCommand;
        private Button buttonRestartAllServices;
        private ToolStripMenuItem toolStripMenuItemRestartAll;
        private ListView listViewSolneDorServices;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem dateiToolStripMenuItem;
        private ToolStripMenuItem einstellungenToolStripMenuItem;
        private ToolStripMenuItem beendenToolStripMenuItem;
        private ToolStripMenuItem inTrayMinimierenToolStripMenuItem;
        private ContextMenuStrip contextMenuStripServiceItem;
        private ToolStripMenuItem neustartToolStripMenuItem;
        private ToolStripMenuItem anhaltenToolStripMenuItem;
        private ToolStripMenuItem startenToolStripMenuItem;
        private Panel panel1;
        private Panel panel2;
        private Panel panel3;
        private Label LabelVersion;
        private ProgressBar ProgressBarWorking;
        private Panel panel4;
        private Panel panel6;
        private Label labelActions;
        private Label labelServices;

        /// <summary>
        /// Passed by ref to the config file handler and the properties form, which may replace the
        /// object.
        /// </summary>
        private SSMConfig _myConfigurationData = new SSMConfig();
        /// <summary>
        /// Holds the service wrappers (CORE, MDS, DM and the others) and a second configuration
        /// object, MyConfigurationData, which supplies WaitTime and ShowBalloon.
        /// </summary>
        private readonly Machine _localhost = new Machine();
        /// <summary>
        /// Command word from the command line. When it is not empty, timerLastCommand runs it once,
        /// a second after construction.
        /// </summary>
        private readonly string _lastCommand = "";

        /// <summary>
        /// Guards _stopAllDone, _markedForRestart and the restart list across the UI thread and the
        /// stop worker threads.
        /// </summary>
        private readonly object _lockObject = new object();
        /// <summary>
        /// Services to start again after a partial restart. An empty list makes StatusCallBack
        /// start the whole set instead.
        /// </summary>
        private readonly List<ServiceController> _servicesToRestart = new List<ServiceController>();

        /// <summary>
        /// End of the pause before a restart. UpdateAll keeps the UI locked until this time passes;
        /// it starts at the current time, so there is no wait at startup.
        /// </summary>
        private DateTime _waitingWillEndAt = DateTime.Now;

        /// <summary>
        /// Builds only the controls. There is no logger or culture setup, and no command, so
        /// timerLastCommand never starts.
        /// </summary>
        public ServiceManagerForm()
        {
            InitializeComponent();
        }

        public ServiceManagerForm(string lastCommand, bool autoStart, string cultureString)
        {
            // Runs first, so that warnings from SetCulture reach the log file.
            InitLogger();

            // Set before InitializeComponent, because ApplyResources loads the control texts for
            // the current UI culture.
            SetCulture(cultureString);

            _autoStartCalled = autoStart;
            InitializeComponent();
            // Only a non-empty command arms the one-shot timer. The delay lets Load finish and set
            // _hasAdminRights before the command runs.
            if (!lastCommand.Equals(""))
            {
                _lastCommand = lastCommand;
                timerLastCommand.Enabled = true;
                timerLastCommand.Start();
            }
        }

        /// <summary>
        /// Applies the requested culture to both culture properties and falls back to en-us if it
        /// cannot be created. Then, whatever was requested, en-us is forced whenever
        /// LocalizationHelper rejects the current culture.
        /// </summary>
        private void SetCulture(string cultureString)
        {
            // Strings of three characters or fewer are ignored. "de-DE" (5) is applied, but "de"
            // (2) keeps the system culture.
            if (cultureString.Length > 3)
            {
                try
                {
                    Thread.CurrentThread.CurrentCulture =
                        new CultureInfo(cultureString);
                    Thread.CurrentThread.CurrentUICulture =
                        new CultureInfo(cultureString);
                }
                catch
                {
                    try
                    {
                        CultureInfo cult = new CultureInfo("en-us");
                        Thread.CurrentThread.CurrentCulture = cult;
                        Thread.CurrentThread.CurrentUICulture = cult;
                    }
                    catch
                    {
                        Log.Warn("SetCulture",
                            "Can't set up your selected culture. Fallback to en-us.");
                    }
                }
            }

            // Runs even when no culture was requested, so the system culture gets the same check.
            try
            {
                if (!LocalizationHelper.IsValidCulture())
                {
                    CultureInfo cult = new CultureInfo("en-us");
                    Thread.CurrentThread.CurrentCulture = cult;
                    Thread.CurrentThread.CurrentUICulture = cult;
                }
            }
            catch
            {
                Log.Warn("SetCulture",
                    "Can't set up your selected culture. Also can not fallback to en-us.");
            }
        }

        /// <summary>
        /// The log file is the "log" subfolder of the installation directory, with the file name
        /// ServiceManager.log.
        /// </summary>
        private void InitLogger()
        {
            var installDir = EnvironmentUtils.GetInstallationDirectory();
            String logFile = FileUtils.CombinePath(installDir, "log", "ServiceManager.log");
            LoggerFactory.InitFromFileOrDefault(String.Empty, logFile);
        }

        /// <summary>
        /// Order matters: the configuration is loaded before _localhost.Init, and the admin check
        /// result is kept for every later action. Each step logs its own failure and lets the rest
        /// go on.
        /// </summary>
        private void Form1Load(object sender, EventArgs e)
        {
            try
            {
                // Writes the current in-memory defaults when no file exists, so the Read that
                // follows always has a file to load.
                if (!ConfigFileHandler.ConfigFileExists)
                {
                    ConfigFileHandler.Write(ref _myConfigurationData, ref _localhost.MyConfigurationData);
                }
                ConfigFileHandler.Read(ref _myConfigurationData, ref _localhost.MyConfigurationData);
            }
            catch (Exception exception) {
                Log.Error("Form1Load", exception.GetType().Name + " reading config data: " + exception.Message + "\n" + exception.Source + "\n" + exception.StackTrace);
            }
            // The null check keeps a second Load from replacing the sorter and losing the user's
            // sort column.
            if (_lvwColumnSorter == null)
            {
                _lvwColumnSorter = new ListViewColumnSorter();
                listViewSolneDorServices.ListViewItemSorter = _lvwColumnSorter;
            }

            try
            {
                LabelVersion.Text = $"{Resources.GetString("StringVersion")}: {Assembly.GetExecutingAssembly().GetName().Version}";
            }
            catch (Exception exception)
            {
                Log.Error("Form1Load", exception.GetType().Name + " setting version text: " + exception.Message + "\n" + exception.Source + "\n" + exception.StackTrace);
            }

            try
            {
                // If this check fails, _hasAdminRights stays false, and the first action
                // relaunches the program elevated.
                _hasAdminRights = new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch (Exception exception) {
                Log.Error("Form1Load", exception.GetType().Name + " checking admin role: " + exception.Message + "\n" + exception.Source + "\n" + exception.StackTrace);

            }

            //  ############### Configurationdata:
            _localhost.Init();
        }

        /// <summary>
        /// Cancelling and hiding keeps the process and its tray icon alive. Only the exit paths set
        /// _exit first and so really close.
        /// </summary>
        private void Form1FormClosing(object sender, FormClosingEventArgs e)
        {
            // A shutdown must not be cancelled, so it is treated as an exit.
            if (e.CloseReason == CloseReason.WindowsShutDown)
            {
                _exit = true;
            }
            if (!_exit)
            {
                e.Cancel = true;
                Hide();
            }
        }

        private void Button1Click(object sender, EventArgs e)
        {
            StopAllSolneDorServices();
        }

        private void Button2Click(object sender, EventArgs e)
        {
            StartAllSolneDorServices();
        }

        private void ToolStripMenuItemStopClick(object sender, EventArgs e)
        {
            StopAllSolneDorServices();
        }

        private void ToolStripMenuItemStartClick(object sender, EventArgs e)
        {
            StartAllSolneDorServices();
        }

        private void ToolStripMenuItemExitClick(object sender, EventArgs e)
        {
            _exit = true;
            Close();
        }

        private void ToolStripMenuItemShowClick(object sender, EventArgs e)
        {
            WindowState = FormWindowState.Normal;
            Show();
            BringToFront();
        }

        /// <summary>
        /// Tells a single left click from a double click, and shows the status balloon only for a
        /// single one.
        /// </summary>
        private void NotifyIconCoreMouseClick(object sender, MouseEventArgs e)
        {
            _doubleClicked = false;
            // The 200 ms pause, followed by DoEvents, lets a queued second click run
            // NotifyIconCoreMouseDoubleClick and set _doubleClicked before the check below.
            Thread.Sleep(200);
            Application.DoEvents();

            if ((e.Button == MouseButtons.Left) && !_doubleClicked)
            {
                _doubleClicked = false;
                try
                {
                    notifyIconCore.ShowBalloonTip(10000); //  12.11.12 10 seconds
                    timerKillBallonText.Start();
                }
                catch (Exception exception)
                {
                    Log.Error("NotifyIconCoreMouseClick", exception.GetType().Name + " in balloon tooltip: " + exception.Message + "\n" + exception.Source + "\n" + exception.StackTrace);
                }
            }
        }

        private void ToolStripMenuItemRestartAllClick(object sender, EventArgs e)
        {
            RestartAllServices();
        }

        /// <summary>
        /// Clicking column 1 twice sorts it ascending and then descending. Clicking column 0
        /// afterwards resets the order to ascending on that column.
        /// </summary>
        private void ListViewSolneDorServicesColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Bestimmen, ob die angeklickte Spalte bereits die Spalte ist, die zuvor sortiert wurde.
            if (e.Column == _lvwColumnSorter.SortColumn)
            {
                // Umkehren der Sortierrichtung der aktuellen Spalte.
                _lvwColumnSorter.Order = _lvwColumnSorter.Order == SortOrder.Ascending
                    ? SortOrder.Descending
                    : SortOrder.Ascending;
            }
            else
            {
                // Festlegen der Sortierspalte auf die neue Spalte.
                _lvwColumnSorter.SortColumn = e.Column;
                _lvwColumnSorter.Order = SortOrder.Ascending;
            }
            listViewSolneDorServices.Sort();
        }

        private void ExitToolStripMenuItemClick(object sender, EventArgs e)
        {
            _exit = true;
            Close();
        }

        /// <summary>
        /// Clearing _exit makes the FormClosing handler cancel the close and hide the window.
        /// </summary>
        private void InTrayMinimierenToolStripMenuItemClick(object sender, EventArgs e)
        {
            _exit = false;
            Close();
        }

        /// <summary>
        /// Emptying the list makes the next UpdateAll rebuild it, because it rebuilds whenever the
        /// list has no items, so any changed settings show up.
        /// </summary>
        private void PropertiesToolStripMenuItemClick(object sender, EventArgs e)
        {
            PropertiesForm propertyForm = new PropertiesForm();
            propertyForm.Open(ref _myConfigurationData, ref _localhost.MyConfigurationData);
            listViewSolneDorServices.Items.Clear();
        }

        /// <summary>
        /// Restarts only the selected services. Each one, and every dependent that is running at
        /// that moment, goes on the restart list. StatusCallBack starts that list once all counted
        /// stops have finished.
        /// </summary>
        private void NeustartToolStripMenuItemClick(object sender, EventArgs e)
        {
            // Held until every stop is counted, under the same lock StatusCallBack uses, so a stop
            // that ends at once cannot bring the count to zero and start the restart early.
            lock (_lockObject)
            {
                _stopAllDone = 0;
                _markedForRestart = true;
                _servicesToRestart.Clear();

                // Only ListViewItemService rows are used; OfType skips any other kind of item.
                foreach (ListViewItemService itemService in listViewSolneDorServices.SelectedItems.OfType<ListViewItemService>())
                {
                    SolneDorService service = itemService.ParentService;
                    _servicesToRestart.Add(service.Service);

                    foreach (ServiceController dependentService in service.Service.DependentServices)
                    {
                        if (!_servicesToRestart.Contains(dependentService) &&
                            (dependentService.Status == ServiceControllerStatus.Running))
                        {
                            _servicesToRestart.Add(dependentService);
                        }
                    }
                    StopThisService(service);
                }
                // With no stop counted no callback clears the flag, and a later plain stop would
                // restart all services.
                _markedForRestart = _stopAllDone > 0;
            }
        }

        /// <summary>
        /// Plain stop of the selected services. The restart list is emptied first, and a failure on
        /// one service is skipped so the others still stop.
        /// </summary>
        private void AnhaltenToolStripMenuItemClick(object sender, EventArgs e)
        {
            _servicesToRestart.Clear();
            foreach (ListViewItemService itemService in listViewSolneDorServices.SelectedItems.OfType<ListViewItemService>())
            {
                try
                {
                    StopThisService(itemService.ParentService);
                }
                catch
                {
                    // ignored
                }
            }
            // Clearing the selection keeps a second click from stopping the same services again.
            listViewSolneDorServices.SelectedItems.Clear();
        }

        /// <summary>
        /// Starts the selected services one after another on the UI thread, each waiting up to 20 s
        /// for Running.
        /// </summary>
        private void StartenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (ListViewItemService itemService in listViewSolneDorServices.SelectedItems.OfType<ListViewItemService>())
            {
                StartThisService(itemService.ParentService);
            }
        }

        /// <summary>
        /// Stops MDS through Stop directly, so the NotInstalled check and the _stopAllDone count in
        /// StopThisService are bypassed. Without rights, it relaunches elevated with "stopcmmdb".
        /// </summary>
        private void StopCmmdb()
        {
            if (_hasAdminRights)
            {
                _servicesToRestart.Clear();
                Stop(_localhost.MDS.Service);
            }
            else
            {
                GetAdminRights("stopcmmdb");
            }
        }

        /// <summary>
        /// Counts the stop before starting it, so StatusCallBack's decrement always has a matching
        /// increment. Services that are not installed are neither counted nor stopped.
        /// </summary>
        private void StopThisService(SolneDorService service)
        {
            if (service == null) return;
            Log.Info("StopThisService", "Stopping " + service.Name);
            try
            {
                if (!service.NotInstalled)
                {
                    lock (_lockObject)
                    {
                        ++_stopAllDone;
                    }
                    Stop(service.Service);
                }
            }
            catch (Exception exception)
            {
                Log.Error("StopThisService", exception.GetType().Name + " stopping service " + service.Name + ": " + exception.Message + "\n" + exception.Source + "\n" + exception.StackTrace);
            }
        }

        /// <summary>
        /// Issues asynchronous stops for the whole set; they run in parallel on worker threads.
        /// Without rights, it relaunches elevated, and the command word carries a pending restart
        /// with it.
        /// </summary>
        private void StopAllSolneDorServices()
        {
            if (_hasAdminRights)
            {
                // Emptying the list makes a later StatusCallBack restart the whole set rather than
                // a previous partial selection.
                _servicesToRestart.Clear();
                // Held until every stop is counted, so a stop that ends at once cannot bring
                // _stopAllDone to zero and start the restart while the rest still run.
                lock (_lockObject)
                {
                    _stopAllDone = 0;
                    // Services stop in the reverse of the order StartAllSolneDorServices starts
                    // them.
                    StopThisService(_localhost.UPDATER);
                    StopThisService(_localhost.UPDATESVR);
                    StopThisService(_localhost.OPC);
                    StopThisService(_localhost.VA);
                    StopThisService(_localhost.AS3D);
                    StopThisService(_localhost.DM);
                    try
                    {
                        // CORE is stopped when it is installed; otherwise MDS is stopped in its
                        // place.
                        StopThisService(_localhost.CORE.NotInstalled ? _localhost.MDS : _localhost.CORE);
                    }
                    catch (Exception exception)
                    {
                        Log.Error("StopAllSolneDorServices", exception.GetType().Name + " stopping service DM, MDS or Core: " + exception.Message + "\n" + exception.Source + "\n" + exception.StackTrace);
                    }
                }
            }
            else
            {
                GetAdminRights(_markedForRestart ? "stopallandrestart" : "stopall");
            }
        }

        /// <summary>
        /// Returns at once. The stop itself and the wait for Stopped happen on a worker thread, and
        /// StatusCallBack runs when that wait ends.
        /// </summary>
        private void Stop(ServiceController service)
        {
            Log.Info("Stop", "Stopping " + service.DisplayName);
            try
            {
                _stopping = true;
                AsyncWaitForStatus(service);
            }
            catch (Exception exception)
            {
                Log.Error("Stop", exception.GetType().Name + " stopping service " + service.DisplayName + ": " + exception.Message + "\n" + exception.Source + "\n" + exception.StackTrace);
                _stopping = false;
            }
        }

        /// <summary>
        /// Starts one wrapped service and logs the failure, so a bulk start carries on with the
        /// next service.
        /// </summary>
        private void StartThisService(SolneDorService service)
        {
            if (service == null) return;
            try
            {
                Start(service.Service);
            }
            catch (Exception exception)
            {
                Log.Error("StartThisService", exception.GetType().Name + " starting service " + service.Name + ": " + exception.Message + "\n" + exception.Source + "\n" + exception.StackTrace);
            }
        }

        /// <summary>
        /// Starts the set in a fixed order, synchronously, each waiting up to 20 s. Seven services
        /// therefore take up to 140 s on the calling thread.
        /// </summary>
        private void StartAllSolneDorServices()
        {
            if (_hasAdminRights)
            {
                StartThisService(_localhost.CORE);
                StartThisService(_localhost.DM);
                StartThisService(_localhost.AS3D);
                StartThisService(_localhost.VA);
                StartThisService(_localhost.OPC);
                StartThisService(_localhost.UPDATESVR);
                StartThisService(_localhost.UPDATER);
            }
            else
            {
                GetAdminRights("startall");
            }
        }

        /// <summary>
        /// A failed start or a timeout is logged and not thrown, so a caller that loops over
        /// services moves on to the next one.
        /// </summary>
        private void Start(ServiceController service)
        {
            if (service == null) return;
            _starting = true;
            try
            {
                var timeout = TimeSpan.FromMilliseconds(20000);
                service.Start();
                service.WaitForStatus(ServiceControllerStatus.Running, timeout);
            }
            catch (Exception exception)
            {
                Log.Error("Start", exception.GetType().Name + " starting service " + service.DisplayName + ": " + exception.Message + "\n" + exception.Source + "\n" + exception.StackTrace);
            }
            _starting = false;
        }

        /// <summary>
        /// Runs every 500 ms. It rebuilds the list on a change, drives the progress bar and the UI
        /// lock, refreshes the balloon text, and finally stores the current states as OldStatus for
        /// the next comparison.
        /// </summary>
        private void UpdateAll()
        {
            try
            {
                _localhost.RefreshStates();
                // An empty list is also rebuilt, which is how the settings handlers force a fresh
                // list.
                if (DidAnyStatusChanged(_localhost) || listViewSolneDorServices.Items.Count < 1)
                {
                    listViewSolneDorServices.Items.Clear();
                    listViewSolneDorServices.ShowItemToolTips = true;
                    // Columns are added only once. Later rebuilds clear the items but keep the
                    // columns and their widths.
                    if (listViewSolneDorServices.Columns.Count == 0)
                    {
                        listViewSolneDorServices.Columns.Clear();
                        listViewSolneDorServices.Columns.Add(Resources.GetString("StringServiceName"));
                        listViewSolneDorServices.Columns.Add(Resources.GetString("StringServiceState"));
                        try
                        {
                            // Each column gets half the width, so a 400-pixel list has two
                            // 200-pixel columns.
                            listViewSolneDorServices.Columns[0].Width = listViewSolneDorServices.Width / 2;
                            listViewSolneDorServices.Columns[1].Width = listViewSolneDorServices.Width / 2;
                        }
                        catch (Exception e) {
                            Log.Error("UpdateAll", e.GetType().Name + " setting width: " + e.Message + "\n" + e.Source + "\n" + e.StackTrace);
                        }

                    }
                    _localhost.AddServicesToListView(listViewSolneDorServices);
                }
                // The busy state holds while any service is pending or the restart pause has not
                // ended.
                if ((IsAnyStatusPending(_localhost)) || (_waitingWillEndAt > DateTime.Now))
                {
                    // The bar steps by 1 per tick and wraps from 100 to 0, so at 500 ms a full
                    // sweep takes about 50 s.
                    if (ProgressBarWorking.Value < 100)
                    {
                        ProgressBarWorking.Value++;
                    }
                    else
                    {
                        ProgressBarWorking.Value = 0;
                    }
                    if (!_isUiLocked)
                    {
                        LockUi(true);
                    }
                }
                else
                {
                    if (_isUiLocked)
                    {
                        LockUi(false);
                    }
                }
                notifyIconCore.BalloonTipText = "";
                string balloontext = _localhost.GetAllServicesAsBText();
                // Text longer than 128 characters is replaced by a fixed resource string.
                if (balloontext.Length > 128)
                    balloontext = Resources.GetString("StringBalloonFull");
                notifyIconCore.BalloonTipText = balloontext;
                try
                {
                    // The balloon pops up only on a change and only when ShowBalloon is set. Every
                    // branch, including the catch, stores the current states so the same change is
                    // not reported twice.
                    if (DidAnyStatusChanged(_localhost))
                    {
                        if (_localhost.MyConfigurationData.ShowBalloon)
                        {
                            SetAllOldStates(_localhost);
                            notifyIconCore.ShowBalloonTip(10000);//  12.11.12 10 seconds
                        }
                        else
                        {
                            SetAllOldStates(_localhost);
                        }
                    }
                    else
                    {
                        SetAllOldStates(_localhost);
                    }
                }
                catch
                {
                    SetAllOldStates(_localhost);
                }
            }
            catch (Exception e)
            {
                Log.Error("UpdateAll", e.GetType().Name + " refreshing states: " + e.Message + "\n" + e.Source + "\n" + e.StackTrace);
            }
        }

        /// <summary>
        /// Rechecks membership in the Administrators role. If the check fails, the program
        /// relaunches itself with the "runas" verb and the command word as its argument. This
        /// instance then exits, whether or not the launch worked.
        /// </summary>
        public void GetAdminRights(string command)
        {

            _hasAdminRights = new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
            if (!_hasAdminRights)
            {
                var processInfo = new ProcessStartInfo
                {
                    UseShellExecute = true,
                    WorkingDirectory = Environment.CurrentDirectory,
                    FileName = Application.ExecutablePath,
                    Verb = "runas",
                    Arguments = command,
                };
                try
                {
                    Process.Start(processInfo);
                }
                catch (Exception exception)
                {
                    Log.Error("GetAdminRights", $"{exception.GetType().Name} starting process with {processInfo}: {exception.Message}\n{exception.Source}\n{exception.StackTrace}");
                }

                // Setting _exit first makes Close really close rather than hide.
                _exit = true;
                Close();
            }
        }

        private void TimerCheckServicesTick(object sender, EventArgs e)
        {
            UpdateAll();
        }

        /// <summary>
        /// Returns true on the first installed service whose status differs from the OldStatus
        /// stored at the last tick.
        /// </summary>
        private bool DidAnyStatusChanged(Machine machine)
        {
            foreach (SolneDorService service in machine.Items)
            {
                if (DidThisChange(service))
                {
                    return true;
                }
            }
            return false;
        }

        private bool IsAnyStatusPending(Machine machine)
        {
            foreach (SolneDorService service in machine.Items)
            {
                if (IsThisPending(service))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Services that are not installed never count as changed, so they never trigger a rebuild
        /// or a balloon.
        /// </summary>
        private bool DidThisChange(SolneDorService service)
        {
            if (service.NotInstalled)
            {
                return false;
            }
            return (service.OldStatus != service.Service.Status);
        }

        /// <summary>
        /// Matches every enum name that contains "Pending": StartPending, StopPending,
        /// ContinuePending and PausePending.
        /// </summary>
        private bool IsThisPending(SolneDorService service)
        {
            if (service.NotInstalled)
            {
                return false;
            }
            return (service.Service.Status.ToString().Contains("Pending"));
        }

        /// <summary>
        /// Skips services that are not installed, so their OldStatus is left unchanged.
        /// </summary>
        private void SetThisOldState(SolneDorService service)
        {
            if (!service.NotInstalled)
            {
                service.OldStatus = service.Service.Status;
            }
        }

        private void SetAllOldStates(Machine machine)
        {
            foreach (SolneDorService service in machine.Items)
            {
                SetThisOldState(service);
            }
        }

        /// <summary>
        /// Fires once, 500 ms after start; disabling it first prevents a repeat.
        /// </summary>
        private void TimerInitTick(object sender, EventArgs e)
        {
            timerInit.Enabled = false;
            // When the form is not hidden, the list is filled at once rather than waiting for the
            // first check tick.
            if ((_autoStartCalled) || (_myConfigurationData.AutoHide))
            {
                Hide();
            }
            else
            {
                UpdateAll();
            }
        }

        /// <summary>
        /// Hiding and reshowing the icon removes a balloon still on screen. The timer is enabled in
        /// InitializeComponent, so this also runs once, 15 s after start.
        /// </summary>
        private void TimerKillBallonTextTick(object sender, EventArgs e)
        {
            timerKillBallonText.Stop();
            notifyIconCore.Visible = false;
            Thread.Sleep(10);
            notifyIconCore.Visible = true;
        }

        /// <summary>
        /// A balloon closed by the user makes the forced removal unnecessary.
        /// </summary>
        private void NotifyIconCoreBalloonTipClosed(object sender, EventArgs e)
        {
            timerKillBallonText.Stop();
        }

        /// <summary>
        /// Lets DoWaitForStatus be invoked asynchronously through BeginInvoke.
        /// </summary>
        private delegate void DoWaitDelegate(ServiceController service);

        /// <summary>
        /// BeginInvoke runs DoWaitForStatus on a thread-pool thread and calls StatusCallBack when
        /// it returns, whether the stop worked or not.
        /// </summary>
        private void AsyncWaitForStatus(ServiceController service)
        {
            DoWaitDelegate waitMethod = DoWaitForStatus;
            AsyncCallback callBack = StatusCallBack;
            waitMethod.BeginInvoke(service, callBack, null);
        }

        /// <summary>
        /// Runs on the worker thread. A failed stop or a 20 s timeout is logged, and the callback
        /// still runs, so the count still goes down.
        /// </summary>
        private void DoWaitForStatus(ServiceController service)
        {
            try
            {
                var timeout = TimeSpan.FromMilliseconds(20000);
                service.Stop();
                service.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
            }
            catch (Exception exception)
            {
                Log.Error("DoWaitForStatus", exception.GetType().Name + " waiting for " + service.DisplayName + ": " + exception.Message + "\n" + exception.Source + "\n" + exception.StackTrace);
            }
            _stopping = false;
        }

        /// <summary>
        /// Runs on a worker thread once per finished stop. Only the call that brings the count to
        /// zero, while a restart is marked, performs the restart.
        /// </summary>
        private void StatusCallBack(IAsyncResult ar)
        {
            lock (_lockObject)
            {
                // Example: three counted stops give 3. The first two callbacks leave 2 and then 1,
                // and only the third reaches 0 and restarts.
                --_stopAllDone;
                if (_markedForRestart && (_stopAllDone == 0))
                {
                    _markedForRestart = false;
                    try
                    {
                        // With WaitTime 10, the pause ends 10 s from now. UpdateAll keeps the UI
                        // locked until then, while this thread sleeps for those 10 s.
                        _waitingWillEndAt = DateTime.Now + new TimeSpan(0, 0, _localhost.MyConfigurationData.WaitTime);
                        Thread.Sleep((_localhost.MyConfigurationData.WaitTime * 1000));
                    }
                    catch (Exception exception)
                    {
                        Log.Error("StatusCallBack", exception.GetType().Name + " calculating time for restart: " + exception.Message + "\n" + exception.Source + "\n" + exception.StackTrace);
                    }

                    // An empty list means a full restart, so StartAllSolneDorServices runs.
                    // Otherwise only the services recorded by NeustartToolStripMenuItemClick start
                    // again. These starts run on this worker thread, one at a time, each waiting
                    // up to 20 s.
                    if (_servicesToRestart.Count > 0)
                    {
                        _servicesToRestart.ForEach(Start);
                    }
                    else
                    {
                        StartAllSolneDorServices();
                    }
                }
            }
        }

        /// <summary>
        /// Sets _doubleClicked so the paused single-click handler skips the balloon, then brings
        /// the window up.
        /// </summary>
        private void NotifyIconCoreMouseDoubleClick(object sender, MouseEventArgs e)
        {
            _doubleClicked = true;
            WindowState = FormWindowState.Normal;
            Show();
            BringToFront();
            Activate();
        }

        /// <summary>
        /// Runs the command word once, in any letter case, and shows a 2 s balloon for the action
        /// taken. An unknown word does nothing.
        /// </summary>
        private void TimerLastCommandTick(object sender, EventArgs e)
        {
            timerLastCommand.Stop();
            if (_lastCommand.ToLower().Equals("stopallandrestart"))
            {
                RestartAllServices();
                notifyIconCore.BalloonTipText = Resources.GetString("StringWaitRestartAll");
                notifyIconCore.ShowBalloonTip(2000);
            }
            if (_lastCommand.ToLower().Equals("stopall"))
            {
                StopAllSolneDorServices();
                notifyIconCore.BalloonTipText = Resources.GetString("StringWaitStopAll");
                notifyIconCore.ShowBalloonTip(2000);
            }
            if (_lastCommand.ToLower().Equals("startall"))
            {
                StartAllSolneDorServices();
                notifyIconCore.BalloonTipText = Resources.GetString("StringWaitStartAll");
                notifyIconCore.ShowBalloonTip(2000);
            }
            if (_lastCommand.ToLower().Equals("stopcmmdb"))
            {
                StopCmmdb();
                notifyIconCore.BalloonTipText = Resources.GetString("StringWaitStopCM");
                notifyIconCore.ShowBalloonTip(2000);
            }
        }

        private void ButtonRestartAllServicesClick(object sender, EventArgs e)
        {
            RestartAllServices();
        }

        /// <summary>
        /// The flag is set before stopping, so the counted stops end in StatusCallBack starting the
        /// whole set again.
        /// </summary>
        private void RestartAllServices()
        {
            _markedForRestart = true;
            StopAllSolneDorServices();
        }

        /// <summary>
        /// Opening the per-service menu rechecks rights; without them, the program relaunches
        /// elevated with no command word and this instance closes.
        /// </summary>
        private void ContextMenuStripServiceItemOpening(object sender, CancelEventArgs e)
        {
            GetAdminRights("");
        }

        /// <summary>
        /// Shows the wait cursor and progress bar while locked, and disables every button and menu
        /// that could start another action.
        /// </summary>
        private void LockUi(bool uilock)
        {
            _isUiLocked = uilock;
            if (uilock)
            {
                Cursor = Cursors.WaitCursor;
                ProgressBarWorking.Visible = true;
            }
            else
            {
                Cursor = Cursors.Arrow;
                ProgressBarWorking.Visible = false;
            }
            contextMenuStripTray.UseWaitCursor = uilock;
            button1.Enabled = !uilock;
            button2.Enabled = !uilock;
            buttonRestartAllServices.Enabled = !uilock;
            menuStrip1.Enabled = !uilock;
            contextMenuStripServiceItem.Enabled = !uilock;
            contextMenuStripTray.Enabled = !uilock;
        }

        /// <summary>
        /// Hides to the tray, because the close is cancelled while _exit is false.
        /// </summary>
        private void Panel1Click(object sender, EventArgs e)
        {
            _exit = false;
            Close();
        }

        /// <summary>
        /// Setting _exit makes the close go through, so the program ends.
        /// </summary>
        private void Panel2Click(object sender, EventArgs e)
        {
            _exit = true;
            Close();
        }

        /// <summary>
        /// Same as the settings menu entry: opens the properties form, then empties the list to
        /// force a rebuild.
        /// </summary>
        private void Panel3Click(object sender, EventArgs e)
        {
            PropertiesForm propertyForm = new PropertiesForm();
            propertyForm.Open(ref _myConfigurationData, ref _localhost.MyConfigurationData);
            listViewSolneDorServices.Items.Clear();
        }

        /// <summary>
        /// Storing the negated click point lets the move handler set the form's position by adding
        /// it to the cursor position.
        /// </summary>
        private void ServiceManagerForm_MouseDown(object sender, MouseEventArgs e)
        {
            _myMousePosition = new Point(-e.X, -e.Y);
        }

        /// <summary>
        /// Example: a mouse-down at (30, 10), then the cursor at screen (500, 300), puts the form
        /// at (470, 290), so the grab point stays under the cursor.
        /// </summary>
        private void ServiceManagerFormMouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                var mousePos = MousePosition;
                mousePos.Offset(_myMousePosition.X, _myMousePosition.Y);
                Location = mousePos;
            }
        }

        /// <summary>
        /// Same drag setup as the form's own handler, so the header panel can also move the window.
        /// </summary>
        private void Panel6MouseDown(object sender, MouseEventArgs e)
        {
            _myMousePosition = new Point(-e.X, -e.Y);
        }

        /// <summary>
        /// The offset comes from Panel6MouseDown, in panel coordinates, and is added to the screen
        /// cursor position.
        /// </summary>
        private void Panel6MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                var mousePos = MousePosition;
                mousePos.Offset(_myMousePosition.X, _myMousePosition.Y);
                Location = mousePos;
            }
        }

        /// <summary>
        /// Disposing components also disposes the timers, tooltip and context menus that were
        /// created with it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
                // Mono's NotifyIcon(IContainer) does not add itself to the container; left to the
                // finalizer, the tray icon keeps the process from ending.
                notifyIconCore.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and wires the controls. It enables the 500 ms check timer, the 500 ms init timer
        /// and the 15 s balloon timer; timerLastCommand is left off until the constructor starts
        /// it.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(ServiceManagerForm));
            button1 = new Button();
            button2 = new Button();
            timerCheckServices = new System.Windows.Forms.Timer(components);
            notifyIconCore = new NotifyIcon(components);
            contextMenuStripTray = new ContextMenuStrip(components);
            toolStripMenuItemRestartAll = new ToolStripMenuItem();
            toolStripMenuItemStop = new ToolStripMenuItem();
            toolStripMenuItemStart = new ToolStripMenuItem();
            toolStripSeparator1 = new ToolStripSeparator();
            toolStripMenuItemShow = new ToolStripMenuItem();
            toolStripMenuItemExit = new ToolStripMenuItem();
            timerInit = new System.Windows.Forms.Timer(components);
            toolTipIcon = new ToolTip(components);
            timerKillBallonText = new System.Windows.Forms.Timer(components);
            timerLastCommand = new System.Windows.Forms.Timer(components);
            listViewSolneDorServices = new ListView();
            contextMenuStripServiceItem = new ContextMenuStrip(components);
            neustartToolStripMenuItem = new ToolStripMenuItem();
            anhaltenToolStripMenuItem = new ToolStripMenuItem();
            startenToolStripMenuItem = new ToolStripMenuItem();
            buttonRestartAllServices = new Button();
            menuStrip1 = new MenuStrip();
            dateiToolStripMenuItem = new ToolStripMenuItem();
            einstellungenToolStripMenuItem = new ToolStripMenuItem();
            inTrayMinimierenToolStripMenuItem = new ToolStripMenuItem();
            beendenToolStripMenuItem = new ToolStripMenuItem();
            panel1 = new Panel();
            panel2 = new Panel();
            panel3 = new Panel();
            LabelVersion = new Label();
            ProgressBarWorking = new ProgressBar();
            panel4 = new Panel();
            panel6 = new Panel();
            labelActions = new Label();
            labelServices = new Label();
            contextMenuStripTray.SuspendLayout();
            contextMenuStripServiceItem.SuspendLayout();
            menuStrip1.SuspendLayout();
            panel6.SuspendLayout();
            SuspendLayout();
            // button1
            resources.ApplyResources(button1, "button1");
            button1.Name = "button1";
            button1.UseVisualStyleBackColor = false;
            button1.Click += Button1Click;
            // button2
            resources.ApplyResources(button2, "button2");
            button2.Name = "button2";
            button2.UseVisualStyleBackColor = false;
            button2.Click += Button2Click;
            // timerCheckServices
            timerCheckServices.Enabled = true;
            timerCheckServices.Interval = 500;
            timerCheckServices.Tick += TimerCheckServicesTick;
            // notifyIconCore
            resources.ApplyResources(notifyIconCore, "notifyIconCore");
            notifyIconCore.ContextMenuStrip = contextMenuStripTray;
            notifyIconCore.BalloonTipClosed += NotifyIconCoreBalloonTipClosed;
            notifyIconCore.MouseClick += NotifyIconCoreMouseClick;
            notifyIconCore.MouseDoubleClick += NotifyIconCoreMouseDoubleClick;
            // contextMenuStripTray
            contextMenuStripTray.ImageScalingSize = new Size(20, 20);
            contextMenuStripTray.Items.AddRange(new ToolStripItem[]
            {
                toolStripMenuItemRestartAll,
                toolStripMenuItemStop,
                toolStripMenuItemStart,
                toolStripSeparator1,
                toolStripMenuItemShow,
                toolStripMenuItemExit
            });
            contextMenuStripTray.Name = "contextMenuStripTray";
            resources.ApplyResources(contextMenuStripTray, "contextMenuStripTray");
            // toolStripMenuItemRestartAll
            toolStripMenuItemRestartAll.Name = "toolStripMenuItemRestartAll";
            resources.ApplyResources(toolStripMenuItemRestartAll, "toolStripMenuItemRestartAll");
            toolStripMenuItemRestartAll.Click += ToolStripMenuItemRestartAllClick;
            // toolStripMenuItemStop
            toolStripMenuItemStop.Name = "toolStripMenuItemStop";
            resources.ApplyResources(toolStripMenuItemStop, "toolStripMenuItemStop");
            toolStripMenuItemStop.Click += ToolStripMenuItemStopClick;
            // toolStripMenuItemStart
            toolStripMenuItemStart.Name = "toolStripMenuItemStart";
            resources.ApplyResources(toolStripMenuItemStart, "toolStripMenuItemStart");
            toolStripMenuItemStart.Click += ToolStripMenuItemStartClick;
            // toolStripSeparator1
            toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(toolStripSeparator1, "toolStripSeparator1");
            // toolStripMenuItemShow
            toolStripMenuItemShow.Name = "toolStripMenuItemShow";
            resources.ApplyResources(toolStripMenuItemShow, "toolStripMenuItemShow");
            toolStripMenuItemShow.Click += ToolStripMenuItemShowClick;
            // toolStripMenuItemExit
            toolStripMenuItemExit.Name = "toolStripMenuItemExit";
            resources.ApplyResources(toolStripMenuItemExit, "toolStripMenuItemExit");
            toolStripMenuItemExit.Click += ToolStripMenuItemExitClick;
            // timerInit
            timerInit.Enabled = true;
            timerInit.Interval = 500;
            timerInit.Tick += TimerInitTick;
            // timerKillBallonText
            timerKillBallonText.Enabled = true;
            timerKillBallonText.Interval = 15000;
            timerKillBallonText.Tick += TimerKillBallonTextTick;
            // timerLastCommand
            timerLastCommand.Interval = 1000;
            timerLastCommand.Tick += TimerLastCommandTick;
            // listViewSolneDorServices
            listViewSolneDorServices.BackColor = Color.FromArgb(80, 80, 80);
            listViewSolneDorServices.BorderStyle = BorderStyle.None;
            listViewSolneDorServices.ContextMenuStrip = contextMenuStripServiceItem;
            listViewSolneDorServices.ForeColor = Color.Silver;
            listViewSolneDorServices.FullRowSelect = true;
            listViewSolneDorServices.HideSelection = false;
            resources.ApplyResources(listViewSolneDorServices, "listViewSolneDorServices");
            listViewSolneDorServices.Name = "listViewSolneDorServices";
            listViewSolneDorServices.Sorting = SortOrder.Ascending;
            listViewSolneDorServices.UseCompatibleStateImageBehavior = false;
            listViewSolneDorServices.View = View.Details;
            listViewSolneDorServices.ColumnClick += ListViewSolneDorServicesColumnClick;
            // contextMenuStripServiceItem
            contextMenuStripServiceItem.ImageScalingSize = new Size(20, 20);
            contextMenuStripServiceItem.Items.AddRange(new ToolStripItem[]
            {
                neustartToolStripMenuItem,
                anhaltenToolStripMenuItem,
                startenToolStripMenuItem
            });
            contextMenuStripServiceItem.Name = "contextMenuStripServiceItem";
            resources.ApplyResources(contextMenuStripServiceItem, "contextMenuStripServiceItem");
            contextMenuStripServiceItem.Opening += ContextMenuStripServiceItemOpening;
            // neustartToolStripMenuItem
            neustartToolStripMenuItem.Name = "neustartToolStripMenuItem";
            resources.ApplyResources(neustartToolStripMenuItem, "neustartToolStripMenuItem");
            neustartToolStripMenuItem.Click += NeustartToolStripMenuItemClick;
            // anhaltenToolStripMenuItem
            anhaltenToolStripMenuItem.Name = "anhaltenToolStripMenuItem";
            resources.ApplyResources(anhaltenToolStripMenuItem, "anhaltenToolStripMenuItem");
            anhaltenToolStripMenuItem.Click += AnhaltenToolStripMenuItemClick;
            // startenToolStripMenuItem
            startenToolStripMenuItem.Name = "startenToolStripMenuItem";
            resources.ApplyResources(startenToolStripMenuItem, "startenToolStripMenuItem");
            startenToolStripMenuItem.Click += StartenToolStripMenuItem_Click;
            // buttonRestartAllServices
            resources.ApplyResources(buttonRestartAllServices, "buttonRestartAllServices");
            buttonRestartAllServices.Name = "buttonRestartAllServices";
            buttonRestartAllServices.UseVisualStyleBackColor = false;
            buttonRestartAllServices.Click += ButtonRestartAllServicesClick;
            // menuStrip1
            menuStrip1.ImageScalingSize = new Size(20, 20);
            menuStrip1.Items.AddRange(new ToolStripItem[] { dateiToolStripMenuItem });
            resources.ApplyResources(menuStrip1, "menuStrip1");
            menuStrip1.Name = "menuStrip1";
            // dateiToolStripMenuItem
            dateiToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[]
            {
                einstellungenToolStripMenuItem,
                inTrayMinimierenToolStripMenuItem,
                beendenToolStripMenuItem
            });
            dateiToolStripMenuItem.Name = "dateiToolStripMenuItem";
            resources.ApplyResources(dateiToolStripMenuItem, "dateiToolStripMenuItem");
            // einstellungenToolStripMenuItem
            einstellungenToolStripMenuItem.Name = "einstellungenToolStripMenuItem";
            resources.ApplyResources(einstellungenToolStripMenuItem, "einstellungenToolStripMenuItem");
            einstellungenToolStripMenuItem.Click += PropertiesToolStripMenuItemClick;
            // inTrayMinimierenToolStripMenuItem
            inTrayMinimierenToolStripMenuItem.Name = "inTrayMinimierenToolStripMenuItem";
            resources.ApplyResources(inTrayMinimierenToolStripMenuItem, "inTrayMinimierenToolStripMenuItem");
            inTrayMinimierenToolStripMenuItem.Click += InTrayMinimierenToolStripMenuItemClick;
            // beendenToolStripMenuItem
            beendenToolStripMenuItem.Name = "beendenToolStripMenuItem";
            resources.ApplyResources(beendenToolStripMenuItem, "beendenToolStripMenuItem");
            beendenToolStripMenuItem.Click += ExitToolStripMenuItemClick;
            // panel1
            panel1.BackgroundImage = Properties.Resources.window_hide_mo;
            resources.ApplyResources(panel1, "panel1");
            panel1.Name = "panel1";
            panel1.Click += Panel1Click;
            // panel2
            panel2.BackgroundImage = Properties.Resources.window_close_mo;
            resources.ApplyResources(panel2, "panel2");
            panel2.Name = "panel2";
            panel2.Click += Panel2Click;
            // panel3
            panel3.BackgroundImage = Properties.Resources.shortMenu;
            resources.ApplyResources(panel3, "panel3");
            panel3.Name = "panel3";
            panel3.Click += Panel3Click;
            // LabelVersion
            resources.ApplyResources(LabelVersion, "LabelVersion");
            LabelVersion.Name = "LabelVersion";
            // ProgressBarWorking
            resources.ApplyResources(ProgressBarWorking, "ProgressBarWorking");
            ProgressBarWorking.Name = "ProgressBarWorking";
            // panel4
            panel4.BackgroundImage = Properties.Resources.Logo;
            resources.ApplyResources(panel4, "panel4");
            panel4.Name = "panel4";
            // panel6
            panel6.BackColor = Color.FromArgb(35, 38, 40);
            panel6.Controls.Add(panel4);
            panel6.Controls.Add(panel2);
            panel6.Controls.Add(panel1);
            panel6.Controls.Add(panel3);
            resources.ApplyResources(panel6, "panel6");
            panel6.Name = "panel6";
            panel6.MouseDown += Panel6MouseDown;
            panel6.MouseMove += Panel6MouseMove;
            // labelActions
            labelActions.BackColor = Color.FromArgb(32, 32, 32);
            resources.ApplyResources(labelActions, "labelActions");
            labelActions.Name = "labelActions";
            // labelServices
            labelServices.BackColor = Color.FromArgb(32, 32, 32);
            resources.ApplyResources(labelServices, "labelServices");
            labelServices.Name = "labelServices";
            // ServiceManagerForm
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(64, 64, 64);
            ControlBox = false;
            Controls.Add(labelServices);
            Controls.Add(listViewSolneDorServices);
            Controls.Add(labelActions);
            Controls.Add(buttonRestartAllServices);
            Controls.Add(button2);
            Controls.Add(button1);
            Controls.Add(ProgressBarWorking);
            Controls.Add(LabelVersion);
            Controls.Add(panel6);
            Controls.Add(menuStrip1);
            ForeColor = Color.Silver;
            FormBorderStyle = FormBorderStyle.Fixed3D;
            MainMenuStrip = menuStrip1;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ServiceManagerForm";
            ShowInTaskbar = false;
            FormClosing += Form1FormClosing;
            Load += Form1Load;
            MouseDown += ServiceManagerForm_MouseDown;
            MouseMove += ServiceManagerFormMouseMove;
            contextMenuStripTray.ResumeLayout(false);
            contextMenuStripServiceItem.ResumeLayout(false);
            menuStrip1.ResumeLayout(false);
            menuStrip1.PerformLayout();
            panel6.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
