using System;
using System.Net;
using PageApp.Api;
using PageApp.UI.Theme;
using PageApp.Xamarin;
using Xamarin.Forms;

namespace PageApp.UI
{
  /// <summary>Builds one part of a renderer's view in the design's style.</summary>
  public abstract class Component
  {
    protected Renderer Renderer;
    protected Design Design;

    protected Component(Renderer renderer, Design design)
    {
      Renderer = renderer;
      Design = design;
    }

    public abstract View View { get; }
  }

  /// <summary>A title over a body view. In a cell, the design's CellDisplay wraps the title to two
  /// lines (TwoLine) and centres it (Center).</summary>
  public class TextComponent : Component
  {
    public string Title;
    public int TitleLines = 1, BodyLines = 1;
    public View BodyView;
    public bool Cell;

    public TextComponent(Renderer renderer, Design design) : base(renderer, design) { }

    public static string GetTitle(string title, Design design) => WebUtility.HtmlDecode(title);

    public override View View
    {
      get
      {
        Label title = new Label
        {
          Text = GetTitle(Title, Design),
          TextColor = Design.TitleColor,
          MaxLines = Cell && Design.CellDisplay.HasFlag(global::PageApp.Theme.CellDisplay.TwoLine) ? 2 : TitleLines,
          LineBreakMode = LineBreakMode.TailTruncation,
          HorizontalTextAlignment = Cell && Design.CellDisplay.HasFlag(global::PageApp.Theme.CellDisplay.Center) ? TextAlignment.Center : TextAlignment.Start
        }.SetFont(Cell ? Design.CellTitleFont : Design.TitleFont);
        StackLayout layout = new StackLayout { Spacing = 2, Children = { title } };
        if (BodyView != null)
          layout.Children.Add(BodyView);
        return layout;
      }
    }
  }

  /// <summary>An image beside a body, Height tall where it is set.</summary>
  public class WrapComponent : Component
  {
    public View Image, Body;
    public double Height;

    public WrapComponent(Renderer renderer, Design design) : base(renderer, design) { }

    public override View View
    {
      get
      {
        StackLayout layout = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 10, HeightRequest = Height > 0 ? Height : -1 };
        foreach (View view in new[] { Image, Body })
          if (view != null)
            layout.Children.Add(view);
        return layout;
      }
    }
  }

  /// <summary>A cell's frame: Child inside the design's CellMargin, Height tall where it is set.</summary>
  public class CellComponent : Component
  {
    public View Child;
    public double Height;

    public CellComponent(Renderer renderer, Design design) : base(renderer, design) { }

    public override View View => new ContentView { Padding = Design.CellMargin, Content = Child, HeightRequest = Height > 0 ? Height : -1 };
  }

  /// <summary>An image from Url at AspectRatio, Width wide (0: the whole width), with rounded Corners.</summary>
  public class ImageComponent : Component
  {
    public string Url;
    public double AspectRatio = 1, Width;
    public float Corners;

    public ImageComponent(Renderer renderer, Design design) : base(renderer, design) { }

    public override View View
    {
      get
      {
        AspectFrame frame = new AspectFrame
        {
          AspectRatio = AspectRatio,
          Content = new Image { Source = Url, Aspect = Aspect.AspectFill },
          Padding = 0,
          CornerRadius = Corners,
          HasShadow = false,
          IsClippedToBounds = true,
          WidthRequest = Width > 0 ? Width : -1,
          HorizontalOptions = Width > 0 ? LayoutOptions.Start : LayoutOptions.Fill
        };
        frame.Init();
        return frame;
      }
    }
  }

  /// <summary>A video's thumbnail in an AspectFrame; tapped, it pushes a page that plays Source.</summary>
  public class VideoComponent : Component
  {
    public double AspectRatio = 16d / 9, Width;
    public string Thumbnail;
    public INavigation Navigation;
    public Uri Source;

    public VideoComponent(Renderer renderer, Design design) : base(renderer, design) { }

    public override View View
    {
      get
      {
        View frame = new ImageComponent(Renderer, Design) { Url = Thumbnail, AspectRatio = AspectRatio, Width = Width }.View;
        TapGestureRecognizer tap = new TapGestureRecognizer();
        tap.Tapped += (sender, e) => Navigation.PushAsync(new ContentPage { Content = new WebView { Source = Source } });
        frame.GestureRecognizers.Add(tap);
        return frame;
      }
    }
  }

  /// <summary>A body label whose links open inside the app, through Parent.</summary>
  public class LabelComponent : Component
  {
    public Parent Parent;

    public LabelComponent(Renderer renderer, Design design) : base(renderer, design) { }

    public View CreateView()
    {
      AdvancedLabel label = new AdvancedLabel { TextColor = Design.BodyColor, LinkColor = Design.LinkColor };
      label.LinkClicked += (sender, e) => Parent.Open(new Item { Title = (string)e.Parameter, Link = (string)e.Parameter, HandleLinks = 1 });
      return label;
    }

    public override View View => CreateView();
  }

  /// <summary>A view built elsewhere.</summary>
  public class ViewComponent : Component
  {
    readonly View view;

    public ViewComponent(Renderer renderer, Design design, View view) : base(renderer, design)
    {
      this.view = view;
    }

    public override View View => view;
  }
}
