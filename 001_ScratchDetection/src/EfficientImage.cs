/*
 * Holds an image as a two-dimensional byte array with its width and height, and DeepCopy makes a
 * copy whose pixel array is separate from the source's array.
 */
namespace ScratchDetection
{
    /// <summary>
    /// Class used to store an image.
    /// </summary>
    public class EfficientImage
    {
        public EfficientImage()
        { }

        public EfficientImage(int aWidth, int aHeight, byte[,] aImage)
        {
            width = aWidth;
            height = aHeight;
            image = aImage;
        }

        public int width;
        public int height;
        /// <summary>
        /// DeepCopy treats this array as sized [width, height], so the x index comes first.
        /// </summary>
        public byte[,] image;

        /// <summary>
        /// Performs a deep copy of an image objet.
        /// </summary>
        /// <param name="aImage">The image to clone.</param>
        /// <returns>The cloned image.</returns>
        public static EfficientImage DeepCopy(EfficientImage aImage)
        {
            // The copy takes its size from width and height, not from the source array's own
            // dimensions.
            var newImage = new byte[aImage.width, aImage.height];                   //Create a new 2d imge array

            // BlockCopy counts bytes, which for a byte array equals the element count: a 4 by 3
            // image copies 12 bytes. It throws if the source array holds fewer bytes.
            System.Buffer.BlockCopy(aImage.image, 0, newImage, 0, (aImage.width * aImage.height));     //Block copy from the input image to the new image

            return new EfficientImage(aImage.width, aImage.height, newImage);               //Return the EfficientImage by value, forcing a deep copy 
        }
    }
}
