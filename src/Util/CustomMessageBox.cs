/*
 * Static entry points that show a CustomMessageWindow as a modal dialog and return the user's
 * choice as a MessageBoxResult. Every overload first checks AllowShow and returns None when it is
 * false. Most overloads build and show the window inside Dispatcher.Invoke, which blocks the
 * caller until ShowDialog returns, so Result is read only after the dialog has closed. The
 * countdown overload instead keeps the window, the remaining seconds and the base text in static
 * fields. Its timer callback StartCountDown updates them once a second and then closes the dialog
 * with OK. The overloads without an owner pass null.
 */
using System;
using System.Diagnostics;
using System.Timers;
using System.Windows;
using WPFLauncher.Common;
using WPFLauncher.Manager;
using WPFLauncher.View.UI;
using MessageBoxButton = WPFLauncher.View.UI.MessageBoxButton;

namespace WPFLauncher.Util
{
	public static class CustomMessageBox
	{
		/// <summary>
		/// Global switch: while it is false, every Show method returns None without creating a
		/// window.
		/// </summary>
		public static bool AllowShow = true;

		/// <summary>
		/// Holds the window of the most recent countdown dialog; it is shared static state that
		/// each countdown call replaces.
		/// </summary>
		public static CustomMessageWindow m_msg;

		private static Timer m_countDownTimer;

		private static int m_duration;

		private static string m_baseText;

		public static MessageBoxResult Show(Window owner, string messageBoxText, string caption = "")
		{
			if (!AllowShow)
			{
				return MessageBoxResult.None;
			}
			CustomMessageWindow msg = null;
			Application.Current.Dispatcher.Invoke(delegate
			{
				msg = new CustomMessageWindow();
				msg.Initialize(owner, messageBoxText, caption);
				msg.ShowDialog();
			});
			// Only this overload logs the message text, and it does so after the dialog has
			// closed.
			Logger.Default.Debug(messageBoxText);
			return msg.Result;
		}

		public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, string icon = "")
		{
			if (!AllowShow)
			{
				return MessageBoxResult.None;
			}
			CustomMessageWindow msg = null;
			Application.Current.Dispatcher.Invoke(delegate
			{
				msg = new CustomMessageWindow();
				msg.Initialize(owner, messageBoxText, caption, button, icon);
				msg.ShowDialog();
			});
			return msg.Result;
		}

		public static MessageBoxResult ShowOK(Window owner, string messageBoxText, string caption, string okButtonText, string icon = "")
		{
			if (!AllowShow)
			{
				return MessageBoxResult.None;
			}
			CustomMessageWindow msg = null;
			Application.Current.Dispatcher.Invoke(delegate
			{
				msg = new CustomMessageWindow();
				msg.Initialize(owner, messageBoxText, caption, MessageBoxButton.OK, icon);
				msg.SetDefaultButtonText(okButtonText);
				msg.ShowDialog();
			});
			return msg.Result;
		}

		public static MessageBoxResult ShowOKCancel(Window owner, string messageBoxText, string caption, string okButtonText = "确定", string cancelButtonText = "取消", string icon = "")
		{
			if (!AllowShow)
			{
				return MessageBoxResult.None;
			}
			CustomMessageWindow msg = null;
			Application.Current.Dispatcher.Invoke(delegate
			{
				msg = new CustomMessageWindow();
				msg.Initialize(owner, messageBoxText, caption, MessageBoxButton.OKCancel, icon);
				msg.SetDefaultButtonText(okButtonText);
				msg.SetCancelButtonText(cancelButtonText);
				msg.ShowDialog();
			});
			return msg.Result;
		}

		/// <summary>
		/// Maps OK to Yes and every other result, None included, to No.
		/// </summary>
		private static MessageBoxResult ConvertMessageBoxResult(MessageBoxResult src)
		{
			if (src != MessageBoxResult.OK)
			{
				return MessageBoxResult.No;
			}
			return MessageBoxResult.Yes;
		}

		public static MessageBoxResult ShowYesNo(Window owner, string messageBoxText, string caption, string okButtonText, string cancelButtonText, string icon = "")
		{
			// Checked here as well, so a suppressed dialog returns None instead of being converted
			// to No.
			if (!AllowShow)
			{
				return MessageBoxResult.None;
			}
			return ConvertMessageBoxResult(ShowOKCancel(owner, messageBoxText, caption, okButtonText, cancelButtonText, icon));
		}

