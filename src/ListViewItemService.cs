/*
 * A list row that links back to the service it shows.
 */
using System.Windows.Forms;

namespace DorvaTro
{
  public class ListViewItemService : ListViewItem
  {
    public SolneDorService ParentService;
    public ListViewItemService() : base() { }
  }
}
