/*
 * Starts the built program under mono as a separate process and checks its console output and its
 * effect on the service files. A child process inherits this process's environment, so a Driver
 * created first points the program at the test's folder through SCM_DIR.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using Xunit;

namespace DorvaTro.Tests
{
  /// <summary>
  /// Runs the built ServiceManager.exe under Mono, as a user starts it.
  /// </summary>
  public class ProgramTests
  {
    private static Process Run(string arguments)
    {
      // The path is quoted so that a base directory containing spaces stays a single argument.
      ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServiceManager.exe") + "\" " + arguments)
      {
        UseShellExecute = false,
        RedirectStandardOutput = true,
        RedirectStandardError = true
      };
      return Process.Start(start);
    }

    [Fact]
    public void HelpPrintsTheUsageAndEndsWithoutAWindow()
    {
      using (Process process = Run("-help stopall"))
      {
        // Standard output is read to the end before WaitForExit, so a full pipe cannot block the
        // child; blank lines are dropped before counting.
        string[] lines = process.StandardOutput.ReadToEnd().Split('\n').Where(l => l.Trim().Length > 0).ToArray();
        Assert.True(process.WaitForExit(20000));
        Assert.True(process.ExitCode == 0, process.StandardError.ReadToEnd());
        Assert.Equal(6, lines.Length);
        Assert.StartsWith("ServiceManager.exe [-help]", lines[0]);
      }
    }

    [Fact]
    public void OnlyTheLastCommandGivenRuns()
    {
      // The Driver must be created before Run, because SCM_DIR has to be set when the child
      // process inherits the environment.
      using (Driver driver = new Driver().Service("VMS_CORE", "Stopped").Service("VMS_VA", "Running"))
      using (Process process = Run("stopall startall"))
      {
        try
        {
          Assert.True(Driver.Until(() => Driver.Status("VMS_CORE") == ServiceControllerStatus.Running, 30000));
          Assert.Equal(ServiceControllerStatus.Running, Driver.Status("VMS_VA"));
        }
        finally
        {
          // Without -help the program keeps its window open, so it is killed even when an assert
          // fails.
          process.Kill();
        }
      }
    }
  }
}
