/*
 * Saves and loads two configuration objects as an XML file under the user's local application data
 * folder, using a DataSet with one table per object. Write builds a table named by each constant,
 * adds fixed columns and one row of string values, then writes the file. Read loads that file and
 * fills the ref parameters from the first row of each table. The column names, including
 * "ShowBallon", must match exactly in both methods, or Read fails with an exception.
 */
using System;
using System.Data;
using System.IO;

namespace DorvaTro
{
  public static class ConfigFileHandler
  {
    private const string CONFIG_FILE_NAME = "ServiceManager.xml";
    private const string SSM_NAME  = "SSMCONF";
    private const string STS_NAME = "STSCONF";

    private static string GetConfigFolder()
    {
      string specialPath = "";

      // If the special folder lookup throws, the path falls back to a relative "SolneDor\conf"
      // under the working directory.
      try
      {
        specialPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
      }
      catch (Exception)
      {
      }
      return Path.Combine(specialPath, "SolneDor", "conf");
    }

    private static string GetConfigFileFullName()
    {
      return Path.Combine(GetConfigFolder(), CONFIG_FILE_NAME);
    }

    public static bool ConfigFileExists { get { return File.Exists(GetConfigFileFullName()); } }

    public static void Read(ref SSMConfig ssmConfig, ref STSConfig stsConfig)
    {
      DataSet dataSet = new DataSet();
      dataSet.ReadXml(GetConfigFileFullName());
      // The SSM table has one column, so index 0 is AutoHide; bool.Parse accepts the "True" or
      // "False" that Write stores, and this line throws if the file, table or row is missing.
      ssmConfig.AutoHide = bool.Parse(dataSet.Tables[SSM_NAME].Rows[0].ItemArray[0].ToString());

      DataRow stsRow = dataSet.Tables[STS_NAME].Rows[0];

      stsConfig.Name = stsRow["Name"].ToString();
      stsConfig.IP = stsRow["IP"].ToString();
      // int.Parse throws a FormatException if the stored WaitTime is not a whole number, and the
      // fields set on earlier lines keep their new values.
      stsConfig.WaitTime = int.Parse(stsRow["WaitTime"].ToString());
      stsConfig.ShowBalloon = bool.Parse(stsRow["ShowBallon"].ToString());
      stsConfig.ShowNotInstalled = bool.Parse(stsRow["ShowNotInstalled"].ToString());
      stsConfig.UserName = stsRow["Username"].ToString();
      stsConfig.Password = stsRow["Password"].ToString();
    }

    public static void Write(ref SSMConfig ssmConfig, ref STSConfig stsConfig)
    {
      DataSet dataSet = new DataSet("ServiceManager");
      // The table names come from the same constants Read uses to find the tables again.
      dataSet.Tables.Add(SSM_NAME);
      dataSet.Tables.Add(STS_NAME);
      dataSet.Tables[SSM_NAME].Columns.Add("AutoHide");
      dataSet.Tables[STS_NAME].Columns.Add("Name");
      dataSet.Tables[STS_NAME].Columns.Add("IP");
      dataSet.Tables[STS_NAME].Columns.Add("WaitTime");
      dataSet.Tables[STS_NAME].Columns.Add("ShowBallon");
      dataSet.Tables[STS_NAME].Columns.Add("ShowNotInstalled");
      dataSet.Tables[STS_NAME].Columns.Add("Username");
      dataSet.Tables[STS_NAME].Columns.Add("Password");

      // Each value is stored as text, which Read parses back into bool or int.
      dataSet.Tables[SSM_NAME].Rows.Add(new object[]
      {
        ssmConfig.AutoHide.ToString(),
      });
      dataSet.Tables[STS_NAME].Rows.Add(new object[]
      {
        stsConfig.Name,
        stsConfig.IP,
        stsConfig.WaitTime.ToString(),
        stsConfig.ShowBalloon.ToString(),
        stsConfig.ShowNotInstalled.ToString(),
        stsConfig.UserName,
        stsConfig.Password
      });

      string configPath = GetConfigFolder();
      // The relative fallback path "SolneDor\conf" is 13 characters long, so when the special
      // folder lookup fails, nothing is written and no error is raised.
      if (configPath.Length > 15)
      {
        if (!Directory.Exists(configPath))
        {
          Directory.CreateDirectory(configPath);
        }
        dataSet.WriteXml(GetConfigFileFullName());
      }
    }
  }
}
