/*
 * Code-behind for the modal window that CustomMessageBox shows. Initialize sets the owner, title,
 * visible buttons, icon, focused button and message, in that order. The button handlers store a
 * MessageBoxResult in Result before closing, and the caller reads it after ShowDialog returns.
 * Result starts at None, so a window closed any other way reports None. The window stays topmost
 * only while it has keyboard focus, and it reactivates its owner when closing.
 */
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using WPFLauncher.Common;
using WPFLauncher.Manager;
using WPFLauncher.Util;

namespace WPFLauncher.View.UI
{
	public partial class CustomMessageWindow : BaseWindow
	{
		public MessageBoxResult Result { get; set; }

		/// <summary>
		/// Measures the text in the Message control's own font and size, truncated to whole units,
		/// so the width is compared against Message.MaxWidth on the same scale.
		/// </summary>
		private System.Drawing.Size MeasureString(string text)
		{
			FormattedText formattedText = new FormattedText(text, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, new Typeface(Message.FontFamily, Message.FontStyle, Message.FontWeight, Message.FontStretch), Message.FontSize, Brushes.Black);
			return new System.Drawing.Size((int)formattedText.Width, (int)formattedText.Height);
		}

		private void SetMessage(string messageBoxText)
		{
			// Null or empty text leaves the previous message and alignment unchanged.
			if (string.IsNullOrEmpty(messageBoxText))
			{
				return;
			}
			System.Drawing.Size size = MeasureString(messageBoxText);
			Message.Text = messageBoxText;
			// Text at least as wide as MaxWidth is left-aligned; shorter text is centred.
			if (size.Width >= Message.MaxWidth)
			{
				Message.HorizontalContentAlignment = HorizontalAlignment.Left;
			}
			else
			{
				Message.HorizontalContentAlignment = HorizontalAlignment.Center;
			}
		}

		public CustomMessageWindow()
		{
			InitializeComponent();
			DisplayButtons(MessageBoxButton.OK);
			DisplayIcon("");
			SetDefaultResult(MessageBoxResult.OK);
			SetMessage("");
		}

		/// <summary>
		/// Each step overrides what the constructor set. defaultResult only chooses which button
		/// gets focus; it does not set Result.
		/// </summary>
		public void Initialize(Window owner = null, string messageBoxText = "", string caption = "", MessageBoxButton button = MessageBoxButton.OK, string icon = "", MessageBoxResult defaultResult = MessageBoxResult.OK)
		{
			InitializeComponent();
			ControlHelper.SafeSetOwner(this, owner);
			DisplayTitle(caption);
			DisplayButtons(button);
			DisplayIcon(icon);
			SetDefaultResult(defaultResult);
			SetMessage(messageBoxText);
		}

		private void SetDefaultResult(MessageBoxResult result)
		{
			switch (result)
			{
			case MessageBoxResult.OK:
			case MessageBoxResult.Yes:
				DefaultButton.Focus();
				break;
			case MessageBoxResult.Cancel:
			case MessageBoxResult.No:
				CancelButton.Focus();
				break;
			default:
				DefaultButton.Focus();
				break;
			}
		}

		private void DisplayTitle(string caption)
		{
			if (string.IsNullOrWhiteSpace(caption))
			{
				// A blank caption shows the default caption from resources and leaves the title's
				// visibility as it is.
				MessageTitle.Content = Singleton<ResourceManager>.Instance.Get<string>("CUSTOM_MESSAGE_WINDOW/DEFAULT_CAPTION");
				return;
			}
			MessageTitle.Content = caption;
			MessageTitle.Visibility = Visibility.Visible;
		}

		private void DisplayButtons(MessageBoxButton button)
		{
			switch (button)
			{
			case MessageBoxButton.OKCancel:
			// YesNo shows the same two buttons as OKCancel, so its clicks still produce OK and
			// Cancel through UserAccept and UserCancel.
			case MessageBoxButton.YesNo:
				DefaultButton.Visibility = Visibility.Visible;
				DefaultButton.Focus();
				CancelButton.Visibility = Visibility.Visible;
				OptionButton.Visibility = Visibility.Hidden;
				break;
			case MessageBoxButton.YesNoCancel:
				DefaultButton.Visibility = Visibility.Visible;
				DefaultButton.Focus();
				CancelButton.Visibility = Visibility.Visible;
				OptionButton.Visibility = Visibility.Visible;
				break;
			// With no buttons shown, no click can set Result.
			case MessageBoxButton.None:
				DefaultButton.Visibility = Visibility.Hidden;
				CancelButton.Visibility = Visibility.Hidden;
				OptionButton.Visibility = Visibility.Hidden;
				break;
			default:
				DefaultButton.Visibility = Visibility.Visible;
				DefaultButton.Focus();
				CancelButton.Visibility = Visibility.Hidden;
				OptionButton.Visibility = Visibility.Hidden;
				break;
			}
		}

		/// <summary>
		/// The path argument is not used; the icon is only made visible.
		/// </summary>
		private void DisplayIcon(string icon_path)
		{
			MessageIcon.Visibility = Visibility.Visible;
		}

		private void UserAccept(object sender, RoutedEventArgs e)
		{
			Result = MessageBoxResult.OK;
			Close();
		}

		private void UserCancel(object sender, RoutedEventArgs e)
		{
			Result = MessageBoxResult.Cancel;
			Close();
		}

		private void UserOption(object sender, RoutedEventArgs e)
		{
			// The option button reports None, the same value as a window closed without any
			// button.
			Result = MessageBoxResult.None;
			Close();
		}

		public void SetDefaultButtonText(string text)
		{
			DefaultButton.Content = text;
		}

		public void SetCancelButtonText(string text)
		{
			CancelButton.Content = text;
		}

		public void SetOptionButtonText(string text)
		{
			OptionButton.Content = text;
		}

		private void Window_Drag(object sender, MouseButtonEventArgs e)
		{
			DragMove();
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
			if (Owner != null)
			{
				Owner.Activate();
			}
		}

		/// <summary>
		/// Topmost follows keyboard focus, so the dialog stays above other windows only while it is
		/// focused.
		/// </summary>
		private void MessageBoxLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			Topmost = false;
		}

		private void MessageBoxGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			Topmost = true;
		}
	}
}
