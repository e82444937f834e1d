// Stand-in for Xamarin.Forms' Android platform (Forms.Init, the activity, the renderers the app
// derives from) and for XFAndroidFullScreen, which no registry serves. Xamarin.Forms' own core runs
// on it; the device (stubs/AndroidHost) creates the renderers and runs the main thread.
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using AWebView = Android.Webkit.WebView;

namespace Xamarin.Forms
{
  public sealed class ExportRendererAttribute : HandlerAttribute
  {
    public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
  }

  public static class Forms
  {
    public static Context Context { get; private set; }

    public static void Init(Context activity, Android.OS.Bundle bundle)
    {
      Context = activity;
      Device.PlatformServices = new AndroidPlatformServices();
      // The idiom is always Phone in this stub, unlike Xamarin.Forms, which picks phone or tablet
      // from the device.
      Device.SetIdiom(TargetIdiom.Phone);
      DependencyService.Register<ISystemResourcesProvider, AndroidSystemResources>();
      Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
    }
  }
}

namespace Xamarin.Forms.Platform.Android
{
  public class AndroidSystemResources : ISystemResourcesProvider
  {
    /// <summary>
    /// Returns an empty dictionary here, unlike Xamarin.Forms, which fills it with its device
    /// styles.
    /// </summary>
    public IResourceDictionary GetSystemResources() => new ResourceDictionary();
  }

  /// <summary>Android's side of Device: one main thread, whose queue the device runs.</summary>
  public class AndroidPlatformServices : IPlatformServices
  {
    static readonly ConcurrentQueue<Action> mainThread = new ConcurrentQueue<Action>();

    /// <summary>Runs what waits for the main thread; false when nothing did.</summary>
    public static bool RunPending()
    {
      bool ran = false;
      while (mainThread.TryDequeue(out Action action))
      {
        action();
        ran = true;
      }
      return ran;
    }

    /// <summary>
    /// Always false in this stub, unlike Xamarin.Forms on Android, which is true when called off
    /// the main looper's thread.
    /// </summary>
    public bool IsInvokeRequired => false;
    public string RuntimePlatform => Device.Android;
    /// <summary>
    /// Always Light here, unlike Xamarin.Forms, which reads the theme from the device's night mode.
    /// </summary>
    public OSAppTheme RequestedTheme => OSAppTheme.Light;

    public void BeginInvokeOnMainThread(Action action) => mainThread.Enqueue(action);

    public void StartTimer(TimeSpan interval, Func<bool> callback) =>
      Task.Delay(interval).ContinueWith(_ => BeginInvokeOnMainThread(() => { if (callback()) StartTimer(interval, callback); }));

    /// <summary>
    /// Throws in this stub, unlike Xamarin.Forms, which returns an Android ticker, so any animation
    /// fails here.
    /// </summary>
    public Ticker CreateTicker() => throw new NotSupportedException("no animations on this device");
    public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
    public string GetHash(string input) => GetMD5Hash(input);
    public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

    public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
    {
      NamedSize.Micro => 10, NamedSize.Caption => 12, NamedSize.Medium => 17, NamedSize.Large => 22,
      NamedSize.Title => 24, NamedSize.Header => 96, NamedSize.Body or NamedSize.Subtitle => 16, _ => 14
    };

