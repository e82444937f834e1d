/*
 * Tabbed page subtype that adds nothing beyond the base TabbedPage.
 */
using Xamarin.Forms;

namespace PageApp.Xamarin
{
    public class CustomTabbedPage : TabbedPage
    {
        public CustomTabbedPage() : base()
        {
        }
    }
}
