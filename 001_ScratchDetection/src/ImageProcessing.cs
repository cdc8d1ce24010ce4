/*
 * Converts scanner bitmaps to grey-level byte images, smooths them, picks a threshold from the
 * histogram, binarises them, and turns grey or label images back into 24-bit bitmaps.
 * GetUnsafeBitmap produces the EfficientImage that the other methods work on. GaussianBlur returns
 * a new image, while ThresholdImage changes its argument in place. DetectThreshold sets
 * THRESH_VAL_HIGH, which the next ThresholdImage call uses, so it has to run first for a fresh
 * threshold. ConnectedComponents calls the label overload of ReconstructBitmap to draw its result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace ScratchDetection
{
    class ImageProcessing
    {
        /// <summary>
        /// Lower bound of the kept grey band, and also where DetectThreshold starts scanning the
        /// histogram.
        /// </summary>
        private readonly int THRESH_VAL_LOW = 120;
        /// <summary>
        /// Upper bound of the kept band. DetectThreshold overwrites it, so 200 only holds until
        /// that method runs.
        /// </summary>
        public int THRESH_VAL_HIGH = 200;
        /// <summary>
        /// Sum of all 25 kernel weights, used to normalise the convolution so a flat area keeps its
        /// value.
        /// </summary>
        private const int prFiveByFiveKernelSize = 273;
        private static int[,] prFiveByFiveKernel = new int[,]
        {
            {1,  4,  7,  4, 1},
            {4, 16, 26, 16, 4},
            {7, 26, 41, 26, 7},
            {4, 16, 26, 16, 4},
            {1,  4,  7,  4, 1}
        };
        /// <summary>
        /// Bitmap of the latest thresholded image, replaced and disposed on each ThresholdImage
        /// call.
        /// </summary>
        private Bitmap currentThresholdImage;

        public Bitmap GetThresholdImage
        {
            get
            {
                return this.currentThresholdImage;
            }
        }
        public void ThresholdImage(EfficientImage aImage)
        {
            for (int y = 0; y < aImage.height; y++)
            {
                for (int x = 0; x < aImage.width; x++)
                {
                    // Pixels inside [THRESH_VAL_LOW, THRESH_VAL_HIGH] become 0 (foreground) and
                    // all others become 255. Example with bounds 120 and 200: 150 gives 0, while
                    // 100 and 210 give 255.
                    if ((aImage.image[x, y] < THRESH_VAL_LOW) || (aImage.image[x, y] > THRESH_VAL_HIGH))
                    {
                        aImage.image[x, y] = 255;
                    }
                    else
                    {
                        aImage.image[x, y] = 0;
                    }
                }
            }

            // Frees the previous bitmap's GDI+ resources before the field is replaced.
            if (currentThresholdImage != null)
            {
                currentThresholdImage.Dispose();
            }

            currentThresholdImage = ReconstructBitmap(EfficientImage.DeepCopy(aImage));
        }

        public EfficientImage GaussianBlur(EfficientImage aImage)
        {
            EfficientImage lGaussianBlurImage = EfficientImage.DeepCopy(aImage);

            // A 2-pixel border is skipped because the 5x5 window would reach outside the image
            // there; those pixels keep their values from the copy.
            for (int y = 2; y < (aImage.height - 2); y++)
            {
                for (int x = 2; x < (aImage.width - 2); x++)
                {
                    int newValue = 0;
                    for (int p = -2; p <= 2; p++)
                    {
                        for (int q = -2; q <= 2; q++)
                        {
                            // Reads only the source image, so already-blurred pixels never feed
                            // into their neighbours.
                            newValue += aImage.image[x + p, y + q] * prFiveByFiveKernel[p + 2, q + 2];
                        }
                    }
                    // Integer division truncates. Example: a flat area of 100 gives 27300 / 273 =
                    // 100.
                    newValue /= prFiveByFiveKernelSize;
                    if (newValue > 255)
                    {
                        newValue = 255;
                    }

                    lGaussianBlurImage.image[x, y] = Convert.ToByte(newValue);
                }
            }

            return lGaussianBlurImage;
        }

        public void DetectThreshold(EfficientImage pInImage, bool aBlurred)
        {
            int[] lCount = new int[256];
            Array.Clear(lCount, 0, 255);

            for (int y = 0; y < pInImage.height; y++)
            {
                for (int x = 0; x < pInImage.width; x++)
                {
                    lCount[pInImage.image[x, y]]++;
                }
            }

            // A firstPeak still equal to THRESH_VAL_LOW means no peak has been found yet.
            // bottomPeak stays 255 if no drop follows, and maxCount holds a bin index, not a
            // count.
            int firstPeak = THRESH_VAL_LOW;
            int bottomPeak = 255;
            int maxCount = THRESH_VAL_LOW;

            for (int x = THRESH_VAL_LOW; x < 256; x++)
            {
                if (lCount[x] > lCount[maxCount])
                {
                    maxCount = x;
                }

                // The first peak is the first bin over 1000 pixels whose next bin is also over
                // 1000.
                if ((lCount[x] > 1000) && (firstPeak == THRESH_VAL_LOW))
                {
                    if ((x + 1 < 256) && (lCount[x + 1] > 1000))
                    { 
                        firstPeak = x;
                    }
                }

                // After the peak, the first bin back under 1000 ends the scan, so maxCount only
                // covers bins from THRESH_VAL_LOW up to that point.
                if ((firstPeak != THRESH_VAL_LOW) && (lCount[x] < 1000))
                {
                    bottomPeak = x;
                    break;
                }
            }

            // Counts the grey levels anywhere in the histogram that hold more than 10000 pixels,
            // and this count picks the tier below.
            int lsize = 0;
            for (int x = 0; x < 256; x++)
            {
                if (lCount[x] > 10000)
                {
                    lsize++;
                }
            }

            bottomPeak -= firstPeak;
            int num1 = 30;
            int num2 = 40;
            double frac1 = 0.925;
            double frac2 = 0.8;
            double frac3 = 0.3;

            // Blurred images use lower tier limits and smaller fractions.
            if (aBlurred == true)
            {
                num1 = 28;
                num2 = 35;
                frac1 = 0.85;
                frac2 = 0.7;
                frac3 = 0.2;
            }

            // The band above firstPeak is a fraction of the distance to the tallest bin. Example,
            // unblurred: firstPeak 130, maxCount 190 and lsize 35 hit the middle tier, so 60 * 0.8
            // = 48 and THRESH_VAL_HIGH becomes 178.
            if (lsize >= num2)
            {
                bottomPeak = (int)((maxCount - firstPeak) * frac1);
            }
            else if (lsize > num1)
            {
                bottomPeak = (int)((maxCount - firstPeak) * frac2);
            }
            else
            {
                bottomPeak = (int)((maxCount - firstPeak) * frac3);
            }

            THRESH_VAL_HIGH = firstPeak + bottomPeak;
        }

        public Bitmap ReconstructBitmap(EfficientImage aInImage)
        {
            Bitmap outBitmap = new Bitmap(aInImage.width, aInImage.height, PixelFormat.Format24bppRgb);
            BitmapData lockedBitmapData = outBitmap.LockBits(new Rectangle(0, 0, aInImage.width, aInImage.height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);

            try
            {
                IntPtr bmpData = lockedBitmapData.Scan0;
                // GDI+ rows are padded to a multiple of 4 bytes. Example: width 5 needs 15 bytes,
                // so pad is 1 and each row takes 16.
                int pad = 4 - ((aInImage.width * 3) % 4);
                if (pad == 4)
                {
                    pad = 0;
                }
                int bytes = ((aInImage.width * 3) + pad) * aInImage.height;
                byte[] rgbValues = new byte[bytes];

                for (int y = 0; y < aInImage.height; y++)
                {
                    for (int x = 0; x < aInImage.width; x++)
                    {
                        // Offset of pixel (x, y) in the padded buffer; the same grey byte goes
                        // into blue, green and red.
                        int h = ((y * aInImage.width * 3) + (y * pad)) + (x * 3);

                        rgbValues[h + 0] = aInImage.image[x, y];
                        rgbValues[h + 1] = aInImage.image[x, y];
                        rgbValues[h + 2] = aInImage.image[x, y];
                    }
                }

                // Copy the RGB values back to the bitmap
                Marshal.Copy(rgbValues, 0, bmpData, bytes);
            }
            finally
            {
                // Unlock the bits.
                outBitmap.UnlockBits(lockedBitmapData);
            }

            // The caller owns the returned bitmap and has to dispose of it.
            return outBitmap;
        }

        public EfficientImage GetUnsafeBitmap(Bitmap pInBitmap)
        {
            int lwidth = pInBitmap.Width;
            int lheight = pInBitmap.Height;
            byte[,] lbytes = new byte[lwidth, lheight];

            BitmapData lBitmapData = pInBitmap.LockBits(new Rectangle(0, 0, lwidth, lheight), ImageLockMode.ReadOnly, pInBitmap.PixelFormat);

            int bytesPerPixel = 0;

            switch (pInBitmap.PixelFormat)
            {
                case PixelFormat.Format8bppIndexed:
                    bytesPerPixel = 1;
                    break;
                case PixelFormat.Format24bppRgb:
                    bytesPerPixel = 3;
                    break;
                case PixelFormat.Format32bppArgb:
                    bytesPerPixel = 4;
                    break;
            }

            try
            {
                IntPtr firstPixel = lBitmapData.Scan0;

                // Stride already includes row padding, so the whole locked block is copied in one
                // call.
                int size = lBitmapData.Stride * lheight;
                byte[] rgbValues = new byte[size];
                int padding = lBitmapData.Stride - (lwidth * bytesPerPixel);

                Marshal.Copy(firstPixel, rgbValues, 0, size);

                for (int y = 0; y < lheight; ++y)
                {
                    for (int x = 0; x < lwidth; ++x)
                    {
                        // Equals y * Stride plus the pixel's byte offset within the row.
                        int i = (y * (lwidth * bytesPerPixel + padding)) + (x * bytesPerPixel);
                        
                        if (bytesPerPixel == 1)
                        {
                            // For 8-bit indexed images, the palette index is taken as the grey
                            // value.
                            lbytes[x, y] = rgbValues[i];
                        }
                        else
                        {
                            // GDI+ stores these pixels as blue, green, red, then alpha, so the
                            // weights give 0.07 to blue, 0.71 to green and 0.21 to red, and alpha
                            // is ignored. The weights sum to 0.99, so white (255) becomes 252.
                            int value = (int)((0.07f * rgbValues[i]) + (0.71f * rgbValues[i + 1]) + (0.21f * rgbValues[i + 2]));
                            lbytes[x, y] = (byte)value;
                        }
                    }
                }
            }
            finally
            {
                pInBitmap.UnlockBits(lBitmapData);
            }

            return new EfficientImage(lwidth, lheight, lbytes);
        }

        private Random random = new Random();
        private Color GetRandomColor()
        {
            // Next's upper bound is exclusive, so each channel falls between 0 and 254.
            return Color.FromArgb(random.Next(0, 255), random.Next(0, 255), random.Next(0, 255));
        }

        public Bitmap ReconstructBitmap(int[,] aImage, int aWidth, int aHeight, int aNumAreas, int[] aStats)
        {
            // The table is indexed by label, and entry 0 is white for background.
            List<Color> colorTable = new List<Color>();
            colorTable.Add(Color.White);

            for (int i = 1; i < aNumAreas + 1; i++)
            {
                // Labels at or below AREA_SIZE are drawn white, matching the components left out
                // of the statistics. Labels that are not roots have an area of 0 and also end up
                // here.
                if (aStats[i] <= ConnectedComponents.AREA_SIZE)
                {
                    colorTable.Add(Color.White);
                }
                else
                {
                    colorTable.Add(GetRandomColor());
                }
            }

            Bitmap outBitmap = new Bitmap(aWidth, aHeight, PixelFormat.Format24bppRgb);
            BitmapData lockedBitmapData = outBitmap.LockBits(new Rectangle(0, 0, aWidth, aHeight), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);

            try
            {
                IntPtr bmpData = lockedBitmapData.Scan0;

                int pad = 4 - ((aWidth * 3) % 4);
                if (pad == 4)
                {
                    pad = 0;
                }

                int bytes = ((aWidth * 3) + pad) * aHeight;

                byte[] rgbValues = new byte[bytes];

                for (int y = 0; y < aHeight; y++)
                {
                    for (int x = 0; x < aWidth; x++)
                    {
                        // Every label in the image must be at most aNumAreas for this lookup to
                        // succeed.
                        Color color = colorTable[aImage[x, y]];

                        int h = (y * aWidth * 3 + y * pad) + (x * 3);

                        // Written in blue, green, red order, as GDI+ lays out 24-bit pixels.
                        rgbValues[h + 0] = color.B;
                        rgbValues[h + 1] = color.G;
                        rgbValues[h + 2] = color.R;
                    }
                }

                // Copy the RGB values back to the bitmap
                Marshal.Copy(rgbValues, 0, bmpData, bytes);
            }
            finally
            {
                // Unlock the bits.
                outBitmap.UnlockBits(lockedBitmapData);
            }

            return outBitmap;
        }
    }
}
