// Stands in for Silverlight's bitmaps: a BitmapImage knows its Uri and, once SetSource has read a PNG or JPEG
// header, its pixel size; a WriteableBitmap has a size and renders nothing (no renderer).
using System.IO;

namespace System.Windows.Media.Imaging
{
	public enum BitmapCreateOptions { None = 0 }

	public abstract class BitmapSource : ImageSource
	{
		public int PixelWidth { get; protected set; }
		public int PixelHeight { get; protected set; }

		public void SetSource(Stream streamSource)
		{
			var ms = new MemoryStream();
			streamSource.CopyTo(ms);
			byte[] b = ms.ToArray();
			if (b.Length >= 24 && b[0] == 0x89 && b[1] == (byte)'P')
			{
				PixelWidth = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
				PixelHeight = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
			}
			else
			{
				for (int i = 2; i + 8 < b.Length && b[i] == 0xFF; i += 2 + ((b[i + 2] << 8) | b[i + 3]))
					if (b[i + 1] >= 0xC0 && b[i + 1] <= 0xC3)
					{
						PixelHeight = (b[i + 5] << 8) | b[i + 6];
						PixelWidth = (b[i + 7] << 8) | b[i + 8];
						break;
					}
			}
		}
	}

	public sealed class BitmapImage : BitmapSource
	{
		public BitmapImage() { }
		public BitmapImage(Uri uriSource) { UriSource = uriSource; }
		public Uri UriSource { get; set; }
		public BitmapCreateOptions CreateOptions { get; set; }
	}

	public sealed class WriteableBitmap : BitmapSource
	{
		public WriteableBitmap(int pixelWidth, int pixelHeight) { PixelWidth = pixelWidth; PixelHeight = pixelHeight; }
		public WriteableBitmap(BitmapSource source) { PixelWidth = source.PixelWidth; PixelHeight = source.PixelHeight; }
		public WriteableBitmap(UIElement element, Transform transform) { PixelWidth = (int)((element as FrameworkElement)?.ActualWidth ?? 0); PixelHeight = (int)((element as FrameworkElement)?.ActualHeight ?? 0); }
		public void Render(UIElement element, Transform transform) { }
		public void Invalidate() { }
	}

	public static class Extensions
	{
		// No renderer: there are no pixels to encode, so nothing is written.
		public static void SaveJpeg(this WriteableBitmap bitmap, Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality) { }
	}
}
