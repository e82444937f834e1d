/*
 * Shared platform helpers: a lazily created PlatformUtils singleton, virtual hooks for dialing,
 * files, status bar, fonts and ads, and static functions that pick a value or test the platform
 * and device idiom. Several virtual members throw NotImplementedException here, so they work only
 * through an override. The OnPlatform overloads for double, int and string all end in the object
 * overload, which checks Android, Windows, macOS and iOS in that order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PageApp.Xamarin
{
	public class PlatformUtilsInterface
	{
		public static PlatformUtils instance = null;

		/// <summary>
		/// Created on first read and reused afterwards; the public instance field can also be
		/// assigned directly to replace it.
		/// </summary>
		public static PlatformUtils Instance
		{
		get
			{
				if (instance == null)
				{
					instance = new PlatformUtils();
				}
				return instance;
			}
		}

		public const string TEL = "tel:";

		public virtual void Init()
		{
			throw new NotImplementedException();
		}


		public virtual void GlobalStyles(Dictionary<string, object> styles)
		{
			foreach (var entry in styles)
			{

			}
		}





		/// <summary>
		/// Replaces '(' with a space, then every space with '-', lowercases, and strips a leading
		/// "tel:". For example, "tel:(12) 34" becomes "tel: 12) 34", then "tel:-12)-34", then
		/// "-12)-34" before DialNumberImp receives it. A null number throws at the first Replace.
		/// </summary>
		public virtual bool DialNumber(string number)
		{
			number = number.Replace('(', ' ').Replace(' ', '-').ToLower();
			number = number.StartsWith(TEL) ? number.Substring(TEL.Length) : number;
			return DialNumberImp(number);
		}

		protected virtual bool DialNumberImp(string number)
		{
			throw new NotImplementedException();
		}

		public virtual async Task<Stream> OpenFile(string filename)
		{
			throw new NotImplementedException();
		}


		public virtual string GetDocumentsFolder()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Creates the Library subfolder under GetDocumentsFolder() when it is missing, so it
		/// depends on an override of that method; repeated calls return the same path.
		/// </summary>
		public virtual string GetLibraryFolder()
		{
			string directory = Path.Combine(GetDocumentsFolder(), "Library");
			if (!Directory.Exists(directory))
			{
				Directory.CreateDirectory(directory);
			}
			return directory;
		}

		public virtual void StatusBar(bool show)
		{

		}

		public virtual void StatusBarColor(Color color, bool light)
		{

		}


		public virtual string GetFont(string file)
		{
			return GetFont(file, Path.GetFileNameWithoutExtension(file));
		}

		public virtual string GetFont(string file, string name)
		{
			return GetFont(file, name, "/Assets");
		}

		/// <summary>
		/// For file "Sans.ttf" with the default name and path, iOS and macOS get "Sans", Android
		/// gets "Sans.ttf#Sans" and UWP gets "/Assets/Sans.ttf#Sans"; any other platform gets the
		/// name.
		/// </summary>
		public virtual string GetFont(string file, string name, string path)
		{
			if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.macOS)
			{
				return name;
			}
			else if(Device.RuntimePlatform == Device.Android)
			{
				return file + "#" + name;
			}
			else if (Device.RuntimePlatform == Device.UWP)
			{
				return path + "/" + file + "#" + name;
			}

			return name;
		}


		/// <summary>
		/// The base ad hooks report that nothing was shown and return no banner view.
		/// </summary>
		public virtual bool OpenAd()
		{
			return false;
		}

		public virtual bool IntAd()
		{
			return false;
		}

		public virtual View BannerAd()
		{
			return null;
		}

		/// <summary>
		/// The second argument covers every non-Android platform, and the three-argument form uses
		/// its last value for both macOS and iOS. For example, OnPlatform(10, 20) returns 10 on
		/// Android and 20 on iOS.
		/// </summary>
		public static double OnPlatform(double android, double other)
		{
			return OnPlatform(android, other, other);
		}

		public static double OnPlatform(double android, double windows, double apple)
		{
			return OnPlatform(android, windows, apple, apple);
		}

		public static double OnPlatform(double android, double windows, double mac, double ios)
		{
			// ios is passed twice, so a platform that matches none of the four checks also gets
			// the iOS value.
			return (double)OnPlatform((object)android, windows, mac, ios, ios);
		}

		public static int OnPlatform(int android, int other)
		{
			return OnPlatform(android, other, other);
		}

		public static int OnPlatform(int android, int windows, int apple)
		{
			return OnPlatform(android, windows, apple, apple);
		}

		public static int OnPlatform(int android, int windows, int mac, int ios)
		{
			return (int)OnPlatform((object)android, windows, mac, ios, ios);
		}

		public static string OnPlatform(string android, string other)
		{
			return OnPlatform(android, other, other);
		}

		public static string OnPlatform(string android, string windows, string apple)
		{
			return OnPlatform(android, windows, apple, apple);
		}

		public static string OnPlatform(string android, string windows, string mac, string ios)
		{
			return (string)OnPlatform((object)android, windows, mac, ios, ios);
		}

		/// <summary>
		/// The first matching check wins; other is returned only when the runtime platform is none
		/// of Android, UWP, macOS or iOS.
		/// </summary>
		public static object OnPlatform(object android, object windows, object mac, object ios, object other)
		{
			if (IsAndroid())
			{
				return android;
			}
			else if (IsWindows())
			{
				return windows;
			}
			else if (IsMac())
			{
				return mac;
			}
			else if(IsiOS())
			{
				return ios;
			}

			return other;
		}

		/// <summary>
		/// OpenAsync is not awaited, so the catch sees only exceptions raised before the task
		/// returns, such as a UriFormatException from a malformed link. It logs them, and the call
		/// returns normally.
		/// </summary>
		public static void OpenUrl(string link)
		{
			try
			{
				Launcher.OpenAsync(new Uri(link));
				
			}
			catch(Exception e)
			{
				System.Console.WriteLine(e.Message);
				System.Console.WriteLine(e.StackTrace);
			}

		}

		/** OS and ScreenSize **/


		public static bool IsAndroid()
		{
			return Device.RuntimePlatform == Device.Android;
		}

		public static bool IsWindows()
		{
			return Device.RuntimePlatform == Device.UWP;
		}

		public static bool IsMac()
		{
			return Device.RuntimePlatform == Device.macOS;
		}

		public static bool IsiOS()
		{
			return Device.RuntimePlatform == Device.iOS;
		}

		public static bool IsApple()
		{
			return IsMac() || IsiOS();
		}

		public static bool IsTablet()
		{
			return Device.Idiom == TargetIdiom.Tablet;
		}

		public static bool IsDesktop()
		{
			return Device.Idiom == TargetIdiom.Desktop;
		}

		public static bool IsTV()
		{
			return Device.Idiom == TargetIdiom.TV;
		}

		/// <summary>
		/// Tablet, desktop and TV count as large. IsSmall covers phone and watch, and IsDevice
		/// covers phone and tablet, so a phone is both small and a device.
		/// </summary>
		public static bool IsLarge()
		{
			return IsTablet() || IsDesktop() || IsTV();
		}

		public static bool IsDevice()
		{
			return IsPhone() || IsTablet();
		}

		public static bool IsSmall()
		{
			return IsWatch() || IsPhone();
		}

		public static bool IsPhone()
		{
			return Device.Idiom == TargetIdiom.Phone;
		}

		public static bool IsWatch()
		{
			return Device.Idiom == TargetIdiom.Watch;
		}
	}
}
