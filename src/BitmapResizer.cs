 using System;
using System.IO;
using System.Threading;
using System.Drawing;
using System.Collections;
using System.Collections.ObjectModel;
using OpenNETCF.Drawing.Imaging;

namespace Snap2Face
{
	//callback for each thumbnail generated
	public  delegate  void GetThumbnailCallbackDelegate(int index,Bitmap thumbnail);
	//callback for each batch of resized bitmap processesed
	public  delegate  void ResizeBitmapCallbackDelegate(Collection<FileInfo> batchProcesssed);

	
	/// <summary>
	/// Provides methods to make thumbnails from higher resolution images or downsample bitmaps, optionally on a background thread.
	/// </summary>
	public class BitmapResizer
	{
		BatchAddForm parentForm;
		ResizeBitmapCallbackDelegate rbcbd;
		GetThumbnailCallbackDelegate gtcd;
		ArrayList fileInfoList;
		Size maxSize;
		
		// New Thread object
		Thread th=null;		
		
		/// <summary>	
		/// Constructs the instance for getting resized versions of higher resolution images , using another thread. 
		/// </summary>	 
		/// <param name="inParentForm">BatchAddForm where from this constructor is initiated.</param>
		/// <param name="al">ArrayList of FileInfo objects</param>
		/// <param name="s">Size of resized bitmaps</param>
		/// <param name="rbc">Callback to pass results to</param>
		public BitmapResizer(BatchAddForm inParentForm,ArrayList al,Size s,ResizeBitmapCallbackDelegate rbc)
		{			
			parentForm=inParentForm;
			fileInfoList=al;			
			maxSize=s;
			rbcbd=rbc;
			
			gtcd=null;
			//Set the new thread to run BackGroundProcess			
			th=new Thread(new ThreadStart(BackGroundProcess));
			th.IsBackground=true;		
		}
		/// <summary>
		/// Constructs the instance for getting thumbnails of images , using another thread.
		/// </summary>
		/// <param name="inParentForm">BatchAddForm where from this constructor is initiated.</param>
		/// <param name="al">ArrayList of FileInfo objects</param>
		/// <param name="s">Size of the thumbnails</param>
		/// <param name="gtc">Callback to pass each thumbnail to</param>
		public BitmapResizer(BatchAddForm inParentForm,ArrayList al,Size s,GetThumbnailCallbackDelegate gtc)
		{
			parentForm=inParentForm;
			fileInfoList=al;			
			maxSize=s;
			gtcd=gtc;
			rbcbd=null;
			//Set the new thread to run BackGroundProcess			
			th=new Thread(new ThreadStart(BackGroundProcess));
			th.IsBackground=true;
		}
		
