/*
 * Gives each test its own folder of service files and its own settings folder, and drives the
 * window inside the test process. Setting SCM_DIR makes every ServiceController read and write its
 * service files under Root. Reflection reaches the form's private controls and handlers. Until
 * pumps the WinForms message loop while it waits, because the form and its timers run only while
 * messages are handled.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// Every test sets the process-wide SCM_DIR and XDG_DATA_HOME, so none may run beside another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DorvaTro.Tests
{
  /// <summary>
  /// Gives one test its own service-control folder and settings folder, and drives a
  /// ServiceManagerForm in this process.
  /// </summary>
  internal sealed class Driver : IDisposable
  {
    /// <summary>
    /// A fresh GUID per Driver keeps two tests from ever sharing a folder; Dispose deletes the
    /// whole tree.
    /// </summary>
    public readonly string Root = Path.Combine(Path.GetTempPath(), "smtest-" + Guid.NewGuid().ToString("N"));
    public ServiceManagerForm Form;
    /// <summary>
    /// Saved at construction so that Dispose can restore them after a test or the form changes the
    /// thread's cultures.
    /// </summary>
    private readonly CultureInfo _culture = Thread.CurrentThread.CurrentCulture;
    private readonly CultureInfo _uiCulture = Thread.CurrentThread.CurrentUICulture;

    public Driver()
    {
      Directory.CreateDirectory(ScmDir);
      // ServiceController reads this variable each time it builds a path, so it must be set before
      // any service is touched.
      Environment.SetEnvironmentVariable("SCM_DIR", ScmDir);
      Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Root, "data"));
    }

    public string ScmDir { get { return Path.Combine(Root, "scm"); } }

    /// <summary>
    /// Tests expect the form to keep its settings at this path under the XDG_DATA_HOME set above.
    /// </summary>
    public string ConfigFile { get { return Path.Combine(Root, "data", "SolneDor", "conf", "ServiceManager.xml"); } }

    public static string LogFile { get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log", "ServiceManager.log"); } }

    public Driver Service(string name, string status, string dependents = "")
    {
      // Writes only the status line and the space-separated dependents, with no third line. The
      // service therefore never starts out pending, and the status must be an enum name, such as
      // "Running".
      File.WriteAllText(Path.Combine(ScmDir, name), status + "\n" + dependents + "\n");
      return this;
    }

    /// <summary>CORE (Running, DM its dependent), DM (Running), MDS (Stopped), VA (Running).</summary>
    public Driver FourServices()
    {
      return Service("VMS_CORE", "Running", "VMS_DM").Service("VMS_DM", "Running")
        .Service("VMS_MDS", "Stopped").Service("VMS_VA", "Running");
    }

    public static ServiceControllerStatus Status(string name)
    {
      // A new controller reads the file afresh; that read also turns a pending state whose time is
      // over into its end state.
      return new ServiceController(name).Status;
    }

    /// <summary>Opens the window as Program does and waits for the first list.</summary>
    public Driver Start(string command = "", bool autoStart = false, string culture = "")
    {
      Form = new ServiceManagerForm(command, autoStart, culture);
      Form.Show();
      // The result of Until is not checked, so a list still empty after 3 s lets the test go on.
      Until(() => List.Items.Count > 0, 3000);
      return this;
    }

    public ListView List { get { return Get<ListView>("listViewSolneDorServices"); } }

    public T Get<T>(string field)
    {
      return Field<T>(Form, field);
    }

    public static T Field<T>(object owner, string field)
    {
      // Looks only at the runtime type's private instance fields; a wrong name yields null, and
      // the call then throws NullReferenceException.
      return (T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
    }

    /// <summary>Writes the settings file that the next Start reads.</summary>
    public Driver Settings(int waitTime)
    {
      SSMConfig ssmConfig = new SSMConfig();
      STSConfig stsConfig = new STSConfig { WaitTime = waitTime };
      ConfigFileHandler.Write(ref ssmConfig, ref stsConfig);
      return this;
    }

    /// <summary>Answers the settings dialog once it is open inside the modal loop.</summary>
    public static void AnswerSettings(Action<PropertiesForm> answer)
    {
      // A WinForms timer ticks only while a message loop runs, which here is the loop inside
      // ShowDialog. It polls every 100 ms and is disposed before answer runs, so answer runs only
      // once.
      System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
      timer.Tick += (sender, e) =>
      {
        PropertiesForm dialog = Application.OpenForms.OfType<PropertiesForm>().FirstOrDefault();
        if (dialog == null)
          return;
        timer.Dispose();
        answer(dialog);
      };
      timer.Start();
    }

    public void Call(string method, params object[] args)
    {
      // Exceptions from the handler arrive wrapped in TargetInvocationException.
      Form.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form, args);
    }

    public void Select(params string[] names)
    {
      foreach (ListViewItem item in List.Items)
        item.Selected = Array.IndexOf(names, item.Text) >= 0;
    }

    /// <summary>Runs the message loop until done() holds or the time is up.</summary>
    public static bool Until(Func<bool> done, int milliseconds = 15000)
    {
      DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
      while (DateTime.Now < end)
      {
        Application.DoEvents();
        if (done())
          return true;
        Thread.Sleep(20);
      }
      // One last check after the deadline, so a condition that holds only at the end still counts.
      return done();
    }

    public static string LogSince(long length)
    {
      // FileShare.ReadWrite lets the file be read while log4net still holds it open for appending.
      using (FileStream stream = new FileStream(LogFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
      using (StreamReader reader = new StreamReader(stream))
      {
        // Skipping the length taken earlier returns only the lines written since then.
        stream.Seek(length, SeekOrigin.Begin);
        return reader.ReadToEnd();
      }
    }

    public static long LogLength { get { return File.Exists(LogFile) ? new FileInfo(LogFile).Length : 0; } }

    public void Dispose()
    {
      if (Form != null)
        Form.Dispose();
      Thread.CurrentThread.CurrentCulture = _culture;
      Thread.CurrentThread.CurrentUICulture = _uiCulture;
      Directory.Delete(Root, true);
    }
  }
}
