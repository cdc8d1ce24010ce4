using System;

namespace ScratchDetection
{
    /// <summary>
    /// Greyscale image stored as image[x, y], one byte per pixel. width and height must match the
    /// array's dimensions.
    /// </summary>
    public class EfficientImage
    {
        public int width;
        public int height;
        public byte[,] image;

        public EfficientImage()
        {
        }

        public EfficientImage(int aWidth, int aHeight, byte[,] aImage)
        {
            this.width = aWidth;
            this.height = aHeight;
            this.image = aImage;
        }

        /// <summary>
        /// BlockCopy counts bytes, and with one byte per element width * height copies every pixel
        /// into a separate array.
        /// </summary>
        public static EfficientImage DeepCopy(EfficientImage aImage)
        {
            byte[,] lNewImage = new byte[aImage.width, aImage.height];
            Buffer.BlockCopy(aImage.image, 0, lNewImage, 0, (aImage.width * aImage.height));
            EfficientImage lNewObj = new EfficientImage(aImage.width, aImage.height, lNewImage);
            return lNewObj;
        }
    }
}
