/*
 * Drives a document reader and a UHF tag reader from a two-tab Windows form. On the document tab,
 * initialisation loads settings and starts logging, camera, signals and imaging in that order. A
 * read then chains native callbacks: document detection triggers IR and visible snapshots, each
 * snapshot is post-processed, and the results go to the picture boxes and to codeline OCR. On the
 * UHF tab each button queues an asynchronous command tagged with a sequence constant, and one
 * shared data callback dispatches the result by that constant. Callbacks from the library are
 * routed through a hidden helper control so UI updates run on the form's thread, and logging and
 * settings are set up once by whichever tab initialises first.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;

using System.Runtime.InteropServices;
using MMM.Readers;
using MMM.Readers.Modules;
using MMM.Readers.FullPage;
using MMM.Readers.FullPage.LowLevel;

namespace LowLevelExample.NET
{
	/// <summary>
	/// Keeps the settings loaded at initialisation and the state that the document-read callback
	/// chain carries from one step to the next.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
        private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TabControl tabControlMain;
		private System.Windows.Forms.TabPage tabPageDocRead;
		private System.Windows.Forms.Button ReadDocument;
        private System.Windows.Forms.Button Shutdown;
        private System.Windows.Forms.Button Initialise;
        private System.Windows.Forms.Label Codeline;
		private System.Windows.Forms.TabPage tabPageUHF;
		private System.Windows.Forms.Button buttonInitUHF;
		private System.Windows.Forms.Button buttonGetEPC;
		private System.Windows.Forms.Button buttonGetTID;
		private System.Windows.Forms.Button buttonGetMemoryBank;
		private System.Windows.Forms.Button buttonShutdownUHF;
		private System.Windows.Forms.TextBox txtUHFOutput;
		private System.Windows.Forms.ComboBox comboUHFMemoryBank;
		private System.Windows.Forms.Label labelUHFMemoryBank;
		private System.Windows.Forms.NumericUpDown numudUHFLength;
		private System.Windows.Forms.NumericUpDown numudUHFOffset;
		private System.Windows.Forms.Label labelUHFOffset;
		private System.Windows.Forms.Label labelUHFLength;
		private System.Windows.Forms.Button buttonGetTagsInField;
		private System.Windows.Forms.Button buttonGetMemoryFromMap;
        /// <summary>
        /// Never added to the form; it exists so callbacks can test InvokeRequired and call Invoke
        /// against a handle created on the thread that built the form.
        /// </summary>
        private System.Windows.Forms.Control _threadHelperControl;
        private System.Windows.Forms.PictureBox VisibleImageSide2;
        private System.Windows.Forms.PictureBox VisibleImage;
		private System.Windows.Forms.Button buttonEjectDocument;

        /// <summary>
        /// True once logging, settings and the error handler are all set up; Shutdown_Click clears
        /// it so the next initialisation repeats that work.
        /// </summary>
        private bool                        prLoggingInitialised;
        /// <summary>
        /// Side-one document position, passed by ref into detection, post-processing and codeline
        /// reading; pinned in the constructor.
        /// </summary>
        private Box                         puDocPosition;
        /// <summary>
        /// Side-two position, used only by the two-sided detection and post-processing calls.
        /// </summary>
        private Box                         puDocPositionSide2;
        /// <summary>
        /// Pinned handles for the two position boxes, released in Dispose.
        /// </summary>
        private GCHandle                    pinDocPosition;
        private GCHandle                    pinDocPositionSide2;
        /// <summary>
        /// Filled by LoadSettings; its sub-settings are passed by ref into camera, imaging, signal
        /// and UHF calls, so those calls may update them in place.
        /// </summary>
        private ReaderSettings              puSettings;
        /// <summary>
        /// Outputs written through ref by ReadCodeline and ReadCodelineTwoSided.
        /// </summary>
        private bool                        puTooLight;
        private bool                        puUpsideDown;
        private bool                        puDocRearSide;
        private int                         puThresholdUsed;
        private int                         puDirtPosition;
        /// <summary>
        /// Toggle shared by visible and IR post-process results in two-sided mode: false means the
        /// next result is the first side, true means the second. TakeSnapshotCallback clears it
        /// before each two-sided post-process call.
        /// </summary>
        private bool                        receivedFirstImage;
        /// <summary>
        /// Pointer to the first IR post-processed image, held until the second IR result arrives so
        /// both can be passed to ReadCodelineTwoSided together.
        /// </summary>
        private IntPtr                      firstDataPtr = IntPtr.Zero;

        /// <summary>
        /// Passed with each UHF command and handed back to DataCallback, which switches on them, so
        /// each value must stay distinct.
        /// </summary>
        private const int                   SEQ_NO_UHF_GETEPC = 1;
        private const int                   SEQ_NO_UHF_GETTID = 2;
        private const int                   SEQ_NO_UHF_GETMEM = 3;
        private const int                   SEQ_NO_UHF_GETTAGSINFIELD = 4;
        private const int                   SEQ_NO_UHF_GETTAGMEMFROMMAP = 5;

		public MainForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            // Created here on the UI thread and forced to create its handle, so InvokeRequired
            // compares later callers against this thread and Invoke has a window to post to.
            _threadHelperControl = new Control();
            _threadHelperControl.CreateControl();

            puDocPosition = new Box();
            // Pinned so the object keeps a fixed address for the form's lifetime; Dispose frees
            // the handle.
            pinDocPosition = GCHandle.Alloc(puDocPosition, GCHandleType.Pinned);

            puDocPositionSide2 = new Box();
            pinDocPositionSide2 = GCHandle.Alloc(puDocPositionSide2, GCHandleType.Pinned);
			// Eject stays off until a successful two-sided initialisation turns it on.
			buttonEjectDocument.Enabled = false;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			// The pins are freed outside the disposing check so they are released on either path;
			// IsAllocated guards a second call, since Free clears the handle stored in the field.
			if (pinDocPosition.IsAllocated)
			{
				pinDocPosition.Free();
			}
			if (pinDocPositionSide2.IsAllocated)
			{
				pinDocPositionSide2.Free();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.tabControlMain = new System.Windows.Forms.TabControl();
			this.tabPageDocRead = new System.Windows.Forms.TabPage();
			this.buttonEjectDocument = new System.Windows.Forms.Button();
			this.VisibleImageSide2 = new System.Windows.Forms.PictureBox();
			this.VisibleImage = new System.Windows.Forms.PictureBox();
			this.ReadDocument = new System.Windows.Forms.Button();
			this.Shutdown = new System.Windows.Forms.Button();
			this.Initialise = new System.Windows.Forms.Button();
			this.Codeline = new System.Windows.Forms.Label();
			this.tabPageUHF = new System.Windows.Forms.TabPage();
			this.buttonGetMemoryFromMap = new System.Windows.Forms.Button();
			this.buttonGetTagsInField = new System.Windows.Forms.Button();
			this.labelUHFLength = new System.Windows.Forms.Label();
			this.labelUHFOffset = new System.Windows.Forms.Label();
			this.numudUHFOffset = new System.Windows.Forms.NumericUpDown();
			this.numudUHFLength = new System.Windows.Forms.NumericUpDown();
			this.labelUHFMemoryBank = new System.Windows.Forms.Label();
			this.comboUHFMemoryBank = new System.Windows.Forms.ComboBox();
			this.txtUHFOutput = new System.Windows.Forms.TextBox();
			this.buttonShutdownUHF = new System.Windows.Forms.Button();
			this.buttonGetMemoryBank = new System.Windows.Forms.Button();
			this.buttonGetTID = new System.Windows.Forms.Button();
			this.buttonGetEPC = new System.Windows.Forms.Button();
			this.buttonInitUHF = new System.Windows.Forms.Button();
			this.tabControlMain.SuspendLayout();
			this.tabPageDocRead.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.VisibleImageSide2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.VisibleImage)).BeginInit();
			this.tabPageUHF.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numudUHFOffset)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numudUHFLength)).BeginInit();
			this.SuspendLayout();
			//
			// tabControlMain
			//
			this.tabControlMain.Controls.Add(this.tabPageDocRead);
			this.tabControlMain.Controls.Add(this.tabPageUHF);
			this.tabControlMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControlMain.Location = new System.Drawing.Point(0, 0);
			this.tabControlMain.Name = "tabControlMain";
			this.tabControlMain.SelectedIndex = 0;
			this.tabControlMain.Size = new System.Drawing.Size(811, 398);
			this.tabControlMain.TabIndex = 0;
			//
			// tabPageDocRead
			//
			this.tabPageDocRead.Controls.Add(this.buttonEjectDocument);
			this.tabPageDocRead.Controls.Add(this.VisibleImageSide2);
			this.tabPageDocRead.Controls.Add(this.VisibleImage);
			this.tabPageDocRead.Controls.Add(this.ReadDocument);
			this.tabPageDocRead.Controls.Add(this.Shutdown);
			this.tabPageDocRead.Controls.Add(this.Initialise);
			this.tabPageDocRead.Controls.Add(this.Codeline);
			this.tabPageDocRead.Location = new System.Drawing.Point(4, 22);
			this.tabPageDocRead.Name = "tabPageDocRead";
			this.tabPageDocRead.Size = new System.Drawing.Size(803, 372);
			this.tabPageDocRead.TabIndex = 0;
			this.tabPageDocRead.Text = "Doc Read";
			//
			// VisibleImageSide2
			//
			this.VisibleImageSide2.Location = new System.Drawing.Point(499, 24);
			this.VisibleImageSide2.Name = "VisibleImageSide2";
			this.VisibleImageSide2.Size = new System.Drawing.Size(300, 250);
			this.VisibleImageSide2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.VisibleImageSide2.TabIndex = 12;
			this.VisibleImageSide2.TabStop = false;
			//
			// VisibleImage
			//
			this.VisibleImage.Location = new System.Drawing.Point(181, 24);
			this.VisibleImage.Name = "VisibleImage";
			this.VisibleImage.Size = new System.Drawing.Size(300, 250);
			this.VisibleImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.VisibleImage.TabIndex = 11;
			this.VisibleImage.TabStop = false;
			//
			// ReadDocument
			//
			this.ReadDocument.Location = new System.Drawing.Point(12, 55);
			this.ReadDocument.Name = "ReadDocument";
			this.ReadDocument.Size = new System.Drawing.Size(152, 23);
			this.ReadDocument.TabIndex = 8;
			this.ReadDocument.Text = "Read Document";
			this.ReadDocument.Click += new System.EventHandler(this.ReadDocument_Click);
			//
			// Shutdown
			//
			this.Shutdown.Location = new System.Drawing.Point(12, 86);
			this.Shutdown.Name = "Shutdown";
			this.Shutdown.Size = new System.Drawing.Size(152, 24);
			this.Shutdown.TabIndex = 7;
			this.Shutdown.Text = "Shutdown";
			this.Shutdown.Click += new System.EventHandler(this.Shutdown_Click);
			//
			// Initialise
			//
			this.Initialise.Location = new System.Drawing.Point(12, 24);
			this.Initialise.Name = "Initialise";
			this.Initialise.Size = new System.Drawing.Size(152, 23);
			this.Initialise.TabIndex = 6;
			this.Initialise.Text = "Initialise";
			this.Initialise.Click += new System.EventHandler(this.Initialise_Click);
			//
			// Codeline
			//
			this.Codeline.Font = new System.Drawing.Font("Courier New", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Codeline.Location = new System.Drawing.Point(211, 290);
			this.Codeline.Name = "Codeline";
			this.Codeline.Size = new System.Drawing.Size(544, 64);
			this.Codeline.TabIndex = 10;
			//
			// tabPageUHF
			//
			this.tabPageUHF.Controls.Add(this.buttonGetMemoryFromMap);
			this.tabPageUHF.Controls.Add(this.buttonGetTagsInField);
			this.tabPageUHF.Controls.Add(this.labelUHFLength);
			this.tabPageUHF.Controls.Add(this.labelUHFOffset);
			this.tabPageUHF.Controls.Add(this.numudUHFOffset);
			this.tabPageUHF.Controls.Add(this.numudUHFLength);
			this.tabPageUHF.Controls.Add(this.labelUHFMemoryBank);
			this.tabPageUHF.Controls.Add(this.comboUHFMemoryBank);
			this.tabPageUHF.Controls.Add(this.txtUHFOutput);
			this.tabPageUHF.Controls.Add(this.buttonShutdownUHF);
			this.tabPageUHF.Controls.Add(this.buttonGetMemoryBank);
			this.tabPageUHF.Controls.Add(this.buttonGetTID);
			this.tabPageUHF.Controls.Add(this.buttonGetEPC);
			this.tabPageUHF.Controls.Add(this.buttonInitUHF);
			this.tabPageUHF.Location = new System.Drawing.Point(4, 22);
			this.tabPageUHF.Name = "tabPageUHF";
			this.tabPageUHF.Size = new System.Drawing.Size(803, 372);
			this.tabPageUHF.TabIndex = 1;
			this.tabPageUHF.Text = "UHF";
			//
			// buttonGetMemoryFromMap
			//
			this.buttonGetMemoryFromMap.Location = new System.Drawing.Point(15, 140);
			this.buttonGetMemoryFromMap.Name = "buttonGetMemoryFromMap";
			this.buttonGetMemoryFromMap.Size = new System.Drawing.Size(149, 23);
			this.buttonGetMemoryFromMap.TabIndex = 13;
			this.buttonGetMemoryFromMap.Text = "Get Memory From Map";
			this.buttonGetMemoryFromMap.Click += new System.EventHandler(this.buttonGetMemoryFromMap_Click);
			//
			// buttonGetTagsInField
			//
			this.buttonGetTagsInField.Location = new System.Drawing.Point(15, 111);
			this.buttonGetTagsInField.Name = "buttonGetTagsInField";
			this.buttonGetTagsInField.Size = new System.Drawing.Size(152, 23);
			this.buttonGetTagsInField.TabIndex = 12;
			this.buttonGetTagsInField.Text = "Get Tags in Field";
			this.buttonGetTagsInField.Click += new System.EventHandler(this.buttonGetTagsInField_Click);
			//
			// labelUHFLength
			//
			this.labelUHFLength.Location = new System.Drawing.Point(208, 224);
			this.labelUHFLength.Name = "labelUHFLength";
			this.labelUHFLength.Size = new System.Drawing.Size(48, 23);
			this.labelUHFLength.TabIndex = 11;
			this.labelUHFLength.Text = "Length:";
			//
			// labelUHFOffset
			//
			this.labelUHFOffset.Location = new System.Drawing.Point(144, 224);
			this.labelUHFOffset.Name = "labelUHFOffset";
			this.labelUHFOffset.Size = new System.Drawing.Size(40, 23);
			this.labelUHFOffset.TabIndex = 10;
			this.labelUHFOffset.Text = "Offset:";
			//
			// numudUHFOffset
			//
			this.numudUHFOffset.Location = new System.Drawing.Point(144, 248);
			this.numudUHFOffset.Name = "numudUHFOffset";
			this.numudUHFOffset.Size = new System.Drawing.Size(48, 20);
			this.numudUHFOffset.TabIndex = 9;
			//
			// numudUHFLength
			//
			this.numudUHFLength.Location = new System.Drawing.Point(200, 248);
			this.numudUHFLength.Name = "numudUHFLength";
			this.numudUHFLength.Size = new System.Drawing.Size(48, 20);
			this.numudUHFLength.TabIndex = 8;
			//
			// labelUHFMemoryBank
			//
			this.labelUHFMemoryBank.Location = new System.Drawing.Point(12, 224);
			this.labelUHFMemoryBank.Name = "labelUHFMemoryBank";
			this.labelUHFMemoryBank.Size = new System.Drawing.Size(100, 23);
			this.labelUHFMemoryBank.TabIndex = 7;
			this.labelUHFMemoryBank.Text = "Memory Bank:";
			//
			// comboUHFMemoryBank
			//
			this.comboUHFMemoryBank.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboUHFMemoryBank.Items.AddRange(new object[] {
																	"Reserved",
																	"EPC",
																	"TID",
																	"User"});
			this.comboUHFMemoryBank.Location = new System.Drawing.Point(12, 248);
			this.comboUHFMemoryBank.Name = "comboUHFMemoryBank";
			this.comboUHFMemoryBank.Size = new System.Drawing.Size(121, 21);
			this.comboUHFMemoryBank.TabIndex = 6;
			//
			// txtUHFOutput
			//
			this.txtUHFOutput.Location = new System.Drawing.Point(264, 72);
			this.txtUHFOutput.Multiline = true;
			this.txtUHFOutput.Name = "txtUHFOutput";
			this.txtUHFOutput.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtUHFOutput.Size = new System.Drawing.Size(480, 272);
			this.txtUHFOutput.TabIndex = 5;
			//
			// buttonShutdownUHF
			//
			this.buttonShutdownUHF.Location = new System.Drawing.Point(184, 24);
			this.buttonShutdownUHF.Name = "buttonShutdownUHF";
			this.buttonShutdownUHF.Size = new System.Drawing.Size(152, 23);
			this.buttonShutdownUHF.TabIndex = 4;
			this.buttonShutdownUHF.Text = "Shutdown";
			this.buttonShutdownUHF.Click += new System.EventHandler(this.buttonShutdownUHF_Click);
			//
			// buttonGetMemoryBank
			//
			this.buttonGetMemoryBank.Location = new System.Drawing.Point(12, 184);
			this.buttonGetMemoryBank.Name = "buttonGetMemoryBank";
			this.buttonGetMemoryBank.Size = new System.Drawing.Size(152, 23);
			this.buttonGetMemoryBank.TabIndex = 3;
			this.buttonGetMemoryBank.Text = "Get Memory Bank";
			this.buttonGetMemoryBank.Click += new System.EventHandler(this.buttonGetMemoryBank_Click);
			//
			// buttonGetTID
			//
			this.buttonGetTID.Location = new System.Drawing.Point(12, 82);
			this.buttonGetTID.Name = "buttonGetTID";
			this.buttonGetTID.Size = new System.Drawing.Size(152, 23);
			this.buttonGetTID.TabIndex = 2;
			this.buttonGetTID.Text = "Get Tag ID";
			this.buttonGetTID.Click += new System.EventHandler(this.buttonGetTID_Click);
			//
			// buttonGetEPC
			//
			this.buttonGetEPC.Location = new System.Drawing.Point(12, 53);
			this.buttonGetEPC.Name = "buttonGetEPC";
			this.buttonGetEPC.Size = new System.Drawing.Size(152, 23);
			this.buttonGetEPC.TabIndex = 1;
			this.buttonGetEPC.Text = "Get EPC";
			this.buttonGetEPC.Click += new System.EventHandler(this.buttonGetEPC_Click);
			//
			// buttonInitUHF
			//
			this.buttonInitUHF.Location = new System.Drawing.Point(12, 24);
			this.buttonInitUHF.Name = "buttonInitUHF";
			this.buttonInitUHF.Size = new System.Drawing.Size(152, 23);
			this.buttonInitUHF.TabIndex = 0;
			this.buttonInitUHF.Text = "Initialise";
			this.buttonInitUHF.Click += new System.EventHandler(this.buttonInitUHF_Click);
			//
			// buttonEjectDocument
			//
			this.buttonEjectDocument.Location = new System.Drawing.Point(12, 118);
			this.buttonEjectDocument.Name = "buttonEjectDocument";
			this.buttonEjectDocument.Size = new System.Drawing.Size(152, 23);
			this.buttonEjectDocument.TabIndex = 13;
			this.buttonEjectDocument.Text = "Eject Document";
			this.buttonEjectDocument.Click += new System.EventHandler(this.buttonEjectDocument_Click);
			//
			// MainForm
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(811, 398);
			this.Controls.Add(this.tabControlMain);
			this.Name = "MainForm";
			this.Text = "PELDERIO Page Reader Low Level Example - .NET";
			this.tabControlMain.ResumeLayout(false);
			this.tabPageDocRead.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.VisibleImageSide2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.VisibleImage)).EndInit();
			this.tabPageUHF.ResumeLayout(false);
			this.tabPageUHF.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numudUHFOffset)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numudUHFLength)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new MainForm());
		}

        /// <summary>
        /// Toggles every action button on both tabs together. Eject is left out because callers set
        /// it from the initialisation result.
        /// </summary>
        private void EnableControls(bool aEnable)
        {
            Initialise.Enabled = aEnable;
            ReadDocument.Enabled = aEnable;
            Shutdown.Enabled = aEnable;
            // Enable UHF controls
			buttonInitUHF.Enabled = aEnable;
			buttonGetEPC.Enabled = aEnable;
			buttonGetTID.Enabled = aEnable;
			buttonGetTagsInField.Enabled = aEnable;
			buttonGetMemoryFromMap.Enabled = aEnable;
			buttonGetMemoryBank.Enabled = aEnable;
			buttonShutdownUHF.Enabled = aEnable;
        }

		/// <summary>
		/// Initialise error handler and logging.
		/// </summary>
		private ErrorCode InitialiseErrorHandlerAndLogging()
		{
			ErrorCode error = ErrorCode.ERROR_NONE;
			// Runs once until Shutdown_Click shuts logging down. Later calls from either tab return
			// ERROR_NONE without repeating the work. If logging or settings loading fails, the flag
			// stays false and the next call retries from the start.
			if (prLoggingInitialised == false)
			{
                // Initialise logging calls
                int logLevel = 5;
                int maxLogSize = -1;                           // Default log file size
                string logFileName = "LowLevelExample.Net.log";
                // Each later step runs only while error is still ERROR_NONE, so the code from the
                // first failing call is the one returned.
                error = MMM.Readers.Modules.Reader.InitialiseLogging(true, logLevel, maxLogSize, logFileName);

                // Load settings
                if (error == ErrorCode.ERROR_NONE)
                {
                    error = MMM.Readers.Modules.Reader.LoadSettings(out puSettings);
                }
	 
				// The error handler is registered only after settings load. It points at
				// ErrorThreadHelperCallback so library-reported errors reach ErrorCallback on the
				// UI thread.
				if (error == ErrorCode.ERROR_NONE)
				{
                    // Set the user defined error handling callback
                    MMM.Readers.Modules.Reader.SetErrorHandler(new ErrorDelegate(ErrorThreadHelperCallback), IntPtr.Zero);

					// Set only after all three steps succeed, so a partial failure is retried in
					// full next time.
					prLoggingInitialised = true;
				}
			}
			return error;
		}
        private void Initialise_Click(object sender, System.EventArgs e)
        {
            // Buttons on both tabs are disabled while initialisation runs, so a second click
            // cannot start another one. They are re-enabled afterwards whatever the outcome.
            EnableControls(false);

            ErrorCode error = InitialiseErrorHandlerAndLogging();

            // Initialise document camera
            if (error == ErrorCode.ERROR_NONE)
            {
                // Camera, signals and imaging start in that order, each only if everything before
                // it succeeded. A failure skips the rest and its code is shown in the message box.
                error = Camera.Initialise(ref puSettings.puCameraSettings, puSettings.puReaderDir, false);
            }

            // Initialise signals
            if (error == ErrorCode.ERROR_NONE)
            {
                error = Signals.Initialise(puSettings.puReaderDir, puSettings.puCfgDir);
            }

            // Initialise imaging
            if (error == ErrorCode.ERROR_NONE)
            {
                error = Imaging.Initialise(ref puSettings.puCameraSettings, puSettings.puReaderDir, ref puSettings.puDirtDetectSettings);
            }

            if (error != ErrorCode.ERROR_NONE)
            {
                MessageBox.Show("Unable to initialise - ErrorCode [" + error + "]", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                // Play welcome sound/LED sequence
                Signals.SignalEvent(puSettings.puSoundSettings, Signal.SIGNAL_READY);
            }

            // Enable the interface
            EnableControls(true);

			// Enable eject document button if initialised in two sided mode
			buttonEjectDocument.Enabled = (error == ErrorCode.ERROR_NONE) && puSettings.puCameraSettings.puSplitImage;
        }

        /// <summary>
        /// Signals closedown while signals are still running, then stops imaging, signals and
        /// camera in the reverse of the start order. Clearing prLoggingInitialised makes the next
        /// initialisation on either tab reload settings and re-register the error handler. The UHF
        /// module is not shut down here.
        /// </summary>
        private void Shutdown_Click(object sender, System.EventArgs e)
        {
            // Play closedown sound/LED sequence
            Signals.SignalEvent(puSettings.puSoundSettings, Signal.SIGNAL_CLOSEDOWN);

            // Shutdown imaging
            Imaging.Shutdown();

            // Shutdown signals
            Signals.Shutdown();

            // Shutdown document camera
            Camera.Shutdown();

            // Shutdown logging
            MMM.Readers.Modules.Reader.ShutdownLogging();
            prLoggingInitialised = false;

			// Disable Eject document button
			buttonEjectDocument.Enabled = false;
        }

        /// <summary>
        /// Starts one document read. The results arrive later through DocDetectCallback and the
        /// callbacks it chains.
        /// </summary>
        private void ReadDocument_Click(object sender, System.EventArgs e)
        {
            // Cached data from the previous read is discarded before detection starts.
            MMM.Readers.Modules.Reader.DestroyCachedData();
			// Two-sided mode also passes the side-two position box and position settings;
			// otherwise only side one is tracked.
			if (puSettings.puCameraSettings.puSplitImage)
			{
				Camera.DetectDocumentTwoSided(false, false, false, ref puDocPosition, ref puDocPositionSide2, ref puSettings.puCameraSettings, ref puSettings.puOcrUserSettings, ref puSettings.puDocDetectSettings, new EventDelegate(DocDetectCallback), new EventDelegate(DocDetectCallback), null, IntPtr.Zero, null, ref puSettings.puDocumentPositionSettings, ref puSettings.puDocumentPositionSettingsSide2, ref puSettings.puImageSettings, 0);
			}
			else
			{
	            Camera.DetectDocument(false, false, false, ref puDocPosition, ref puSettings.puCameraSettings, ref puSettings.puOcrUserSettings, ref puSettings.puDocDetectSettings, new EventDelegate(DocDetectCallback), new EventDelegate(DocDetectCallback), null, IntPtr.Zero, null, ref puSettings.puDocumentPositionSettings, ref puSettings.puImageSettings, 0);
			}
        }

        /// <summary>
        /// Any event code other than EVENT_NONE falls through with no action.
        /// </summary>
        private void DocDetectCallback(IntPtr aParam, EventCode aEventType)
        {
            try
            {
                // Check for event corresponding to ending of the acquisition sequence
                if (aEventType == EventCode.EVENT_NONE)
                {
                    // Take the IR snapshot
                    int imagingID = 24;
                    // The IR snapshot is requested before the visible one. The imaging ID is
                    // passed both as the snapshot ID and as the sequence number, which is how
                    // TakeSnapshotCallback and PostProcessCallback later tell the two images apart
                    // (24 and 7).
                    Camera.TakeSnapshot(false, imagingID, 15, ref puSettings.puCameraSettings.ir, ref puSettings.puCameraSettings, new DataDelegate(TakeSnapshotCallback), IntPtr.Zero, imagingID, null);

                    // Take the visible snapshot
                    imagingID = 7;
                    Camera.TakeSnapshot(false, imagingID, 15, ref puSettings.puCameraSettings.vis, ref puSettings.puCameraSettings, new DataDelegate(TakeSnapshotCallback), IntPtr.Zero, imagingID, null);
                }
            }
            catch (System.Exception exception)
            {
                // Exceptions are caught and shown so none escape back to the library that invoked
                // this callback.
                MessageBox.Show(exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Post-processes each raw snapshot, choosing settings by the sequence number set in
        /// DocDetectCallback. A value of 7 selects the visible colour matrix and gamma with imaging
        /// ID 2; any other value keeps the IR matrix, gamma 1.0 and imaging ID -1.
        /// </summary>
        private void TakeSnapshotCallback(IntPtr aParam, int aSequenceNum, DataFormat aDataType, int aDataLength, IntPtr aDataPtr)
        {
            try
            {
                bool isVis = false;
                int imagingID = -1;
                int colourMatrix = puSettings.puCameraSettings.ir.cmatrix;
                int visID = 7;
                float gamma = 1.0F;

                if (aSequenceNum == visID)
                {
                    isVis = true;
                    imagingID = 2;
                    colourMatrix = puSettings.puCameraSettings.vis.cmatrix;
                    gamma = puSettings.puCameraSettings.vis.gamma;
                }

                // Flag bits start at 0x1B and are adjusted from the settings. Example: with
                // puHardwareWBG nonzero, 0x1B becomes 0x19. For a true-colour visible image, 0x19
                // | 0x2200 = 0x2219, and clearing 0x900 leaves 0x2219 since neither bit was set.
                // Two-sided mode then adds 0x4000, giving 0x6219.
                int flags = 0x1B;

                if (puSettings.puCameraSettings.vis.puHardwareWBG != 0)
                {
                    // The test reads the visible settings, so bit 0x2 is dropped for IR images as
                    // well as visible ones whenever puHardwareWBG is nonzero.
                    flags &= ~0x2;
                }

                if (aSequenceNum == visID && puSettings.puCameraSettings.puUseTrueColour == true)
                {
                    // colour transform and automatic adjustment of background
                    // for documents without a plain background
                    flags |= 0x2200;
                    flags &= ~0x900;
                }

				if (puSettings.puCameraSettings.puSplitImage)
				{
					// Reset before each two-sided post-process call, so the next result
					// PostProcessCallback receives counts as the first side.
					receivedFirstImage = false;
					flags |= 0x4000;
					// Results return through PostProcessThreadHelperCallback carrying the same
					// sequence number as the snapshot.
					Imaging.PostProcessImageTwoSided(false, aDataPtr, aSequenceNum, 15, isVis, flags, imagingID, colourMatrix, gamma, ref puSettings.puCameraSettings, ref puSettings.puDocDetectSettings, ref puDocPosition, ref puDocPositionSide2, new DataDelegate(PostProcessThreadHelperCallback), IntPtr.Zero, aSequenceNum, null, ref puSettings.puDocumentPositionSettings, ref puSettings.puDocumentPositionSettingsSide2);
				}
				else
				{
		            Imaging.PostProcessImage(false, aDataPtr, aSequenceNum, 15, isVis, flags, imagingID, colourMatrix, gamma, ref puSettings.puCameraSettings, ref puSettings.puDocDetectSettings, ref puDocPosition, new DataDelegate(PostProcessThreadHelperCallback), IntPtr.Zero, aSequenceNum, null, ref puSettings.puDocumentPositionSettings);
				}
            }
            catch (System.Exception exception)
            {
                MessageBox.Show(exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Invoke waits until PostProcessCallback finishes on the UI thread. When the caller is
        /// already on that thread, the call is made directly.
        /// </summary>
        private void PostProcessThreadHelperCallback(IntPtr aParam, int aSequenceNum, DataFormat aDataType, int aDataLength, IntPtr aDataPtr)
        {
            if (_threadHelperControl.InvokeRequired)
            {
                _threadHelperControl.Invoke(new DataDelegate(PostProcessCallback), new object[] { aParam, aSequenceNum, aDataType, aDataLength, aDataPtr });
            }
            else
            {
                PostProcessCallback(aParam, aSequenceNum, aDataType, aDataLength, aDataPtr);
            }
        }

		/// <summary>
		/// Routes each post-processed image by sequence number: 7 goes to display and 24 goes to
		/// OCR. Any other number is ignored.
		/// </summary>
		private void PostProcessCallback(IntPtr aParam, int aSequenceNum, DataFormat aDataType, int aDataLength, IntPtr aDataPtr)
        {
            try
            {
                int visID = 7;
                int irID = 24;

                if (aSequenceNum == visID)
                {
					if (puSettings.puCameraSettings.puSplitImage)
					{
						// In two-sided mode two visible results are expected per snapshot. The
						// first goes to VisibleImage and the second to VisibleImageSide2, and the
						// toggle returns to false ready for the next read.
						if (receivedFirstImage == false)
						{
							DisplayVisibleImageCallback(aParam, aSequenceNum, aDataType, aDataLength, aDataPtr);
							receivedFirstImage = true;
						}
						else
						{
							DisplayVisibleImageCallbackSide2(aParam, aSequenceNum, aDataType, aDataLength, aDataPtr);
							receivedFirstImage = false;
						}
					}
					else
					{
						DisplayVisibleImageCallback(aParam, aSequenceNum, aDataType, aDataLength, aDataPtr);
					}
                }
                else if (aSequenceNum == irID)
                {
					if (puSettings.puCameraSettings.puSplitImage)
					{
						// The first IR result is only stored. The second triggers a single
						// two-sided codeline read, with the stored pointer as the main image and
						// the current one passed near the end of the argument list.
						if (receivedFirstImage == false)
						{
							// store first IR image
							firstDataPtr = aDataPtr;
							receivedFirstImage = true;
						}
						else
						{
							// Starts false and is passed by ref for ReadCodelineTwoSided to set.
							bool firstFieldIsFront = false;
							Imaging.ReadCodelineTwoSided(false, firstDataPtr, false, ref puSettings.puOcrSettings, ref puSettings.puOcrUserSettings, ref puDocPosition, ref puTooLight, ref puUpsideDown, ref puThresholdUsed, new DataDelegate(OCRThreadHelperCallback), IntPtr.Zero, 0, null, ref puSettings.puImageSettings, ref puSettings.puDocumentPositionSettings, ref puDirtPosition, aDataPtr, ref firstFieldIsFront);
							receivedFirstImage = false;
						}
					}
					else
					{
						// Single-sided: each IR result goes straight to OCR, and the text arrives
						// through OCRThreadHelperCallback.
						Imaging.ReadCodeline(false, aDataPtr, false, ref puSettings.puOcrSettings, ref puSettings.puOcrUserSettings, ref puDocPosition, ref puTooLight, ref puUpsideDown, ref puThresholdUsed, new DataDelegate(OCRThreadHelperCallback), IntPtr.Zero, 0, null, ref puSettings.puImageSettings, ref puSettings.puDocumentPositionSettings, ref puDirtPosition);
					}
                }
            }
            catch (System.Exception exception)
            {
                MessageBox.Show(exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Converts the native image to a Bitmap and swaps it into VisibleImage. The old image is
        /// disposed only after the replacement is assigned, so the box never holds a disposed
        /// image. If conversion throws, the old image stays shown.
        /// </summary>
        private void DisplayVisibleImageCallback(IntPtr aParam, int aSequenceNum, DataFormat aDataType, int aDataLength, IntPtr aDataPtr)
        {
            try
            {
                // Convert IntPtr to Bitmap
                Bitmap image = Imaging.PtrToBitmap(aDataPtr);

                // Set picture box on visible image page to this image, and free the one it replaces
                Image previous = VisibleImage.Image;
                VisibleImage.Image = image;
                if (previous != null)
                {
                    previous.Dispose();
                }
            }
            catch (System.Exception exception)
            {
                MessageBox.Show(exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

		/// <summary>
		/// Same swap-then-dispose steps as DisplayVisibleImageCallback, for the side-two picture
		/// box.
		/// </summary>
		private void DisplayVisibleImageCallbackSide2(IntPtr aParam, int aSequenceNum, DataFormat aDataType, int aDataLength, IntPtr aDataPtr)
		{
			try
			{
				// Convert IntPtr to Bitmap
				Bitmap image = Imaging.PtrToBitmap(aDataPtr);

				// Set picture box on visible image page to this image, and free the one it replaces
				Image previous = VisibleImageSide2.Image;
				VisibleImageSide2.Image = image;
				if (previous != null)
				{
					previous.Dispose();
				}
			}
			catch (System.Exception exception)
			{
				MessageBox.Show(exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}


        /// <summary>
        /// Marshals OCR results to the UI thread before OCRCallback touches the Codeline label.
        /// </summary>
        private void OCRThreadHelperCallback(IntPtr aParam, int aSequenceNum, DataFormat aDataType, int aDataLength, IntPtr aDataPtr)
        {
            if (_threadHelperControl.InvokeRequired)
            {
                _threadHelperControl.Invoke(new DataDelegate(OCRCallback), new object[] { aParam, aSequenceNum, aDataType, aDataLength, aDataPtr });
            }
            else
            {
                OCRCallback(aParam, aSequenceNum, aDataType, aDataLength, aDataPtr);
            }
        }

        /// <summary>
        /// Displays the codeline data returned by OCR.
        /// </summary>
        /// <param name="aParam">Callback parameter.</param>
        /// <param name="aSequenceNum">Sequence number of this call.</param>
        /// <param name="aDataType">Ignored for this operation.</param>
        /// <param name="aDataLength">Length of the data contained in the memory pointed to by aDataPtr.</param>
        /// <param name="aDataPtr">Pointer to buffer containing data returned by OCR.</param>
        private void OCRCallback(IntPtr aParam, int aSequenceNum, DataFormat aDataType, int aDataLength, IntPtr aDataPtr)
        {
            try
            {
                // If there is a character pointer then update to codeline edit box
                if (aDataLength > 0)
                {
                    // Byte array to hold result of OCR
                    byte[] buffer = new byte[aDataLength];

                    // Copy data from unmanaged to managed memory
                    Marshal.Copy(aDataPtr, buffer, 0, aDataLength);

                    // Bytes are decoded as ASCII. The label breaks lines on '\n', so a result such
                    // as "AB\rCD" shows as "AB" and "CD" on two lines after the replace.
                    ASCIIEncoding encoding = new ASCIIEncoding();
                    string convertedString = encoding.GetString(buffer);

                    // Replace '\r' with '\n'
                    Codeline.Text = convertedString.Replace('\r', '\n');
                }
                else
                {
                    // There was no character data returned by the OCR
                    Codeline.Text = "";
                }
            }
            catch (System.Exception exception)
            {
                MessageBox.Show(exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        /// <summary>
        /// Registered as the library's error handler in InitialiseErrorHandlerAndLogging. It
        /// marshals to the UI thread so ErrorCallback shows the message box from there.
        /// </summary>
        private void ErrorThreadHelperCallback(ErrorCode aErrorCode, string aErrorMessage)
        {
            if (_threadHelperControl.InvokeRequired)
            {
                _threadHelperControl.Invoke(new ErrorDelegate(ErrorCallback), new object[] { aErrorCode, aErrorMessage });
            }
            else
            {
                ErrorCallback(aErrorCode, aErrorMessage);
            }
        }

        private void ErrorCallback(ErrorCode aErrorCode, string aErrorMessage)
        {
            MessageBox.Show(aErrorMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }


		/// <summary>
		/// Shares InitialiseErrorHandlerAndLogging with the document tab, so whichever tab is
		/// initialised first loads the settings, including the puUHFSettings used here.
		/// </summary>
		private void buttonInitUHF_Click(object sender, System.EventArgs e)
		{
			EnableControls(false);

			ErrorCode error = InitialiseErrorHandlerAndLogging();

			if (error == ErrorCode.ERROR_NONE)
			{
				txtUHFOutput.Text += "Initialising UHF...\r\n";
				error = UHF.Initialise(ref puSettings.puUHFSettings);
			}

			if (error != ErrorCode.ERROR_NONE)
			{
				MessageBox.Show("Unable to initialise - ErrorCode [" + error + "]", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else
			{
                txtUHFOutput.Text += "Initialise success\r\n";
			}

            EnableControls(true);
		}

		private void buttonShutdownUHF_Click(object sender, System.EventArgs e)
		{
			// Does nothing when the UHF module is not initialised, so repeated clicks show no
			// error.
			if (UHF.IsInitialised())
			{
				ErrorCode error = UHF.Shutdown();
				if (error != ErrorCode.ERROR_NONE)
				{
					MessageBox.Show("Unable to shutdown - ErrorCode [" + error + "]", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				else
				{
					txtUHFOutput.Text += "Shutdown success\r\n";
				}
			}
		}

		/// <summary>
		/// Only queues the command; a result other than ERROR_NONE means it was not queued. Data
		/// arrives later through DataCallbackThreadHelper tagged SEQ_NO_UHF_GETEPC, and events
		/// arrive through EventCallbackThreadHelper.
		/// </summary>
		private void buttonGetEPC_Click(object sender, System.EventArgs e)
		{
			// Call asynchronously
			ErrorCode error = UHF.GetEPC(false, new DataDelegate(DataCallbackThreadHelper), IntPtr.Zero, SEQ_NO_UHF_GETEPC, null, new EventDelegate(EventCallbackThreadHelper));
			if (error != ErrorCode.ERROR_NONE)
			{
				MessageBox.Show("Unable to queue GetEPC command - ErrorCode [" + error + "]", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else
			{
				txtUHFOutput.Text += "GetEPC command queued\r\n";
			}
		}

		/// <summary>
		/// Marshals UHF data to the UI thread, where DataCallback appends to txtUHFOutput.
		/// </summary>
		private void DataCallbackThreadHelper(IntPtr aParam, int aSequenceNum, DataFormat aDataType, int aDataLen, IntPtr aDataPtr)
		{
			if (_threadHelperControl.InvokeRequired)
            {
                _threadHelperControl.Invoke(new DataDelegate(DataCallback), new object[] { aParam, aSequenceNum, aDataType, aDataLen, aDataPtr });
            }
            else
            {
                DataCallback(aParam, aSequenceNum, aDataType, aDataLen, aDataPtr);
            }		
		}


        /// <summary>
        /// Formats bytes as upper-case hex pairs separated by spaces. Each nibble 0-9 gets 0x30
        /// ('0'..'9') and 10-15 gets 0x37 ('A'..'F'). Example: {0xAF, 0x05} gives "AF 05", and an
        /// empty array gives an empty string.
        /// </summary>
        private string ConvertBufferToHex(byte[] aBuffer)
        {
            int length = aBuffer.GetLength(0);
            byte[] hexDigits = new byte[2];
            string result = "";

            for (int i = 0; i < length; i++)
            {
                hexDigits[0] = (byte)(aBuffer[i] >> 4);
                hexDigits[1] = (byte)(aBuffer[i] & 0x0F);

                if (hexDigits[0] > 9)
                {
                    hexDigits[0] += 0x37;    // offset for hex letter greater than decimal 9
                }
                else
                {
                    hexDigits[0] += 0x30;
                }

                if (hexDigits[1] > 9)
                {
                    hexDigits[1] += 0x37;    // offset for hex letter greater than decimal 9
                }
                else
                {
                    hexDigits[1] += 0x30;
                }
                
                // The separator goes before every pair except the first, so there is no leading or
                // trailing space.
                if (result.Length>0)
                    result += " ";

                result += System.Text.Encoding.ASCII.GetString(hexDigits, 0, 2);
            }

            return result;
        }


        /// <summary>
        /// Runs on the UI thread and dispatches on the sequence constant supplied when the command
        /// was queued.
        /// </summary>
        private void DataCallback(IntPtr aParam, int aSequenceNum, DataFormat aDataType, int aDataLen, IntPtr aDataPtr)
        {
			// A null pointer or zero length logs one line. The switch still runs, but each case
			// repeats the check, so nothing else is printed.
			if ((aDataPtr == IntPtr.Zero) || (aDataLen == 0))
			{
				txtUHFOutput.Text += "No data received\r\n";
			}

			switch (aSequenceNum)
			{
				case SEQ_NO_UHF_GETEPC:
					if ((aDataPtr != IntPtr.Zero) && (aDataLen > 0))
					{
						byte[] buffer = new byte[aDataLen];
						Marshal.Copy(aDataPtr, buffer, 0, aDataLen);

                        txtUHFOutput.Text += "EPC Data: " + ConvertBufferToHex(buffer) + "\r\n";
					}
					break;
				case SEQ_NO_UHF_GETTID:
					// For TID and both memory commands, only the arrival of data is reported; the
					// bytes are neither copied nor shown.
					if ((aDataPtr != IntPtr.Zero) && (aDataLen > 0))
					{
                        txtUHFOutput.Text += "TagID Data received \r\n";
					}
					break;
				case SEQ_NO_UHF_GETMEM:
					if ((aDataPtr != IntPtr.Zero) && (aDataLen > 0))
					{
                        txtUHFOutput.Text += "UHFTagMemoryData received from GetMemoryBankData \r\n";
                    }
					break;
				case SEQ_NO_UHF_GETTAGSINFIELD:
					// Tags in the field are copied to managed memory and shown as hex, the same
					// way as EPC data.
					if ((aDataPtr != IntPtr.Zero) && (aDataLen > 0))
					{
						byte[] buffer = new byte[aDataLen];
						Marshal.Copy(aDataPtr, buffer, 0, aDataLen);

						txtUHFOutput.Text += "Tag found: " + ConvertBufferToHex(buffer) + "\r\n"; 
					}
					break;
				case SEQ_NO_UHF_GETTAGMEMFROMMAP:
					if ((aDataPtr != IntPtr.Zero) && (aDataLen > 0))
					{
                        txtUHFOutput.Text += "UHFTagMemoryData received from GetTagMemoryFromMap \r\n";
					}
					break;
				// Sequence numbers not listed above are ignored.
				default:
					break;
			}
		}

		/// <summary>
		/// Events are marshalled to the UI thread like data, where EventCallback takes no action.
		/// </summary>
		private void EventCallbackThreadHelper(IntPtr aParam, EventCode aEventType)
		{
			if (_threadHelperControl.InvokeRequired)
			{
				_threadHelperControl.Invoke(new EventDelegate(EventCallback), new object[] { aParam, aEventType });
			}
			else
			{
				EventCallback(aParam, aEventType);
			}
		}

		private void EventCallback(IntPtr aParam, EventCode aEventType)
		{
		}

		private void buttonGetTID_Click(object sender, System.EventArgs e)
		{
			// Call asynchronously
			byte [] tagID = null;
			ErrorCode error = UHF.GetTagID(false, new DataDelegate(DataCallbackThreadHelper), IntPtr.Zero, SEQ_NO_UHF_GETTID, null, new EventDelegate(EventCallbackThreadHelper), tagID);
			if (error != ErrorCode.ERROR_NONE)
			{
				MessageBox.Show("Unable to queue GetTID command - ErrorCode [" + error + "]", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else
			{
                txtUHFOutput.Text += "GetTID command queued\r\n";
			}
		}

		private void buttonGetMemoryBank_Click(object sender, System.EventArgs e)
		{
			// Call asynchronously
			byte [] tagID = null;
			// Relies on the combo items being in the order Reserved, EPC, TID, User, so indexes 0
			// to 3 map by position. With no selection, SelectedIndex is -1 and is cast unchanged.
			// Offset and length come from NumericUpDown controls left at their default 0 to 100
			// range.
			ErrorCode error = UHF.GetMemoryBankData(false, (UHF.MemoryBank)comboUHFMemoryBank.SelectedIndex, (uint)numudUHFOffset.Value, (uint)numudUHFLength.Value, new DataDelegate(DataCallbackThreadHelper), IntPtr.Zero, SEQ_NO_UHF_GETMEM, null, new EventDelegate(EventCallbackThreadHelper), tagID);
			if (error != ErrorCode.ERROR_NONE)
			{
				MessageBox.Show("Unable to queue GetMemoryBankData command - ErrorCode [" + error + "]", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else
			{
				txtUHFOutput.Text += "GetMemoryBank command queued\r\n";
			}
		}

		private void buttonGetTagsInField_Click(object sender, System.EventArgs e)
		{
			// Call asynchronously
			ErrorCode error = UHF.GetTagsInField(false, new DataDelegate(DataCallbackThreadHelper), IntPtr.Zero, SEQ_NO_UHF_GETTAGSINFIELD, null, new EventDelegate(EventCallbackThreadHelper));
			if (error != ErrorCode.ERROR_NONE)
			{
				MessageBox.Show("Unable to queue GetTagsInField command - ErrorCode [" + error + "]", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else
			{
				txtUHFOutput.Text += "GetTagsInField command queued\r\n";
			}
		}

		private void buttonGetMemoryFromMap_Click(object sender, System.EventArgs e)
		{
			// Call asynchronously
			byte [] tagID = null;
			// Queued with a null tagID; the result returns under SEQ_NO_UHF_GETTAGMEMFROMMAP.
			ErrorCode error = UHF.GetTagMemoryFromMap(false, tagID, new DataDelegate(DataCallbackThreadHelper), IntPtr.Zero, SEQ_NO_UHF_GETTAGMEMFROMMAP, null, new EventDelegate(EventCallbackThreadHelper));
			if (error != ErrorCode.ERROR_NONE)
			{
				MessageBox.Show("Unable to queue GetTagMemoryFromMap command - ErrorCode [" + error + "]", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else
			{
				txtUHFOutput.Text += "GetTagMemoryFromMap command queued\r\n";
			}
		}

		/// <summary>
		/// Enabled only after a successful two-sided initialisation. It calls the FullPage Reader
		/// class rather than the Modules Reader used elsewhere.
		/// </summary>
		private void buttonEjectDocument_Click(object sender, System.EventArgs e)
		{
			MMM.Readers.FullPage.Reader.EjectDocument();
		}
	}
}
