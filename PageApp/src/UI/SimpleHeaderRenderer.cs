/*
 * Builds the top of an item's detail page: GetHeaderView picks a media header and GetContentView
 * builds the text block below it. A YouTube or Vimeo item with raw data gets a video player.
 * Failing that, an item with an embed URL gets a web view, and then an item with an image gets a
 * 16:9 image; otherwise the header is null. Both GetEmbed overloads store the new web view in
 * PageApp.CurrentWebView, so the latest one replaces the earlier one. They also send click JSON to
 * CheckClick. GetContentView adds the title, section and date, rating and price, and body rows
 * according to the page display values.
 */
using System;
using System.Threading.Tasks;
using PageApp.Api;
using PageApp.Api.YouTube;
using PageApp.Api.Vimeo;
using PageApp.Utils;
using PageApp.UI.Theme;
using PageApp.Xamarin;
using Xamarin.Essentials;
using Xamarin.Forms;
using Newtonsoft.Json.Linq;

namespace PageApp.UI
{
  public class SimpleHeaderRenderer : HeaderRenderer
  {
    /// <summary>
    /// A value of -1 means no per-renderer setting, so GetHyperlink falls back to design.Hyperlink.
    /// </summary>
    public long Hyperlink = -1L;

    /// <summary>
    /// This field is static, so changing it affects every embed created afterwards by any instance.
    /// </summary>
    public static int WebViewMode = AdvancedWebView.DOMAIN;

    /// <summary>
    /// This overload loads raw embed HTML, wrapped with the design's body background color, instead
    /// of loading a URL.
    /// </summary>
    public static AspectFrame GetEmbed(Item item, string embed, Theme.Design design)
    {
      AdvancedWebView webview = new AdvancedWebView
      {
        Source = new HtmlWebViewSource { Html = HtmlUtils.Wrap(embed, design.BodyBackgroundColor.ToHex()) },
        BackgroundColor = Color.Transparent,
        AllowScroll = false,
        TransparentBackround = true,
        Mode = WebViewMode
      };
      webview.WebViewClicked += (sender, e) =>
      {
        CheckClick(item, e.Json);
      };
      PageApp.CurrentWebView = webview;
      return webview.AspectFrame();
    }

    private static void TapGestureRecognizer_Tapped(object sender, EventArgs e)
    {
      System.Console.WriteLine(e.GetType().ToString());
    }

    /// <summary>
    /// CheckClick opens the item's link when the clicked element's className contains
    /// ytp-title-link. Any exception from parsing or from that check is printed and swallowed, so a
    /// bad payload only logs.
    /// </summary>
    private static void CheckClick(Item item, string json)
    {
      try
      {
        JObject parsed = JsonUtils.ParseObject(json);
        if (JsonUtils.GetString(parsed, "className").Contains("ytp-title-link"))
        {
          PlatformUtilsInterface.OpenUrl(item.Link);
        }
      }
      catch (Exception ex)
      {
        Console.WriteLine(ex.Message);
        Console.WriteLine(ex.StackTrace);
      }
    }

    /// <summary>
    /// This overload loads the URL directly and also records it as Original on the web view.
    /// </summary>
    public static AspectFrame GetEmbed(Item item, string url, string embed, Theme.Design design)
    {
      AdvancedWebView webview = new AdvancedWebView
      {
        Source = url,
        BackgroundColor = Color.Transparent,
        AllowScroll = false,
        TransparentBackround = true,
        Mode = WebViewMode,
        Original = url
      };
      webview.WebViewClicked += (sender, e) =>
      {
        CheckClick(item, e.Json);
      };
      PageApp.CurrentWebView = webview;
      return webview.AspectFrame();
    }

    public VideoComponent Video;

    /// <summary>
    /// The optional data is awaited before the URLs are read. StreamUrl is preferred over FileUrl,
    /// and if both are null the video source is left unchanged. The method returns true in every
    /// case.
    /// </summary>
    public async Task<bool> SetSource(Item item)
    {
      await item.LoadOptional();
      if (item.StreamUrl != null)
      {
        Video.Source = new Uri(item.StreamUrl);
      }
      else if (item.FileUrl != null)
      {
        Video.Source = new Uri(item.FileUrl);
      }
      return true;
    }

    public override View GetHeaderView(Item item, Parent parent, global::Xamarin.Forms.Page page, Theme.Design design)
    {
      if (item.IsSingle && item.HasRaw)
      {
        if (item is YouTubeVideo || item is VimeoVideo)
        {
          Video = new VideoComponent(this, design)
          {
            AspectRatio = 16d/9,
            Width = 0,
            Thumbnail = item.Image,
            Navigation = parent.Navigation
          };
          // SetSource is not awaited, so the player view is returned at once and its source is set
          // later, once loading completes.
          SetSource(item);
          return Video.View;
        }
      }
      // Only reached when the video case did not apply.
      if (item.IsSingle && !item.EmbedUrl.Blank())
      {
        return GetEmbed(item, item.EmbedUrl, item.Embed, design);
      }
      if (item.IsSingle && !item.Image.Blank())
      {
        ImageComponent imagecomponent = new ImageComponent(this, design)
        {
          Url = item.Image,
          AspectRatio = 16d/9,
          Width = 0,
          Corners = 0
        };
        return imagecomponent.View;
      }
      return null;
    }

