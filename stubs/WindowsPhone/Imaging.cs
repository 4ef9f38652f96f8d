// Stand-in for Silverlight's System.Windows.Media.Imaging, the phone's SaveJpeg and WriteableBitmapEx's
// Resize and Blit, drawn with SkiaSharp.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using SkiaSharp;

namespace System.Windows.Media.Imaging
{
    public enum BitmapCreateOptions { None, DelayCreation }

    public class BitmapSource
    {
        internal SKBitmap bitmap;

        /// <summary>
        /// Throws until a picture has been decoded into the bitmap, whereas Silverlight gives 0
        /// before the image is loaded.
        /// </summary>
        public int PixelWidth => bitmap.Width;

        public int PixelHeight => bitmap.Height;
    }

    /// <summary>Downloads its picture once CreateOptions becomes None; the outcome is raised on the UI thread.</summary>
    public class BitmapImage : BitmapSource
    {
        static readonly HttpClient client = new HttpClient();
        readonly Uri uriSource;
        BitmapCreateOptions createOptions = BitmapCreateOptions.DelayCreation;

        public BitmapImage(Uri uriSource)
        {
            this.uriSource = uriSource;
        }

        public event EventHandler<RoutedEventArgs> ImageOpened;

        public event EventHandler<ExceptionRoutedEventArgs> ImageFailed;

        public BitmapCreateOptions CreateOptions
        {
            get => createOptions;
            set
            {
                createOptions = value;
                if (value == BitmapCreateOptions.None)
                    client.GetByteArrayAsync(uriSource).ContinueWith(download => Deployment.Current.Dispatcher.BeginInvoke(() => Opened(download)));
            }
        }

        void Opened(Task<byte[]> download)
        {
            bitmap = download.IsCompletedSuccessfully ? SKBitmap.Decode(download.Result) : null;
            if (bitmap != null)
                ImageOpened?.Invoke(this, new RoutedEventArgs());
            else
                ImageFailed?.Invoke(this, new ExceptionRoutedEventArgs());
        }
    }

    public class WriteableBitmap : BitmapSource
    {
        public WriteableBitmap(BitmapSource source)
        {
            bitmap = source.bitmap.Copy();
        }

        /// <summary>Every pixel transparent black.</summary>
        public WriteableBitmap(int pixelWidth, int pixelHeight)
        {
            bitmap = new SKBitmap(pixelWidth, pixelHeight);
            bitmap.Erase(SKColors.Transparent);
        }

        internal WriteableBitmap(SKBitmap bitmap)
        {
            this.bitmap = bitmap;
        }
    }

    public static class WriteableBitmapExtensions
    {
        public enum Interpolation { Bilinear }

        public enum BlendMode { None }

        public static WriteableBitmap Resize(this WriteableBitmap bmp, int width, int height, Interpolation interpolation)
        {
            return new WriteableBitmap(bmp.bitmap.Resize(new SKImageInfo(width, height), new SKSamplingOptions(SKFilterMode.Linear)));
        }

        /// <summary>Copies the source rectangle into the destination rectangle; BlendMode.None takes the source's
        /// pixels as they are.</summary>
        public static void Blit(this WriteableBitmap bmp, Rect destRect, WriteableBitmap source, Rect sourceRect, BlendMode blendMode)
        {
            using (var canvas = new SKCanvas(bmp.bitmap))
            using (var paint = new SKPaint { BlendMode = SKBlendMode.Src })
                canvas.DrawBitmap(source.bitmap, Skia(sourceRect), Skia(destRect), paint);
        }

        static SKRect Skia(Rect rect)
        {
            return SKRect.Create((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
        }
    }

    public static class Extensions
    {
        /// <summary>Encodes the bitmap as a JPEG of the given size and quality; orientation is not used.</summary>
        public static void SaveJpeg(this WriteableBitmap bitmap, Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality)
        {
            using (var sized = bitmap.Resize(targetWidth, targetHeight, WriteableBitmapExtensions.Interpolation.Bilinear).bitmap)
                sized.Encode(targetStream, SKEncodedImageFormat.Jpeg, quality);
        }
    }
}
