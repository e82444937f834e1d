/*
 * Extends the full-screen web view with a URL filter on navigation and a click event fed from page
 * JavaScript, and adds a label that turns anchor-tag text into tappable spans. The web view's Mode
 * and Original decide which navigations CheckNavigating cancels, while Pause, Resume and click
 * notifications go through the Renderer that the platform renderer assigns. The label rebuilds its
 * FormattedText whenever HtmlText, LinkColor or Decorations changes, by splitting the text into
 * plain and link sections and making one span per section.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using PageApp.Utils;
using Xamarin.Forms;
using XFAndroidFullScreen.Controls;

namespace PageApp.Xamarin
{
    /// <summary>
    /// Json holds the JSON string that the injected page script builds for a clicked element, with
    /// its tagName, id, className and innerHTML.
    /// </summary>
    public class WebViewClickedEventArgs : EventArgs
    {
        public string Json { get; }

        public WebViewClickedEventArgs(string json)
        {
            Json = json;
        }
    }

    public class AdvancedWebView : FullScreenEnabledWebView
	{
		/// <summary>
		/// Declared with new, so it hides any base event of the same name; it is raised only
		/// through OnWebViewClicked.
		/// </summary>
		public new event EventHandler<WebViewClickedEventArgs> WebViewClicked;

        /// <summary>
        /// Reference address for the filter modes: URL mode needs an exact string match with it,
        /// and DOMAIN mode needs a matching host.
        /// </summary>
        public string Original;

		public bool AllowScroll { get; set; } = true;

		public bool AllowHorizontalScroll { get; set; } = true;

		public bool TransparentBackround { get; set; } = false;

		public static int ANY = 0;
		public static int DOMAIN = 1;
		public static int URL = 2;
		public static string FILE = "file:///";

		/// <summary>
		/// ANY (0) turns filtering off. Any value above 0 turns it on, but only 1 and 2 have a
		/// rule, so any other value lets every URL through.
		/// </summary>
		public int Mode = ANY;

		/// <summary>
		/// Set and cleared by AdvancedWebViewRenderer.OnElementChanged, and null until a renderer
		/// attaches.
		/// </summary>
		public AdvancedWebViewRenderer Renderer;

		public string UserAgent;

		/// <summary>
		/// The handler is subscribed in the constructor, so every instance filters its navigations
		/// from the start.
		/// </summary>
		public AdvancedWebView() : base()
		{
			Navigating += CheckNavigating;
		}


		private void CheckNavigating(object sender, WebNavigatingEventArgs e)
		{
			try
			{
				Console.WriteLine(e.Url);
				if (Mode > ANY && e.Url != null && !e.Url.StartsWith(FILE))
				{
					if (Mode == URL && e.Url != Original)
					{
						e.Cancel = true;
					}
					else if (Mode == DOMAIN)
					{
						// If either Uri constructor throws, as for a relative Original, the catch
						// logs the message and the navigation is not cancelled.
						Uri url1 = new Uri(e.Url);
						Uri url2 = new Uri(Original);

						if (url1.Host != url2.Host)
						{
							e.Cancel = true;
						}
					}
				}
			}
			catch(Exception ee)
			{
				Console.WriteLine(ee.Message);
				Console.WriteLine(ee.StackTrace);
			}
		}

		/// <summary>
		/// Does nothing until a renderer has attached; after that it forwards to the native
		/// WebView's OnPause.
		/// </summary>
		public void Pause()
		{
			if (Renderer != null)
				Renderer.Pause();
		}

		public void Resume()
		{
			if (Renderer != null)
				Renderer.Resume();
		}

        /// <summary>
        /// Called by the renderer's JavaScript bridge on the main thread, with the element JSON.
        /// </summary>
        public void OnWebViewClicked(string elementInfo)
        {
            WebViewClicked?.Invoke(this, new WebViewClickedEventArgs(elementInfo));
        }
    }

    public class AdvancedLabel : Label
    {
		public class StringSection
		{
			public string Text { get; set; }
			public string Link { get; set; }

		}

		/// <summary>
		/// Default link color. Each new label copies it into linkcolor, and the static helper
		/// overloads pass it directly.
		/// </summary>
		public static Color LINK_COLOR = PageApp.Design.LinkColor;

		private Color linkcolor = LINK_COLOR;

		private TextDecorations decorations;
		private string htmltext;

		/// <summary>
		/// Shared by the static helper overloads, so tapping such a link opens its href through
		/// PlatformUtilsInterface.OpenUrl; label instances use ClickCommand instead.
		/// </summary>
		private static ICommand OpenCommand = new Command<string>((url) => {
			PlatformUtilsInterface.OpenUrl(url);
		});

		private ICommand ClickCommand;
		public event EventHandler<ClickedEventArgs> LinkClicked;

		
		public AdvancedLabel() : base()
		{
			// A label's own links raise LinkClicked with the href as the parameter instead of
			// opening it; ButtonsMask is left at its default.
			ClickCommand = new Command<string>((url) =>{
				LinkClicked?.Invoke(this, new ClickedEventArgs(default(ButtonsMask), url));
			});
		}

		/// <summary>
		/// Each setter rebuilds all spans before raising PropertyChanged, so the order in which
		/// HtmlText, LinkColor and Decorations are set does not change the result.
		/// </summary>
		public Color LinkColor
		{
			set
			{
				linkcolor = value;
				UpdateFormattedText();
				OnPropertyChanged();
			}
			get
			{
				return linkcolor;
			}
		}

		public TextDecorations Decorations
		{
			set
			{
				decorations = value;
				UpdateFormattedText();
				OnPropertyChanged();
			}
			get
			{
				return decorations;
			}
		}

		public string HtmlText
		{
			set
			{
				htmltext = value;
				UpdateFormattedText();
				OnPropertyChanged();
			}
			get
			{
				return htmltext;
			}
		}




		/// <summary>
		/// A null HtmlText clears FormattedText. Otherwise the text is passed through Autohyperlink
		/// and then split into spans with this label's color, decorations and ClickCommand.
		/// </summary>
		private void UpdateFormattedText()
		{
			FormattedText = htmltext == null ? null : ConvertString(htmltext, LinkColor, Decorations, ClickCommand);
		}

		public static FormattedString ConvertString(string value)
		{
			return ConvertString(value, LINK_COLOR, TextDecorations.None, OpenCommand);
		}

		public static FormattedString ConvertString(string value, Color color, TextDecorations decorations, ICommand command)
		{
			return ConvertHtml(value.Autohyperlink(), color, decorations, command);
		}

		public static FormattedString ConvertHtml(string value)
		{
			return ConvertHtml(value, LINK_COLOR, TextDecorations.None, OpenCommand);
		}

		public static FormattedString ConvertHtml(string value, Color color, TextDecorations decoration, ICommand command)
		{
			FormattedString str = new FormattedString();

			foreach (var section in ProcessString(value))
			{
				str.Spans.Add(CreateSpan(section, color, decoration, command));
			}

			return str;
		}

		public static Span CreateSpan(StringSection section)
		{
			return CreateSpan(section, LINK_COLOR, TextDecorations.None, OpenCommand);
		}

		/// <summary>
		/// Only sections with a non-empty Link get the tap recognizer, color and decoration; plain
		/// sections keep the label's text styling.
		/// </summary>
		public static Span CreateSpan(StringSection section, Color color, TextDecorations decoration, ICommand command)
		{
			Span str = new Span
			{
				Text = section.Text
			};

			if (!string.IsNullOrEmpty(section.Link))
			{

				str.GestureRecognizers.Add(new TapGestureRecognizer
				{
					Command = command,
					CommandParameter = section.Link
				});


				str.TextDecorations = decoration;
				str.TextColor = color;
			}

			return str;
		}

		/// <summary>
		/// Splits the text around each &lt;a ...&gt;...&lt;/a&gt; match, matched lazily and across
		/// newlines. For "Hi &lt;a href=\"x\"&gt;go&lt;/a&gt;!" the result is "Hi ", then a section
		/// with Link "x" and Text "go", then "!". With n anchors there are always 2n+1 sections,
		/// including empty ones when an anchor sits at either end.
		/// </summary>
		public static IList<StringSection> ProcessString(string rawText)
		{
			System.Text.RegularExpressions.MatchCollection matches = System.Text.RegularExpressions.Regex.Matches(rawText, @"(<a.*?>.*?</a>)", System.Text.RegularExpressions.RegexOptions.Singleline);

			List<StringSection> sections = new List<StringSection>();

			int lastIndex = 0;

			foreach (System.Text.RegularExpressions.Match match in matches)
			{
				sections.Add(new StringSection { Text = rawText.Substring(lastIndex, match.Index - lastIndex) });

				lastIndex = match.Index + match.Length;

				StringSection section = new StringSection
				{
					Link = System.Text.RegularExpressions.Regex.Match(match.Value, "(?<=href=\")[\\S]+(?=\")").Value,
					Text = System.Text.RegularExpressions.Regex.Replace(match.Value, "<.*?>", string.Empty)
				};

				sections.Add(section);
			}

			sections.Add(new StringSection { Text = rawText.Substring(lastIndex) });

			return sections;
		}
	}
}
