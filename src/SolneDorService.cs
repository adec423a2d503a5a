/*
 * Wraps one Windows service, found by name, with a short display name and a description, and
 * reports its state as a line of text or as a colored list row. Init creates the ServiceController
 * and checks that the service exists; if this throws, the service is flagged NotInstalled and
 * later calls skip all status queries. The words for running and stopped come from the same
 * resource set Machine uses, and the English defaults stay in place if the lookup throws.
 */
using System.Resources;
using System.ServiceProcess;
using SolneDor.Base;
using System.Windows.Forms;
using System.Drawing;

namespace DorvaTro
{
  public class SolneDorService
  {
    private static readonly ILogger Log = LoggerFactory.GetLogger(typeof(SolneDorService));

    public string Name;

    public string NameShort;
    public string Description;

    public ServiceController Service;

    public static string ResName = typeof(ServiceManagerForm).Namespace + ".ServiceManagerResource";
    public static ResourceManager Resources = new ResourceManager(ResName, typeof(ServiceManagerForm).Assembly);

    public bool NotInstalled = false;
    public ServiceControllerStatus OldStatus = ServiceControllerStatus.Stopped;

    public SolneDorService(string name, string nameshort, string description)
    {
      Name = name;
      NameShort = nameshort;
      Description = description;
    }

    public bool Init()
    {
      bool retVal = false;
      try
      {
        Service = new ServiceController(Name);
        // Creating the ServiceController does not check that the service exists, but reading
        // CanStop queries it and throws if the service is absent, which is what sets NotInstalled.
        retVal = Service.CanStop;
      }
      catch { NotInstalled = true; }
      return retVal;
    }

    public string GetServiceAsBText()
    {
      string running = "running";
      string stopped = "stopped";
      try
      {
        running = Resources.GetString("StringRunning");
        stopped = Resources.GetString("StringStopped");
      }
      catch (System.Exception x)
      {
        Log.Error("GetServiceAsBText", x.GetType().Name + " reading text ressources: " + x.Message + "\n" + x.Source + "\n" + x.StackTrace);
      }
      // Any status other than Running, including pending or paused states, is reported as stopped;
      // for example, a running CORE gives "CORE: running\n".
      return (NotInstalled ? "" : (
        NameShort + ": " + (Service.Status == ServiceControllerStatus.Running ? running + "\n" : stopped + "\n")
        ));
    }

    public ListViewItemService GetServiceAsListViewItem(bool showNotInstalled)
    {
      // Returns null only when the service is missing and hidden; an installed service always gets
      // a row.
      if (!showNotInstalled && NotInstalled)
        return null;

      string running = "running";
      string stopped = "stopped";
      try
      {
        running = Resources.GetString("StringRunning");
        stopped = Resources.GetString("StringStopped");
      }
      catch (System.Exception x)
      {
        Log.Error("GetServiceAsListViewItem", x.GetType().Name + " reading text ressources: " + x.Message + "\n" + x.Source + "\n" + x.StackTrace);
      }


      ListViewItemService lvsi = new ListViewItemService();
      lvsi.Text = NameShort;
      lvsi.Name = NameShort;
      lvsi.ToolTipText = Description;
      lvsi.ParentService = this;

      if (NotInstalled)
      {
        // Service is not read on this branch, because it can be null when the constructor threw.
        lvsi.SubItems.Add("not installed");
        lvsi.ForeColor = SystemColors.WindowText;
      }
      else
      {
        lvsi.SubItems.Add((Service.Status == ServiceControllerStatus.Running ? running : stopped));
        // A running service shows green and a stopped one red; any other status, such as a pending
        // or paused state, shows orange, while its text still says stopped.
        lvsi.ForeColor = (Service.Status == ServiceControllerStatus.Running ? Color.Green
          : (Service.Status == ServiceControllerStatus.Stopped ? Color.Red : Color.Orange)
          );
      }

      return lvsi;
    }
  }
}
