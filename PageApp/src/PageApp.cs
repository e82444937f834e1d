using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using PageApp.Api;
using PageApp.UI;
using PageApp.Utils;
using PageApp.Xamarin;
using Xamarin.Forms;

namespace PageApp
{
  public static class Theme
  {
    /// <summary>How cells look, combined with |: TextOnlyIcon lets items with an icon but no image
    /// show the icon, TwoLine wraps cell titles to two lines, Center centres them.</summary>
    [Flags]
    public enum CellDisplay { TextOnlyIcon = 1, TwoLine = 2, Center = 4 }
  }

  public class PageApp
  {
    public static UI.Theme.Design Design = new UI.Theme.Design();
    public static Application Application;
    public static Assembly Assembly;

    /// <summary>Days that a loaded image stays cached; 0 turns caching off.</summary>
    public static int ImageCache = 1;

    public static List<CellRenderer> CellRenderers = new List<CellRenderer>();
    public static List<PageRenderer> PageRenderers = new List<PageRenderer>();

    /// <summary>Keeps the application and the assembly that holds its images, and registers the
    /// renderers; a tie in CanRender goes to the one registered first.</summary>
    public static void Init(Application application, Assembly assembly)
    {
      Application = application;
      Assembly = assembly;
      PlatformUtilsInterface.Instance.Init();
      CellRenderers = new List<CellRenderer> { new MenuCellRenderer(), new AppCellRenderer(), new SimpleCellRenderer(), new TextCellRenderer() };
      PageRenderers = new List<PageRenderer> { new HtmlRenderer(), new SimpleHeaderRenderer(), new UI.WebViewRenderer() };
    }

    /// <summary>The root item's Parent, its page inside the app's navigation bar.</summary>
    public static Parent Start(Item item)
    {
      Parent parent = new Parent(item);
      CustomNavigationPage navigation = new CustomNavigationPage { BarBackgroundColor = Design.BarColor, BarTextColor = Design.BarTextColor };
      navigation.PushAsync(parent.Page);
      parent.Page = navigation;
      return parent;
    }

    /// <summary>The image URL that an API URL leads to, after its redirects.</summary>
    public static async Task<string> LoadImage(string apiUrl)
    {
      using HttpClient client = new HttpClient();
      using HttpResponseMessage response = await client.GetAsync(apiUrl, HttpCompletionOption.ResponseHeadersRead);
      return response.RequestMessage.RequestUri.ToString();
    }
  }
}

namespace PageApp.UI
{
  public class PageApp : global::PageApp.PageApp
  {
    /// <summary>The embed that was built last.</summary>
    public static AdvancedWebView CurrentWebView;

    /// <summary>Added to each link that a web page opens.</summary>
    public static string WebViewSuffix = "";

    public static string UserAgent = "Mozilla/5.0 (Linux; Android) PageApp";

    /// <summary>An image embedded in the app's assembly, by file name; null where there is none.</summary>
    public static ImageSource GetImage(string name) =>
      name.Blank() || Assembly?.GetManifestResourceInfo(name) == null ? null : ImageSource.FromResource(name, Assembly);
  }
}
