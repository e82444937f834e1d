// Stand-in for the Android device: it starts the App Store stand-in and points the app's App Store
// settings at it, launches the app's main launcher activity, runs the main thread, creates the
// registered renderers of what is on screen, shows the screen as text and takes a user's commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using PageApp.Api.iTunes;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace AndroidHost
{
  public class Phone : IDisposable
  {
    readonly AppStore.iTunesServer store = new AppStore.iTunesServer();

    /// <summary>The renderers of the elements on the pages that are open.</summary>
    public readonly Dictionary<VisualElement, IVisualElementRenderer> Renderers = new Dictionary<VisualElement, IVisualElementRenderer>();

    Page shown;

    /// <summary>Starts the app as Android does, from the activity marked MainLauncher; returns the first screen.</summary>
    public string Launch() => Capture(() =>
    {
      iTunes.FeedUrl = iTunes.SearchUrl = store.Url;
      Type launcher = Assembly.Load("MobileApps.Droid").GetTypes().First(type => type.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
      ((Activity)Activator.CreateInstance(launcher)).PerformCreate(null);
    });

    /// <summary>Carries out one command; returns what the device printed and then the screen.</summary>
    public string Run(string command) => Capture(() =>
    {
      string verb = command.Split(' ')[0], text = command.Substring(verb.Length).Trim();
      switch (verb)
      {
        case "tap": Tap(text); break;
        case "search": Search(text); break;
        case "back": Back(); break;
        case "refresh": Shown<RefreshView>().SetValueFromRenderer(RefreshView.IsRefreshingProperty, true); break;
        case "navigate": WebView().FollowLink(text); break;
        case "click": WebView().Click(text); break;
        case "": break;
        default: Console.WriteLine($"unknown command: {command}"); break;
      }
    });

    string Capture(Action action)
    {
      TextWriter console = Console.Out;
      StringWriter output = new StringWriter();
      Console.SetOut(output);
      try
      {
        action();
      }
      catch (Exception e)
      {
        Console.WriteLine($"error: {e.Message}");
      }
      Settle();
      Console.SetOut(console);
      return output + Screen();
    }

    /// <summary>Runs the main thread until nothing waits on it and no page on screen is busy.</summary>
    void Settle()
    {
      for (DateTime end = DateTime.Now.AddSeconds(30); DateTime.Now < end; Thread.Sleep(20))
      {
        AndroidPlatformServices.RunPending();
        Show();
        if (!AndroidPlatformServices.RunPending() && !Top().IsBusy)
          return;
      }
    }

    Page Top()
    {
      Page main = Application.Current.MainPage;
      return main.Navigation.ModalStack.LastOrDefault() ?? (main as NavigationPage)?.CurrentPage ?? main;
    }

    /// <summary>Tells pages that they appear or disappear, and keeps a renderer for each element
    /// that has one registered while its page is open.</summary>
    void Show()
    {
      Page top = Top();
      if (top != shown)
      {
        shown?.SendDisappearing();
        top.SendAppearing();
        shown = top;
      }
      Page main = Application.Current.MainPage;
      var open = main.Navigation.NavigationStack.Concat(main.Navigation.ModalStack).SelectMany(Walk).ToHashSet();
      foreach (var gone in Renderers.Where(renderer => !open.Contains(renderer.Key)).ToList())
      {
        gone.Value.SetElement(null);
        Renderers.Remove(gone.Key);
      }
      foreach (VisualElement element in Walk(top).OfType<VisualElement>().Where(element => !Renderers.ContainsKey(element)).ToList())
      {
        var renderer = Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(element, Forms.Context);
        if (renderer == null)
          continue;
        renderer.SetElement(element);
        element.Layout(new Rectangle(0, 0, 360, 640));
        Renderers[element] = renderer;
      }
    }

    /// <summary>The visible elements below element, in screen order; an items view's items are built
    /// from its template.</summary>
    IEnumerable<Element> Walk(Element element)
    {
      if (element is VisualElement visual && !visual.IsVisible)
        yield break;
      yield return element;
      if (element is ItemsView items && items.ItemsSource != null && ((IElementController)items).LogicalChildren.Count == 0)
        foreach (object item in items.ItemsSource)
        {
          Element view = (Element)items.ItemTemplate.CreateContent();
          view.BindingContext = item;
          items.AddLogicalChild(view);
        }
      foreach (Element child in ((IElementController)element).LogicalChildren.ToList())
        foreach (Element below in Walk(child))
          yield return below;
    }

    static string Describe(Element element) => element switch
    {
      Label label when (label.FormattedText?.ToString() ?? label.Text)?.Length > 0 => label.FormattedText?.ToString() ?? label.Text,
      Image image => "image: " + image.Source switch { UriImageSource uri => uri.Uri.ToString(), FileImageSource file => file.File, null => "none", _ => "stream" },
      SearchBar search => "search: " + search.Text,
      WebView web => "web: " + (web.Source is HtmlWebViewSource html ? $"html {html.Html.Length} chars" : (web.Source as UrlWebViewSource)?.Url),
      Editor editor => "editor: " + editor.Text,
      _ => null
    };

    string Screen()
    {
      Page top = Top();
      StringBuilder screen = new StringBuilder($"== {top.Title}\n");
      foreach (string line in Walk(top).Select(Describe).Where(line => line != null))
        screen.AppendLine(line);
      if (Application.Current.MainPage is NavigationPage bar)
        screen.AppendLine($"bar: {Name(bar.BarBackgroundColor)} with {Name(bar.BarTextColor)} text");
      return screen.ToString();
    }

    static string Name(Color color) =>
      typeof(Color).GetFields(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(field => field.FieldType == typeof(Color) && (Color)field.GetValue(null) == color)?.Name ?? color.ToHex();

    /// <summary>Taps the first element whose text has text: a link span, else the element or the
    /// nearest view above it that takes taps.</summary>
    void Tap(string text)
    {
      Element element = Walk(Top()).FirstOrDefault(each => Describe(each)?.Contains(text) == true);
      if (element is Label label && label.FormattedText?.Spans.FirstOrDefault(span => span.Text.Contains(text) && span.GestureRecognizers.Count > 0) is Span link)
      {
        link.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(label);
        return;
      }
      for (; element != null; element = element.Parent)
        if (element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tap)
        {
          tap.SendTapped(view);
          return;
        }
      Console.WriteLine($"nothing to tap: {text}");
    }

    void Search(string text)
    {
      SearchBar bar = Shown<SearchBar>();
      bar.Text = text;
      bar.OnSearchButtonPressed();
    }

    void Back()
    {
      INavigation navigation = Application.Current.MainPage.Navigation;
      if (navigation.ModalStack.Count > 0)
        navigation.PopModalAsync();
      else
        navigation.PopAsync();
    }

    T Shown<T>() => Walk(Top()).OfType<T>().First();

    /// <summary>The Android web view of the first web view on screen.</summary>
    Android.Webkit.WebView WebView() => Walk(Top()).OfType<WebView>().Select(web => (Renderers.GetValueOrDefault(web) as WebViewRenderer)?.Control).First(control => control != null);

    public void Dispose() => store.Dispose();
  }
}
