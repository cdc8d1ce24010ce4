/*
 * Exercises MainForm's document reading, reader start-up and shutdown, and UHF tag commands by
 * calling its private click handlers through Ui. Files in a temporary glass folder (front.png,
 * back.png, codeline.txt, tags.txt) decide what the reader returns. Each test gets its own form
 * and glass folder from the field initialisers, and Dispose clears the two environment variables
 * that tests set. Results that arrive after a handler returns are awaited with Ui.Until, which
 * pumps messages for up to ten seconds, and message boxes are answered and collected with
 * Ui.Boxes.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using LowLevelExample.NET;
using Xunit;

namespace Tests
{
    public class LowLevelExampleTests : IDisposable
    {
        private readonly MainForm prForm = new MainForm();
        /// <summary>
        /// xUnit builds a new instance for each test, so every test has a fresh form and a fresh
        /// glass folder; Ui.Glass also points READER_GLASS at that folder.
        /// </summary>
        private readonly string prGlass = Ui.Glass();

        public void Dispose()
        {
            // Environment variables belong to the whole process, so without clearing them a glass
            // folder or two-sided setting would reach later tests.
            Environment.SetEnvironmentVariable("READER_GLASS", null);
            Environment.SetEnvironmentVariable("READER_TWO_SIDED", null);
            prForm.Dispose();
        }

        /// <summary>
        /// Waits because the image is put into the box after the click handler has returned; if
        /// nothing arrives within ten seconds, null is returned to the caller.
        /// </summary>
        private Image Shown(string aPictureBox)
        {
            PictureBox lBox = Ui.Get<PictureBox>(prForm, aPictureBox);
            Ui.Until(() => lBox.Image != null);
            return lBox.Image;
        }

        [Fact]
        public void ReadDocument_ShowsTheVisibleImageAndTheCodeline()
        {
            // The 10 by 10 dark square covers pixel (6, 6), so a red value of 140 there shows the
            // box holds the card's own pixels at full size rather than a scaled or blank image.
            Ui.Card(80, 50, new Rectangle(5, 5, 10, 10)).Save(Path.Combine(prGlass, "front.png"));
            // The file separates the two lines with a carriage return, and the assertion below
            // expects the label to show a line feed in its place.
            File.WriteAllText(Path.Combine(prGlass, "codeline.txt"), "P<UTOERIKSSON<<ANNA\rL898902C36UTO7408122F");
            Label lCodeline = Ui.Get<Label>(prForm, "Codeline");

            Ui.Click(prForm, "Initialise_Click");
            Ui.Click(prForm, "ReadDocument_Click");

            Bitmap lImage = (Bitmap)Shown("VisibleImage");
            Assert.Equal(new Size(80, 50), lImage.Size);
            Assert.Equal(140, lImage.GetPixel(6, 6).R);
            Assert.True(Ui.Until(() => lCodeline.Text != ""));
            Assert.Equal("P<UTOERIKSSON<<ANNA\nL898902C36UTO7408122F", lCodeline.Text);
            // With READER_TWO_SIDED unset the eject button is expected to stay disabled; the
            // two-sided tests expect it enabled.
            Assert.False(Ui.Get<Button>(prForm, "buttonEjectDocument").Enabled);
        }

        [Fact]
        public void ReadDocument_TwoSided_ShowsTheFrontThenTheBack()
        {
            Environment.SetEnvironmentVariable("READER_TWO_SIDED", "1");
            Ui.Card(80, 50).Save(Path.Combine(prGlass, "front.png"));
            Ui.Card(60, 40).Save(Path.Combine(prGlass, "back.png"));

            Ui.Click(prForm, "Initialise_Click");
            Ui.Click(prForm, "ReadDocument_Click");

            Assert.Equal(new Size(80, 50), Shown("VisibleImage").Size);
            Assert.Equal(new Size(60, 40), Shown("VisibleImageSide2").Size);
            Assert.True(Ui.Get<Button>(prForm, "buttonEjectDocument").Enabled);
        }

        [Fact]
        public void ReadDocument_WithNoDocument_ReportsTheErrorThroughTheHandler()
        {
            // The glass folder exists but holds no front.png, so the read finds no document.
            Ui.Click(prForm, "Initialise_Click");

            var lBoxes = Ui.Boxes(DialogResult.OK, () =>
            {
                Ui.Click(prForm, "ReadDocument_Click");
                // The error box may open after the handler returns, so the action pumps messages
                // until Boxes has answered one; Boxes returns only once the action does.
                Ui.Until(() => Ui.Shown > 0);
            });

            Assert.Single(lBoxes);
            Assert.Null(Ui.Get<PictureBox>(prForm, "VisibleImage").Image);
        }

        [Fact]
        public void Shutdown_DisablesEject_AndLeavesReadDocumentWithoutAnImage()
        {
            Environment.SetEnvironmentVariable("READER_TWO_SIDED", "1");
            Ui.Card(80, 50).Save(Path.Combine(prGlass, "front.png"));
            Ui.Click(prForm, "Initialise_Click");
            Assert.True(Ui.Get<Button>(prForm, "buttonEjectDocument").Enabled);

            // After shutdown the same ReadDocument click is expected to report that the reader is
            // not initialised and show no image.
            Ui.Click(prForm, "Shutdown_Click");
            var lBoxes = Ui.Boxes(DialogResult.OK, () => Ui.Click(prForm, "ReadDocument_Click"));

            Assert.False(Ui.Get<Button>(prForm, "buttonEjectDocument").Enabled);
            Assert.Contains("not initialised", Assert.Single(lBoxes));
            Assert.Null(Ui.Get<PictureBox>(prForm, "VisibleImage").Image);
        }

        [Fact]
        public void Initialise_WithNoReader_SaysSo_AndLeavesEjectOff()
        {
            // The constructor's Ui.Glass set READER_GLASS; clearing it here leaves no reader, and
            // even with two-sided set the eject button stays off.
            Environment.SetEnvironmentVariable("READER_GLASS", null);
            Environment.SetEnvironmentVariable("READER_TWO_SIDED", "1");

            var lBoxes = Ui.Boxes(DialogResult.OK, () => Ui.Click(prForm, "Initialise_Click"));

            Assert.Contains(lBoxes, b => b.Contains("Unable to initialise - ErrorCode [FW_NOT_READY]"));
            Assert.False(Ui.Get<Button>(prForm, "buttonEjectDocument").Enabled);
        }

        /// <summary>
        /// The output box keeps every command's text, so the returned string holds earlier results
        /// too; waiting for aExpected is what shows this command's answer has come.
        /// </summary>
        private string Uhf(string aButton, string aExpected)
        {
            TextBox lOutput = Ui.Get<TextBox>(prForm, "txtUHFOutput");
            Ui.Click(prForm, aButton);
            Ui.Until(() => lOutput.Text.Contains(aExpected));
            return lOutput.Text;
        }

        [Fact]
        public void Uhf_ReadsTheEpcTheTagsInTheFieldAndTheirMemory()
        {
            // Each line holds space-separated tags in hex; the assertions expect the EPC taken
            // from the first one and found tags printed as spaced byte pairs.
            File.WriteAllText(Path.Combine(prGlass, "tags.txt"), "E2003412AB05 E28011600A0B 0102030405\n300833B2DDD9 E2801160FFEE\n");

            Assert.Contains("Initialise success", Uhf("buttonInitUHF_Click", "Initialise success"));
            Assert.Contains("EPC Data: E2 00 34 12 AB 05\r\n", Uhf("buttonGetEPC_Click", "EPC Data"));
            Assert.Contains("TagID Data received", Uhf("buttonGetTID_Click", "TagID Data received"));
            // Waits for the last tag on the second line, so all the tags have been printed before
            // the earlier one is checked.
            string lTags = Uhf("buttonGetTagsInField_Click", "E2 80 11 60 FF EE");
            Assert.Contains("Tag found: E2 80 11 60 0A 0B\r\n", lTags);

            // Only the report that data was received is checked, not the bytes read with this bank
            // and length.
            Ui.Get<ComboBox>(prForm, "comboUHFMemoryBank").SelectedIndex = 3;
            Ui.Get<NumericUpDown>(prForm, "numudUHFLength").Value = 2;
            Assert.Contains("received from GetMemoryBankData", Uhf("buttonGetMemoryBank_Click", "received from GetMemoryBankData"));
            Assert.Contains("received from GetTagMemoryFromMap", Uhf("buttonGetMemoryFromMap_Click", "received from GetTagMemoryFromMap"));
            Assert.Contains("Shutdown success", Uhf("buttonShutdownUHF_Click", "Shutdown success"));
        }

        [Fact]
        public void Uhf_WithNoTagInTheField_ReceivesNoData()
        {
            // An empty tags file gives a field with no tags, so the EPC request ends with no data.
            File.WriteAllText(Path.Combine(prGlass, "tags.txt"), "");

            Uhf("buttonInitUHF_Click", "Initialise success");
            string lOutput = Uhf("buttonGetEPC_Click", "No data received");

            Assert.EndsWith("No data received\r\n", lOutput);
            Assert.DoesNotContain("EPC Data", lOutput);
        }

        [Fact]
        public void Uhf_WithNoRfField_CannotInitialise()
        {
            // No tags.txt is written, so initialisation fails with exactly one box; the EPC button
            // is still expected to be enabled.
            var lBoxes = Ui.Boxes(DialogResult.OK, () => Ui.Click(prForm, "buttonInitUHF_Click"));

            Assert.Contains("Unable to initialise", Assert.Single(lBoxes));
            Assert.True(Ui.Get<Button>(prForm, "buttonGetEPC").Enabled);
        }

        [Fact]
        public void ConvertBufferToHex_GivesUpperCasePairsSeparatedBySpaces()
        {
            // Each byte becomes two upper-case digits with a leading zero (0x05 gives 05, 0x0A
            // gives 0A), joined by single spaces with none at the end; an empty buffer gives an
            // empty string.
            Assert.Equal("B7 05 0A F0 99", Ui.Call(prForm, "ConvertBufferToHex", new byte[] { 0xB7, 0x05, 0x0A, 0xF0, 0x99 }));
            Assert.Equal("", Ui.Call(prForm, "ConvertBufferToHex", new byte[0]));
        }
    }
}
