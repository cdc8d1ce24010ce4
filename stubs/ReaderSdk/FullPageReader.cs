/*
 * Stand-in for the document reader's SDK, whose device and native libraries can't be had here:
 * the high-level reader, as ScratchDetection's ReaderManager calls it. It reads the document that
 * lies in the glass folder (see Device).
 */
using System.Drawing;
using MMM.Readers.FullPage.LowLevel;

namespace MMM.Readers.FullPage
{
    public static class Reader
    {
        private static bool prInitialised;
        private static ReaderSettings prSettings;
        private static Bitmap prDocument;

        /// <summary>
        /// One entry a connected scanner; one "" when none is connected.
        /// </summary>
        public static ErrorCode GetConnectedScanners(ref string[] aScanners)
        {
            aScanners = new string[] { Device.Dir ?? "" };
            return ErrorCode.SUCCESSFUL;
        }

        public static ErrorCode EnableLogging(bool aEnable, int aLevel, int aMaxSize, string aFileName)
        {
            return MMM.Readers.Modules.Reader.InitialiseLogging(aEnable, aLevel, aMaxSize, aFileName);
        }

        public static ErrorCode Initialise(DataDelegate aDataCallback, EventDelegate aEventCallback, ErrorDelegate aErrorCallback, object aCertCallback, bool aProcessInputMessages, bool aAsynchronous)
        {
            ErrorCode lError = MMM.Readers.Modules.Reader.LoadSettings(out prSettings);
            prInitialised = (lError == ErrorCode.SUCCESSFUL);
            return lError;
        }

        public static ErrorCode GetSettings(out ReaderSettings aSettings)
        {
            aSettings = prSettings;
            return prInitialised ? ErrorCode.SUCCESSFUL : ErrorCode.FW_NOT_READY;
        }

        public static ErrorCode UpdateSettings(ReaderSettings aSettings)
        {
            prSettings = aSettings;
            return prInitialised ? ErrorCode.SUCCESSFUL : ErrorCode.FW_NOT_READY;
        }

        /// <summary>
        /// Takes the image of the document on the glass, which GetData then hands out.
        /// </summary>
        public static ErrorCode ReadDocument()
        {
            if (!prInitialised)
            {
                return ErrorCode.FW_NOT_READY;
            }
            prDocument = Device.LoadSide("front");
            return (prDocument == null) ? ErrorCode.SaFeeder_nothing_present : ErrorCode.SUCCESSFUL;
        }

        public static ErrorCode GetData(DataType aType, ref object aData)
        {
            if (prDocument == null)
            {
                return ErrorCode.FW_NOT_READY;
            }
            aData = prDocument;
            return ErrorCode.SUCCESSFUL;
        }

        public static ErrorCode Shutdown()
        {
            prInitialised = false;
            prDocument = null;
            return MMM.Readers.Modules.Reader.ShutdownLogging();
        }

        public static ErrorCode EjectDocument()
        {
            prDocument = null;
            return MMM.Readers.Modules.Reader.DestroyCachedData();
        }
    }
}
