/*
 * Resizes, crops, rotates and re-encodes System.Drawing images. StretchImage reads the EXIF
 * orientation through GetOrientation, lays the picture out with ImageRectangleFromSizeMode, and
 * draws it turned upright onto a new 32-bit ARGB canvas. CropTo and the two pixel converters work
 * on locked bitmap memory, moving pixels between 32-bit and 16-bit 5-5-5 layouts. AdjustThumb and
 * AdjustThumbToMemory decode a stream, cut out a centred area with the target's aspect ratio via
 * CalcClipRect, scale it in GetThumbImg and write the result as JPEG.
 */
using System;
using System.Drawing;
using ZALRELIN.Common;
using System.IO;
using System.Drawing.Imaging;

namespace System.Drawing
{
    public static class ImageUtils
    {
        /// <summary>
        /// Returns a new bitmap and leaves the source image as it was. With padding, or in PanScan
        /// mode, the canvas is exactly newSize and the picture sits at its laid-out position, with
        /// uncovered areas left transparent. Otherwise the canvas shrinks to the laid-out
        /// rectangle. Example: a 400x100 image zoomed into 200x100 gives a 200x50 rectangle at y
        /// 25, so without padding the result is 200x50.
        /// </summary>
        public static System.Drawing.Bitmap StretchImage(this System.Drawing.Image image, System.Drawing.Size newSize, StretchSizeMode mode, bool padding)
        {
            var imgOrientation = image.GetOrientation();
            // a photo turned by a quarter is shown with its width and height swapped
            bool quarterTurn = imgOrientation == RotateFlipType.Rotate90FlipNone || imgOrientation == RotateFlipType.Rotate270FlipNone;
            // The layout is computed for the image as it will appear after turning, so a 100x400
            // photo marked as a quarter turn is fitted as 400x100.
            System.Drawing.Rectangle rect = ImageRectangleFromSizeMode(mode, new System.Drawing.Rectangle(0, 0, newSize.Width, newSize.Height), quarterTurn ? new System.Drawing.Size(image.Height, image.Width) : image.Size);

            System.Drawing.Bitmap bitmap;

            // PanScan needs the full newSize canvas because its rectangle can be larger than the
            // target, with negative offsets, and the canvas clips the overflow.
            if (padding || (mode == StretchSizeMode.PanScan))
            {
                bitmap = new System.Drawing.Bitmap(newSize.Width, newSize.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            }
            else
            {
                bitmap = new System.Drawing.Bitmap(rect.Width, rect.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

                // Without padding the canvas is the rectangle itself, so the rectangle's offset
                // inside the client area is dropped.
                rect.X = 0;
                rect.Y = 0;
            }

            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bitmap))
            {
                g.Clear(Color.Transparent);
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;

                switch (imgOrientation)
                {
                    case RotateFlipType.Rotate90FlipNone:
                        // Each turn pivots about the centre of the target rectangle: move the
                        // origin there, rotate, move back, so the turned picture stays centred on
                        // it. Any other orientation value leaves the transform untouched.
                        g.TranslateTransform(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
                        g.RotateTransform(90);
                        g.TranslateTransform(-rect.X - rect.Width / 2, -rect.Y - rect.Height / 2);
                        break;
                    case RotateFlipType.Rotate180FlipNone:
                        g.TranslateTransform(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
                        g.RotateTransform(180);
                        g.TranslateTransform(-rect.X - rect.Width / 2, -rect.Y - rect.Height / 2);
                        break;
                    case RotateFlipType.Rotate270FlipNone:
                        g.TranslateTransform(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
                        g.RotateTransform(270);
                        g.TranslateTransform(-rect.X - rect.Width / 2, -rect.Y - rect.Height / 2);
                        break;
                }

                // Example: a target of 0,0,100,50 becomes 25,-25,50,100, and turned 90 degrees
                // about its centre 50,25 that covers 0,0,100,50 again.
                if (quarterTurn)
                {
                    // drawn unturned into the swapped rectangle around the same centre
                    rect = new System.Drawing.Rectangle(rect.X + (rect.Width - rect.Height) / 2, rect.Y + (rect.Height - rect.Width) / 2, rect.Height, rect.Width);
                }

                g.DrawImage(image, rect);
            }
            return bitmap;
        }

        /// <summary>
        /// Works out where an image of imageSize goes inside client for each mode. It starts from
        /// client, so a mode not listed returns client unchanged. Normal keeps client's top-left
        /// corner and the native size. Center keeps the native size and centres it, which gives
        /// negative offsets when the image is larger than client.
        /// </summary>
        public static System.Drawing.Rectangle ImageRectangleFromSizeMode(StretchSizeMode mode, System.Drawing.Rectangle client, System.Drawing.Size imageSize)
        {
            System.Drawing.Rectangle rect = client;

            switch (mode)
            {
                case StretchSizeMode.Normal:
                    rect.Size = imageSize;
                    break;

                case StretchSizeMode.Center:

                    rect.X += (rect.Width - imageSize.Width) / 2;
                    rect.Y += (rect.Height - imageSize.Height) / 2;
                    rect.Size = imageSize;
                    break;

                // Zoom fits the whole image inside client with its aspect ratio kept, using the
                // smaller scale factor, and centres it. Example: 400x100 in 200x200 gives min(0.5,
                // 2) = 0.5, a 200x50 rectangle at 0,75. The casts truncate, so a size can come out
                // a pixel short.
                case StretchSizeMode.Zoom:

                    System.Drawing.Rectangle rectClient = rect;

                    double zoomRatio = Math.Min(
                            (double)rectClient.Width / (double)imageSize.Width,
                            (double)rectClient.Height / (double)imageSize.Height);

                    rect.Width = (int)(imageSize.Width * zoomRatio);
                    rect.Height = (int)(imageSize.Height * zoomRatio);
                    rect.X = rectClient.Left + (rectClient.Width - rect.Width) / 2;
                    rect.Y = rectClient.Top + (rectClient.Height - rect.Height) / 2;
                    break;

                // PanScan covers client completely and overflows along one axis, but it only
                // scales when the image is larger than client in both dimensions. Otherwise it
                // keeps the native size, centred. Example: 400x300 in 200x200 gives max(0.5,
                // 0.667), a 267x200 rectangle at -33,0, because integer division of -67 by 2
                // truncates toward zero.
                case StretchSizeMode.PanScan:

                    System.Drawing.Rectangle rectToFit = rect;

                    double scaleRatio;
                    if (imageSize.Width > rectToFit.Width && imageSize.Height > rectToFit.Height)
                        scaleRatio = Math.Max((double)rectToFit.Width / (double)imageSize.Width, (double)rectToFit.Height / (double)imageSize.Height);
                    else
                        scaleRatio = 1.0;

                    rect.Width = (int)Math.Round(imageSize.Width * scaleRatio);
                    rect.Height = (int)Math.Round(imageSize.Height * scaleRatio);
                    rect.X = rectToFit.X + (rectToFit.Width - rect.Width) / 2;
                    rect.Y = rectToFit.Y + (rectToFit.Height - rect.Height) / 2;
                    break;
            }

            return rect;
        }

        /// <summary>
        /// Decodes encoded image bytes and returns null, after tracing the exception, when they
        /// can't be decoded.
        /// </summary>
        public static System.Drawing.Image ImageFromData(byte[] data)
        {
            // The image reads this stream for its whole lifetime, so it stays open.
            MemoryStream memStream = new MemoryStream(data);
            {
                try
                {
                    return System.Drawing.Image.FromStream(memStream);
                }
                catch (Exception ex)
                {
                    Syromex.Library.Tracer.TraceException(ex);
                }
            }

            return null;
        }

        /// <summary>
        /// A failing Save is swallowed, so the caller gets whatever bytes were written before the
        /// failure, possibly an empty array, and never an exception.
        /// </summary>
        public static byte[] GetImageData(this System.Drawing.Image image, System.Drawing.Imaging.ImageFormat format)
        {
            using (System.IO.MemoryStream memStream = new System.IO.MemoryStream())
            {
                try
                {
                    image.Save(memStream, format);
                }
                catch { }

                return memStream.ToArray();
            }
        }

        /// <summary>
        /// When cropRect covers the whole bitmap, the same instance is returned instead of a copy,
        /// so callers must not dispose both the input and the result as if they were separate
        /// objects.
        /// </summary>
        public static System.Drawing.Bitmap CropTo(this System.Drawing.Bitmap image, System.Drawing.Rectangle cropRect)
        {
            if (cropRect == new Rectangle(0, 0, image.Width, image.Height))
                return image;

            System.Drawing.Imaging.BitmapData bmpData = image.LockBits(cropRect, System.Drawing.Imaging.ImageLockMode.ReadOnly, image.PixelFormat);

            // The temporary bitmap only wraps the locked memory at Scan0 with the source stride.
            // Clone copies those pixels into memory it owns, and this must happen before
            // UnlockBits releases the buffer.
            System.Drawing.Bitmap dest = new System.Drawing.Bitmap(cropRect.Width, cropRect.Height, bmpData.Stride, bmpData.PixelFormat, bmpData.Scan0).Clone(new Rectangle(0, 0, cropRect.Width, cropRect.Height), bmpData.PixelFormat);
            image.UnlockBits(bmpData);
            return dest;
        }

        public static System.Drawing.Bitmap ConvertRGB32To555(this System.Drawing.Bitmap image)
        {
            return ConvertRGB32To555(image, new System.Drawing.Rectangle(0, 0, image.Width, image.Height));
        }

        /// <summary>
        /// Packs each pixel of cropRect into 16-bit 5-5-5 RGB, keeping the top five bits of each
        /// channel and discarding alpha. A bitmap that is already 5-5-5 is only cropped through
        /// CropTo, which may return the same instance. Any format other than the three 32-bit ones
        /// raises ArgumentException.
        /// </summary>
        public static unsafe System.Drawing.Bitmap ConvertRGB32To555(this System.Drawing.Bitmap image, System.Drawing.Rectangle cropRect)
        {
            if (image.PixelFormat == System.Drawing.Imaging.PixelFormat.Format16bppRgb555)
                return image.CropTo(cropRect);

            if (image.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppRgb
                && image.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb
                && image.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppPArgb)
            {
                throw new ArgumentException("image not RGB32 format");
            }
            var resultBitmap = new System.Drawing.Bitmap(cropRect.Width, cropRect.Height,
                System.Drawing.Imaging.PixelFormat.Format16bppRgb555);

            System.Drawing.Imaging.BitmapData srcData = image.LockBits(cropRect,
                System.Drawing.Imaging.ImageLockMode.ReadOnly,
                image.PixelFormat);

            System.Drawing.Imaging.BitmapData distData = resultBitmap.LockBits(
                new Rectangle(0, 0, cropRect.Width, cropRect.Height),
                System.Drawing.Imaging.ImageLockMode.WriteOnly,
                resultBitmap.PixelFormat);

            try
            {
                // Rows are walked from Scan0 by the absolute stride, because rows may be padded
                // beyond width times pixel size; x indexes pixels within the current row.
                int srcStride = Math.Abs(srcData.Stride);
                int distStride = Math.Abs(distData.Stride);

                uint* srcP = (uint*)(void*)srcData.Scan0;
                ushort* distP = (ushort*)(void*)distData.Scan0;

                for (int y = 0; y < srcData.Height; y++)
                {
                    for (int x = 0; x < srcData.Width; x++)
                    {
                        uint pixel = srcP[x];
                        uint r = ((pixel >> 16) & 0xFF);
                        uint g = ((pixel >> 8) & 0xFF);
                        uint b = ((pixel >> 0) & 0xFF);
                        // Example: 0x336699 has red 0x33, green 0x66 and blue 0x99. The shifts
                        // keep their top five bits, 6, 12 and 19, and place them at bits 10, 5 and
                        // 0, giving 0x1993.
                        distP[x] = (ushort)(((r << 7) & 0x7C00) | ((g << 2) & 0x3E0) | (b >> 3));
                    }

                    srcP = (uint*)(((byte*)srcP) + srcStride);
                    distP = (ushort*)(((byte*)distP) + distStride);
                }
            }
            finally
            {
                image.UnlockBits(srcData);
                resultBitmap.UnlockBits(distData);
            }
            return resultBitmap;
        }

        public static System.Drawing.Bitmap ConvertRGB555To32(this System.Drawing.Bitmap image)
        {
            return ConvertRGB555To32(image, new System.Drawing.Rectangle(0, 0, image.Width, image.Height));
        }

        /// <summary>
        /// Expands each 5-5-5 pixel of cropRect to opaque 32-bit ARGB. 32-bit inputs are only
        /// cropped through CropTo, possibly returning the same instance, and any other format than
        /// 5-5-5 raises ArgumentException.
        /// </summary>
        public static unsafe System.Drawing.Bitmap ConvertRGB555To32(this System.Drawing.Bitmap image, System.Drawing.Rectangle cropRect)
        {
            if (image.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppArgb
                || image.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppRgb
                || image.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppPArgb)
                return image.CropTo(cropRect);

            if (image.PixelFormat != System.Drawing.Imaging.PixelFormat.Format16bppRgb555)
                throw new ArgumentException("image not RGB555 format");

            var resultBitmap = new System.Drawing.Bitmap(cropRect.Width, cropRect.Height,
                System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            System.Drawing.Imaging.BitmapData srcData = image.LockBits(cropRect,
                System.Drawing.Imaging.ImageLockMode.ReadOnly,
                image.PixelFormat);
            System.Drawing.Imaging.BitmapData distData = resultBitmap.LockBits(
                new Rectangle(0, 0, cropRect.Width, cropRect.Height),
                System.Drawing.Imaging.ImageLockMode.WriteOnly,
                resultBitmap.PixelFormat);

            try
            {
                int srcStride = Math.Abs(srcData.Stride);
                int distStride = Math.Abs(distData.Stride);

                ushort* srcP = (ushort*)(void*)srcData.Scan0;
                uint* distP = (uint*)(void*)distData.Scan0;

                for (int y = 0; y < srcData.Height; y++)
                {
                    for (int x = 0; x < srcData.Width; x++)
                    {
                        ushort pixel = srcP[x];
                        // Each five-bit field moves to the top of a byte, and its low three bits
                        // stay zero. Example: 0x1993 becomes red 0x30, green 0x60, blue 0x98,
                        // written as 0xFF306098, so a round trip from 0x336699 loses the low three
                        // bits of each channel.
                        uint r = (uint)((pixel >> 7) & 0xf8);
                        uint g = (uint)((pixel >> 2) & 0xf8);
                        uint b = (uint)((pixel << 3) & 0xf8);
                        distP[x] = 0xFF000000 | (r << 16) | (g << 8) | (b);
                    }

                    srcP = (ushort*)(((byte*)srcP) + srcStride);
                    distP = (uint*)(((byte*)distP) + distStride);
                }
            }
            finally
            {
                image.UnlockBits(srcData);
                resultBitmap.UnlockBits(distData);
            }
            return resultBitmap;
        }

        /// <summary>
        /// Maps the EXIF orientation tag to the rotation that StretchImage applies. Only the four
        /// unflipped values are handled, with Left giving Rotate90 and Right giving Rotate270.
        /// Flipped or unknown values, a missing tag and any exception, which is traced, all yield
        /// RotateNoneFlipNone.
        /// </summary>
        public static System.Drawing.RotateFlipType GetOrientation(this System.Drawing.Image This)
        {
            RotateFlipType flipRotate = RotateFlipType.RotateNoneFlipNone;

            try
            {
                // Presence is checked first because GetPropertyItem throws for a tag id the image
                // doesn't carry.
                if (Array.IndexOf(This.PropertyIdList,
                      (int)ImagePropType.Orientation) >= 0)
                {
                    System.Drawing.Imaging.PropertyItem pi = This.GetPropertyItem((int)ImagePropType.Orientation);
                    if (pi != null)
                    {
                        // The tag value is read as a 16-bit integer from the first two bytes of
                        // the property data.
                        switch ((EXIFOrientation)BitConverter.ToInt16(pi.Value, 0))
                        {
                            case EXIFOrientation.Top:
                                /* normal */
                                break;
                            case EXIFOrientation.Bottom:
                                /* top left <-> bottom right */
                                flipRotate = RotateFlipType.Rotate180FlipNone;
                                break;
                            case EXIFOrientation.Left:
                                flipRotate = RotateFlipType.Rotate90FlipNone;
                                break;
                            case EXIFOrientation.Right:
                                flipRotate = RotateFlipType.Rotate270FlipNone;
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Syromex.Library.Tracer.TraceException(ex);
            }

            return flipRotate;
        }

        private enum ImagePropType
        {
            Orientation = 0x0112,
            DateTime = 0x0132,
            ExifDTOrig = 0x9003,
            latitude = 0x0002,
            longitude = 0x0004,
            LatitudeRef = 0x0001,
            LongitudeRef = 0x0003
        }

        private enum EXIFOrientation
        {
            Unknown = 0,    /* unknown */
            Top = 1,        /* vertical orientation */
            TopFlip = 2,    /* horizontal flip */
            Bottom = 3,     /* rotated 180 degrees */
            BottomFlip = 4,/* vertical flip, vertical, bottom */
            LeftFlip = 5,  /* horizontal flip, Left */
            Left = 6,      /* rotated 90 degrees clockwise */
            RightFlip = 7, /* horizontal flip, right */
            Right = 8      /* rotated 90 degrees counter-clockwise */
        }

        /// <summary>
        /// Builds a JPEG thumbnail of exactly resolution from an encoded image stream. It returns
        /// the thumbnail in a new MemoryStream positioned at 0 and leaves the input's contents
        /// alone. The image is decoded without embedded colour management or up-front validation,
        /// then copied into a Bitmap for GetThumbImg.
        /// </summary>
        public static System.IO.MemoryStream AdjustThumbToMemory(System.IO.Stream stream, System.Drawing.Size resolution)
        {
            using (Image baseImg = Image.FromStream(stream, false, false))
            {
                Bitmap img = new Bitmap(baseImg);

                img = GetThumbImg(img, resolution);

                System.IO.MemoryStream msm = new System.IO.MemoryStream();
                img.Save(msm, System.Drawing.Imaging.ImageFormat.Jpeg);
                msm.Position = 0;

                return msm;
            } 
        }
        /// <summary>
        /// Produces the same thumbnail as AdjustThumbToMemory but writes it back over the input, so
        /// the stream must be seekable and writable. The pixels are copied into a separate Bitmap
        /// and the thumbnail is built before the stream is emptied and rewritten.
        /// </summary>
        public static void AdjustThumb(System.IO.Stream stream, System.Drawing.Size resolution)
        {
            using (Image baseImg = Image.FromStream(stream, false, false))
            {
                Bitmap img = new Bitmap(baseImg);

                img = GetThumbImg(img, resolution);

                stream.Position = 0;
                stream.SetLength(0);
                img.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
                stream.Position = 0;
            }
        }

        /// <summary>
        /// Crops img to the centred region that CalcClipRect picks and stretches it to fill
        /// needSize exactly, so there is no letterboxing. The result is a 24-bit clone because the
        /// drawing canvas is disposed before returning.
        /// </summary>
        private static Bitmap GetThumbImg(Bitmap img, Size needSize)
        {
            Rectangle rect = CalcClipRect(new Rectangle(0, 0, img.Width, img.Height), new Rectangle(0, 0, needSize.Width, needSize.Height));

            using (Bitmap baseMap = new Bitmap(needSize.Width, needSize.Height, PixelFormat.Format24bppRgb))
            {
                using (Graphics g = Graphics.FromImage(baseMap))
                {
                    using (ImageAttributes ia = new ImageAttributes())
                    {
                        g.Clear(Color.Transparent);

                        // Mirrored tiling gives the bicubic filter mirrored edge pixels instead of
                        // empty ones when it samples past the source region, which keeps dark
                        // fringes off the thumbnail's borders.
                        ia.SetWrapMode(System.Drawing.Drawing2D.WrapMode.TileFlipXY);
                        g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                        g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;

                        g.DrawImage(img, new Rectangle(0, 0, needSize.Width, needSize.Height), rect.X, rect.Y, rect.Width, rect.Height, GraphicsUnit.Pixel, ia);

                        Bitmap vImage = baseMap.Clone() as Bitmap;

                        g.Dispose();
                        baseMap.Dispose();

                        return vImage;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the largest centred region of srcRect that has destRect's aspect ratio. A wider
        /// source is trimmed left and right, and a taller one top and bottom. Example: 400x300 into
        /// 100x100 gives 50,0,300,300, and 300x400 gives 0,50,300,300.
        /// </summary>
        private static Rectangle CalcClipRect(Rectangle srcRect, Rectangle destRect)
        {
            Rectangle result = Rectangle.Empty;

            double destScale = 1.0d * destRect.Width / destRect.Height;

            if ((1.0 * srcRect.Width / srcRect.Height) >= destScale)
            {
                int resultWidth = (int)(srcRect.Height * destScale);
                result = new Rectangle((srcRect.Width - resultWidth) / 2, 0, resultWidth, srcRect.Height);
            }
            else
            {
                int resultHeight = (int)(srcRect.Width / destScale);
                result = new Rectangle(0, (srcRect.Height - resultHeight) / 2, srcRect.Width, resultHeight);
            }

            return result;
        }
    }
}
