// Stand-in for the device's imaging library (OpenNETCF.Drawing.Imaging over the imaging COM
// factory), which can't be had here: it hands on to System.Drawing. ImageInfo.PixelFormat carries
// System.Drawing's values; a file that is no picture reads as PixelFormat.Undefined. A StreamOnFile
// holds its file open until it is disposed, and an image reads its pixels from that stream.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace OpenNETCF.Drawing.Imaging
{
    public enum InterpolationHint { InterpolationHintDefault }

    public struct ImageInfo
    {
        public PixelFormat PixelFormat;
        public uint Width;
        public uint Height;
    }

    public interface IImage
    {
        void GetImageInfo(out ImageInfo info);
    }

    public interface IBitmapImage
    {
    }

    public interface ImagingFactory
    {
        void CreateImageFromStream(StreamOnFile stream, out IImage image);
        void CreateBitmapFromImage(IImage image, uint width, uint height, PixelFormat pixelFormat, InterpolationHint hints, out IBitmapImage bitmap);
    }

    public class StreamOnFile : IDisposable
    {
        public readonly FileStream Stream;

        public StreamOnFile(string path)
        {
            Stream = File.OpenRead(path);
        }

        public void Dispose()
        {
            Stream.Close();
        }
    }

    internal class BitmapImage : IImage, IBitmapImage
    {
        public Bitmap Bitmap;
        public StreamOnFile Source;
        public ImageInfo Info;

        public void GetImageInfo(out ImageInfo info)
        {
            info = Info;
        }
    }

    public class ImagingFactoryClass : ImagingFactory
    {
        public void CreateImageFromStream(StreamOnFile stream, out IImage image)
        {
            BitmapImage bi = new BitmapImage();
            bi.Source = stream;
            try
            {
                using (Image img = Image.FromStream(stream.Stream))
                {
                    bi.Info.PixelFormat = img.PixelFormat;
                    bi.Info.Width = (uint)img.Width;
                    bi.Info.Height = (uint)img.Height;
                }
            }
            catch (ArgumentException)
            {
                bi.Info.PixelFormat = PixelFormat.Undefined;
            }
            image = bi;
        }

        public void CreateBitmapFromImage(IImage image, uint width, uint height, PixelFormat pixelFormat, InterpolationHint hints, out IBitmapImage bitmap)
        {
            BitmapImage bi = new BitmapImage();
            Stream source = ((BitmapImage)image).Source.Stream;
            source.Position = 0;
            // Width and height are used, but pixelFormat and hints are ignored in this stub, and
            // Bitmap(Image, int, int) always gives 32bpp ARGB. The imaging factory instead makes
            // the bitmap in the pixel format passed.
            using (Image img = Image.FromStream(source)) bi.Bitmap = new Bitmap(img, (int)width, (int)height);
            bitmap = bi;
        }
    }

    public class ImageUtils
    {
        public static Bitmap IBitmapImageToBitmap(IBitmapImage bitmap)
        {
            return ((BitmapImage)bitmap).Bitmap;
        }
    }
}
