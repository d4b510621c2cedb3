/*
 * Plays a frame animation in a WPF Image. Each path becomes a BitmapImage, and a loop shows the
 * next frame through ThreadManager's main-thread call and then sleeps. The start methods share
 * isRending: a start is ignored while another is running, and CancelRendering clears the flag so
 * the loop ends after its current sleep. Index is kept between runs, so a new run resumes at the
 * frame after the last one shown.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using WPFLauncher.Common;
using WPFLauncher.Manager;

namespace WPFLauncher.Util
{
	public class AnimationHandler
	{
		private ObservableCollection<BitmapImage> m_bmList;

		private int m_count;

		private Image m_img;

		private bool isRending;

		private int m_playtime;

		private Task m_task;

		public int Index { get; set; }

		public bool IsPause { get; set; }

		public AnimationHandler(Image img, string[] imglist, int playtime)
		{
			m_img = img;
			m_bmList = new ObservableCollection<BitmapImage>();
			m_count = imglist.Length;
			m_playtime = playtime;
			Index = 0;
			InitList(imglist);
			isRending = false;
			IsPause = false;
		}

		/// <summary>
		/// Appends to the existing list and reads m_count entries, so a second call adds frames
		/// instead of replacing them.
		/// </summary>
		public void InitList(string[] imglist)
		{
			for (int i = 0; i < m_count; i++)
			{
				BitmapImage item = new BitmapImage(new Uri(imglist[i]));
				m_bmList.Add(item);
			}
		}

		private void Rendering(object[] plist = null)
		{
			Singleton<ThreadManager>.Instance.CallInMainThread(delegate
			{
				// Wraps back to the first frame once the last frame has been shown.
				if (Index >= m_bmList.Count)
				{
					Index = 0;
				}
				m_img.Source = m_bmList[Index];
				Index++;
			});
		}

		public void SyncStartOnceRendering()
		{
			if (isRending)
			{
				return;
			}
			isRending = true;
			// Each frame waits m_playtime / m_count ms using integer division. For example, 1000
			// ms over 8 frames gives 125 ms per frame, so one pass takes about m_playtime.
			int i = 0;
			while (isRending && i < m_bmList.Count)
			{
				// While paused, i does not advance, so paused time does not count toward the
				// single pass.
				if (IsPause)
				{
					Thread.Sleep(m_playtime / m_count);
					continue;
				}
				Rendering();
				Thread.Sleep(m_playtime / m_count);
				i++;
			}
			isRending = false;
		}

		public void StartOnceRendering(Action callback = null)
		{
			if (isRending)
			{
				return;
			}
			isRending = true;
			m_task = Task.Factory.StartNew(delegate
			{
				int i = 0;
				while (isRending && i < m_bmList.Count)
				{
					if (IsPause)
					{
						Thread.Sleep(m_playtime / m_count);
						continue;
					}
					Rendering();
					Thread.Sleep(m_playtime / m_count);
					i++;
				}
				// The callback runs before isRending is cleared, so a start call made from inside
				// it returns without starting.
				Singleton<ThreadManager>.Instance.CallInMainThread(delegate
				{
					callback?.Invoke();
					isRending = false;
				});
			}, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
		}

		public void StartRepeatRendering(object[] plist = null)
		{
			if (isRending)
			{
				return;
			}
			isRending = true;
			m_task = Task.Factory.StartNew(delegate
			{
				while (isRending)
				{
					if (IsPause)
					{
						Thread.Sleep(m_playtime / m_count);
						continue;
					}
					Rendering();
					Thread.Sleep(m_playtime / m_count);
				}
			}, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
		}

		public void CancelRendering()
		{
			isRending = false;
		}
	}
}
