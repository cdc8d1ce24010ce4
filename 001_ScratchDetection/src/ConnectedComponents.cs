/*
 * Labels 4-connected groups of non-white pixels in a thresholded image with a two-pass union-find
 * scheme, then summarises them for scoring. The first pass gives each foreground pixel its left or
 * upper neighbour's label, or a new one, and records label equivalences in a parent table. The
 * second pass resolves each label to its root and counts pixels per root. Components larger than
 * AREA_SIZE give the count, largest area, average, median and percentage score, and
 * ImageProcessing.ReconstructBitmap draws the label image before everything returns in a
 * ScratchStats.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace ScratchDetection
{
    class ConnectedComponents
    {
        /// <summary>
        /// Results of the latest Run. prAreas is cleared and the others are overwritten on each
        /// call, so one instance holds the results for one image at a time.
        /// </summary>
        private List<int> prAreas = new List<int>();
        private int prNumAreas;
        private int prMedian;
        private int prBiggestArea;
        private int prAvgSize;
        private double prScore;
        /// <summary>
        /// Used only to render the final label image as a colour bitmap.
        /// </summary>
        private ImageProcessing prImageProcessor;
        /// <summary>
        /// A component needs more than this many pixels (3 or more) to count. ImageProcessing reads
        /// the same value, so the components it leaves white are the ones excluded here.
        /// </summary>
        public static readonly int AREA_SIZE = 2;

        public ConnectedComponents(ImageProcessing aImageProcessor)
        {
            prImageProcessor = aImageProcessor;
        }

        public ScratchStats Run(EfficientImage aImage)
        {
            // Highest label handed out so far. 0 is reserved for background, so real labels start
            // at 1.
            int lLabel = 0;

            int lWidth = aImage.width;
            int lHeight = aImage.height;

            // Indexed [x, y]; each cell ends up holding its pixel's label, or 0 for white.
            int[,] lLabelImage = new int[lWidth, lHeight];

            // The Union-Find disjoint sets table (aka  S[])
            int[] lDisjointSets = new int[lWidth * lHeight];
            // Sized to the pixel count, and each entry starts as its own root.
            for (int x = 0; x < (lWidth * lHeight); x++)
            {
                lDisjointSets[x] = x;
            }

            // Only used to detect the first column (x == 0) and first row (y == 0), where a left
            // or upper neighbour does not exist.
            Point tl = new Point(0, 0);

            for (int y = 0; y < lHeight; y++)
            {
                for (int x = 0; x < lWidth; x++)
                {
                    // Anything but pure white counts as foreground, which matches the 0 that
                    // ThresholdImage writes for in-band pixels.
                    if (aImage.image[x, y] != 255)
                    {
                        // The very first pixel has no neighbours, so it always opens a new label.
                        if ((x == tl.X) && (y == tl.Y))
                        {
                            lLabel++;
                            lLabelImage[x, y] = lLabel;
                        }
                        else if ((x == tl.X) || (y == tl.Y))
                        {
                            // First column: only the pixel above can be a neighbour.
                            if (x == tl.X)
                            {
                                if (lLabelImage[x, y - 1] != 0)
                                {
                                    lLabelImage[x, y] = lLabelImage[x, y - 1];
                                }
                                else
                                {
                                    lLabel++;
                                    lLabelImage[x, y] = lLabel;
                                }
                            }
                            else if (y == tl.Y)
                            {
                                // First row: only the pixel to the left can be a neighbour.
                                if (lLabelImage[x - 1, y] != 0)
                                {
                                    lLabelImage[x, y] = lLabelImage[x - 1, y];
                                }
                                else
                                {
                                    lLabel++;
                                    lLabelImage[x, y] = lLabel;
                                }
                            }
                        }
                        else
                        {
                            // Interior pixel. If neither the left nor the upper neighbour is
                            // labelled, the pixel starts a new component.
                            if ((lLabelImage[x - 1, y] == 0) && (lLabelImage[x, y - 1] == 0))
                            {
                                lLabel++;
                                lLabelImage[x, y] = lLabel;
                            }
                            else if ((lLabelImage[x - 1, y] != 0) && (lLabelImage[x, y - 1] != 0))
                            {
                                // The neighbours carry different labels but touch through this
                                // pixel, so the pixel takes the smaller label and the two sets are
                                // merged.
                                if (lLabelImage[x - 1, y] != lLabelImage[x, y - 1])
                                {
                                    lLabelImage[x, y] = Math.Min(lLabelImage[x - 1, y], lLabelImage[x, y - 1]);

                                    int small = Math.Min(lLabelImage[x - 1, y], lLabelImage[x, y - 1]);
                                    int large = Math.Max(lLabelImage[x - 1, y], lLabelImage[x, y - 1]);

                                    // When large is still its own root, the else branch just makes
                                    // small its parent. Otherwise large's existing set must be
                                    // joined with small's.
                                    if (lDisjointSets[large] != large)
                                    {
                                        // A parent already equal to small means the labels are
                                        // already linked, so nothing more is needed.
                                        if (lDisjointSets[large] != small)
                                        {
                                            int tempLargeRoot = lDisjointSets[large];
                                            int parent = large;

                                            // Follow parent links until an entry points at itself;
                                            // that entry is the root of large's set.
                                            while (true)
                                            {
                                                if (tempLargeRoot == parent)
                                                {
                                                    break;
                                                }
                                                else
                                                {
                                                    parent = tempLargeRoot;
                                                    tempLargeRoot = lDisjointSets[parent];
                                                }
                                            }

                                            int largeRoot = parent;
                                            tempLargeRoot = lDisjointSets[small];
                                            parent = small;

                                            // The same walk, this time for small's set.
                                            while (true)
                                            {
                                                if (tempLargeRoot == parent)
                                                {
                                                    break;
                                                }
                                                else
                                                {
                                                    parent = tempLargeRoot;
                                                    tempLargeRoot = lDisjointSets[parent];
                                                }
                                            }

                                            int smallRoot = parent;

                                            // The higher-numbered root goes under the
                                            // lower-numbered one, and equal roots change nothing.
                                            // Example: roots 7 and 3 give S[7] = 3.
                                            if (largeRoot > smallRoot)
                                            {
                                                lDisjointSets[largeRoot] = smallRoot;
                                            }
                                            else
                                            {
                                                lDisjointSets[smallRoot] = largeRoot;
                                            }

                                            // This also points large straight at small, so later
                                            // lookups from large take one step.
                                            lDisjointSets[large] = small;
                                        }
                                    }
                                    else
                                    {
                                        // large is a root here, so hanging it under the pixel's
                                        // smaller label merges the two sets directly.
                                        lDisjointSets[Math.Max(lLabelImage[x - 1, y], lLabelImage[x, y - 1])] = lLabelImage[x, y];
                                    }
                                }
                                else
                                {
                                    // Both neighbours share one label, so the pixel reuses it.
                                    lLabelImage[x, y] = lLabelImage[x - 1, y];
                                }
                            }
                            else if ((lLabelImage[x - 1, y] != 0) || (lLabelImage[x, y - 1] != 0))
                            {
                                // Only one neighbour is labelled, and the pixel joins that
                                // neighbour's component.
                                if (lLabelImage[x - 1, y] != 0)
                                {
                                    lLabelImage[x, y] = lLabelImage[x - 1, y];
                                }
                                else if (lLabelImage[x, y - 1] != 0)
                                {
                                    lLabelImage[x, y] = lLabelImage[x, y - 1];
                                }
                            }
                        }
                    }
                    else
                    {
                        lLabelImage[x, y] = 0;
                    }

                }
            }

            // One counter per label, plus index 0 for background.
            int[] lAreas = new int[lLabel + 1];
            // Resolves every label to its final root, so the relabel pass needs one lookup per
            // pixel. Example: links 9→5→2→2 leave S[9] = 2.
            for (int x = 1; x < (lLabel + 1); x++)
            {
                if (lDisjointSets[x] != x)
                {
                    int y = lDisjointSets[x];
                    int z = x;

                    while (true)
                    {
                        if (z == y)
                        {
                            break;
                        }
                        else
                        {
                            z = y;
                            y = lDisjointSets[z];
                        }
                    }

                    lDisjointSets[x] = y;
                }
            }

            for (int y = 0; y < lHeight; y++)
            {
                for (int x = 0; x < lWidth; x++)
                {
                    int label = lLabelImage[x, y];
                    // Label 0 maps to S[0] = 0 and is skipped, so white pixels are never counted.
                    if (lDisjointSets[label] > 0)
                    {
                        lLabelImage[x, y] = lDisjointSets[label];
                        // Areas build up only at root labels; labels that are not roots keep an
                        // area of 0.
                        lAreas[lLabelImage[x, y]]++;
                    }
                }
            }

            int biggestArea = 0;
            int totalArea = 0;

            prAreas.Clear();

            // Keeps components above AREA_SIZE; index 0 stays 0 and never passes. totalArea is
            // their combined pixel count.
            for (int x = 0; x < (lLabel + 1); x++)
            {
                if (lAreas[x] > AREA_SIZE)
                {
                    totalArea += lAreas[x];
                    if (lAreas[x] > biggestArea)
                    {
                        biggestArea = lAreas[x];
                    }
                    prAreas.Add(lAreas[x]);
                }
            }

            prNumAreas = prAreas.Count;

            // Sorted largest first; this copy is also returned in ScratchStats.
            List<int> sorted = new List<int>(prAreas);
            sorted.Sort();
            sorted.Reverse();

            if (prNumAreas == 0)
            {
                prMedian = 0;
            }
            else if ((prNumAreas % 2) == 0)
            {
                // With an even count, the median is the integer mean of the two middle values.
                // Example: [10, 6, 4, 3] gives (6 + 4) / 2 = 5.
                prMedian = (sorted[(prNumAreas / 2) - 1] + sorted[(prNumAreas / 2)]) / 2;
            }
            else
            {
                prMedian = sorted[(prNumAreas / 2)];
            }

            // Integer division rounds the average down, and the result is 0 when no component
            // qualifies.
            prAvgSize = (prNumAreas > 0) ? totalArea / prNumAreas : 0;
            prBiggestArea = biggestArea;

            // Percentage of all image pixels that lie in kept components. Example: 500 such pixels
            // in a 100 x 100 image give 5.0.
            prScore = ((double)totalArea / (double)(lWidth * lHeight)) * 100;

            // lLabel and lAreas go along with the resolved label image, so every label up to
            // lLabel gets a colour entry.
            Bitmap bitmap = prImageProcessor.ReconstructBitmap(lLabelImage, lWidth, lHeight, lLabel, lAreas);

            return new ScratchStats(bitmap, prNumAreas, prBiggestArea, prAvgSize, prScore, prMedian, sorted);
        }
    }
}
