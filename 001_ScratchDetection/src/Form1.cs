/*
 * Runs the main window of the scanner wear check: an image comes in from a file dialog, a dropped
 * .bmp file or the scanner SDK, is kept in prCurrentImage and is shown in pbMain. Analyse converts
 * that image to a byte image, may blur it, sets and applies a threshold, and passes it to
 * ConnectedComponents. The returned ScratchStats drive the labels, the area list, the rating
 * colour and, when logging is checked, the files LogData writes. The SDK is initialized on the
 * first scanner request, and prIsSDKInitialized records a success so initialization is not
 * repeated and the SDK is shut down on close. The Advanced Features menu item widens the form to
 * show the debug panel and the area list.
 */
using MMM.Readers;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;


namespace ScratchDetection
{
    public class Form1 : Form
    {
        
        #region Declarations, Constants and Properties
        private IContainer components = null;
        private PictureBox pbMain;
        private Button btnLoadImage;
        private Button btnConnectedComponents;
        private Label lblNumAreas;
        private Label lblMaxSize;
        private Label lblAvgSize;
        private CheckBox chkReader;
        private Label lblScore;
        private ListView lstAreas;
        private Button btnSaveImage;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem advancedFeaturesToolStripMenuItem;
        private Panel panelDebug;
        private Button btnGetImage;
        private ToolStripMenuItem aboutScoresToolStripMenuItem;
        private ToolStripMenuItem enableLoggingToolStripMenuItem;
        private ToolStripMenuItem openLogDirectoryToolStripMenuItem;
        private Label lblMedian;
        private CheckBox chkBlur;

        /// <summary>
        /// Used for SDK initialization, document reads and image retrieval in btnGetImage_Click;
        /// its SDKReaderModel is also read by Analyse to decide whether to blur.
        /// </summary>
        ReaderManager prReaderManager = new ReaderManager();
        /// <summary>
        /// Shared by analysis and logging: Analyse sets its threshold, and LogData later reads its
        /// threshold image and THRESH_VAL_HIGH, so a log goes with the last analysis run.
        /// </summary>
        ImageProcessing prImageProcessor = new ImageProcessing();
        
        /// <summary>
        /// The image as loaded or scanned; pbMain may show this or the marked result, which is why
        /// LogData saves the two separately.
        /// </summary>
        private Bitmap prCurrentImage;
        /// <summary>
        /// Set only after SDKInitialize returns Success, so a failed attempt leaves it false and
        /// the next scanner click tries again; closing shuts the SDK down only when it is true.
        /// </summary>
        private bool prIsSDKInitialized = false;

        /// <summary>
        /// Score bands used by DisplayScore: below LOW_SCORE is Good, from LOW_SCORE to below
        /// MED_SCORE is Average, from MED_SCORE to below HIGH_SCORE is Monitor, and HIGH_SCORE and
        /// above is Replace.
        /// </summary>
        private static readonly double LOW_SCORE = 1;
        private static readonly double MED_SCORE = 10;
        private static readonly double HIGH_SCORE = 30;
        #endregion


        #region Executable Methods

