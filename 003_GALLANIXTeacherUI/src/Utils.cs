using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace GALLANIX.Teacher.UI
{
	public static class Utils
	{
		/// <summary>
		/// The color of a "#AARRGGBB" text.
		/// </summary>
		public static Color SolidColor(string hex) => (Color)ColorConverter.ConvertFromString(hex);

		public static SolidColorBrush BrushSolidColor(string hex) => new SolidColorBrush(SolidColor(hex));

		/// <summary>
		/// An image compiled into the app, e.g. "Images/Home.png".
		/// </summary>
		public static BitmapImage ImageSourceFromResource(string path) => new BitmapImage(new Uri("pack://application:,,,/" + path));

		/// <summary>
		/// An image from an encoded file's bytes, usable on any thread.
		/// </summary>
		public static BitmapImage ImageFromBytes(byte[] data)
		{
			var image = new BitmapImage();
			image.BeginInit();
			image.CacheOption = BitmapCacheOption.OnLoad;
			image.StreamSource = new MemoryStream(data);
			image.EndInit();
			image.Freeze();
			return image;
		}
	}
}
