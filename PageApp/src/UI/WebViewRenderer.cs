/*
 * Shows an item's link as a live page in an AdvancedWebView. It appends the app-wide WebViewSuffix
 * to the link and sends the app's UserAgent.
 */
using PageApp.Api;
using PageApp.Utils;
using PageApp.UI.Theme;
using PageApp.Xamarin;
using Xamarin.Forms;

namespace PageApp.UI
{
  public class WebViewRenderer : PageRenderer
  {
    public override long CanRender(Item item, long index)
    {
      // Returns 0 without a link, 10 when HandleLinks is 1 so it wins over lower-priority
      // renderers, and 1 otherwise.
      return item.Link.Blank() ? 0 : item.HandleLinks == 1 ? 10 : 1;
    }

    public override View Render(Item item, Parent parent, global::Xamarin.Forms.Page page, Design design, long index)
    {
      // The suffix is joined directly onto the link text, with no separator added.
      return new AdvancedWebView
      {
        Source = item.Link + PageApp.WebViewSuffix,
        VerticalOptions = LayoutOptions.FillAndExpand,
        HorizontalOptions = LayoutOptions.FillAndExpand,
        UserAgent = PageApp.UserAgent
      };
    }
  }
}
