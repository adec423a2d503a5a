// Stand-in for the maker's SolneDor.Base library, which is not available here: only the members
// that ServiceManager calls. Logging hands on to log4net.
using System;
using System.Globalization;
using System.IO;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;

namespace SolneDor.Base
{
  public interface ILogger
  {
    void Error(string method, string message);
    void Warn(string method, string message);
    void Info(string method, string message);
  }

  public static class LoggerFactory
  {
    public static ILogger GetLogger(Type type)
    {
      return new Log4NetLogger(LogManager.GetLogger(type));
    }

    /// <summary>
    /// Configures log4net from configFile when that file exists, else appends to logFile.
    /// </summary>
    public static void InitFromFileOrDefault(string configFile, string logFile)
    {
      if (File.Exists(configFile))
      {
        XmlConfigurator.Configure(new FileInfo(configFile));
        return;
      }
      Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(logFile)));
      PatternLayout layout = new PatternLayout("%date %-5level %logger %message%newline");
      layout.ActivateOptions();
      FileAppender appender = new FileAppender { File = logFile, AppendToFile = true, Layout = layout };
      appender.ActivateOptions();
      log4net.Repository.ILoggerRepository repository = LogManager.GetRepository(typeof(LoggerFactory).Assembly);
      repository.ResetConfiguration();
      BasicConfigurator.Configure(repository, appender);
    }

    private class Log4NetLogger : ILogger
    {
      private readonly ILog _log;

      public Log4NetLogger(ILog log)
      {
        _log = log;
      }

      public void Error(string method, string message) { _log.Error(method + ": " + message); }
      public void Warn(string method, string message) { _log.Warn(method + ": " + message); }
      public void Info(string method, string message) { _log.Info(method + ": " + message); }
    }
  }

  public static class LocalizationHelper
  {
    /// <summary>
    /// True when the current UI culture names both language and country, such as en-us or de-de.
    /// </summary>
    public static bool IsValidCulture()
    {
      CultureInfo culture = CultureInfo.CurrentUICulture;
      return !culture.IsNeutralCulture && !culture.Equals(CultureInfo.InvariantCulture);
    }
  }

  public static class EnvironmentUtils
  {
    public static string GetInstallationDirectory()
    {
      return AppDomain.CurrentDomain.BaseDirectory;
    }
  }

  public static class FileUtils
  {
    public static string CombinePath(params string[] parts)
    {
      return Path.Combine(parts);
    }
  }
}
