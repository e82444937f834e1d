/*
 * Icon-and-title renderer that claims items whose parent is a MasterItem, scoring 3 for them and 0
 * for all others.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using PageApp.Api;
using PageApp.Api.Android;
using PageApp.UI.Theme;
using PageApp.Utils;
using PageApp.Xamarin;
using Xamarin.Forms;

namespace PageApp.UI
{
  public class MenuCellRenderer : SimpleCellRenderer
  {
    public override long CanRender(Item item, long index)
    {
      return item.Parent != null && item.Parent is MasterItem ? 3 : 0;
    }
  }
}
