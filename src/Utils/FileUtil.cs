/*
 * Static helpers that read and write whole files as UTF-8 text or raw bytes, delete or move files,
 * and queue a screenshot download. The load methods return false with a null output when the file
 * is missing or reading throws. The save methods create the parent directory first, then return
 * false after logging if any step throws. DeleteFile and MoveFile let exceptions reach the caller.
 */
using UnityEngine;
using System.IO;
using System.Text;
using System;
using SimpleJSON;

namespace Utils
{
    public class FileUtil
    {
		public FileUtil ()
		{
		}

		public static void DeleteFile (string path)
		{
			File.Delete (path);
		}

		public static void MoveFile (string sourcePath, string destPath)
		{
			File.Move (sourcePath, destPath);
		}

		/// <summary>
		/// A missing file returns false without logging; only a read that throws is logged. data
		/// stays null unless the whole read succeeds.
		/// </summary>
		public static bool	LoadString (string path, out string data)
	    {
		    bool bRes = false;
		    data = null;

		FileInfo fi = new FileInfo(path);
		if (fi.Exists)
		{
			try
			{
				using (FileStream fs = File.Open(path,
										FileMode.Open,
										FileAccess.Read))
				{
					using (StreamReader sr = new StreamReader(fs,System.Text.Encoding.UTF8))
					{
						data = sr.ReadToEnd ();
						bRes = true;
					}
				}
			}
			catch (Exception)
			{
				Debug.LogError(string.Format("Load file '{0}' failed!", path));
				bRes = false;
			}
		}

		    return bRes;
	    }

		public static bool	SaveString (string path, string data)
	    {
		    bool bRes = false;

		try
		{
			string dirs = System.IO.Path.GetDirectoryName(path);
			if (!Directory.Exists(dirs))
			{
                   Directory.CreateDirectory(dirs);
			}

			// FileMode.Create truncates an existing file, so old contents are replaced rather than
			// appended. A StreamWriter given Encoding.UTF8 also writes a byte order mark.
			using ( FileStream fs = File.Open(path,
					FileMode.Create, FileAccess.ReadWrite))
			{
				using ( StreamWriter sw = new StreamWriter(fs,Encoding.UTF8) )
				{ 
					// A null data throws here; the catch logs it and the method returns false.
					sw.Write(data.ToCharArray());
				    bRes = true;
				}
			}
		}
		catch (Exception)
		{
			Debug.LogError(string.Format("Save file '{0}' failed!", path));
			bRes = false;
		}

		    return bRes;
	    }

		public static bool	LoadBin (string path, out byte[] bytes)
	    {
		    bool bRes = false;
		    bytes = null;

		FileInfo fi = new FileInfo(path);
		if (fi.Exists)
		{
			try
			{
				bytes = File.ReadAllBytes(path);

				bRes = true;
			}
			catch (Exception)
			{
				Debug.LogError(string.Format("Load file '{0}' failed!", path));
				bRes = false;
			}
		}
		    return bRes;
	    }

		public static bool SaveBin (string path, byte[] bytes)
	    {
		    bool bRes = false;

		try
		{
			string dirs = System.IO.Path.GetDirectoryName(path);
			if (!Directory.Exists(dirs))
				Directory.CreateDirectory(dirs);

			File.WriteAllBytes(path, bytes);
			bRes = true;

		}
		catch (Exception)
		{
			Debug.LogError(string.Format("Save file '{0}' failed!", path));
			bRes = false;
		}

		    return bRes;
	    }

		/// <summary>
		/// Returns early when GameRecord.IsExitsDownloadTask(id) is true. Otherwise the id is
		/// wrapped in a one-element JSON array, so id 7 is sent as "[7]".
		/// </summary>
		public static void DownloadScreenshotFile (int id)
		{
			if (GameRecord.IsExitsDownloadTask (id))
				return;
			
			JSONArray ja = new JSONArray ();
			ja.Add (id);

			PlatformUtils.DownloadScreenshotFile (ja.ToString ());
		}
    }
}
