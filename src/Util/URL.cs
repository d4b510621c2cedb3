/*
 * Opens a URL through the shell with Process.Start; if that throws, a localized error dialog shows
 * the URL.
 */
using System;
using System.Diagnostics;
using WPFLauncher.Common;
using WPFLauncher.Manager;

namespace WPFLauncher.Util
{
	public class URL
	{
		public static void Open(string url)
		{
			try
			{
				Process.Start(url);
			}
			catch (Exception)
			{
				CustomMessageBox.Show(Singleton<ResourceManager>.Instance.GetString("NORMAL/INVALID_URL") + " : " + url, "");
			}
		}
	}
}
