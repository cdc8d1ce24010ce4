/*
 * Exercises Form1 by calling its private handlers and fields through Ui: loading, dragging, saving
 * and scanning images, analysing them into scratch areas and a score, logging results, and the
 * advanced-features layout. LoadCard and Ui.Card build grey cards whose dark rectangles have known
 * areas, so the listed areas and labels can be checked exactly. Scanner tests use a temporary
 * glass folder set through READER_GLASS, which Dispose clears. ImageProcessingTests checks
 * EfficientImage.DeepCopy and ImageProcessing.DetectThreshold directly on pixel arrays built by
 * Filled.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ScratchDetection;
using Xunit;

namespace Tests
{
    public class ScratchDetectionTests : IDisposable
    {
        private readonly Form1 prForm = new Form1();

        /// <summary>
        /// Clears READER_GLASS, which the scanner tests set through Ui.Glass, so it does not carry
        /// into later tests.
        /// </summary>
        public void Dispose()
        {
            Environment.SetEnvironmentVariable("READER_GLASS", null);
            prForm.Close();
            prForm.Dispose();
        }

        private int[] Areas()
        {
            // Reads the second column of each row as an integer area, in list order, so tests can
            // check both the areas and their order.
            return Ui.Get<ListView>(prForm, "lstAreas").Items.Cast<ListViewItem>().Select(i => int.Parse(i.SubItems[1].Text)).ToArray();
        }

        private string Score()
        {
            return Ui.Get<Label>(prForm, "lblScore").Text;
        }

        /// <summary>
        /// A 100 by 8 scratch, a 50 by 1 scratch and a single dark pixel on a 400 by 300 card.
        /// </summary>
        private void LoadCard()
        {
            // Setting prCurrentImage directly skips the file dialog; the scratches cover 800, 50
            // and 1 pixels.
            Ui.Set(prForm, "prCurrentImage", Ui.Card(400, 300, new Rectangle(20, 50, 100, 8), new Rectangle(20, 150, 50, 1), new Rectangle(300, 250, 1, 1)));
        }

        /// <summary>
        /// A new path in the temporary folder with the given extension.
        /// </summary>
        private static string TempFile(string aExtension)
        {
            // The "N" format gives the GUID as 32 hex digits without hyphens, so each call yields
            // a new name; with an empty extension the path serves as a new directory name.
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + aExtension);
        }

        /// <summary>
        /// Shows the form as the program starts it, answers the welcome box, and returns its text.
        /// </summary>
        private string Start()
        {
            // Form.Show is passed as the action, so the welcome box opened while the form is shown
            // gets answered; Assert.Single fails unless exactly one box came.
            return Assert.Single(Ui.Boxes(DialogResult.OK, prForm.Show));
        }

        private void AssertAdvanced(bool aShown)
        {
            // 925 pixels wide with the debug panel and area list visible, 750 with both hidden.
            Assert.Equal(aShown ? 925 : 750, prForm.Width);
            Assert.Equal(aShown, Ui.Get<Panel>(prForm, "panelDebug").Visible);
            Assert.Equal(aShown, Ui.Get<ListView>(prForm, "lstAreas").Visible);
        }

        [Fact]
        public void Start_WelcomesTheUser_AndOpensNarrowWithoutTheAdvancedFeatures()
        {
            Assert.Contains("Welcome to the scratch detection utility", Start());
            AssertAdvanced(false);
        }

        [Fact]
        public void AdvancedFeatures_WidensTheFormForTheDebugPanel_AndNarrowsItAgain()
        {
            Start();
            ToolStripMenuItem lItem = Ui.Get<ToolStripMenuItem>(prForm, "advancedFeaturesToolStripMenuItem");

            // Each click toggles the menu item, so two clicks return to the starting layout.
            lItem.PerformClick();
            AssertAdvanced(true);
            lItem.PerformClick();
            AssertAdvanced(false);
        }

        [Fact]
        public void LoadImage_ShowsTheChosenBitmap_AndKeepsItWhenTheNextFileHoldsNoImage()
        {
            string lPath = TempFile(".bmp");
            Ui.Card(40, 30).Save(lPath, System.Drawing.Imaging.ImageFormat.Bmp);
            Ui.ChooseFile(lPath, () => Ui.Click(prForm, "btnLoadImage_Click"));

            Image lLoaded = Ui.Get<PictureBox>(prForm, "pbMain").Image;
            Assert.Equal(new Size(40, 30), lLoaded.Size);
            Assert.Equal("Scratch Detection - " + Path.GetFileName(lPath), prForm.Text);

            string lText = TempFile(".bmp");
            // A text file with a .bmp name cannot be read as an image, so loading reports an error
            // and the image loaded before stays both shown and current, as the same object.
            File.WriteAllText(lText, "no image");
            var lBoxes = Ui.Boxes(DialogResult.OK, () => Ui.ChooseFile(lText, () => Ui.Click(prForm, "btnLoadImage_Click")));

            Assert.Contains("Error: ", Assert.Single(lBoxes));
            Assert.Same(lLoaded, Ui.Get<PictureBox>(prForm, "pbMain").Image);
            Assert.Same(lLoaded, Ui.Get<Bitmap>(prForm, "prCurrentImage"));
        }

        private static DragEventArgs Dragged(string aPath)
        {
            // Builds drag data holding one file path in the file-drop format, with Move as the
            // starting effect, so the effect the handler chooses can be read back.
            return new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { aPath }), 0, 0, 0, DragDropEffects.All, DragDropEffects.Move);
        }

        [Fact]
        public void DragAndDrop_TakesABitmapInEitherCase_AndLoadsIt()
        {
            // The extension check ignores case: .bmp and .BMP are expected to get Copy and .jpg
            // None; these files need not exist for DragEnter.
            foreach (var lCase in new[] { Tuple.Create("card.bmp", DragDropEffects.Copy), Tuple.Create("CARD.BMP", DragDropEffects.Copy), Tuple.Create("card.jpg", DragDropEffects.None) })
            {
                DragEventArgs lEnter = Dragged(lCase.Item1);
                Ui.Call(prForm, "Form1_DragEnter", prForm, lEnter);
                Assert.Equal(lCase.Item2, lEnter.Effect);
            }

            string lPath = TempFile(".bmp");
            Ui.Card(40, 30).Save(lPath, System.Drawing.Imaging.ImageFormat.Bmp);
            Ui.Call(prForm, "Form1_DragDrop", prForm, Dragged(lPath));

            Assert.Equal(new Size(40, 30), Ui.Get<PictureBox>(prForm, "pbMain").Image.Size);
            Assert.Equal("Scratch Detection - " + Path.GetFileName(lPath), prForm.Text);
        }

        [Fact]
        public void OpenLogDirectory_BeforeAnyLog_AsksForLogging()
        {
            string lDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            // Points XDG_DATA_HOME at a new empty directory so no log can exist there yet; the
            // finally block restores the old value even when the assertion fails.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateDirectory(TempFile("")).FullName);
            try
            {
                var lBoxes = Ui.Boxes(DialogResult.OK, () => Ui.Click(prForm, "openLogDirectoryToolStripMenuItem_Click"));

                Assert.Contains("No logs have been saved", Assert.Single(lBoxes));
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", lDataHome);
            }
        }

        [Fact]
        public void Analyse_ListsTheScratchesLargestFirst_AndScoresTheirShareOfTheCard()
        {
            LoadCard();
            Ui.Click(prForm, "btnConnectedComponents_Click");

            // Only the 800 and 50 pixel scratches are listed, largest first; the single dark pixel
            // is not.
            Assert.Equal(new[] { 800, 50 }, Areas());
            Assert.Equal("Good", Score());
            Assert.Equal("Number of labels: 2", Ui.Get<Label>(prForm, "lblNumAreas").Text);
            Assert.Equal("Biggest label area: 800", Ui.Get<Label>(prForm, "lblMaxSize").Text);
            // The average is (800 + 50) / 2 = 425.
            Assert.Equal("Average label area: 425", Ui.Get<Label>(prForm, "lblAvgSize").Text);
            // The analysis puts a 400 by 300 result into pbMain, although LoadCard set only
            // prCurrentImage.
            Assert.Equal(new Size(400, 300), Ui.Get<PictureBox>(prForm, "pbMain").Image.Size);
        }

        [Fact]
        public void Analyse_WithBlur_KeepsTheWideScratch_AndLosesTheThinOnes()
        {
            LoadCard();
            // With blur the 50 by 1 scratch is no longer expected, and the 100 by 8 one may shrink
            // but stays between 300 and 800 pixels.
            Ui.Get<CheckBox>(prForm, "chkBlur").Checked = true;
            Ui.Click(prForm, "btnConnectedComponents_Click");

            int[] lAreas = Areas();
            Assert.Single(lAreas);
            Assert.InRange(lAreas[0], 300, 800);
        }

        [Fact]
        public void Analyse_WithNoImage_AsksForOne()
        {
            var lBoxes = Ui.Boxes(DialogResult.OK, () => Ui.Click(prForm, "btnConnectedComponents_Click"));

            Assert.Contains("Please load an image", Assert.Single(lBoxes));
            // Nothing is analysed, so the area list stays empty.
            Assert.Empty(Areas());
        }

        [Fact]
        public void DisplayScore_ShowsTheBandOfTheScore_AndLeavesTheLabelForNaN()
        {
            Label lScore = Ui.Get<Label>(prForm, "lblScore");
            // Each case pairs a score with its expected text and colour; 0.99 and 1.0 fall on
            // either side of the change from Good to Average.
            foreach (var lCase in new[] { Tuple.Create(0.99, "Good", Color.Lime), Tuple.Create(1.0, "Average", Color.Yellow), Tuple.Create(10.0, "Monitor", Color.Orange), Tuple.Create(30.0, "Replace", Color.Red) })
            {
                Ui.Call(prForm, "DisplayScore", lCase.Item1);
                Assert.Equal(lCase.Item2, lScore.Text);
                Assert.Equal(lCase.Item3, lScore.BackColor);
            }

            // The 30.0 case last set the label to Replace, and after NaN it is expected to read
            // the same.
            Ui.Call(prForm, "DisplayScore", double.NaN);
            Assert.Equal("Replace", lScore.Text);
        }

        [Fact]
        public void Analyse_WithLogging_WritesTheImagesAndResultsUnderOneNewIndex()
        {
            string lLogs = Path.Combine(Application.LocalUserAppDataPath, "scratch log");
            // Finds the first index with no Results file, the index the analysis is expected to
            // use for every file it writes.
            int i = 0;
            while (File.Exists(Path.Combine(lLogs, "Results" + i + ".txt")))
            {
                i++;
            }
            LoadCard();
            Ui.Get<ToolStripMenuItem>(prForm, "enableLoggingToolStripMenuItem").Checked = true;
            Ui.Click(prForm, "btnConnectedComponents_Click");

            foreach (string lName in new[] { "CCImage{0}.jpg", "ORIGImage{0}.bmp", "THRESHImage{0}.jpg" })
            {
                // The using block releases each image file once its size is checked.
                using (Image lImage = Image.FromFile(Path.Combine(lLogs, string.Format(lName, i))))
                {
                    Assert.Equal(new Size(400, 300), lImage.Size);
                }
            }
            // Assert.Contains on the array of lines needs each expected line to match exactly.
            string[] lResults = File.ReadAllLines(Path.Combine(lLogs, "Results" + i + ".txt"));
            Assert.Contains("Num: 2", lResults);
            Assert.Contains("Biggest: 800", lResults);
            Assert.Contains("Upper Thresh: 155", lResults);
        }

        [Fact]
        public void SaveImage_WithNoImage_SavesNothing()
        {
            var lBoxes = Ui.Boxes(DialogResult.OK, () => Ui.Click(prForm, "btnSaveImage_Click"));

            Assert.Contains("Cannot save as no image loaded", Assert.Single(lBoxes));
        }

        [Fact]
        public void SaveImage_WritesTheShownImage_InTheChosenFormat()
        {
            string lPath = TempFile(".bmp");
            // The image goes straight into pbMain, so the saved file must come from what is shown.
            Ui.Get<PictureBox>(prForm, "pbMain").Image = Ui.Card(40, 30);

            Ui.ChooseFile(lPath, () => Ui.Click(prForm, "btnSaveImage_Click"));

            using (Image lSaved = Image.FromFile(lPath))
            {
                // RawFormat shows the file was written as a bitmap, not just named .bmp.
                Assert.Equal(System.Drawing.Imaging.ImageFormat.Bmp, lSaved.RawFormat);
                Assert.Equal(new Size(40, 30), lSaved.Size);
            }
        }

        [Fact]
        public void GetImageFromScanner_ShowsTheCardOnTheGlass()
        {
            string lGlass = Ui.Glass();
            // The 20 by 2 scratch at (10, 10) covers pixel (15, 10), checked below for the dark
            // red value 140.
            Ui.Card(64, 48, new Rectangle(10, 10, 20, 2)).Save(Path.Combine(lGlass, "front.png"));

            var lBoxes = Ui.Boxes(DialogResult.OK, () => Ui.Click(prForm, "btnGetImage_Click"));

            Assert.Contains("white card", Assert.Single(lBoxes));
            Bitmap lShown = (Bitmap)Ui.Get<PictureBox>(prForm, "pbMain").Image;
            Assert.Equal(new Size(64, 48), lShown.Size);
            Assert.Equal(140, lShown.GetPixel(15, 10).R);
            // The scanned bitmap is expected to be both shown and kept as the current image, as
            // one object.
            Assert.Same(lShown, Ui.Get<Bitmap>(prForm, "prCurrentImage"));
        }

        [Fact]
        public void GetImageFromScanner_ReportsNoScanner_NoDocument_AndReadsNothingOnCancel()
        {
            // No glass folder is set yet, so the first scan attempt reports that the reader is not
            // ready.
            Assert.Contains("Initialise failed - FW_NOT_READY", Assert.Single(Ui.Boxes(DialogResult.OK, () => Ui.Click(prForm, "btnGetImage_Click"))));

            string lGlass = Ui.Glass();
            // With an empty glass folder more than one box may open; only the last is checked for
            // the missing document.
            var lBoxes = Ui.Boxes(DialogResult.OK, () => Ui.Click(prForm, "btnGetImage_Click"));
            Assert.Contains("There is no document on the reader", lBoxes.Last());

            Ui.Card(64, 48).Save(Path.Combine(lGlass, "front.png"));
            // With a card present, answering the single box with Cancel stops the scan, so pbMain
            // stays empty.
            Assert.Single(Ui.Boxes(DialogResult.Cancel, () => Ui.Click(prForm, "btnGetImage_Click")));
            Assert.Null(Ui.Get<PictureBox>(prForm, "pbMain").Image);
        }

        [Fact]
        public void Analyse_OfACardFromAQs1000_IsBlurredAsIfEnableBlurWereChecked()
        {
            string lGlass = Ui.Glass();
            // The card is saved in the glass folder, so the same pixels are both loaded from file
            // and later scanned.
            string lPath = Path.Combine(lGlass, "front.bmp");
            Ui.Card(400, 300, new Rectangle(20, 50, 100, 8), new Rectangle(20, 150, 50, 1)).Save(lPath, System.Drawing.Imaging.ImageFormat.Bmp);
            CheckBox lBlur = Ui.Get<CheckBox>(prForm, "chkBlur");
            Ui.ChooseFile(lPath, () => Ui.Click(prForm, "btnLoadImage_Click"));
            lBlur.Checked = true;
            Ui.Click(prForm, "btnConnectedComponents_Click");
            int[] lBlurred = Areas();
            lBlur.Checked = false;
            Ui.Click(prForm, "btnConnectedComponents_Click");
            // Without blur the two scratches give 800 and 50, which must differ from the blurred
            // result kept above.
            Assert.Equal(new[] { 800, 50 }, Areas());
            Assert.NotEqual(lBlurred, Areas());

            // The stand-in's reader is USB powered, with no UV, and no RF field without tags.txt.
            Ui.Boxes(DialogResult.OK, () => Ui.Click(prForm, "btnGetImage_Click"));
            // chkBlur is still unchecked, yet the scanned card is expected to give the blurred
            // areas.
            Ui.Click(prForm, "btnConnectedComponents_Click");

            Assert.Equal(lBlurred, Areas());
        }
    }

    public class ImageProcessingTests
    {
        /// <summary>
        /// Fills a width by height array indexed [x, y] with aLevel's value at each point.
        /// </summary>
        private static EfficientImage Filled(int aWidth, int aHeight, Func<int, int, byte> aLevel)
        {
            byte[,] lPixels = new byte[aWidth, aHeight];
            for (int x = 0; x < aWidth; x++)
            {
                for (int y = 0; y < aHeight; y++)
                {
                    lPixels[x, y] = aLevel(x, y);
                }
            }
            return new EfficientImage(aWidth, aHeight, lPixels);
        }

        [Fact]
        public void DeepCopy_GivesAnArrayOfItsOwn_AndRefusesAShortSource()
        {
            EfficientImage lSource = Filled(4, 3, (x, y) => (byte)(x * 10 + y));
            EfficientImage lCopy = EfficientImage.DeepCopy(lSource);

            // The contents match, yet changing the copy leaves the source's 1 * 10 + 2 = 12 in
            // place, so the copy owns its own array.
            Assert.Equal(lSource.image, lCopy.image);
            lCopy.image[1, 2] = 99;
            Assert.Equal(12, lSource.image[1, 2]);

            // The source claims 4 by 3 but carries a 2 by 2 array, which DeepCopy rejects with
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => EfficientImage.DeepCopy(new EfficientImage(4, 3, new byte[2, 2])));
        }

        [Fact]
        public void DetectThreshold_TakesAFractionOfTheWayToTheTallestLevel_BySpreadAndBlur()
        {
            ImageProcessing lProcessor = new ImageProcessing();
            // No band of two levels over 1000 pixels: three tenths of the way from LOW to 240, or two
            // tenths when blurred.
            EfficientImage lPlain = Filled(200, 100, (x, y) => 240);
            // All 20000 pixels sit at 240; 156 and 144 differ by 12, a tenth of the span described
            // above, so that span is 120 and 156 lies 36 above its lower end.
            lProcessor.DetectThreshold(lPlain, false);
            Assert.Equal(156, lProcessor.THRESH_VAL_HIGH);
            lProcessor.DetectThreshold(lPlain, true);
            Assert.Equal(144, lProcessor.THRESH_VAL_HIGH);

            // 45 levels from 150, each over 10000 pixels, the tallest at 190.
            EfficientImage lSpread = Filled(1000, 520, (x, y) => (byte)((y < 495) ? 150 + (y / 11) : 190));
            // Rows come 11 to a level, 11000 pixels each for 150 to 194; level 190 also takes the
            // last 25 rows, 36000 pixels in all, which makes it the tallest.
            lProcessor.DetectThreshold(lSpread, false);
            Assert.Equal(187, lProcessor.THRESH_VAL_HIGH);
            lProcessor.DetectThreshold(lSpread, true);
            Assert.Equal(184, lProcessor.THRESH_VAL_HIGH);

            // The band 140-141 ends before the tall level 180, which is then not looked at.
            EfficientImage lBand = Filled(100, 100, (x, y) => (byte)((y < 20) ? 140 : (y < 50) ? 141 : 180));
            // Rows 0 to 19 give 2000 pixels at 140, rows 20 to 49 give 3000 at 141 and the rest
            // 5000 at 180; the result is expected to stay at the band's lower level, 140.
            lProcessor.DetectThreshold(lBand, false);
            Assert.Equal(140, lProcessor.THRESH_VAL_HIGH);
        }
    }
}
