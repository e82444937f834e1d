using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using PageApp.Utils;
using Xamarin.Forms;

namespace PageApp.Api
{
  /// <summary>A data item: a single page, or a list whose children are set or loaded by Load.</summary>
  public class Item
  {
    public string Title, Icon, Image, Excerpt, Body, Html, Link, EmbedUrl, Embed, StreamUrl, FileUrl, FormattedPrice;

    /// <summary>What the item's search bar holds; null where the item has no search bar.</summary>
    public string Term;

    public DateTime Created;
    public double Rating, MaxRating = 5;

    /// <summary>1 opens the item's link in an in-app web page.</summary>
    public long HandleLinks;

    public Item Parent, Owner;
    public JObject Raw;
    public List<Item> Children = new List<Item>();

    public bool HasRaw => Raw != null;

    public virtual bool IsSingle => Children.Count == 0;

    /// <summary>Without an image, the icon shows only where the design's CellDisplay has TextOnlyIcon.</summary>
    public bool TextOnly => Image.Blank() && (Icon.Blank() || !global::PageApp.PageApp.Design.CellDisplay.HasFlag(Theme.CellDisplay.TextOnlyIcon));

    public void AddChild(Item child)
    {
      child.Parent = this;
      Children.Add(child);
    }

    /// <summary>Loads the children from the item's source; a static list keeps its own.</summary>
    public virtual Task Load() => Task.CompletedTask;

    /// <summary>Loads what a single item's page needs beyond what its list gave.</summary>
    public virtual Task LoadOptional() => Task.CompletedTask;
  }

  /// <summary>The root of the app's menu.</summary>
  public class MasterItem : Item
  {
    public string Name;

    public MasterItem(string name)
    {
      Name = name;
    }
  }

  /// <summary>A list whose children are set once, not loaded.</summary>
  public class StaticItem : Item { }

  /// <summary>An item whose page is a view of its own.</summary>
  public class HeaderItem : Item
  {
    public View View;

    public virtual View GetHeaderView() => View;
  }
}

namespace PageApp.Api.Android
{
  public class AndroidApp : Item { }
}

namespace PageApp.Api.YouTube
{
  public class YouTubeVideo : Item { }
}

namespace PageApp.Api.Vimeo
{
  public class VimeoVideo : Item { }
}