    public Color GetNamedColor(string name) => Color.Default;
    public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri, cancellationToken);
    public IIsolatedStorageFile GetUserStoreForApplication() => new AppStorage();
    /// <summary>
    /// Only prints the address, unlike Xamarin.Forms, which starts an Android view intent for it.
    /// </summary>
    public void OpenUriAction(Uri uri) => Console.WriteLine($"open: {uri}");
    public void QuitApplication() { }
    /// <summary>
    /// Always zero by zero here, unlike Xamarin.Forms, which asks the view's renderer to measure
    /// it.
    /// </summary>
    public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));
  }

  /// <summary>The app's own storage: a folder of the device.</summary>
  public class AppStorage : IIsolatedStorageFile
  {
    static readonly string root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "AndroidHost")).FullName;

    public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Path.Combine(root, path)));
    public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Path.Combine(root, path)));
    public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Path.Combine(root, path)));
    public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult<DateTimeOffset>(File.GetLastWriteTime(Path.Combine(root, path)));
    public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
    public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(Path.Combine(root, path), mode, access, share));
  }

  public class FormsAppCompatActivity : global::Android.App.Activity
  {
    /// <summary>
    /// Only sets the current application, unlike Xamarin.Forms, which also builds the platform that
    /// shows its main page.
    /// </summary>
    protected void LoadApplication(Application application) => Application.SetCurrentApplication(application);
  }

  public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
  {
    public TElement OldElement { get; }
    public TElement NewElement { get; }

    public ElementChangedEventArgs(TElement oldElement, TElement newElement)
    {
      OldElement = oldElement;
      NewElement = newElement;
    }
  }

  public interface IVisualElementRenderer : IRegisterable
  {
    VisualElement Element { get; }

    void SetElement(VisualElement element);
  }

  public class ViewRenderer<TView, TNativeView> : global::Android.Views.View, IVisualElementRenderer
    where TView : View where TNativeView : global::Android.Views.View
  {
    public TView Element { get; private set; }
    public TNativeView Control { get; private set; }
    VisualElement IVisualElementRenderer.Element => Element;

    public ViewRenderer(Context context) : base(context) { }

    public void SetElement(VisualElement element)
    {
      TView old = Element;
      if (old != null)
        old.PropertyChanged -= OnElementPropertyChanged;
      Element = (TView)element;
      if (Element != null)
      {
        Control ??= CreateNativeControl();
        Element.PropertyChanged += OnElementPropertyChanged;
      }
      OnElementChanged(new ElementChangedEventArgs<TView>(old, Element));
    }

    protected virtual TNativeView CreateNativeControl() => default;

    protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e) { }

    protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }
  }

  public class WebViewRenderer : ViewRenderer<WebView, AWebView>, IWebViewDelegate
  {
    public WebViewRenderer(Context context) : base(context) { }

    protected override AWebView CreateNativeControl() => new AWebView(Context);

    protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
    {
      base.OnElementChanged(e);
      if (e.NewElement == null)
        return;
      Control.SetWebViewClient(new FormsWebViewClient(this));
      // Android loads the page once the view is attached, after this call returns.
      Device.BeginInvokeOnMainThread(() => Element?.Source?.Load(this));
    }

    protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == WebView.SourceProperty.PropertyName)
        Element.Source?.Load(this);
    }

    public void LoadHtml(string html, string baseUrl) => Control.LoadDataWithBaseURL(baseUrl ?? "file:///android_asset/", html, "text/html", "UTF-8", null);

    public void LoadUrl(string url) => Control.LoadUrl(url);
  }

  /// <summary>Raises the element's Navigating for each link followed; a cancel keeps the page.</summary>
  public class FormsWebViewClient : global::Android.Webkit.WebViewClient
  {
    readonly WebViewRenderer renderer;

    public FormsWebViewClient(WebViewRenderer renderer)
    {
      this.renderer = renderer;
    }

    public override bool ShouldOverrideUrlLoading(AWebView view, string url)
    {
      var args = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url);
      renderer.Element.SendNavigating(args);
      return args.Cancel;
    }
  }

  public class FormsEditText : global::Android.Widget.EditText
  {
    public FormsEditText(Context context) : base(context) { }
  }

  public class EditorRenderer : ViewRenderer<Editor, FormsEditText>
  {
    public EditorRenderer(Context context) : base(context) { }

    protected override FormsEditText CreateNativeControl() => new FormsEditText(Context);
  }
}

namespace XFAndroidFullScreen { }

namespace XFAndroidFullScreen.Controls
{
  public class FullScreenEnabledWebView : Xamarin.Forms.WebView { }
}

namespace XFAndroidFullScreen.Droid.Renderers
{
  public class FullScreenEnabledWebViewRenderer : WebViewRenderer
  {
    public FullScreenEnabledWebViewRenderer(Context context) : base(context) { }
  }
}
