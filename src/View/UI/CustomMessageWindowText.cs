/*
 * Holds the message window's button and title captions, each looked up once by key from
 * ResourceManager.
 */
using System.Windows;
using WPFLauncher.Common;
using WPFLauncher.Manager;

namespace WPFLauncher.View.UI
{
    public static class CustomMessageWindowText
    {
        /// <summary>
        /// Static field initializers run once, before first use of the class, so later changes to
        /// the resource strings are not reflected here.
        /// </summary>
        public static string retryText = Singleton<ResourceManager>.Instance.Get<string>("CUSTOM_MESSAGE_WINDOW/RETRY");
        public static string giveupText = Singleton<ResourceManager>.Instance.Get<string>("CUSTOM_MESSAGE_WINDOW/GIVEUP");
        public static string okText = Singleton<ResourceManager>.Instance.Get<string>("CUSTOM_MESSAGE_WINDOW/OK");
        public static string cancelText = Singleton<ResourceManager>.Instance.Get<string>("CUSTOM_MESSAGE_WINDOW/CANCEL");
        public static string tipText = Singleton<ResourceManager>.Instance.Get<string>("CUSTOM_MESSAGE_WINDOW/TIP");
    }
}
