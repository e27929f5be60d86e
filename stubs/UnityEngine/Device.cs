// Stand-ins for UnityEngine.Screen, SystemInfo and Handheld: a portrait phone screen of 1080x1920
// (the host may call Screen.SetResolution), no image effects, and no activity indicator to show.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }

        static Screen()
        {
            Reset();
        }

        /// <summary>The whole screen: the stand-in has no notch.</summary>
        public static Rect safeArea
        {
            get { return new Rect(0f, 0f, width, height); }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }

        internal static void Reset()
        {
            SetResolution(1080, 1920, true);
        }
    }

    public static class SystemInfo
    {
        public static bool supportsImageEffects
        {
            get { return false; }
        }
    }

    public static class Handheld
    {
        public static void StartActivityIndicator()
        {
        }

        public static void StopActivityIndicator()
        {
        }
    }
}
