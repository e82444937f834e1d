/*
 * Android renderer for AdvancedWebView. When an element attaches, it enables JavaScript, installs
 * a client that injects a click listener after each page load, and registers a bridge object that
 * page script calls with the clicked element's JSON. The bridge moves to the main thread and
 * raises the element's WebViewClicked event. Property changes reapply the scroll rules and the
 * transparent background, and Pause and Resume forward to the native WebView's lifecycle calls.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using PageApp.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Webkit;
using Java.Interop;
using Java.Lang;
using static Android.Renderscripts.ScriptGroup;

[assembly: ExportRenderer(typeof(PageApp.Xamarin.AdvancedWebView), typeof(PageApp.Xamarin.AdvancedWebViewRenderer))]

namespace PageApp.Xamarin
{ 
	public class AdvancedWebViewRenderer : 
		XFAndroidFullScreen.Droid.Renderers.FullScreenEnabledWebViewRenderer, IPlayPauseWebViewRenderer
	{
		/// <summary>
		/// The bridge class's simple name, used both as the JavaScript global name when the
		/// interface is registered and inside the injected script, so the two always match.
		/// </summary>
		public static string JSBRIDGE = typeof(AdvancedWebViewBridge).Name;

		// Handler for Javasript Click Events
		private class ClickDetectingWebViewClient : FormsWebViewClient
		{
			private readonly AdvancedWebViewRenderer _renderer;

			public ClickDetectingWebViewClient(AdvancedWebViewRenderer renderer) : base(renderer)
			{
				_renderer = renderer;
			}

			/// <summary>
			/// Runs after every page load, so each new document gets its own listener on
			/// document.body.
			/// </summary>
			public override void OnPageFinished(Android.Webkit.WebView view, string url)
			{
				base.OnPageFinished(view, url);

				// Inject JavaScript to track click events and call back to C#
				string javaScript = @"
                    document.body.addEventListener('click', function(event) {
                        var clickedElement = event.target;
                        var elementInfo = {
                            tagName: clickedElement.tagName,
                            id: clickedElement.id,
                            className: clickedElement.className,
                            innerHTML: clickedElement.innerHTML
                        };
						console.log(elementInfo);
                        " + JSBRIDGE + @".onWebViewClicked(JSON.stringify(elementInfo));
                    });";

				view.EvaluateJavascript(javaScript, null); // Inject JavaScript into the page
			}
		}

		// JavaScript Interface to trigger events in the renderer
		private class AdvancedWebViewBridge : Java.Lang.Object
		{
			private readonly AdvancedWebViewRenderer _renderer;

			public AdvancedWebViewBridge(AdvancedWebViewRenderer renderer)
			{
				_renderer = renderer;
			}

			/// <summary>
			/// Export and JavascriptInterface make this callable from page script as
			/// onWebViewClicked; Android calls such methods off the UI thread.
			/// </summary>
			[JavascriptInterface]
			[Export("onWebViewClicked")]
			public void onWebViewClicked(string json)
			{
				// Defer UI updates to the main thread using Device.BeginInvokeOnMainThread
				Device.BeginInvokeOnMainThread(() =>
				{
					(_renderer.Element as AdvancedWebView)?.OnWebViewClicked(json);
				});
			}
		}

		public AdvancedWebViewRenderer(Context context) : base(context)
		{
		}


		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);

			try
			{
				// The check requires the exact type, so a subclass of AdvancedWebView is skipped.
				// Scroll state is reapplied on every property change, not only on the scroll
				// properties.
				if(Control != null && Element != null && Element.GetType() == typeof(AdvancedWebView))
				{
					InvalidateScrollState();
					if (((AdvancedWebView)Element).TransparentBackround)
						TransparentBackround();
				}

			}
			catch(System.Exception ee)
			{
				Console.WriteLine("AdvancedWebViewRenderer.OnElementPropertyChanged " + ee.Message);
				Console.WriteLine(ee.StackTrace);
			}
		}

		protected override void OnElementChanged(ElementChangedEventArgs<global::Xamarin.Forms.WebView> e)
		{
			base.OnElementChanged(e);

			// Detaching clears the old element's Renderer, so its Pause and Resume no longer reach
			// this control.
			if (e.OldElement != null)
			{
				(e.OldElement as AdvancedWebView).Renderer = null;
				Control.RemoveJavascriptInterface(JSBRIDGE);
			}

			if (e.NewElement != null)
			{
				AdvancedWebView webview = (e.NewElement as AdvancedWebView);

				webview.Renderer = this;
				Control.Settings.JavaScriptEnabled = true;
				// Both the client and the bridge are needed: the client's injected script calls
				// the object registered under JSBRIDGE.
				Control.SetWebViewClient(new ClickDetectingWebViewClient(this));
				Control.AddJavascriptInterface(new AdvancedWebViewBridge(this), JSBRIDGE);

				// The user agent is replaced only when Blank() reports UserAgent as not blank;
				// otherwise the WebView default stays.
				if (!webview.UserAgent.Blank())
				{
					Control.Settings.UserAgentString = webview.UserAgent;
				}
			}

			

		}

		/// <summary>
		/// Called on each property change. The touch handler is removed before it may be added
		/// again, so it is never attached more than once.
		/// </summary>
		protected void InvalidateScrollState()
		{
			var element = (AdvancedWebView)Element;

			// With scrolling off, scrollbars are hidden and drag moves are swallowed in
			// HandleScrollTouch. With it on, AllowHorizontalScroll shows the horizontal scrollbar.
			Control.Touch -= HandleScrollTouch;
			if (element.AllowScroll == false)
			{
				Control.VerticalScrollBarEnabled = false;
				Control.HorizontalScrollBarEnabled = false;
				Control.Touch += HandleScrollTouch;
			}
			else
			{
				Control.HorizontalScrollBarEnabled = element.AllowHorizontalScroll;
			}
		}

		protected void TransparentBackround()
		{
			// All four channels are zero, so the background is fully transparent.
			Control.SetBackgroundColor(new Android.Graphics.Color(0, 0, 0, 0));
		}


		protected void HandleScrollTouch(object sender, TouchEventArgs touch)
		{
			// Only move events are consumed, so taps and presses still reach the page while drags
			// cannot scroll it.
			touch.Handled = touch.Event.Action == MotionEventActions.Move;
		}


        public Android.Webkit.WebView GetWebView()
		{
			return Control;
		}

		/// <summary>
		/// GetWebView returns null until the native control exists; after that this calls its
		/// OnPause.
		/// </summary>
		public void Pause()
		{
			var webview = GetWebView();
			if (webview != null)
				webview.OnPause();
		}

		public void Resume()
		{
			var webview = GetWebView();
			if (webview != null)
				webview.OnResume();
		}
	}
}
