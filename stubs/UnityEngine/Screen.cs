// Stand-in for UnityEngine.Screen: a fixed 1280x720 landscape display.
namespace UnityEngine
{
	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		/// <summary>
		/// Setting Portrait leaves width and height as they are; on a device, Unity swaps them.
		/// </summary>
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static bool showCursor { get; set; } = true;
		public static bool fullScreen { get; set; }
	}
}
