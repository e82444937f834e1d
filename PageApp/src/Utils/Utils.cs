using System;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using PageApp.UI.Theme;
using Xamarin.Forms;

namespace PageApp.Utils
{
  public static class StringUtils
  {
    public static bool Blank(this string value) => string.IsNullOrWhiteSpace(value);

    public static bool Blank(this DateTime value) => value == default;

    /// <summary>Bare http(s) URLs become links; a URL in a tag or in a link's text stays as it is.</summary>
    public static string Autohyperlink(this string value) =>
      Regex.Replace(value, "(?<![\"'=>])\\bhttps?://[^\\s<>\"']*[^\\s<>\"'.,;:!?)]", "<a href=\"$0\">$0</a>");
  }

  public static class UIUtils
  {
    /// <summary>A frame that adds nothing: no padding, shadow or background.</summary>
    public static Frame Blank() => new Frame { Padding = 0, HasShadow = false, BackgroundColor = Color.Transparent };

    public static Label LabelBody(this string text, Design design) => new Label { Text = text, TextColor = design.BodyColor }.SetFont(design.BodyFont);

    /// <summary>The rating as stars out of max, to the nearest star.</summary>
    public static View LabelStar(this double rating, Design design, double max = 5)
    {
      int stars = (int)Math.Round(rating, MidpointRounding.AwayFromZero);
      return (new string('★', stars) + new string('☆', (int)max - stars)).LabelBody(design);
    }
  }

  public static class HtmlUtils
  {
    /// <summary>A page around embed markup, without margins, on the background colour.</summary>
    public static string Wrap(string html, string background) =>
      $"<html><head><meta name=\"viewport\" content=\"width=device-width\" /></head><body style=\"margin:0;background-color:{background}\">{html}</body></html>";
  }

  public static class JsonUtils
  {
    public static JObject ParseObject(string json) => JObject.Parse(json);

    public static string GetString(JObject json, string name) => (string)json[name];
  }
}
