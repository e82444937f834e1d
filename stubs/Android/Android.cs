// Stand-in for Mono.Android: the Android and Java types that the app's code calls, no more. The
// device (stubs/AndroidHost) drives them; a web view here runs no script and draws nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Android.Runtime
{
  public static class ResourceIdManager
  {
    public static void UpdateIdValues() { }
  }
}

namespace Android.OS
{
  public class Bundle { }
}

namespace Android.Net
{
  public class Uri
  {
    string text;

    public static Uri Parse(string text) => new Uri { text = text };

    public override string ToString() => text;
  }
}

namespace Android.Content
{
  public class Context { }

  public class Intent
  {
    public const string ActionDial = "android.intent.action.DIAL";
    public string Action;
    public Android.Net.Uri Data;

    public Intent(string action, Android.Net.Uri data)
    {
      Action = action;
      Data = data;
    }
  }
}

namespace Android.App
{
  [AttributeUsage(AttributeTargets.Class)]
  public class ActivityAttribute : Attribute
  {
    public string Label { get; set; }
    public bool MainLauncher { get; set; }
  }

  public class Activity : Android.Content.Context
  {
    protected virtual void OnCreate(Android.OS.Bundle savedInstanceState) { }

    /// <summary>What the system calls to start the activity; the device uses it to launch.</summary>
    public void PerformCreate(Android.OS.Bundle savedInstanceState) => OnCreate(savedInstanceState);

    public void StartActivity(Android.Content.Intent intent) => Console.WriteLine($"intent: {intent.Action} {intent.Data}");
  }
}

namespace Android.Graphics
{
  public struct Color
  {
    public int R, G, B, A;

    public Color(int r, int g, int b, int a)
    {
      R = r; G = g; B = b; A = a;
    }
  }
}

namespace Android.Views
{
  public enum MotionEventActions { Down, Up, Move }

  public class MotionEvent
  {
    public MotionEventActions Action { get; set; }
  }

  public class TouchEventArgs : EventArgs
  {
    public bool Handled { get; set; }
    public MotionEvent Event { get; set; }
  }

  public class View
  {
    public Android.Content.Context Context { get; }
    public bool VerticalScrollBarEnabled { get; set; } = true;
    public bool HorizontalScrollBarEnabled { get; set; } = true;
    public Android.Graphics.Color? Background { get; private set; }
    public event EventHandler<TouchEventArgs> Touch;

    public View(Android.Content.Context context)
    {
      Context = context;
    }

    public void SetBackgroundColor(Android.Graphics.Color color) => Background = color;

    /// <summary>Hands a touch to the Touch handlers; true when one of them took it.</summary>
    public bool DispatchTouchEvent(MotionEvent e)
    {
      var args = new TouchEventArgs { Event = e };
      Touch?.Invoke(this, args);
      return args.Handled;
    }
  }
}

namespace Android.Views.InputMethods
{
  public enum ImeAction { Unspecified = 0, Done = 6 }
}

namespace Android.Widget
{
  public class EditText : Android.Views.View
  {
    public Android.Views.InputMethods.ImeAction ImeOptions { get; set; }

    public EditText(Android.Content.Context context) : base(context) { }
  }
}

// Types that stand only for their namespaces, which the app's files import.
namespace Android.Text
{
  public enum InputTypes { }
}

namespace Android.Content.PM
{
  public enum ConfigChanges { }
}

namespace Android.Provider
{
  public class Settings { }
}

namespace Android.Renderscripts
{
  public class ScriptGroup { }
}

namespace Java.Lang
{
  public class Object { }
}

namespace Java.Interop
{
  [AttributeUsage(AttributeTargets.Method)]
  public class ExportAttribute : Attribute
  {
    public string Name;

    public ExportAttribute(string name)
    {
      Name = name;
    }
  }
}

namespace Android.Webkit
{
  [AttributeUsage(AttributeTargets.Method)]
  public class JavascriptInterfaceAttribute : Attribute { }

  public interface IValueCallback { }

  public class WebSettings
  {
    public bool JavaScriptEnabled { get; set; }
    public string UserAgentString { get; set; } = "Mozilla/5.0 (Linux; Android) AppleWebKit Mobile";
  }

  public class WebViewClient
  {
    public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;

    public virtual void OnPageFinished(WebView view, string url) { }
  }

  /// <summary>
  /// A web view that loads nothing: it tells what it loads, keeps the scripts evaluated in the page,
  /// and lets a click reach a bridge method that such a script calls.
  /// </summary>
  public class WebView : Android.Views.View
  {
    public WebSettings Settings { get; } = new WebSettings();
    public string Url { get; private set; }
    public bool Paused { get; private set; }
    public List<string> Scripts { get; } = new List<string>();
    public Dictionary<string, Java.Lang.Object> Bridges { get; } = new Dictionary<string, Java.Lang.Object>();
    WebViewClient client = new WebViewClient();

    public WebView(Android.Content.Context context) : base(context) { }

    public void SetWebViewClient(WebViewClient webViewClient) => client = webViewClient;

    public void AddJavascriptInterface(Java.Lang.Object bridge, string name) => Bridges[name] = bridge;

    public void RemoveJavascriptInterface(string name) => Bridges.Remove(name);

    public void EvaluateJavascript(string script, IValueCallback callback) => Scripts.Add(script);

    public void LoadUrl(string url) => Finish(url, url);

    public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl) => Finish(baseUrl, $"html {data.Length} chars");

    void Finish(string url, string shown)
    {
      Url = url;
      Scripts.Clear();
      Console.WriteLine($"webview: loaded {shown} as {Settings.UserAgentString}");
      client.OnPageFinished(this, url);
    }

    /// <summary>A link followed inside the page: the client may take it over.</summary>
    public void FollowLink(string url)
    {
      if (client.ShouldOverrideUrlLoading(this, url))
        Console.WriteLine($"webview: blocked {url}");
      else
        LoadUrl(url);
    }

    /// <summary>A click in the page: each bridge method that a page script calls gets the JSON.</summary>
    public void Click(string json)
    {
      foreach (var bridge in Bridges)
        foreach (var method in bridge.Value.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
        {
          var export = method.GetCustomAttribute<Java.Interop.ExportAttribute>();
          if (export != null && method.IsDefined(typeof(JavascriptInterfaceAttribute)) && Scripts.Any(s => s.Contains($"{bridge.Key}.{export.Name}(")))
            method.Invoke(bridge.Value, new object[] { json });
        }
    }

    public void OnPause()
    {
      Paused = true;
      Console.WriteLine("webview: paused");
    }

    public void OnResume()
    {
      Paused = false;
      Console.WriteLine("webview: resumed");
    }
  }
}