		public static MessageBoxResult ShowYesNoCancel(Window owner, string messageBoxText, string caption, string okButtonText, string cancelButtonText, string yesButtonText, string icon)
		{
			if (!AllowShow)
			{
				return MessageBoxResult.None;
			}
			CustomMessageWindow msg = null;
			Application.Current.Dispatcher.Invoke(delegate
			{
				msg = new CustomMessageWindow();
				msg.Initialize(owner, messageBoxText, caption, MessageBoxButton.YesNoCancel, icon);
				msg.SetDefaultButtonText(okButtonText);
				msg.SetCancelButtonText(cancelButtonText);
				msg.SetOptionButtonText(yesButtonText);
				msg.ShowDialog();
			});
			return msg.Result;
		}

		/// <summary>
		/// duration is in seconds; -1 turns off the countdown and shows a plain dialog.
		/// </summary>
		public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, int duration = -1, string icon = "")
		{
			if (!AllowShow)
			{
				return MessageBoxResult.None;
			}
			Singleton<ThreadManager>.Instance.CallInMainThread(delegate
			{
				m_msg = new CustomMessageWindow();
				m_msg.Initialize(owner, messageBoxText, caption, button, icon);
				m_duration = duration;
				m_baseText = messageBoxText;
				// During a countdown the close button is hidden and the message shows the seconds
				// left. For example, duration 3 shows "(3s)", then "(2s)" and "(1s)", and on the
				// third tick the dialog closes with OK.
				if (m_duration != -1)
				{
					m_msg.CloseButton.Visibility = System.Windows.Visibility.Hidden;
					m_msg.Message.Text = m_baseText + string.Format("({0}s)", m_duration);
					// System.Timers.Timer raises Elapsed on a thread-pool thread, which is why
					// StartCountDown passes its work to the main thread.
					m_countDownTimer = new Timer();
					m_countDownTimer.Elapsed += StartCountDown;
					m_countDownTimer.Interval = 1000.0;
					m_countDownTimer.Start();
				}
				m_msg.ShowDialog();
			});
			// Reads the shared field, which holds the window created by the latest countdown call.
			return m_msg.Result;
		}

		/// <summary>
		/// Each tick decrements m_duration and either refreshes the text or, once the count reaches
		/// 0, sets OK, closes the dialog and stops the timer.
		/// </summary>
		public static void StartCountDown(object sender, ElapsedEventArgs e)
		{
			Singleton<ThreadManager>.Instance.CallInMainThread(delegate
			{
				m_duration--;
				if (m_duration > 0)
				{
					m_msg.Message.Text = m_baseText + string.Format("({0}s)", m_duration);
					return;
				}
				m_msg.Result = MessageBoxResult.OK;
				m_msg.Close();
				m_countDownTimer.Stop();
			});
		}

		public static MessageBoxResult Show(string messageBoxText, string caption = "")
		{
			return Show(null, messageBoxText, caption);
		}

		public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, string icon = "")
		{
			return Show(null, messageBoxText, caption, button, icon);
		}

		public static MessageBoxResult ShowOK(string messageBoxText, string caption, string okButtonText, string icon = "")
		{
			return ShowOK(null, messageBoxText, caption, okButtonText, icon);
		}

		public static MessageBoxResult ShowOKCancel(string messageBoxText, string caption, string okButtonText, string cancelButtonText, string icon = "")
		{
			return ShowOKCancel(null, messageBoxText, caption, okButtonText, cancelButtonText, icon);
		}

		public static MessageBoxResult ShowYesNo(string messageBoxText, string caption, string okButtonText, string cancelButtonText, string icon = "")
		{
			return ShowYesNo(null, messageBoxText, caption, okButtonText, cancelButtonText, icon);
		}

		public static MessageBoxResult ShowYesNoCancel(string messageBoxText, string caption, string okButtonText, string cancelButtonText, string yesButtonText, string icon)
		{
			return ShowYesNoCancel(null, messageBoxText, caption, okButtonText, cancelButtonText, yesButtonText, icon);
		}
	}
}
