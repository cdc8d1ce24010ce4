using System.Collections.Generic;
using System.Drawing;

namespace ScratchDetection
{
    /// <summary>
    /// The result of one ConnectedComponents run: the marked image and the statistics of its
    /// areas, with the areas sorted largest first.
    /// </summary>
    class ScratchStats
    {
        public Bitmap puImage;
        public int puNumAreas;
        public int puBiggestArea;
        public int puAvgSize;
        public double puScore;
        public int puMedian;
        public List<int> puAreas;

        public ScratchStats(Bitmap aImage, int aNumAreas, int aBiggestArea, int aAvgSize, double aScore, int aMedian, List<int> aAreas)
        {
            puImage = aImage;
            puNumAreas = aNumAreas;
            puBiggestArea = aBiggestArea;
            puAvgSize = aAvgSize;
            puScore = aScore;
            puMedian = aMedian;
            puAreas = aAreas;
        }
    }
}
