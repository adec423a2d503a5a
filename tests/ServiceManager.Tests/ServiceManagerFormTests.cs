using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace DorvaTro.Tests
{
  /// <summary>
  /// Each test writes service files through a Driver, opens the window, acts through buttons, menu
  /// items or private handlers found by field name, and then polls the service files until they
  /// reach the expected state. A start or stop leaves a service pending for about a second, so most
  /// checks wait through Driver.Until instead of asserting at once. Settings(n) writes the WaitTime
  /// that a restart pauses between stopping and starting. The tests share the log file and the
  /// thread's culture, which the collection setting keeps from running at the same time.
  /// </summary>
  public class ServiceManagerFormTests
  {
    private const ServiceControllerStatus Running = ServiceControllerStatus.Running;
    private const ServiceControllerStatus Stopped = ServiceControllerStatus.Stopped;

    private static string[] Rows(Driver driver)
    {
      // Joins the name column and the state column. The expected rows show names without the VMS_
      // prefix, for example "CORE Running".
      return driver.List.Items.Cast<ListViewItem>().Select(r => r.Text + " " + r.SubItems[1].Text).ToArray();
    }

    [Fact]
    public void StartListsInstalledServicesWithStateColourAndDescription()
    {
      using (Driver driver = new Driver().FourServices().Start())
      {
        ListViewItem[] rows = driver.List.Items.Cast<ListViewItem>().ToArray();
        Assert.Equal(new[] { "CORE Running", "DM Running", "MDS Stopped", "VA Running" }, Rows(driver));
        Assert.Equal(new[] { "Name", "State" }, driver.List.Columns.Cast<ColumnHeader>().Select(c => c.Text));
        // Index 2 is MDS, the only stopped row, and index 3 is VA, which is running.
        Assert.Equal(Color.Red, rows[2].ForeColor);
        Assert.Equal(Color.Green, rows[3].ForeColor);
        Assert.Equal("Indexing to retrieve searched information.", rows[2].ToolTipText);
        Assert.StartsWith("Version: ", driver.Get<Label>("LabelVersion").Text);
        // No settings file existed before Start, so the first start is expected to write one.
        Assert.True(File.Exists(driver.ConfigFile));
      }
    }

    [Fact]
    public void AutostartHidesTheWindowAndKeepsTheTrayIcon()
    {
      // The second argument is autoStart; a Driver-level check waits for the window to hide, while
      // the tray icon is expected to stay visible.
      using (Driver driver = new Driver().FourServices().Start("", true))
      {
        Assert.True(Driver.Until(() => !driver.Form.Visible, 3000));
        Assert.True(driver.Get<NotifyIcon>("notifyIconCore").Visible);
      }
    }

    [Fact]
    public void LanguageComesFromTheCultureWithEnglishFallback()
    {
      using (Driver driver = new Driver().FourServices().Start("", false, "de-de"))
      {
        Assert.Equal("Alle stoppen", driver.Get<Button>("button1").Text);
        Assert.Equal("Status", driver.List.Columns[1].Text);
        Assert.Equal("CORE Läuft", Rows(driver)[0]);
      }
      // xx-yy names no known language, so the English texts are expected.
      using (Driver driver = new Driver().FourServices().Start("", false, "xx-yy"))
      {
        Assert.Equal("Stop all", driver.Get<Button>("button1").Text);
      }
      // A neutral culture is not tried; the invariant culture of a session without LANG falls
      // back to en-us.
      Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
      using (Driver driver = new Driver().FourServices().Start("", false, "de"))
      {
        Assert.Equal("en-US", Thread.CurrentThread.CurrentUICulture.Name);
        Assert.Equal("CORE Running", Rows(driver)[0]);
      }
    }

    [Fact]
    public void CommandAtStartRunsWithoutAClickAndShowsItsBalloon()
    {
      using (Driver driver = new Driver().Service("VMS_CORE", "Stopped").Service("VMS_VA", "Stopped"))
      {
        // Built by hand rather than through Driver.Start, so the tick handler is attached before
        // Show runs the startall command.
        driver.Form = new ServiceManagerForm("startall", false, "");
        string balloon = null;
        // The balloon text is captured at the first tick of this timer; the test waits until that
        // tick has happened.
        driver.Get<System.Windows.Forms.Timer>("timerLastCommand").Tick +=
          (sender, e) => balloon = driver.Get<NotifyIcon>("notifyIconCore").BalloonTipText;
        driver.Form.Show();
        Assert.True(Driver.Until(() => balloon != null));
        Assert.Equal("Please wait while starting system...", balloon);
        Assert.Equal(Running, Driver.Status("VMS_CORE"));
        Assert.Equal(Running, Driver.Status("VMS_VA"));
      }
    }

    [Fact]
    public void StopAllStopsDmAndCoreOnceAndLogsIt()
    {
      // Measured before the test so that LogSince returns only this test's lines from the shared
      // log file.
      long log = Driver.LogLength;
      using (Driver driver = new Driver().Service("VMS_CORE", "Running").Service("VMS_DM", "Running")
        .Service("VMS_VA", "Running").Start())
      {
        driver.Get<Button>("button1").PerformClick();
        Assert.True(Driver.Until(() => Driver.Status("VMS_CORE") == Stopped
          && Driver.Status("VMS_DM") == Stopped && Driver.Status("VMS_VA") == Stopped));
        string lines = Driver.LogSince(log);
        Assert.Contains("StopThisService: Stopping VMS_DM", lines);
        // "Cannot stop" starts the message ServiceController throws when Stop meets a service that
        // is not Running, so its absence shows that no service was stopped twice.
        Assert.DoesNotContain("Cannot stop", lines);
      }
    }

    [Fact]
    public void StopAllStopsMdsWhenCoreIsNotInstalled()
    {
      // Only MDS is installed, so the expected path stops it without CORE being present.
      using (Driver driver = new Driver().Service("VMS_MDS", "Running").Start())
      {
        driver.Get<Button>("button1").PerformClick();
        Assert.True(Driver.Until(() => Driver.Status("VMS_MDS") == Stopped));
      }
    }

    [Fact]
    public void StartAllStartsTheServicesButNotMds()
    {
      using (Driver driver = new Driver().Service("VMS_CORE", "Stopped").Service("VMS_DM", "Stopped")
        .Service("VMS_MDS", "Stopped").Service("VMS_VA", "Stopped").Start())
      {
        driver.Get<Button>("button2").PerformClick();
        Assert.True(Driver.Until(() => Driver.Status("VMS_CORE") == Running
          && Driver.Status("VMS_DM") == Running && Driver.Status("VMS_VA") == Running));
        // The service files stop changing once the other three have settled, so MDS is checked
        // once, with no waiting.
        Assert.Equal(Stopped, Driver.Status("VMS_MDS"));
      }
    }

    [Fact]
    public void RestartAllWaitsWaitTimeBetweenStopAndStart()
    {
      // With WaitTime 2 the test expects the gap between all services stopped and CORE leaving
      // Stopped to exceed 1.5 s. The lower bound leaves room for the 20 ms polling steps.
      using (Driver driver = new Driver().Settings(2).FourServices().Start())
      {
        driver.Get<Button>("buttonRestartAllServices").PerformClick();
        Assert.True(Driver.Until(() => Driver.Status("VMS_CORE") == Stopped && Driver.Status("VMS_VA") == Stopped));
        DateTime stopped = DateTime.Now;
        Assert.True(Driver.Until(() => Driver.Status("VMS_CORE") != Stopped));
        Assert.True(DateTime.Now - stopped > TimeSpan.FromSeconds(1.5));
        Assert.True(Driver.Until(() => Driver.Status("VMS_CORE") == Running
          && Driver.Status("VMS_DM") == Running && Driver.Status("VMS_VA") == Running));
      }
      // Stops of services that are already stopped end at once; the restart still waits for the
      // stop of CORE and then starts all of them.
      using (Driver driver = new Driver().Settings(1).Service("VMS_Updater", "Stopped")
        .Service("VMS_UpdateSVR", "Stopped").Service("VMS_OPC", "Stopped").Service("VMS_VA", "Stopped")
        .Service("VMS_AnalyticsServer3D", "Stopped").Service("VMS_CORE", "Running").Start())
      {
        driver.Get<Button>("buttonRestartAllServices").PerformClick();
        // A 20 s limit, above the 15 s default, leaves time for six services to be stopped, to
        // wait out WaitTime and to be started one after another.
        Assert.True(Driver.Until(() => Driver.Status("VMS_Updater") == Running
          && Driver.Status("VMS_CORE") == Running, 20000));
      }
    }

    [Fact]
    public void StopCmmdbStopsOnlyMds()
    {
      using (Driver driver = new Driver().Service("VMS_CORE", "Running").Service("VMS_MDS", "Running")
        .Start("stopcmmdb"))
      {
        Assert.True(Driver.Until(() => Driver.Status("VMS_MDS") == Stopped));
        Assert.Equal(Running, Driver.Status("VMS_CORE"));
      }
    }

    [Fact]
    public void RestartOfASelectionBringsBackTheDependentsThatWereRunning()
    {
      // The later Service call overwrites DM's file as Stopped, while CORE's file still names DM
      // as its dependent.
      using (Driver driver = new Driver().Settings(1).FourServices().Service("VMS_DM", "Stopped").Start())
      {
        ToolStripMenuItem restart = driver.Get<ToolStripMenuItem>("neustartToolStripMenuItem");
        driver.Select("CORE");
        restart.PerformClick();
        Assert.True(Driver.Until(() => Driver.Status("VMS_CORE") == Stopped));
        Assert.True(Driver.Until(() => Driver.Status("VMS_CORE") == Running));
        // DM was already stopped before the restart, so the restart is expected not to start it.
        Assert.Equal(Stopped, Driver.Status("VMS_DM"));

        // Started outside the form; the row changes only when the form's monitoring notices the
        // file.
        new ServiceController("VMS_DM").Start();
        Assert.True(Driver.Until(() => Rows(driver)[1] == "DM Running"));
        driver.Select("CORE");
        restart.PerformClick();
        // Stopping CORE now stops DM first, because ServiceController.Stop stops each running
        // dependent before the service itself.
        Assert.True(Driver.Until(() => Driver.Status("VMS_DM") == Stopped));
        Assert.True(Driver.Until(() => Driver.Status("VMS_CORE") == Running && Driver.Status("VMS_DM") == Running));
        // VA was not selected, so it stays running through both restarts.
        Assert.Equal(Running, Driver.Status("VMS_VA"));
      }
      // The stops of the stopped rows end at once; VA, the last row, is still restarted.
      using (Driver driver = new Driver().Settings(1).Service("VMS_CORE", "Stopped").Service("VMS_DM", "Stopped")
        .Service("VMS_MDS", "Stopped").Service("VMS_VA", "Running").Start())
      {
        driver.Select("CORE", "DM", "MDS", "VA");
        driver.Get<ToolStripMenuItem>("neustartToolStripMenuItem").PerformClick();
        Assert.True(Driver.Until(() => Driver.Status("VMS_VA") == Stopped));
        Assert.True(Driver.Until(() => Driver.Status("VMS_VA") == Running));
      }
    }

    [Fact]
    public void StopAndStartOfASelection()
    {
      using (Driver driver = new Driver().Settings(1).FourServices().Start())
      {
        driver.Select("VA", "MDS");
        driver.Get<ToolStripMenuItem>("anhaltenToolStripMenuItem").PerformClick();
        Assert.True(Driver.Until(() => Driver.Status("VMS_VA") == Stopped));
        // CORE is not part of the selection, so it is expected to stay running.
        Assert.Equal(Running, Driver.Status("VMS_CORE"));

        // The menu is locked while a state is pending.
        Assert.True(Driver.Until(() => driver.Get<Button>("button1").Enabled));
        driver.Select("VA", "MDS");
        driver.Get<ToolStripMenuItem>("startenToolStripMenuItem").PerformClick();
        // Asserted at once, with no polling, so the test expects the click to return only after
        // both services have left StartPending.
        Assert.Equal(Running, Driver.Status("VMS_VA"));
        Assert.Equal(Running, Driver.Status("VMS_MDS"));

        // A restart with no row selected leaves nothing behind that restarts a later stop.
        driver.Select();
        driver.Get<ToolStripMenuItem>("neustartToolStripMenuItem").PerformClick();
        driver.Select("VA");
        driver.Get<ToolStripMenuItem>("anhaltenToolStripMenuItem").PerformClick();
        Assert.True(Driver.Until(() => Driver.Status("VMS_VA") == Stopped));
        // Until returning false means VA stayed stopped for the full 3 s.
        Assert.False(Driver.Until(() => Driver.Status("VMS_VA") != Stopped, 3000));
      }
    }

    [Fact]
    public void MonitoringLocksTheWindowWhilePendingAndShowsTheChange()
    {
      using (Driver driver = new Driver().FourServices().Start())
      {
        // Stopped from outside the form, so only the form's monitoring can notice the pending
        // state.
        new ServiceController("VMS_VA").Stop();
        Assert.True(Driver.Until(() => driver.Get<ProgressBar>("ProgressBarWorking").Visible));
        Assert.False(driver.Get<Button>("button1").Enabled);
        // Row 3 is VA, which is expected to show orange while its stop is pending.
        Assert.Equal(Color.Orange, driver.List.Items[3].ForeColor);

        Assert.True(Driver.Until(() => Rows(driver)[3] == "VA Stopped" && driver.Get<Button>("button1").Enabled));
        Assert.False(driver.Get<ProgressBar>("ProgressBarWorking").Visible);
        // Every row appears as "name: state" followed by a newline, in list order.
        Assert.Equal("CORE: Running\nDM: Running\nMDS: Stopped\nVA: Stopped\n",
          driver.Get<NotifyIcon>("notifyIconCore").BalloonTipText);
      }
    }

    [Fact]
    public void ColumnClickSortsAndASecondClickReverses()
    {
      using (Driver driver = new Driver().FourServices().Start())
      {
        // Column 1 is the state. The first click sorts ascending, so "Stopped" falls after the
        // three "Running" rows; the second click reverses that order.
        driver.Call("ListViewSolneDorServicesColumnClick", driver.List, new ColumnClickEventArgs(1));
        Assert.Equal("MDS Stopped", Rows(driver)[3]);
        driver.Call("ListViewSolneDorServicesColumnClick", driver.List, new ColumnClickEventArgs(1));
        Assert.Equal("MDS Stopped", Rows(driver)[0]);
      }
    }

    [Fact]
    public void SettingsAreSavedOnOkAndReadAtTheNextStartButNotOnCancel()
    {
      using (Driver driver = new Driver().FourServices().Start())
      {
        ToolStripMenuItem settings = driver.Get<ToolStripMenuItem>("einstellungenToolStripMenuItem");
        // Must be set up before PerformClick, because the click blocks in ShowDialog until the
        // timer answers the dialog.
        Driver.AnswerSettings(dialog =>
        {
          Driver.Field<CheckBox>(dialog, "checkBoxShowNotInstalled").Checked = true;
          Driver.Field<Button>(dialog, "buttonOk").PerformClick();
        });
        settings.PerformClick();
        // Eight rows are expected: the four installed services and four shown as not installed,
        // with OPC at index 6.
        Assert.True(Driver.Until(() => driver.List.Items.Count == 8));
        Assert.Equal("OPC not installed", Rows(driver)[6]);
        Assert.Contains("<ShowNotInstalled>True</ShowNotInstalled>", File.ReadAllText(driver.ConfigFile));

        Driver.AnswerSettings(dialog =>
        {
          Driver.Field<CheckBox>(dialog, "checkBoxShowNotInstalled").Checked = false;
          Driver.Field<NumericUpDown>(dialog, "numericUpDownWaitTime").Value = 3;
          Driver.Field<Button>(dialog, "buttonCancel").PerformClick();
        });
        // Read before Cancel, so a later comparison shows that the file was not rewritten.
        string saved = File.ReadAllText(driver.ConfigFile);
        settings.PerformClick();
        Assert.True(Driver.Until(() => driver.List.Items.Count == 8));
        Assert.Equal(saved, File.ReadAllText(driver.ConfigFile));

        driver.Form.Dispose();
        // Start replaces Form with a new window, which must read ShowNotInstalled from the saved
        // file to list eight rows again.
        driver.Start();
        Assert.Equal(8, driver.List.Items.Count);
      }
    }

    [Fact]
    public void WindowHidesToTheTrayShowsAgainAndExits()
    {
      using (Driver driver = new Driver().FourServices().Start())
      {
        // Calls the private click handler directly; the window is expected to hide at once, with
        // no message pumping.
        driver.Call("Panel1Click", driver.Form, EventArgs.Empty);
        Assert.False(driver.Form.Visible);
        driver.Get<ToolStripMenuItem>("toolStripMenuItemShow").PerformClick();
        Assert.True(driver.Form.Visible);
        driver.Get<ToolStripMenuItem>("toolStripMenuItemExit").PerformClick();
        // Exit is expected to dispose the form, which the message loop completes within 3 s.
        Assert.True(Driver.Until(() => driver.Form.IsDisposed, 3000));
      }
    }
  }
}
