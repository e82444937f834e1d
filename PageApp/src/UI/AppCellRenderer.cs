/*
 * Square-icon cell renderer for app entries. It claims Android apps and iTunes software items, and
 * it gives square or unset image aspects rounded corners that scale with the icon width.
 */
using System;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using PageApp.Api;
using PageApp.Api.Android;
using PageApp.Api.iTunes;
using PageApp.Utils;
using PageApp.UI.Theme;
using PageApp.Xamarin;
using Xamarin.Forms;

namespace PageApp.UI
{
  public class AppCellRenderer : SquareIconCellRenderer
  {
    public override float Corners
    {
      // When ImageAspect is 1 or 0 the radius is derived from the width; for example, a 60-wide
      // icon gets 0.19 × 60 = 11.4. Any other aspect uses the stored corners field.
      get { return ImageAspect == 1 || ImageAspect == 0 ? 0.19f * ImageWidth : corners; }
      set { corners = value; }
    }

    public float corners;

    public AppCellRenderer()
    {
    }

    public override long CanRender(Item item, long index)
    {
      // Because && binds tighter than ||, any AndroidApp scores 3 whatever its parent. Other items
      // score 3 only if they are iTunes software, iPad or Mac entities that are not genres and do
      // not sit under a StaticItem. Everything else scores 0.
      return item is AndroidApp || !(item.Parent != null && item.Parent is StaticItem) && !(item is iTunesGenre) && item is iTunesItem && ("software".Equals((item as iTunesItem).Entity) || "iPadSoftware".Equals((item as iTunesItem).Entity) || "macSoftware".Equals((item as iTunesItem).Entity)) ? 3 : 0;
    }
  }
}