		/// <summary>
		/// Starts the exection of the thread.
		/// </summary>
		public void Start()
		{
			th.Start();
		}
		/// <summary>
		/// Stops all processing and kills thread.
		/// </summary>
		public void Stop()
		{
			th.Abort();
		}
		private void BackGroundProcess()
		{			
			if(gtcd!=null)
			{				
				Bitmap bmp;				
				int i=0;
				FileInfo fi;				
                foreach (object  fileinfo in fileInfoList)
				{					
					fi=(FileInfo) fileinfo;
					bmp=CreateThumbnail(fi.FullName,maxSize);					
					parentForm.Invoke(gtcd,new object[]{i,bmp});
					i++;
				}
			}
			else
			{
				Collection<FileInfo> cfi=new Collection<FileInfo>();
				FileInfo fi;
				FileInfo result;
				foreach(object fileinfo in fileInfoList)
				{
					fi=(FileInfo) fileinfo;
					result=ResizeBitmap(fi.FullName,maxSize);
					if(result==null)
						cfi.Add(fi);
					else
						cfi.Add(result);
				}
				parentForm.Invoke(rbcbd,new object[] {cfi});
			}
		}
		/// <summary>
		/// Works the thumbnails out of a bitmap using the imaging factory.		
		/// </summary>
		/// <param name="path">Path to image.</param>
		/// <param name="size">The maximum size of the thumbnail.</param>
		/// <returns>The thumnail as a Bitmap object or null if the image format is unsupported.</returns>
		public static Bitmap CreateThumbnail(string path,Size size)
		{			
			ImagingFactory imagingFactory = new OpenNETCF.Drawing.Imaging.ImagingFactoryClass();
			IImage pImage;			
			using(StreamOnFile stream=new StreamOnFile(path))
			{
				imagingFactory.CreateImageFromStream(stream,out pImage);
				OpenNETCF.Drawing.Imaging.ImageInfo imgInfo;
				pImage.GetImageInfo(out imgInfo);
				//only support for 16, 24 or 32 bpp bitmaps
				if(imgInfo.PixelFormat != System.Drawing.Imaging.PixelFormat.Format16bppRgb555 && imgInfo.PixelFormat != System.Drawing.Imaging.PixelFormat.Format16bppRgb565 && imgInfo.PixelFormat != System.Drawing.Imaging.PixelFormat.Format24bppRgb && imgInfo.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppRgb)			
					return null;
			
				IBitmapImage pBitmapImage;			
				imagingFactory.CreateBitmapFromImage(pImage,(UInt32)size.Width,(UInt32)size.Height,imgInfo.PixelFormat,OpenNETCF.Drawing.Imaging.InterpolationHint.InterpolationHintDefault,out pBitmapImage);
				return ImageUtils.IBitmapImageToBitmap(pBitmapImage);
			}
		}

		/// <summary>
		/// A custom function to downsample the source bitmap to the desired size
		/// and return it as a FileInfo object , the bitmap is saved as JPEG beside the source. 
		/// </summary>
		/// <param name="path">path to source bitmap</param>
		/// <param name="size">maximum size of the desired image</param>
		/// <returns>the resized image , null if resizing not required, null if the source image is not in the right format.</returns>
		public static FileInfo ResizeBitmap(string path,Size size)
		{			
			ImagingFactory imagingFactory = new OpenNETCF.Drawing.Imaging.ImagingFactoryClass();
			IImage pImage;			
			using(StreamOnFile stream=new StreamOnFile(path))
			{
				imagingFactory.CreateImageFromStream(stream,out pImage);
			
				OpenNETCF.Drawing.Imaging.ImageInfo imgInfo;
				pImage.GetImageInfo(out imgInfo);
				//only support for 16, 24 or 32 bpp bitmaps
				if(imgInfo.PixelFormat != System.Drawing.Imaging.PixelFormat.Format16bppRgb555 && imgInfo.PixelFormat != System.Drawing.Imaging.PixelFormat.Format16bppRgb565 && imgInfo.PixelFormat != System.Drawing.Imaging.PixelFormat.Format24bppRgb && imgInfo.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppRgb)			
					return null;
			
				//Return null if size already smaller than required						
				if(imgInfo.Width>size.Width*1.2 || imgInfo.Height>size.Height*1.2)
				{
					IBitmapImage pBitmapImage;		
					float aspectRatio=(float) imgInfo.Width/imgInfo.Height;
					try
					{
						//resize while taking care of aspect ratio
						if(aspectRatio>1)
							imagingFactory.CreateBitmapFromImage(pImage,(UInt32)size.Width,(UInt32)(size.Width/aspectRatio),imgInfo.PixelFormat,OpenNETCF.Drawing.Imaging.InterpolationHint.InterpolationHintDefault,out pBitmapImage);
						else
							imagingFactory.CreateBitmapFromImage(pImage,(UInt32)(aspectRatio * size.Height),(UInt32)size.Height,imgInfo.PixelFormat,OpenNETCF.Drawing.Imaging.InterpolationHint.InterpolationHintDefault,out pBitmapImage);
					}
					catch {return null;}
					string s=path+ b.ab("NABGAEIA"); // Convert to JPEG.
					using(Bitmap bmp=ImageUtils.IBitmapImageToBitmap(pBitmapImage))
						bmp.Save(s,System.Drawing.Imaging.ImageFormat.Jpeg);
					return new FileInfo(s);
				}
				else
					return null;
			}
		}
	}
}
