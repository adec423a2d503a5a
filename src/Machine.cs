/*
 * Manages a fixed group of eight Windows service wrappers: it creates and initializes them,
 * refreshes their status, builds a text summary and fills a ListView. Init must run before any
 * other method, because until then Items holds only nulls. Items builds a fresh list on each call
 * in one fixed order, and that order sets both the summary text and the row order.
 * ShowNotInstalled in MyConfigurationData decides whether services that were not found still get a
 * row.
 */
using System.Collections.Generic;
using System.Resources;
using SolneDor.Base;
using System.Windows.Forms;

namespace DorvaTro
{
  public class Machine
  {
    private static readonly ILogger Log = LoggerFactory.GetLogger(typeof(Machine));

    public SolneDorService UPDATER;
    public SolneDorService UPDATESVR;
    public SolneDorService CORE;
    public SolneDorService VA;
    public SolneDorService DM;
    public SolneDorService MDS;
    public SolneDorService OPC;
    public SolneDorService AS3D;

    public static string ResName = typeof(ServiceManagerForm).Namespace + ".ServiceManagerResource";
    public static ResourceManager Resources = new ResourceManager(ResName, typeof(ServiceManagerForm).Assembly);

    public STSConfig MyConfigurationData = new STSConfig();

    public List<SolneDorService> Items
    {
      get
      {
        // This order, not the order of the field declarations, is the display order; adding a
        // service means adding it both here and in Init.
        return new List<SolneDorService>() { CORE, DM, MDS, VA, UPDATER, UPDATESVR, OPC, AS3D };
      }
    }

    public void Init()
    {
      UPDATER = new SolneDorService("VMS_Updater", "Update", Resources.GetString("StringServiceDescriptionUpdater"));
      UPDATESVR = new SolneDorService("VMS_UpdateSVR", "UpdateSVR", Resources.GetString("StringServiceDescriptionUpdateServer"));
      VA = new SolneDorService("VMS_VA", "VA", Resources.GetString("StringServiceDescriptionVA"));
      DM = new SolneDorService("VMS_DM", "DM", Resources.GetString("StringServiceDescriptionCM"));
      CORE = new SolneDorService("VMS_CORE", "CORE", Resources.GetString("StringServiceDescriptionENT"));
      MDS = new SolneDorService("VMS_MDS", "MDS", Resources.GetString("StringServiceDescriptionMDB"));
      OPC = new SolneDorService("VMS_OPC", "OPC", Resources.GetString("StringServiceDescriptionOPC"));
      AS3D = new SolneDorService("VMS_AnalyticsServer3D", "Analytics3D", Resources.GetString("StringServiceDescriptionAnalytics3D"));

      // The bool that Init returns is ignored here; a service that cannot be found marks itself
      // NotInstalled instead.
      foreach (SolneDorService service in Items)
        service.Init();
    }

    public void RefreshStates()
    {
      foreach (SolneDorService service in Items)
      {
        try
        {
          // Services marked NotInstalled are skipped because their controller can be null or
          // unusable; any other exception is logged and the loop goes on to the next service.
          if (!service.NotInstalled)
            service.Service.Refresh();
        }
        catch (System.Exception x)
        {
          Log.Error("RefreshStates", x.GetType().Name + " refreshing states: " + x.Message + "\n" + x.Source + "\n" + x.StackTrace);
        }
      }
    }

    public string GetAllServicesAsBText()
    {
      string retVal = "";
      foreach (SolneDorService service in Items)
      {
        string tmp = service.GetServiceAsBText();
        // A service that is not installed returns an empty string, so this length check leaves it
        // out of the summary.
        if (tmp.Length > 2)
          retVal += tmp;
      }
      return retVal;
    }

    public void UpdateListView(ListView lv)
    {
      lv.Items.Clear();

      //prepare the new set of list items
      AddServicesToListView(lv);
    }

    public void AddServicesToListView(ListView lv)
    {
      ListViewItem lvi;
      foreach (SolneDorService service in Items)
      {
        // A null result means the service is hidden because it is not installed and
        // ShowNotInstalled is false.
        lvi = service.GetServiceAsListViewItem(MyConfigurationData.ShowNotInstalled);
        if (lvi != null)
          lv.Items.Add(lvi);
      }
    }
  }
}
