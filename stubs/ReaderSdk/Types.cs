/*
 * Stand-in for the document reader's SDK, whose device and native libraries can't be had here:
 * the types that the two programs name, with only the members that they use.
 */
using System;
using System.Runtime.InteropServices;

namespace MMM.Readers
{
    /// <summary>
    /// SUCCESSFUL and ERROR_NONE are the two names the programs use for success.
    /// </summary>
    public enum ErrorCode
    {
        ERROR_NONE = 0,
        SUCCESSFUL = ERROR_NONE,
        FW_NOT_READY,
        SaFeeder_nothing_present
    }

    public struct HardwareConfig
    {
        public bool puIsUSBPowered;
        public bool puHasUV;
        public bool puHasRF;
    }
}

namespace MMM.Readers.FullPage
{
    public enum DataType
    {
        AREASCAN
    }

    public struct LightSettings
    {
        public MMM.Readers.Modules.Camera.AmbientRemovalMethod puAmbientRemoval;
        public bool puUseAntiGlare;
        public int cmatrix;
        public float gamma;
        public int puHardwareWBG;
    }

    public struct CameraSettings
    {
        public LightSettings ir;
        public LightSettings vis;
        public bool puSplitImage;
        public bool puUseTrueColour;
    }

    public struct DataToSendSettings
    {
        public int send;
    }

    public struct DirtDetectSettings { }
    public struct SoundSettings { }
    public struct OcrSettings { }
    public struct OcrUserSettings { }
    public struct DocDetectSettings { }
    public struct DocumentPositionSettings { }
    public struct ImageSettings { }
    public struct UHFSettings { }

    public struct ReaderSettings
    {
        public CameraSettings puCameraSettings;
        public DataToSendSettings puDataToSend;
        public string puReaderDir;
        public string puCfgDir;
        public DirtDetectSettings puDirtDetectSettings;
        public SoundSettings puSoundSettings;
        public OcrSettings puOcrSettings;
        public OcrUserSettings puOcrUserSettings;
        public DocDetectSettings puDocDetectSettings;
        public DocumentPositionSettings puDocumentPositionSettings;
        public DocumentPositionSettings puDocumentPositionSettingsSide2;
        public ImageSettings puImageSettings;
        public UHFSettings puUHFSettings;
    }
}

namespace MMM.Readers.FullPage.LowLevel
{
    public enum EventCode
    {
        EVENT_NONE
    }

    public enum DataFormat
    {
    }

    public enum Signal
    {
        SIGNAL_READY,
        SIGNAL_CLOSEDOWN
    }

    public delegate void DataDelegate(IntPtr aParam, int aSequenceNum, DataFormat aDataType, int aDataLength, IntPtr aDataPtr);
    public delegate void EventDelegate(IntPtr aParam, EventCode aEventType);
    public delegate void ErrorDelegate(ErrorCode aErrorCode, string aErrorMessage);

    /// <summary>
    /// Where a document side lies in the camera frame, in pixels; right and bottom are exclusive.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class Box
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }
}
