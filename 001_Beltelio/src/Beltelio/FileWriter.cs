/*
 * Writes files one at a time through a FIFO queue. SaveAsync enqueues a request and starts Process
 * only when the queue was empty. Process writes the head item, calls its callback, dequeues it and
 * recurses until the queue drains. LoadBinaryAsync is a separate static whole-file reader.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Beltelio
{
	public class FileWriter
	{
		private class Item
		{
			public string path;
			public byte[] bytes;
			public Action<System.Exception> onComplete;
		}
		
		private Queue<Item> queue = new Queue<Item>();
		
		public void SaveAsync(string path, string text, Action<System.Exception> onComplete)
		{
			SaveAsync(path, Encoding.UTF8.GetBytes(text), onComplete);
		}

		public void SaveAsync(string path, byte[] bytes, Action<System.Exception> onComplete)
		{
			var item = new Item();
			item.path = path;
			item.bytes = bytes;
			item.onComplete = onComplete;
			queue.Enqueue(item);
			// A count of 1 means nothing was pending; otherwise the running Process will reach
			// this item.
			if (queue.Count == 1)
			{
				Process();
			}
		}

		public static async void LoadBinaryAsync(string path, Action<byte[], System.Exception> onComplete)
		{
			Exception ex = null;
			byte[] bytes = null;
			try
			{
				using (var fs = new FileStream(path, FileMode.Open))
				{
					bytes = new byte[fs.Length];
					await fs.ReadAsync(bytes, 0, (int)fs.Length);
				}
			}
			catch (Exception e)
			{
				ex = e;
				bytes = null;
			}

			onComplete(bytes, ex);
		}

		private async void Process()
		{
			if (queue.Count > 0)
			{
				// Peek rather than Dequeue keeps the item queued during the write, so SaveAsync
				// calls made meanwhile see a count above 1 and don't start a second Process.
				var item = queue.Peek();

				Exception ex = null;
				try
				{
					using (var fs = new FileStream(item.path, FileMode.Create))
					{
						await fs.WriteAsync(item.bytes, 0, item.bytes.Length);
						await fs.FlushAsync();
					}
				}
				catch (Exception e)
				{
					ex = e;
				}
				item.onComplete(ex);
				queue.Dequeue();
				Process();
			}
		}
	}
}
