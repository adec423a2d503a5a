// Stand-in for the Windows service control manager behind System.ServiceProcess, which these
// machines lack; compiled in its place where the OS is not Windows. Only the members that
// ServiceManager calls. Each installed service is a file named by its service name in the folder
// $SCM_DIR (default: scm under the temp folder): line 1 its status, line 2 its dependent services
// separated by spaces, line 3 the time at which a pending state ends.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;

namespace System.ServiceProcess
{
  public enum ServiceControllerStatus
  {
    Stopped = 1,
    StartPending = 2,
    StopPending = 3,
    Running = 4,
    ContinuePending = 5,
    PausePending = 6,
    Paused = 7
  }

  public class ServiceController
  {
    private static readonly TimeSpan PendingTime = TimeSpan.FromSeconds(1);
    private static readonly object FileLock = new object();

    private readonly string _name;
    private ServiceControllerStatus? _status;

    public ServiceController(string name)
    {
      _name = name;
    }

    public string DisplayName { get { return _name; } }

    public bool CanStop { get { return ReadState().Status == ServiceControllerStatus.Running; } }

    public ServiceControllerStatus Status
    {
      get
      {
        if (_status == null)
          _status = ReadState().Status;
        return _status.Value;
      }
    }

    public ServiceController[] DependentServices
    {
      get { return ReadState().Dependents.Select(name => new ServiceController(name)).ToArray(); }
    }

    public void Refresh()
    {
      _status = null;
    }

    public void Start()
    {
      lock (FileLock)
      {
        State state = ReadState();
        if (state.Status != ServiceControllerStatus.Stopped)
          throw new InvalidOperationException("Cannot start service " + _name + ": it is " + state.Status + ".");
        WriteState(ServiceControllerStatus.StartPending, state.Dependents);
      }
      Refresh();
    }

    public void Stop()
    {
      State state = ReadState();
      if (state.Status != ServiceControllerStatus.Running)
        throw new InvalidOperationException("Cannot stop service " + _name + ": it is " + state.Status + ".");
      foreach (ServiceController dependent in DependentServices)
      {
        if (dependent.Exists && dependent.Status == ServiceControllerStatus.Running)
        {
          dependent.Stop();
          dependent.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
        }
      }
      lock (FileLock)
      {
        WriteState(ServiceControllerStatus.StopPending, ReadState().Dependents);
      }
      Refresh();
    }

    public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
    {
      DateTime end = DateTime.UtcNow + timeout;
      Refresh();
      while (Status != desiredStatus)
      {
        if (DateTime.UtcNow > end)
          throw new TimeoutException("Service " + _name + " did not reach " + desiredStatus + " in time.");
        Thread.Sleep(100);
        Refresh();
      }
    }

    private static string Folder
    {
      get
      {
        string folder = Environment.GetEnvironmentVariable("SCM_DIR");
        return string.IsNullOrEmpty(folder) ? Path.Combine(Path.GetTempPath(), "scm") : folder;
      }
    }

    private string FileName { get { return Path.Combine(Folder, _name); } }

    private bool Exists { get { return File.Exists(FileName); } }

    private class State
    {
      public ServiceControllerStatus Status;
      public string[] Dependents;
    }

    /// <summary>
    /// Reads the service's file; a pending state whose time is over becomes its end state.
    /// </summary>
    private State ReadState()
    {
      if (!Exists)
        throw new InvalidOperationException("Service " + _name + " was not found on computer '.'.");
      lock (FileLock)
      {
        string[] lines = File.ReadAllLines(FileName);
        State state = new State
        {
          Status = (ServiceControllerStatus)Enum.Parse(typeof(ServiceControllerStatus), lines[0].Trim(), true),
          Dependents = lines.Length > 1 ? lines[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries) : new string[0]
        };
        if (IsPending(state.Status) && lines.Length > 2 && DateTime.UtcNow >= DateTime.Parse(lines[2], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind))
        {
          state.Status = state.Status == ServiceControllerStatus.StartPending ? ServiceControllerStatus.Running : ServiceControllerStatus.Stopped;
          WriteState(state.Status, state.Dependents);
        }
        return state;
      }
    }

    private static bool IsPending(ServiceControllerStatus status)
    {
      return status == ServiceControllerStatus.StartPending || status == ServiceControllerStatus.StopPending;
    }

    private void WriteState(ServiceControllerStatus status, IEnumerable<string> dependents)
    {
      List<string> lines = new List<string> { status.ToString(), string.Join(" ", dependents) };
      if (IsPending(status))
        lines.Add(DateTime.UtcNow.Add(PendingTime).ToString("o", CultureInfo.InvariantCulture));
      // Written beside and moved over, so another process never reads a half-written file.
      File.WriteAllLines(FileName + ".tmp", lines);
      File.Replace(FileName + ".tmp", FileName, null);
    }
  }
}
