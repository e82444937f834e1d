/*
 * Shows an item's HTML inside a WebView after adding a viewport meta tag and a style block that
 * forces a sans-serif font and full-width images. CanRender claims items at Priority. Render
 * passes the item to GetHtml, which builds the markup it inserts by calling GetHeader on Header
 * and Style, so a subclass can override any of the three.
 */
using System;
using System.Text.RegularExpressions;
using PageApp.Utils;
using PageApp.Api;
using PageApp.UI.Theme;
using Xamarin.Forms;

namespace PageApp.UI
{
  public class HtmlRenderer : PageRenderer
  {
    public string Style { get; set; } = "* { font-family: sans-serif !important; } img { width: 100% !important; } ";

    public string Header { get; set; } = "<meta name=\"viewport\" content=\"width=device-width, user-scalable=no\" />";

    /// <summary>
    /// Claims only items with non-blank HTML.
    /// </summary>
    public override long CanRender(Item item, long index)
    {
      return item.Html.Blank() ? 0 : Priority;
    }

    public override View Render(Item item, Parent parent, global::Xamarin.Forms.Page page, Design design, long index)
    {
      return new WebView()
      {
        Source = GetHtml(item),
        VerticalOptions = LayoutOptions.FillAndExpand,
        HorizontalOptions = LayoutOptions.FillAndExpand
      };
    }

    public virtual string GetHeader()
    {
      return $"{Header}<style>{Style}</style>";
    }

    /// <summary>
    /// Adds the viewport meta tag and style into the HTML, choosing the insertion point by whether
    /// a head, body or html tag is present.
    /// </summary>
    public virtual HtmlWebViewSource GetHtml(Item item)
    {
      string html = item.Html;
      // The lowercased copy is used only to test for tags. The replacements run on the original
      // text with IgnoreCase, so the author's casing is kept.
      string lower = html.ToLower();
      if (lower.Contains("</head>"))
      {
        // Regex.Replace inserts the header before every "</head>" match, not only the first.
        html = Regex.Replace(html, "</head>", tag => GetHeader() + tag.Value, RegexOptions.IgnoreCase);
      }
      else if (lower.Contains("<body"))
      {
        // Example: "<body class=x>hi</body>" becomes "<head>" + header + "</head><body
        // class=x>hi</body>".
        html = Regex.Replace(html, "<body", tag => "<head>" + GetHeader() + "</head>" + tag.Value, RegexOptions.IgnoreCase);
      }
      else if (lower.Contains("<html"))
      {
        html = Regex.Replace(html, "<html[^>]*>", tag => tag.Value + "<head>" + GetHeader() + "</head>", RegexOptions.IgnoreCase);
      }
      else
      {
        // A bare fragment such as "<p>hi</p>" is wrapped in a full html, head and body document.
        html = "<html><head>" + GetHeader() + "</head><body>" + html + "</body></html>";
      }
      return new HtmlWebViewSource { Html = html };
    }
  }
}
