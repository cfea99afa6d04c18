/*
 * Stores PNG images as files named by key in one directory and records every read stream it hands
 * out under that key. GetImage and TryGetImage open the file and add the stream to the key's list.
 * SetImage and DeleteImage first close and forget all recorded streams for the key, so that open
 * readers cannot block overwriting or deleting the file.
 */
using System;
using System.Collections.Generic;
using System.IO;

using WelneTec.Properties;

namespace WelneTec.Repositories.Images
{
	public class DirectoryImageRepositorySource : IImageRepositorySource
	{
		public DirectoryImageRepositorySource(string Path)
		{
			path = Path;
		}

		public Stream GetImage(string Key)
		{
			List<Stream> streams;
			if (!opened.TryGetValue(Key, out streams))
			{
				streams = new List<Stream>();
				opened.Add(Key, streams);
			}
			// A key "logo" with path "img" maps to img/logo.png.
			var file = new FileInfo(Path.Combine(path, Key + ".png"));
			if (!file.Exists)
				throw new Exception(Resources.ImageDoesntExist);

			var ret = file.OpenRead();
			streams.Add(ret);
			return ret;
		}

		/// <summary>
		/// Returns false rather than throwing, both for a missing file and for any exception while
		/// opening.
		/// </summary>
		public bool TryGetImage(string Key, out Stream Data)
		{
			try
			{
				List<Stream> streams;

				if (!opened.TryGetValue(Key, out streams))
				{
					streams = new List<Stream>();
					opened.Add(Key, streams);
				}
				var file = new FileInfo(Path.Combine(path, Key + ".png"));
				if (!file.Exists)
				{
					Data = null;
					return false;
				}
				Data = file.OpenRead();
				streams.Add(Data);
				return true;
			}
			catch (Exception)
			{
				Data = null;
				return false;
			}
		}

		public void SetImage(string Key, Stream Data)
		{
			List<Stream> streams;

			if (opened.TryGetValue(Key, out streams))
			{
				foreach (var os in streams)
					os.Close();
				opened.Remove(Key);
			}
			var parent = new DirectoryInfo(path);
			if (!parent.Exists)
				parent.Create();
			var file = new FileInfo(Path.Combine(path, Key + ".png"));
			using (var output = file.Open(FileMode.Create))
			{
				// Rewinding writes the whole stream wherever the caller left it, so Data must be
				// seekable.
				Data.Position = 0;
				Data.CopyTo(output);
				output.Close();
			}
		}

		public void DeleteImage(string Key)
		{
			List<Stream> streams;

			if (opened.TryGetValue(Key, out streams))
			{
				foreach (var os in streams)
					os.Close();
				opened.Remove(Key);
			}

			var file = new FileInfo(Path.Combine(path, Key + ".png"));
			if (file.Exists)
				file.Delete();
		}
		public List<string> GetImageKeys()
		{
			// A missing directory is created and reported as holding no keys.
			var parent = new DirectoryInfo(path);
			if (!parent.Exists)
			{
				parent.Create();
				return new List<string>();
			}
			var ret = new List<string>();
			foreach (var file in parent.EnumerateFiles("*.png"))
				ret.Add(Path.GetFileNameWithoutExtension(file.FullName));
			return ret;
		}

		public void ReleaseStream(string Key, Stream Data)
		{
			List<Stream> streams;

			// A stream under a key with no record is left open, and errors while closing are
			// ignored.
			if (!opened.TryGetValue(Key, out streams))
				return;
			try { Data.Close(); streams.Remove(Data); }
			catch { }
		}

		string path;
		Dictionary<string, List<Stream>> opened = new Dictionary<string, List<Stream>>();
	}
}
