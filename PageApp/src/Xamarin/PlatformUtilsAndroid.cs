/*
 * Android platform utilities: Init takes the current Forms context as the activity that dialing
 * goes through, and files are opened for reading from the personal documents folder.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Xamarin.Forms;

namespace PageApp.Xamarin
{
  /// <summary>PlatformUtilsInterface on Android: dials through the current activity, keeps files in
  /// the app's documents folder.</summary>
  public class PlatformUtilsAndroid : PlatformUtilsInterface
  {
    public Activity Activity;

    /// <summary>
    /// Init must run before DialNumberImp; Activity stays null when the Forms context is not an
    /// Activity.
    /// </summary>
    public override void Init() => Activity = Forms.Context as Activity;

    protected override bool DialNumberImp(string number)
    {
      Activity.StartActivity(new Intent(Intent.ActionDial, Android.Net.Uri.Parse(TEL + number)));
      return true;
    }

    public override string GetDocumentsFolder() => Environment.GetFolderPath(Environment.SpecialFolder.Personal);

    public override Task<Stream> OpenFile(string filename) => Task.FromResult<Stream>(File.OpenRead(Path.Combine(GetDocumentsFolder(), filename)));
  }
}
