// Stand-in for Facebook.Unity.FBScreen (Facebook sign-in SDK, not available here): the canvas
// window size request, held and not shown.
namespace Facebook.Unity
{
    public static class FBScreen
    {
        public class Layout
        {
            internal Layout()
            {
            }
        }

        static int s_width;
        static int s_height;
        static bool s_fullScreen;

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate = 0, params Layout[] layoutParams)
        {
            s_width = width;
            s_height = height;
            s_fullScreen = fullscreen;
        }

        public static Layout CenterHorizontal()
        {
            return new Layout();
        }
    }
}
