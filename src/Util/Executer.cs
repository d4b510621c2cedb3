/*
 * Starts processes created by ProcessManager, either returning at once with an exit handler
 * attached or blocking and returning the exit code.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using WPFLauncher.Common;
using WPFLauncher.Manager;

namespace WPFLauncher.Util
{
	public class Executer
	{
		/// <summary>
		/// Returns null when creating or starting the process throws, and the exception is
		/// discarded.
		/// </summary>
		public static CustomProcess Run(string cmd, string args, EventHandler evt, ProcessType type)
		{
			try
			{
				CustomProcess customProcess = Singleton<ProcessManager>.Instance.CreateProcess(cmd, args, type);
				// Hooked before the start, so a process that exits at once still raises Exited.
				customProcess.EnableRaisingEvents = true;
				customProcess.Exited += evt;
				customProcess.Start();
				return customProcess;
			}
			catch (Exception)
			{
			}
			return null;
		}

		private void Output(Process process)
		{
			StreamReader standardError = process.StandardError;
			StreamReader standardOutput = process.StandardOutput;
			string text = "";
			string value = "";
			text += standardError.ReadLine();
			value += standardOutput.ReadLine();
		}

		/// <summary>
		/// Blocks the calling thread until the process exits. Returns the exit code, or -1 after
		/// showing the exception message in a dialog.
		/// </summary>
		public static int RunAndWait(string cmd, string args, ProcessType type)
		{
			int result = 0;
			CustomProcess customProcess = null;
			try
			{
				customProcess = Singleton<ProcessManager>.Instance.CreateProcess(cmd, args, type);
				customProcess.Start();
				customProcess.WaitForExit();
				result = customProcess.ExitCode;
				// Exit code 2 is logged but still returned to the caller.
				if (result == 2)
				{
					Logger.Default.Error("7z Fatal Error.");
				}
			}
			catch (Exception ex)
			{
				Logger.Default.Debug(ex.Message);
				CustomMessageBox.Show(ControlHelper.GetTopWindow(true), ex.Message, "");
				result = -1;
			}
			finally
			{
				customProcess?.Close();
			}
			return result;
		}
	}
}
