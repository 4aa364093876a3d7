/*
 * Builds file paths for screenshots, cached images and video by joining a folder from Reg with a
 * name made from a level number, url or app name. It also loads textures from disk or Resources,
 * resamples a texture to a new size, and picks a button sprite by type.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System.IO;

namespace Utils
{
    public class ImageUtil
    {
		public ImageUtil()
		{
		}

		public static string GetPassedScreenshotFileName(bool isWin, int level)
		{
		    // For example, level 3 with isWin true gives "level3_sucess.png".
		    return string.Format ("level{0}_{1}.png", level, isWin? "sucess" : "failure");
		}

		public static string GetScreenshotFileName (int level)
		{
			return string.Format ("{0}.png", level);
		}

		public static string GetPassedScreenshotFilePath (bool isWin, int level)
		{
			return Path.Combine (Reg.passedImgSavedPath, GetPassedScreenshotFileName(isWin, level));
		}

		/// <summary>
		/// The name depends only on realLevelId, so 12 gives "12.png" under Reg.imgSavedPath.
		/// </summary>
		public static string GetScreenshotFilePath (bool isWin, int realLevelId)
		{
			return Path.Combine (Reg.imgSavedPath, GetScreenshotFileName(realLevelId));
		}

		public static string GetImageCachePath (string url)
		{
			return Path.Combine (Reg.imgCachePath, url + ".jpg");
		}

		public static string GetVideoFilePath ()
		{
			return Path.Combine (Reg.videoSavedPath, PlatformUtils.GetAppName () + ".mp4");
		}

		public static string GetInitScreenshotFilePath (int level)
		{
			return Path.Combine (Reg.passedImgSavedPath, string.Format ("ss_level{0}.png", level));
		}

		public static Texture2D LoadImageFromFile(string filePath)
		{
		    Texture2D texture = null;
		    if (File.Exists(filePath))
		    {
			    var imageBytes = File.ReadAllBytes(filePath);
                // The 2x2 size is a placeholder, because LoadImage resizes the texture to the
                // decoded image. A missing file returns null.
                texture = new Texture2D(2, 2);
                texture.LoadImage(imageBytes);
		    }
		    return texture;
		}

        public static Texture2D LoadTextureFromResoures(string resPath)
        {
            Texture2D texture = Resources.Load<Texture2D>(resPath);
            return texture;
        }

        public static Texture2D resize(Texture2D source, int destWidth, int destHeight)
        {
	        Texture2D texture =  new Texture2D(destWidth, destHeight, source.format, true);

	        Color[] colors = texture.GetPixels(0);

	        // This reduces to 1/destWidth, the normalized step per output pixel. With destWidth 4,
	        // u is 0, 0.25, 0.5 and 0.75.
	        float incX = 1.0f / source.width * ((float)source.width / destWidth);
	        float incY = 1.0f / source.height * ((float)source.height / destHeight);

	        for(int i = 0; i < colors.Length; i ++) {
		        // GetPixels returns pixels row by row. So i % destWidth is the column and i /
		        // destWidth is the row, and each is scaled to a bilinear sample point in the
		        // source.
		        colors[i] = source.GetPixelBilinear(incX * ((float)i % destWidth), incY * Mathf.Floor(i / destWidth));
	        }

	        texture.SetPixels(colors, 0);
	        texture.Apply();
            return texture; 
        }

        public static Sprite GetButtonImage(ButtonImageType type)
        {
            // Any type other than BLUE or ORANGE keeps this disabled background.
            var fileName = "Images/ic_shop_btn_disable_bg";
            switch (type)
            {
                case ButtonImageType.BLUE:
                    fileName = "Images/ic_shop_video_btn_bg";
                    break;

                case ButtonImageType.ORANGE:
                    fileName = "Images/ic_shop_free_btn";
                    break;
            }

            var sprite = Resources.Load<Sprite>(fileName);
            return sprite;
        }
    }
}
