/*
 * Stand-in for the document reader's SDK, whose device and native libraries can't be had here:
 * the low-level modules, as LowLevelExample's MainForm calls them. Camera, imaging, codeline and
 * UHF work on the files in the glass folder (see Device); a call that is not blocking runs on the
 * device's worker thread and answers through the delegates that the caller hands in.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using MMM.Readers.FullPage;
using MMM.Readers.FullPage.LowLevel;

namespace MMM.Readers.Modules
{
    public static class Reader
    {
        /// <summary>
        /// USB powered, with no UV light, and with an RF field when the glass folder holds tags.txt.
        /// </summary>
        public static HardwareConfig GetHardwareConfig()
        {
            HardwareConfig lConfig = new HardwareConfig();
            lConfig.puIsUSBPowered = true;
            lConfig.puHasRF = Device.GlassFile("tags.txt") != null;
            return lConfig;
        }

        public static ErrorCode InitialiseLogging(bool aEnable, int aLevel, int aMaxSize, string aFileName)
        {
            Device.LogFile = aEnable ? Path.GetFullPath(aFileName) : null;
            return ErrorCode.ERROR_NONE;
        }

        public static ErrorCode LoadSettings(out ReaderSettings aSettings)
        {
            aSettings = new ReaderSettings();
            aSettings.puReaderDir = Device.Dir;
            aSettings.puCfgDir = Device.Dir;
            aSettings.puCameraSettings.puSplitImage = Environment.GetEnvironmentVariable(Device.TWO_SIDED_SETTING) == "1";
            return (Device.Dir == null) ? Device.Report(ErrorCode.FW_NOT_READY, "No reader is connected") : ErrorCode.ERROR_NONE;
        }

        public static ErrorCode SetErrorHandler(ErrorDelegate aHandler, IntPtr aParam)
        {
            Device.ErrorHandler = aHandler;
            return ErrorCode.ERROR_NONE;
        }

        public static ErrorCode ShutdownLogging()
        {
            Device.LogFile = null;
            return ErrorCode.ERROR_NONE;
        }

        /// <summary>
        /// Frees the frames of earlier reads once the jobs queued before it have used them.
        /// </summary>
        public static ErrorCode DestroyCachedData()
        {
            return Device.Run(false, Device.FreeFrames);
        }
    }

    public static class Camera
    {
        public enum AmbientRemovalMethod
        {
            NONE
        }

        private static bool prInitialised;
        private static Bitmap prFrame;

        public static ErrorCode Initialise(ref CameraSettings aSettings, string aReaderDir, bool aReserved)
        {
            prInitialised = aReaderDir != null && aReaderDir == Device.Dir;
            return prInitialised ? ErrorCode.ERROR_NONE : ErrorCode.FW_NOT_READY;
        }

        public static ErrorCode DetectDocument(bool aBlocking, bool aWaitForRemoval, bool aReserved, ref Box aDocPosition, ref CameraSettings aSettings, ref OcrUserSettings aOcrUser, ref DocDetectSettings aDetect, EventDelegate aEventCallback, EventDelegate aRemovedCallback, object aReserved2, IntPtr aParam, object aState, ref DocumentPositionSettings aPosition, ref ImageSettings aImage, int aTimeout)
        {
            return Detect(aBlocking, aDocPosition, null, aEventCallback, aParam);
        }

        public static ErrorCode DetectDocumentTwoSided(bool aBlocking, bool aWaitForRemoval, bool aReserved, ref Box aDocPosition, ref Box aDocPositionSide2, ref CameraSettings aSettings, ref OcrUserSettings aOcrUser, ref DocDetectSettings aDetect, EventDelegate aEventCallback, EventDelegate aRemovedCallback, object aReserved2, IntPtr aParam, object aState, ref DocumentPositionSettings aPosition, ref DocumentPositionSettings aPositionSide2, ref ImageSettings aImage, int aTimeout)
        {
            return Detect(aBlocking, aDocPosition, aDocPositionSide2, aEventCallback, aParam);
        }

        /// <summary>
        /// Finds the document on the glass. Two-sided, the camera frame holds side 1 on the left and
        /// side 2 on the right (blank when the glass has no back image).
        /// </summary>
        private static ErrorCode Detect(bool aBlocking, Box aSide1, Box aSide2, EventDelegate aCallback, IntPtr aParam)
        {
            if (!prInitialised)
            {
                return Device.Report(ErrorCode.FW_NOT_READY, "The camera is not initialised");
            }
            return Device.Run(aBlocking, () =>
            {
                Bitmap lFront = Device.LoadSide("front");
                if (lFront == null)
                {
                    Device.Report(ErrorCode.SaFeeder_nothing_present, "There is no document on the reader");
                    return;
                }
                Place(aSide1, 0, lFront.Size);
                prFrame = lFront;
                if (aSide2 != null)
                {
                    Bitmap lBack = Device.LoadSide("back") ?? new Bitmap(lFront.Width, lFront.Height);
                    prFrame = new Bitmap(lFront.Width + lBack.Width, Math.Max(lFront.Height, lBack.Height));
                    using (Graphics g = Graphics.FromImage(prFrame))
                    {
                        g.Clear(Color.White);
                        g.DrawImage(lFront, 0, 0, lFront.Width, lFront.Height);
                        g.DrawImage(lBack, lFront.Width, 0, lBack.Width, lBack.Height);
                    }
                    Place(aSide2, lFront.Width, lBack.Size);
                }
                aCallback(aParam, EventCode.EVENT_NONE);
            });
        }

        private static void Place(Box aBox, int aLeft, Size aSize)
        {
            aBox.left = aLeft;
            aBox.top = 0;
            aBox.right = aLeft + aSize.Width;
            aBox.bottom = aSize.Height;
        }

        /// <summary>
        /// Hands the camera frame of the detected document to the callback with the caller's
        /// sequence number.
        /// </summary>
        public static ErrorCode TakeSnapshot(bool aBlocking, int aImagingID, int aTimeout, ref LightSettings aLight, ref CameraSettings aSettings, DataDelegate aCallback, IntPtr aParam, int aSequenceNum, object aState)
        {
            if (!prInitialised)
            {
                return Device.Report(ErrorCode.FW_NOT_READY, "The camera is not initialised");
            }
            return Device.Run(aBlocking, () =>
            {
                int lLength;
                IntPtr lFrame = Device.ToFrame(prFrame, out lLength);
                aCallback(aParam, aSequenceNum, default(DataFormat), lLength, lFrame);
            });
        }

        public static ErrorCode Shutdown()
        {
            prInitialised = false;
            return ErrorCode.ERROR_NONE;
        }
    }

    public static class Imaging
    {
        private static bool prInitialised;

        public static ErrorCode Initialise(ref CameraSettings aSettings, string aReaderDir, ref DirtDetectSettings aDirt)
        {
            prInitialised = aReaderDir != null;
            return prInitialised ? ErrorCode.ERROR_NONE : ErrorCode.FW_NOT_READY;
        }

        public static ErrorCode PostProcessImage(bool aBlocking, IntPtr aImage, int aImageSequence, int aTimeout, bool aIsVisible, int aFlags, int aImagingID, int aColourMatrix, float aGamma, ref CameraSettings aSettings, ref DocDetectSettings aDetect, ref Box aDocPosition, DataDelegate aCallback, IntPtr aParam, int aSequenceNum, object aState, ref DocumentPositionSettings aPosition)
        {
            return Crop(aBlocking, aImage, new Box[] { aDocPosition }, aCallback, aParam, aSequenceNum);
        }

        public static ErrorCode PostProcessImageTwoSided(bool aBlocking, IntPtr aImage, int aImageSequence, int aTimeout, bool aIsVisible, int aFlags, int aImagingID, int aColourMatrix, float aGamma, ref CameraSettings aSettings, ref DocDetectSettings aDetect, ref Box aDocPosition, ref Box aDocPositionSide2, DataDelegate aCallback, IntPtr aParam, int aSequenceNum, object aState, ref DocumentPositionSettings aPosition, ref DocumentPositionSettings aPositionSide2)
        {
            return Crop(aBlocking, aImage, new Box[] { aDocPosition, aDocPositionSide2 }, aCallback, aParam, aSequenceNum);
        }

        /// <summary>
        /// Cuts each side out of the camera frame and hands it on, side 1 first.
        /// </summary>
        private static ErrorCode Crop(bool aBlocking, IntPtr aImage, Box[] aSides, DataDelegate aCallback, IntPtr aParam, int aSequenceNum)
        {
            if (!prInitialised)
            {
                return Device.Report(ErrorCode.FW_NOT_READY, "Imaging is not initialised");
            }
            return Device.Run(aBlocking, () =>
            {
                using (Bitmap lFrame = Device.FromFrame(aImage))
                {
                    foreach (Box lSide in aSides)
                    {
                        int lLength;
                        Rectangle lArea = Rectangle.FromLTRB(lSide.left, lSide.top, lSide.right, lSide.bottom);
                        using (Bitmap lImage = lFrame.Clone(lArea, lFrame.PixelFormat))
                        {
                            IntPtr lSideFrame = Device.ToFrame(lImage, out lLength);
                            aCallback(aParam, aSequenceNum, default(DataFormat), lLength, lSideFrame);
                        }
                    }
                }
            });
        }

        public static ErrorCode ReadCodeline(bool aBlocking, IntPtr aImage, bool aReserved, ref OcrSettings aOcr, ref OcrUserSettings aOcrUser, ref Box aDocPosition, ref bool aTooLight, ref bool aUpsideDown, ref int aThresholdUsed, DataDelegate aCallback, IntPtr aParam, int aSequenceNum, object aState, ref ImageSettings aImageSettings, ref DocumentPositionSettings aPosition, ref int aDirtPosition)
        {
            return Codeline(aBlocking, aCallback, aParam, aSequenceNum);
        }

        public static ErrorCode ReadCodelineTwoSided(bool aBlocking, IntPtr aImage, bool aReserved, ref OcrSettings aOcr, ref OcrUserSettings aOcrUser, ref Box aDocPosition, ref bool aTooLight, ref bool aUpsideDown, ref int aThresholdUsed, DataDelegate aCallback, IntPtr aParam, int aSequenceNum, object aState, ref ImageSettings aImageSettings, ref DocumentPositionSettings aPosition, ref int aDirtPosition, IntPtr aImageSide2, ref bool aFirstFieldIsFront)
        {
            aFirstFieldIsFront = true;
            return Codeline(aBlocking, aCallback, aParam, aSequenceNum);
        }

        /// <summary>
        /// The codeline printed on the document, from codeline.txt: its rows as ASCII separated by
        /// '\r'; no bytes when the document has none.
        /// </summary>
        private static ErrorCode Codeline(bool aBlocking, DataDelegate aCallback, IntPtr aParam, int aSequenceNum)
        {
            if (!prInitialised)
            {
                return Device.Report(ErrorCode.FW_NOT_READY, "Imaging is not initialised");
            }
            return Device.Run(aBlocking, () =>
            {
                string lPath = Device.GlassFile("codeline.txt");
                string lText = (lPath == null) ? "" : string.Join("\r", File.ReadAllLines(lPath).Where(l => l.Length > 0));
                Device.Deliver(aCallback, aParam, aSequenceNum, Encoding.ASCII.GetBytes(lText));
            });
        }

        public static Bitmap PtrToBitmap(IntPtr aImage)
        {
            return Device.FromFrame(aImage);
        }

        public static ErrorCode Shutdown()
        {
            prInitialised = false;
            return ErrorCode.ERROR_NONE;
        }
    }

    /// <summary>
    /// The reader's sounds and LEDs; here each signal is written to the log.
    /// </summary>
    public static class Signals
    {
        public static ErrorCode Initialise(string aReaderDir, string aCfgDir)
        {
            return (aReaderDir == null) ? ErrorCode.FW_NOT_READY : ErrorCode.ERROR_NONE;
        }

        public static ErrorCode SignalEvent(SoundSettings aSettings, Signal aSignal)
        {
            Device.Log("Signal " + aSignal);
            return ErrorCode.ERROR_NONE;
        }

        public static ErrorCode Shutdown()
        {
            return ErrorCode.ERROR_NONE;
        }
    }

    /// <summary>
    /// The RF field, with the tags of tags.txt in it.
    /// </summary>
    public static class UHF
    {
        public enum MemoryBank
        {
            Reserved,
            EPC,
            TID,
            User
        }

        private static bool prInitialised;

        public static ErrorCode Initialise(ref UHFSettings aSettings)
        {
            prInitialised = Device.TagsInField() != null;
            return prInitialised ? ErrorCode.ERROR_NONE : ErrorCode.FW_NOT_READY;
        }

        public static bool IsInitialised()
        {
            return prInitialised;
        }

        public static ErrorCode Shutdown()
        {
            if (!prInitialised)
            {
                return ErrorCode.FW_NOT_READY;
            }
            prInitialised = false;
            return ErrorCode.ERROR_NONE;
        }

        public static ErrorCode GetEPC(bool aBlocking, DataDelegate aCallback, IntPtr aParam, int aSequenceNum, object aState, EventDelegate aEventCallback)
        {
            return Answer(aBlocking, aCallback, aParam, aSequenceNum, aEventCallback, tags => Bank(tags, null, MemoryBank.EPC));
        }

        public static ErrorCode GetTagID(bool aBlocking, DataDelegate aCallback, IntPtr aParam, int aSequenceNum, object aState, EventDelegate aEventCallback, byte[] aTagID)
        {
            return Answer(aBlocking, aCallback, aParam, aSequenceNum, aEventCallback, tags => Bank(tags, aTagID, MemoryBank.TID));
        }

        /// <summary>
        /// Each tag in the field, by its TID, one callback a tag.
        /// </summary>
        public static ErrorCode GetTagsInField(bool aBlocking, DataDelegate aCallback, IntPtr aParam, int aSequenceNum, object aState, EventDelegate aEventCallback)
        {
            return Answer(aBlocking, aCallback, aParam, aSequenceNum, aEventCallback, tags => tags.Select(t => t[(int)MemoryBank.TID]));
        }

        public static ErrorCode GetMemoryBankData(bool aBlocking, MemoryBank aBank, uint aOffset, uint aLength, DataDelegate aCallback, IntPtr aParam, int aSequenceNum, object aState, EventDelegate aEventCallback, byte[] aTagID)
        {
            return Answer(aBlocking, aCallback, aParam, aSequenceNum, aEventCallback, tags => Bank(tags, aTagID, aBank).Select(b => b.Skip((int)aOffset).Take((int)aLength).ToArray()));
        }

        /// <summary>
        /// The tag's whole memory: its banks one after another in MemoryBank order.
        /// </summary>
        public static ErrorCode GetTagMemoryFromMap(bool aBlocking, byte[] aTagID, DataDelegate aCallback, IntPtr aParam, int aSequenceNum, object aState, EventDelegate aEventCallback)
        {
            return Answer(aBlocking, aCallback, aParam, aSequenceNum, aEventCallback, tags => Tag(tags, aTagID).Select(t => t.SelectMany(b => b).ToArray()));
        }

        /// <summary>
        /// The tag with the given TID, or the first in the field when none is given.
        /// </summary>
        private static IEnumerable<byte[][]> Tag(List<byte[][]> aTags, byte[] aTagID)
        {
            return aTags.Where(t => aTagID == null || t[(int)MemoryBank.TID].SequenceEqual(aTagID)).Take(1);
        }

        private static IEnumerable<byte[]> Bank(List<byte[][]> aTags, byte[] aTagID, MemoryBank aBank)
        {
            return Tag(aTags, aTagID).Where(t => (int)aBank >= 0 && (int)aBank < t.Length).Select(t => t[(int)aBank]);
        }

        /// <summary>
        /// Reads the field and hands back each answer, or one zero-length answer when there is none,
        /// and then ends the command with EVENT_NONE.
        /// </summary>
        private static ErrorCode Answer(bool aBlocking, DataDelegate aCallback, IntPtr aParam, int aSequenceNum, EventDelegate aEventCallback, Func<List<byte[][]>, IEnumerable<byte[]>> aRead)
        {
            if (!prInitialised)
            {
                return ErrorCode.FW_NOT_READY;
            }
            return Device.Run(aBlocking, () =>
            {
                List<byte[][]> lTags = Device.TagsInField() ?? new List<byte[][]>();
                List<byte[]> lAnswers = aRead(lTags).Where(a => a.Length > 0).ToList();
                if (lAnswers.Count == 0)
                {
                    lAnswers.Add(null);
                }
                lAnswers.ForEach(a => Device.Deliver(aCallback, aParam, aSequenceNum, a));
                if (aEventCallback != null)
                {
                    aEventCallback(aParam, EventCode.EVENT_NONE);
                }
            });
        }
    }
}