        /// <summary>
        /// Constructor
        /// </summary>
        public Form1()
        {
            InitializeComponent();

            // The designer gives these labels placeholder text; clearing them keeps the panel
            // blank until the first analysis fills them.
            lblMaxSize.Text = "";
            lblAvgSize.Text = "";
            lblNumAreas.Text = "";
            lblMedian.Text = "";

            // Setup the ListView control.
            lstAreas.Columns.Add("Area No.", 70, HorizontalAlignment.Left);
            // A width of -2 makes the ListView size this column to its header or, as the last
            // column, fill the remaining width.
            lstAreas.Columns.Add("Area Size", -2, HorizontalAlignment.Left);

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Only disposes the designer's components container here; base.Dispose then releases
            // the form and its child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Takes the image and processed image, and logs it in the folder
        /// </summary>
        /// <param name="aStats"></param>
        private void LogData(ScratchStats aStats)
        {
            // A per-user folder under local application data, and the same path that
            // openLogDirectoryToolStripMenuItem_Click opens, so the two strings must stay in step.
            string strImagePath = Path.Combine(Application.LocalUserAppDataPath, "scratch log" + Path.DirectorySeparatorChar);
            DirectoryInfo di;

            //No log directory, make one
            if (!Directory.Exists(strImagePath))
            {
                // CreateDirectory also creates any missing parent folders along the path.
                di = Directory.CreateDirectory(strImagePath);       //In Program Files - Need permission to create log files

                if (!di.Exists)                                     //Does not exist - possibly no permissions
                {
                    MessageBox.Show("Failed to create log directory, please run application as adminstrator");
                    return;                                         //Dump out
                }
            }

            string name = strImagePath + @"Results0.txt";           //First file name

            int i = 0;

            // Finds the first index with no Results file. For example, with Results0.txt and
            // Results1.txt present, i ends at 2, and all four files of this run share that index.
            while (File.Exists(name))       //Loop through to see how many existing log files in the folder
            {
                i++;
                name = strImagePath + @"Results" + i + @".txt";
            }

            ImageCodecInfo[] info = ImageCodecInfo.GetImageEncoders();    //Inbuilt codec info
            ImageCodecInfo jpegInfo = null;

            // If more than one encoder reports the JPEG MIME type, the last one in the list is
            // kept.
            foreach (ImageCodecInfo ici in info)        
            {
                if (ici.MimeType == @"image/jpeg")  //Find the jpeg codec
                    jpegInfo = ici;
            }

                // The same parameter set, JPEG quality 50, is used for both JPEG files below.
                EncoderParameters jpegParams = new EncoderParameters(); 
                jpegParams.Param[0] = new EncoderParameter(
                    System.Drawing.Imaging.Encoder.Quality,         //Use the jpeg codec to decrease quality and thus file size
                    50L);

                // pbMain.Image holds the marked output at this point because the Analyse handler
                // sets it before it calls LogData.
                pbMain.Image.Save(strImagePath + @"CCImage" + i.ToString() + ".jpg", jpegInfo, jpegParams);         //Save the resulting, marked image

                prCurrentImage.Save(strImagePath + @"ORIGImage" + i.ToString() + ".bmp", ImageFormat.Bmp);          //Save the original loaded image

                // Taken from the shared processor after the analysis has run, so it matches the
                // stats written to this log.
                prImageProcessor.GetThresholdImage.Save(strImagePath + @"THRESHImage" + i.ToString() + ".jpg", jpegInfo, jpegParams);   //Save the threshold image

                // The Results text file is the one the index loop above checks, so writing it
                // marks this index as taken for the next run.
                using (StreamWriter writer = new StreamWriter(strImagePath + @"Results" + i.ToString() + ".txt"))   //Log the corresponding info
                {
                    writer.WriteLine("Score: " + aStats.puScore.ToString());
                    writer.WriteLine("Avg: " + aStats.puAvgSize.ToString());
                    writer.WriteLine("Biggest: " + aStats.puBiggestArea.ToString());
                    writer.WriteLine("Num: " + aStats.puNumAreas.ToString());
                    writer.WriteLine("Median: " + aStats.puMedian.ToString());
                    // Records the upper threshold that DetectThreshold set on the processor during
                    // this analysis.
                    writer.WriteLine("Upper Thresh: " + prImageProcessor.THRESH_VAL_HIGH.ToString());
                }
                
        }

        /// <summary>
        /// Display stats in a list view box and output results to screen
        /// </summary>
        /// <param name="aStats"></param>
        private void DisplayStats(ScratchStats aStats)
        {
            // Rows are numbered from 1 in the order the areas come back. The list is cleared
            // first, so a new analysis replaces the old rows rather than adding to them.
            int i = 1;
            lstAreas.Items.Clear();
            foreach (int num in aStats.puAreas)
            {
                ListViewItem lvitem = new ListViewItem(i.ToString());
                lvitem.SubItems.Add(num.ToString());
                lstAreas.Items.Add(lvitem);
                i++;
            }

            lblMaxSize.Text = "Biggest label area: " + aStats.puBiggestArea.ToString();
            lblAvgSize.Text = "Average label area: " + aStats.puAvgSize.ToString();
            lblNumAreas.Text = "Number of labels: " + aStats.puNumAreas.ToString();
            lblMedian.Text = "Median area size: " + aStats.puMedian.ToString();
            // The rating shown depends on the score alone; the other stats are only displayed.
            DisplayScore(aStats.puScore);
        }

        /// <summary>
        /// Based on the score given output a colour and message
        /// </summary>
        /// <param name="aScore"></param>
        private void DisplayScore(double aScore)
        {
            // The bands are half-open. For example, 9.99 fails the first test and shows Average,
            // while 10 fails the first two and shows Monitor. A NaN score matches no branch and
            // leaves the label as it was.
            if (aScore < LOW_SCORE)
            {
                lblScore.BackColor = Color.Lime;    
                lblScore.Text = "Good";
            }
            else if (aScore >= LOW_SCORE && aScore < MED_SCORE )
            {
                lblScore.BackColor = Color.Yellow;
                lblScore.Text = "Average";                
            }
            else if (aScore >= MED_SCORE && aScore < HIGH_SCORE)
            {
                lblScore.BackColor = Color.Orange;
                lblScore.Text = "Monitor";                
            }
            else if (aScore >= HIGH_SCORE)
            {
                lblScore.BackColor = Color.Red;
                lblScore.Text = "Replace";
            }
        }
        #endregion


        #region Event Handlers

        /// <summary>
        /// Gives the user instructions as to how to run the program
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            // Called directly while the item is still unchecked, so the else branch runs and the
            // form starts narrow with the debug panel and area list hidden.
            advancedFeaturesToolStripMenuItem_Click(this, null);        //Force advanced features off

            MessageBox.Show("Welcome to the scratch detection utility.\n\nThis application is for use with the AT9000 series of document readers.\n\nIf loading an image from file, please ensure it is saved in BITMAP format." +
                                "\n\nPlease ensure the reader has been correctly calibrated.", 
                            "Welcome",
                            MessageBoxButtons.OK, 
                            MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Loads an image from file
        /// </summary>
        private void btnLoadImage_Click(object sender, EventArgs e)
        {
            // Cancelling the dialog leaves prCurrentImage and the title unchanged.
            OpenFileDialog dlgOpen = new OpenFileDialog();
            dlgOpen.Filter = "Image Files|*.bmp;*.jpg";
            dlgOpen.Title = "Open Image";
            DialogResult dr = dlgOpen.ShowDialog();
            if (dr == DialogResult.OK)
            {
                string strPath = dlgOpen.FileName;

                try
                {
                    // The image is read from a copy in memory, so the file is not kept locked.
                    // GDI+ reports an unreadable or unsupported image as ArgumentException or
                    // OutOfMemoryException, which is why those cases are caught below. On any
                    // failure the previous image stays current; on success it is freed.
                    Bitmap previous = prCurrentImage;
                    prCurrentImage = (Bitmap)Bitmap.FromStream(new MemoryStream(File.ReadAllBytes(strPath)));
                    this.Text = "Scratch Detection - " + new FileInfo(strPath).Name;        //Update the form name to be image name
                    pbMain.Image = prCurrentImage;
                    if (previous != null)
                        previous.Dispose();
                }

                catch (FileNotFoundException fnfe)              //Possible file issues
                {
                    MessageBox.Show("Error: " + fnfe.Message);
                    return;
                }

                catch (OutOfMemoryException oomExc)              
                {
                    MessageBox.Show("Error: " + oomExc.Message);
                    return;
                }

                catch (ArgumentException argExc)
                {
                    MessageBox.Show("Error: " + argExc.Message);
                    return;
                }

                finally
                { 
                    dlgOpen.Dispose(); 
                }
            }            
        }

        /// <summary>
        /// Attempts to find the scratches on the given image
        /// The wonderful collection of booleans denotes the image path we take and also what we do
        /// </summary>
        private void btnConnectedComponents_Click(object sender, EventArgs e)
        {
            if (prCurrentImage == null)             //Nothing loaded
            {
                MessageBox.Show("Please load an image, before attempting to calculate a score", "Oops", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            // A new ConnectedComponents is made for each run and given the shared processor.
            ConnectedComponents con = new ConnectedComponents(prImageProcessor);

            // All later steps work on this converted image rather than on prCurrentImage, and
            // pbMain keeps showing the source until the result is set.
            var image = prImageProcessor.GetUnsafeBitmap(prCurrentImage);                                //Convert to a description of format, byte 2d array, width and height

            bool blurred = false;           //Did we use a blur - change the threshold value then

            if (prReaderManager.SDKReaderModel == ReaderManager.READER_MODEL.QS1000 || chkBlur.Checked)                    //QS1000 images are poor quality and/or enable blur is checked
            {
                // The blurred result replaces image, so thresholding and labelling both see the
                // blurred pixels.
                image = prImageProcessor.GaussianBlur(image);               //Do a gaussian blur, prior to calculating the thresholds
                blurred = true;
            }

            // Must run before ThresholdImage, which uses the threshold value this call sets on the
            // shared processor.
            prImageProcessor.DetectThreshold(image, blurred);       //Static pramter - modifies the threshold value. If the image was blurred we use a different calculation    
            // Its return value is not used, so con.Run receives the same image object that is
            // passed here.
            prImageProcessor.ThresholdImage(image);                 //Hard thresholding the image to black and white

            ScratchStats outPut = con.Run(image);               //Do the connected components 

            // From here pbMain shows the marked result instead of prCurrentImage, and that result
            // is what Save Image and LogData write out.
            pbMain.Image = outPut.puImage;      //Display the largest area on the display

            DisplayStats(outPut);               //Display the stats

            // Logging comes after the display update because LogData saves pbMain.Image.
            if (enableLoggingToolStripMenuItem.Checked)         //If logging is enabled, log the data
                LogData(outPut);
        }

        /// <summary>
        /// Saves the image
        /// </summary>
        private void btnSaveImage_Click(object sender, EventArgs e)
        {
            
            // Checks pbMain rather than prCurrentImage, so the button saves whatever is on screen:
            // the loaded image or the analysis result.
            if (pbMain.Image == null)                                           //Nothing loaded
            {
                MessageBox.Show("Cannot save as no image loaded", "Oops", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            SaveFileDialog dlgSave = new SaveFileDialog();
            dlgSave.Filter = "Bitmap Image|*.bmp|Jpeg Image|*.jpg";
            dlgSave.Title = "Save an Image File";
            dlgSave.ShowDialog();
            // The file name stays empty when the dialog is cancelled, so this check takes the
            // place of testing the dialog result.
            if (dlgSave.FileName != "")
            {
                // OpenFile creates or overwrites the chosen file before the image is written to
                // it.
                FileStream fs = (FileStream)dlgSave.OpenFile();
                // FilterIndex is 1-based and follows the order of the Filter string: 1 is Bitmap
                // and 2 is JPEG.
                switch (dlgSave.FilterIndex)         
                {
                    case 1:
                        pbMain.Image.Save(fs,ImageFormat.Bmp);
                        break;
 
                    case 2:
                        pbMain.Image.Save(fs,ImageFormat.Jpeg);
                        break;
                }
                fs.Close();
            }
            dlgSave.Dispose();
        }

        /// <summary>
        /// Clean up
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (prIsSDKInitialized)        //Cleanup if need be
            {                
                MMM.Readers.FullPage.Reader.Shutdown();         //Shutdown Sdk         
            }
        }

        /// <summary>
        /// Do nothing 
        /// </summary>
        private void fileToolStripMenuItem_Click(object sender, EventArgs e)
        { }
        #endregion

        #region GUI Presentation

        /// <summary>
        /// Expands the form to show advanced features
        /// </summary>
        private void advancedFeaturesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // With CheckOnClick set, Checked is toggled before Click is raised, so this reads the
            // new state.
            if (advancedFeaturesToolStripMenuItem.Checked)              //If checked we want to expand the form
            {
                panelDebug.Visible = true;
                // The wide form leaves room for lstAreas at x 745. The narrow width cuts the form
                // off just past pbMain, which ends at x 737.
                this.Width = 925;
                lstAreas.Visible = true;
            }

            else                                                        //Reset the form size back to original
            {
                lstAreas.Visible = false;
                this.Width = 750;
                panelDebug.Visible = false;
            } 
        }

        /// <summary>
        /// Opens a window that explains the scores
        /// </summary>
        private void aboutScoresToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ScoreInfoForm form = new ScoreInfoForm();
            form.ShowDialog();
        }

        /// <summary>
        /// Opens the directory that the logs were created in.
        /// </summary>
        private void openLogDirectoryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string strLogPath = Path.Combine(Application.LocalUserAppDataPath, "scratch log" + Path.DirectorySeparatorChar);

            if (Directory.Exists(strLogPath))
            {
                // Starting a process on a folder path opens it in the shell's file browser.
                Process.Start(strLogPath);
            }

            else
            {
                // The folder is only created by LogData, so it is missing until logging has run at
                // least once.
                MessageBox.Show("No logs have been saved, please enable logging");
            }
        }

        /// <summary>
        /// Initializes the SDK for a 3M reader and processes the document retrieving the image.
        /// </summary>
        private void btnGetImage_Click(object sender, EventArgs e)
        {
            // Clears any file name from the title, since the image will now come from the scanner.
            this.Text = "Scratch Detection";

            ErrorCode errCode = ErrorCode.SUCCESSFUL;

            // After one successful initialization, later clicks go straight to the white-card
            // prompt.
            if (!prIsSDKInitialized)          //Has the SDK been initialized yet
            {

                // The wait cursor is reset on every early return below as well as at the end.
                Cursor.Current = Cursors.WaitCursor;

                try
                {
                    errCode = prReaderManager.SDKInitialize();

                    switch (errCode)
                    {
                        case ErrorCode.SUCCESSFUL:
                            prIsSDKInitialized = true;
                            break;

                        default:
                            MessageBox.Show("Initialise failed - " + errCode.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                            chkReader.Checked = false;
                            Cursor.Current = Cursors.Default;
                            return;
                    }
                }
                catch (DllNotFoundException dnfe)
                {
                    Cursor.Current = Cursors.Default;
                    MessageBox.Show(dnfe.Message + "\nEnsure the \"working directory\" of the application is set to the 3M Page Reader\\bin folder. When run within the IDE, set this through " +
"Properties -> Configuration Properties -> Debugging");
                    return;
                }
            }

            // Cancel returns without reading a card; an SDK that is already initialized stays
            // initialized.
            DialogResult res = System.Windows.Forms.MessageBox.Show("Please ensure you have a white card on the reader", "Information", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
            if (res == DialogResult.Cancel)
            {
                Cursor.Current = Cursors.Default;
                return;
            }

            // means that it worked
            // now try a card feed
            errCode = prReaderManager.SDKReadDocument();        

            // Only Success with a non-null image replaces the current image. An empty feeder, a
            // null image or any other error code is reported, and prCurrentImage is left as it
            // was.
            switch (errCode)
            {
                case ErrorCode.SUCCESSFUL:                         //Got image
                    Bitmap bmp = prReaderManager.SDKGetImage();
                    if (bmp != null)
                    {
                        prCurrentImage = bmp;
                        pbMain.Image = prCurrentImage;
                    }
                    else
                    {
                        MessageBox.Show("There has been an error retrieving the image from the SDK");
                    }
                    break;

                case ErrorCode.SaFeeder_nothing_present://No card present
                    MessageBox.Show("There is no document on the reader", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                    break;

                default:                    //Unhandled error
                    MessageBox.Show(string.Format("An error occurred reading the document - {0}", errCode.ToString()), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
            }

            Cursor.Current = Cursors.Default;
        }
        #endregion
        #region Drag and Drop

        /// <summary>
        /// Drag and drop support
        /// </summary>
        private void Form1_DragDrop(object sender, DragEventArgs e)
        {
            // Only the first dropped file is used, and DragEnter has already refused drops whose
            // first file lacks a .bmp extension. It is read as in btnLoadImage_Click, and a file
            // that holds no readable image leaves the previous image current.
            string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
            Bitmap previous = prCurrentImage;
            try
            {
                prCurrentImage = (Bitmap)Bitmap.FromStream(new MemoryStream(File.ReadAllBytes(files[0])));
            }
            catch (Exception exc)
            {
                MessageBox.Show("Error: " + exc.Message);
                return;
            }
            pbMain.Image = prCurrentImage;
            if (previous != null)
                previous.Dispose();

            this.Text = "Scratch Detection - " + new FileInfo(files[0]).Name;        //Update the form name to be image name
        }

        //Drag and drop support
        private void Form1_DragEnter(object sender, DragEventArgs e)
        {
            // Drops that carry no file list leave Effect at its default of None, so the form
            // refuses them.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);

                // The path is upper-cased before the check, so image.bmp and IMAGE.BMP are both
                // accepted. Only the first file is checked, matching DragDrop's use of files[0].
                if (Path.GetExtension(files[0].ToUpperInvariant()) != ".BMP")
                {
                    e.Effect = DragDropEffects.None;

                    return;
                }

                e.Effect = DragDropEffects.Copy;
            }
        }

        #endregion 

        private void chkReader_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void chkBlur_CheckedChanged(object sender, EventArgs e)
        {

        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Form1));
            this.pbMain = new PictureBox();
            this.btnLoadImage = new Button();
            this.btnConnectedComponents = new Button();
            this.lblNumAreas = new Label();
            this.lblMaxSize = new Label();
            this.lblAvgSize = new Label();
            this.chkReader = new CheckBox();
            this.lblScore = new Label();
            this.lstAreas = new ListView();
            this.btnSaveImage = new Button();
            this.menuStrip1 = new MenuStrip();
            this.fileToolStripMenuItem = new ToolStripMenuItem();
            this.advancedFeaturesToolStripMenuItem = new ToolStripMenuItem();
            this.aboutScoresToolStripMenuItem = new ToolStripMenuItem();
            this.enableLoggingToolStripMenuItem = new ToolStripMenuItem();
            this.openLogDirectoryToolStripMenuItem = new ToolStripMenuItem();
            this.panelDebug = new Panel();
            this.lblMedian = new Label();
            this.btnGetImage = new Button();
            this.chkBlur = new CheckBox();
            ((ISupportInitialize)(this.pbMain)).BeginInit();
            this.menuStrip1.SuspendLayout();
            this.panelDebug.SuspendLayout();
            this.SuspendLayout();
            // 
            // pbMain
            // 
            this.pbMain.BorderStyle = BorderStyle.Fixed3D;
            this.pbMain.Location = new Point(13, 27);
            this.pbMain.Name = "pbMain";
            this.pbMain.Size = new Size(724, 446);
            this.pbMain.SizeMode = PictureBoxSizeMode.Zoom;
            this.pbMain.TabIndex = 0;
            this.pbMain.TabStop = false;
            // 
            // btnLoadImage
            // 
            this.btnLoadImage.Location = new Point(3, 3);
            this.btnLoadImage.Name = "btnLoadImage";
            this.btnLoadImage.Size = new Size(144, 23);
            this.btnLoadImage.TabIndex = 1;
            this.btnLoadImage.Text = "Load Image From File";
            this.btnLoadImage.UseVisualStyleBackColor = true;
            this.btnLoadImage.Click += new EventHandler(this.btnLoadImage_Click);
            // 
            // btnConnectedComponents
            // 
            this.btnConnectedComponents.BackColor = SystemColors.Control;
            this.btnConnectedComponents.Font = new Font("Arial", 15.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.btnConnectedComponents.Location = new Point(577, 493);
            this.btnConnectedComponents.Name = "btnConnectedComponents";
            this.btnConnectedComponents.Size = new Size(160, 38);
            this.btnConnectedComponents.TabIndex = 2;
            this.btnConnectedComponents.Text = "Analyse";
            this.btnConnectedComponents.UseVisualStyleBackColor = false;
            this.btnConnectedComponents.Click += new EventHandler(this.btnConnectedComponents_Click);
            // 
            // lblNumAreas
            // 
            this.lblNumAreas.AutoSize = true;
            this.lblNumAreas.Location = new Point(191, 34);
            this.lblNumAreas.Name = "lblNumAreas";
            this.lblNumAreas.Size = new Size(13, 13);
            this.lblNumAreas.TabIndex = 4;
            this.lblNumAreas.Text = "0";
            // 
            // lblMaxSize
            // 
            this.lblMaxSize.AutoSize = true;
            this.lblMaxSize.Location = new Point(3, 34);
            this.lblMaxSize.Name = "lblMaxSize";
            this.lblMaxSize.Size = new Size(35, 13);
            this.lblMaxSize.TabIndex = 8;
            this.lblMaxSize.Text = "label1";
            // 
            // lblAvgSize
            // 
            this.lblAvgSize.AutoSize = true;
            this.lblAvgSize.Location = new Point(3, 66);
            this.lblAvgSize.Name = "lblAvgSize";
            this.lblAvgSize.Size = new Size(35, 13);
            this.lblAvgSize.TabIndex = 9;
            this.lblAvgSize.Text = "label2";
            // 
            // chkReader
            // 
            this.chkReader.AutoSize = true;
            this.chkReader.Location = new Point(40, 575);
            this.chkReader.Name = "chkReader";
            this.chkReader.Size = new Size(97, 17);
            this.chkReader.TabIndex = 10;
            this.chkReader.Text = "Enable Reader";
            this.chkReader.UseVisualStyleBackColor = true;
            this.chkReader.Visible = false;
            this.chkReader.CheckedChanged += new EventHandler(this.chkReader_CheckedChanged);
            // 
            // lblScore
            // 
            this.lblScore.BackColor = Color.Lime;
            this.lblScore.BorderStyle = BorderStyle.Fixed3D;
            this.lblScore.Font = new Font("Consolas", 15.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblScore.Location = new Point(577, 534);
            this.lblScore.Name = "lblScore";
            this.lblScore.Size = new Size(160, 58);
            this.lblScore.TabIndex = 13;
            this.lblScore.Text = "Score";
            this.lblScore.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lstAreas
            // 
            this.lstAreas.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.lstAreas.Location = new Point(745, 27);
            this.lstAreas.Name = "lstAreas";
            this.lstAreas.Size = new Size(160, 446);
            this.lstAreas.TabIndex = 14;
            this.lstAreas.UseCompatibleStateImageBehavior = false;
            this.lstAreas.View = View.Details;
            // 
            // btnSaveImage
            // 
            this.btnSaveImage.Location = new Point(12, 524);
            this.btnSaveImage.Name = "btnSaveImage";
            this.btnSaveImage.Size = new Size(144, 23);
            this.btnSaveImage.TabIndex = 15;
            this.btnSaveImage.Text = "Save Image";
            this.btnSaveImage.UseVisualStyleBackColor = true;
            this.btnSaveImage.Click += new EventHandler(this.btnSaveImage_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.AutoSize = false;
            this.menuStrip1.Items.AddRange(new ToolStripItem[] {
            this.fileToolStripMenuItem});
            this.menuStrip1.Location = new Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new Size(917, 24);
            this.menuStrip1.TabIndex = 16;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.advancedFeaturesToolStripMenuItem,
            this.aboutScoresToolStripMenuItem,
            this.enableLoggingToolStripMenuItem,
            this.openLogDirectoryToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new Size(50, 20);
            this.fileToolStripMenuItem.Text = "Menu";
            this.fileToolStripMenuItem.Click += new EventHandler(this.fileToolStripMenuItem_Click);
            // 
            // advancedFeaturesToolStripMenuItem
            // 
            this.advancedFeaturesToolStripMenuItem.CheckOnClick = true;
            this.advancedFeaturesToolStripMenuItem.Name = "advancedFeaturesToolStripMenuItem";
            this.advancedFeaturesToolStripMenuItem.Size = new Size(177, 22);
            this.advancedFeaturesToolStripMenuItem.Text = "Advanced Features";
            this.advancedFeaturesToolStripMenuItem.Click += new EventHandler(this.advancedFeaturesToolStripMenuItem_Click);
            // 
            // aboutScoresToolStripMenuItem
            // 
            this.aboutScoresToolStripMenuItem.Name = "aboutScoresToolStripMenuItem";
            this.aboutScoresToolStripMenuItem.Size = new Size(177, 22);
            this.aboutScoresToolStripMenuItem.Text = "About Scores";
            this.aboutScoresToolStripMenuItem.Visible = false;
            this.aboutScoresToolStripMenuItem.Click += new EventHandler(this.aboutScoresToolStripMenuItem_Click);
            // 
            // enableLoggingToolStripMenuItem
            // 
            this.enableLoggingToolStripMenuItem.CheckOnClick = true;
            this.enableLoggingToolStripMenuItem.Name = "enableLoggingToolStripMenuItem";
            this.enableLoggingToolStripMenuItem.Size = new Size(177, 22);
            this.enableLoggingToolStripMenuItem.Text = "Enable Logging";
            // 
            // openLogDirectoryToolStripMenuItem
            // 
            this.openLogDirectoryToolStripMenuItem.Name = "openLogDirectoryToolStripMenuItem";
            this.openLogDirectoryToolStripMenuItem.Size = new Size(177, 22);
            this.openLogDirectoryToolStripMenuItem.Text = "Open Log Directory";
            this.openLogDirectoryToolStripMenuItem.Click += new EventHandler(this.openLogDirectoryToolStripMenuItem_Click);
            // 
            // panelDebug
            // 
            this.panelDebug.Controls.Add(this.chkBlur);
            this.panelDebug.Controls.Add(this.lblMedian);
            this.panelDebug.Controls.Add(this.lblMaxSize);
            this.panelDebug.Controls.Add(this.lblAvgSize);
            this.panelDebug.Controls.Add(this.lblNumAreas);
            this.panelDebug.Controls.Add(this.btnLoadImage);
            this.panelDebug.Location = new Point(162, 493);
            this.panelDebug.Name = "panelDebug";
            this.panelDebug.Size = new Size(409, 100);
            this.panelDebug.TabIndex = 17;
            // 
            // lblMedian
            // 
            this.lblMedian.AutoSize = true;
            this.lblMedian.Location = new Point(194, 66);
            this.lblMedian.Name = "lblMedian";
            this.lblMedian.Size = new Size(35, 13);
            this.lblMedian.TabIndex = 10;
            this.lblMedian.Text = "label1";
            // 
            // btnGetImage
            // 
            this.btnGetImage.Location = new Point(12, 496);
            this.btnGetImage.Name = "btnGetImage";
            this.btnGetImage.Size = new Size(144, 23);
            this.btnGetImage.TabIndex = 18;
            this.btnGetImage.Text = "Get Image From Scanner";
            this.btnGetImage.UseVisualStyleBackColor = true;
            this.btnGetImage.Click += new EventHandler(this.btnGetImage_Click);
            // 
            // chkBlur
            // 
            this.chkBlur.AutoSize = true;
            this.chkBlur.Location = new Point(194, 9);
            this.chkBlur.Name = "chkBlur";
            this.chkBlur.Size = new Size(80, 17);
            this.chkBlur.TabIndex = 11;
            this.chkBlur.Text = "Enable Blur";
            this.chkBlur.UseVisualStyleBackColor = true;
            this.chkBlur.CheckedChanged += new EventHandler(this.chkBlur_CheckedChanged);
            // 
            // Form1
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(917, 598);
            this.Controls.Add(this.btnGetImage);
            this.Controls.Add(this.panelDebug);
            this.Controls.Add(this.pbMain);
            this.Controls.Add(this.btnSaveImage);
            this.Controls.Add(this.lstAreas);
            this.Controls.Add(this.lblScore);
            this.Controls.Add(this.chkReader);
            this.Controls.Add(this.btnConnectedComponents);
            this.Controls.Add(this.menuStrip1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "Form1";
            this.Text = "Scratch Detection";
            this.Load += new EventHandler(this.Form1_Load);
            this.DragDrop += new DragEventHandler(this.Form1_DragDrop);
            this.DragEnter += new DragEventHandler(this.Form1_DragEnter);
            this.FormClosing += new FormClosingEventHandler(this.Form1_FormClosing);
            ((ISupportInitialize)(this.pbMain)).EndInit();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.panelDebug.ResumeLayout(false);
            this.panelDebug.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
