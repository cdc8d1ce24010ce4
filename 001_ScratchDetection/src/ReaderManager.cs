/*
 * Wraps the document reader SDK: it opens the reader, adjusts its camera and output settings,
 * triggers reads and fetches the area-scan image. SDKInitialize checks for a connected scanner,
 * starts logging, initialises the reader, records the model and writes back modified settings, in
 * that order, stopping at the first failing step. SDKReadDocument and SDKGetImage pass the SDK
 * results through, and SDKGetImage returns null on any error.
 */
using System.Drawing;

using MMM.Readers;
using MMM.Readers.FullPage;

namespace ScratchDetection
{
    class ReaderManager
    {
        /// <summary>
        /// The first value stands for a USB-powered reader with neither UV nor RF; every other
        /// hardware setup is OTHER.
        /// </summary>
        public enum READER_MODEL
        {
            QS1000,
            OTHER
        };

        private READER_MODEL prReaderModel = READER_MODEL.OTHER;

        public READER_MODEL SDKReaderModel
        {
            get { return prReaderModel; }
        }

        private void GetReaderModel()
        {
            HardwareConfig lHardwareConfig = MMM.Readers.Modules.Reader.GetHardwareConfig();

            if ((lHardwareConfig.puIsUSBPowered == true) && (lHardwareConfig.puHasUV == false) && (lHardwareConfig.puHasRF == false))
            {
                prReaderModel = READER_MODEL.QS1000;
            }
            else
            {
                prReaderModel = READER_MODEL.OTHER;
            }
        }

        public ErrorCode SDKInitialize()
        {
            ErrorCode lErrorCode = ErrorCode.SUCCESSFUL;

            string[] lscanners = null;
            lErrorCode = Reader.GetConnectedScanners(ref lscanners);

            // An empty first entry counts as no usable scanner and is reported as FW_NOT_READY
            // before any initialisation.
            if (lscanners[0] == "")
            {
                return ErrorCode.FW_NOT_READY;
            }

            Reader.EnableLogging(true, 1, -1, "ScratchDetection.log");

            lErrorCode = Reader.Initialise(null, null, null, null, true, false);
            if (lErrorCode != ErrorCode.SUCCESSFUL)
            {
                return lErrorCode;
            }

            GetReaderModel();

            ReaderSettings lReaderSettings = new ReaderSettings();
            // Settings are read, changed and written back, so any field SetSettings does not touch
            // keeps the reader's own value.
            lErrorCode = Reader.GetSettings(out lReaderSettings);

            if (lErrorCode != ErrorCode.SUCCESSFUL)
            {
                return lErrorCode;
            }

            SetSettings(ref lReaderSettings);

            lErrorCode = Reader.UpdateSettings(lReaderSettings);

            return lErrorCode;
        }

        private void SetSettings(ref ReaderSettings aSettings)
        {
            // Turns off IR ambient-light removal and anti-glare for the captured image.
            aSettings.puCameraSettings.ir.puAmbientRemoval = MMM.Readers.Modules.Camera.AmbientRemovalMethod.NONE;
            aSettings.puCameraSettings.ir.puUseAntiGlare = false;

            aSettings.puDataToSend.send = 4;
        }

        public Bitmap SDKGetImage()
        {
            ErrorCode lErrorCode = ErrorCode.SUCCESSFUL;

            object lObject = null;
            lErrorCode = Reader.GetData(DataType.AREASCAN, ref lObject);

            if (lErrorCode == ErrorCode.SUCCESSFUL)
            {
                // The cast expects AREASCAN data to be a Bitmap; any error code other than success
                // gives null.
                return (Bitmap)lObject;
            }

            return null;
        }

        public ErrorCode SDKReadDocument()
        {
            ErrorCode lErrorCode = ErrorCode.SUCCESSFUL;

            lErrorCode = Reader.ReadDocument();

            return lErrorCode;
        }
    }
}
