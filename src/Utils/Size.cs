using UnityEngine;

namespace Utils
{
    /// <summary>
    /// The screen size in pixels.
    /// </summary>
    public static class Size
    {
        public static int width
        {
            get { return Screen.width; }
        }

        public static int height
        {
            get { return Screen.height; }
        }
    }
}