    /// <summary>
    /// Resolves the hyperlink mode. For example, Hyperlink -1 with design.Hyperlink 1 gives 1,
    /// while Hyperlink 0 gives 0 whatever the design says.
    /// </summary>
    public long GetHyperlink(Design design)
    {
      return Hyperlink == -1 ? design.Hyperlink : Hyperlink;
    }

    public override View GetContentView(Item item, Parent parent, global::Xamarin.Forms.Page page, Theme.Design design)
    {
      // A HeaderItem supplies its own view and skips the flag-driven layout entirely.
      if (item is HeaderItem)
      {
        return (item as HeaderItem).GetHeaderView();
      }
      if (item.IsSingle)
      {
        StackLayout vertical = new StackLayout();
        if (design.CheckPage(Display, 1))
        {
          global::Xamarin.Forms.Label title = new global::Xamarin.Forms.Label
          {
            Text = TextComponent.GetTitle(item.Title, design),
            TextColor = design.TitleColor
          }.SetFont(design.TitleFont);
          vertical.Children.Add(title);
        }
        if (design.CheckPage(Display, 4) || design.CheckPage(Display, 8))
        {
          StackLayout horizontal = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand };
          vertical.Children.Add(horizontal);
          if (design.CheckPage(Display, 4) && item.Owner != null && !item.Owner.Title.Blank())
          {
            global::Xamarin.Forms.Label section = new global::Xamarin.Forms.Label
            {
              Text = item.Owner.Title,
              TextColor = design.BodyColor,
              HorizontalOptions = LayoutOptions.Start
            }.SetFont(design.BodyFont);
            // Tapping the section opens the owner item, except when the owner is a StaticItem,
            // whose label stays inert.
            if (!(item.Owner is StaticItem))
            {
              TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
              tapGestureRecognizer.Tapped += async (s, e) =>
              {
                parent.Open(item.Owner);
              };
              section.GestureRecognizers.Add(tapGestureRecognizer);
            }
            horizontal.Children.Add(section);
          }
          if (design.CheckPage(Display, 8) && !item.Created.Blank())
          {
            global::Xamarin.Forms.Label date = new global::Xamarin.Forms.Label
            {
              Text = item.Created.ToString(design.ShortDateFromat),
              TextColor = design.BodyColor,
              HorizontalTextAlignment = global::Xamarin.Forms.TextAlignment.End,
              HorizontalOptions = LayoutOptions.EndAndExpand,
              MaxLines = 1,
              LineBreakMode = global::Xamarin.Forms.LineBreakMode.NoWrap
            }.SetFont(design.BodyFont);
            horizontal.Children.Add(date);
          }
        }
        // Unlike the cell version, the price label here is built without checking for a blank
        // price, and the rating is drawn without a maximum.
        if (design.CheckPage(Display, 16) || design.CheckPage(Display, 32))
        {
          StackLayout horizontal = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand };
          vertical.Children.Add(horizontal);
          if (design.CheckPage(Display, 16))
          {
            View star = item.Rating.LabelStar(design);
            star.HorizontalOptions = LayoutOptions.Start;
            horizontal.Children.Add(star);
          }
          if (design.CheckPage(Display, 32))
          {
            global::Xamarin.Forms.Label label = item.FormattedPrice.LabelBody(design);
            label.HorizontalTextAlignment = global::Xamarin.Forms.TextAlignment.End;
            label.HorizontalOptions = LayoutOptions.EndAndExpand;
            horizontal.Children.Add(label);
          }
        }
        if (design.CheckPage(Display, 2))
        {
          global::Xamarin.Forms.Label body = ((global::Xamarin.Forms.Label)new LabelComponent(this, design) { Parent = parent }.CreateView()).SetFont(design.BodyFont);
          // Mode 1 assigns the body as HTML; any other mode shows it as plain text. Either way the
          // label from LabelComponent is treated as an AdvancedLabel.
          if (GetHyperlink(design) == 1)
          {
            (body as AdvancedLabel).HtmlText = item.Body;
          }
          else
          {
            (body as AdvancedLabel).Text = item.Body;
          }
          vertical.Children.Add(body);
        }
        // The stack is wrapped as a ViewComponent inside a WrapComponent inside a CellComponent,
        // giving it the same framing as list cells.
        return new CellComponent(this, design)
        {
          Child = new WrapComponent(this, design)
          {
            Body = new ViewComponent(this, design, vertical).View,
          }.View
        }.View;
      }
      // Items that are not single get no content view.
      return null;
    }
  }
}
