/*
 * Stand-in for the document reader's SDK, whose device and native libraries can't be had here.
 * The folder named by READER_GLASS plays the reader's glass and its RF field: front.* (bmp, jpg or
 * png) is the document's image, back.* its back side, codeline.txt its codeline and tags.txt the
 * UHF tags in the field. Results come back from one worker thread, in the order they were asked.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using MMM.Readers.FullPage.LowLevel;

namespace MMM.Readers
{
    internal static class Device
    {
        public const string GLASS_SETTING = "READER_GLASS";
        public const string TWO_SIDED_SETTING = "READER_TWO_SIDED";

        private static readonly BlockingCollection<Action> prJobs = new BlockingCollection<Action>();
        private static readonly List<IntPtr> prFrames = new List<IntPtr>();
        private static Thread prWorker;

        public static ErrorDelegate ErrorHandler;
        public static string LogFile;

        /// <summary>
        /// The glass folder, or null when no scanner is connected.
        /// </summary>
        public static string Dir
        {
            get
            {
                string lDir = Environment.GetEnvironmentVariable(GLASS_SETTING);
                return (!string.IsNullOrEmpty(lDir) && Directory.Exists(lDir)) ? lDir : null;
            }
        }

        public static string GlassFile(string aName)
        {
            string lPath = (Dir == null) ? null : Path.Combine(Dir, aName);
            return (lPath != null && File.Exists(lPath)) ? lPath : null;
        }

        /// <summary>
        /// Reads the side's image into a Bitmap of its own, so the file stays free; null when that
        /// side is not on the glass.
        /// </summary>
        public static Bitmap LoadSide(string aSide)
        {
            foreach (string lExt in new[] { ".bmp", ".jpg", ".jpeg", ".png" })
            {
                string lPath = GlassFile(aSide + lExt);
                if (lPath != null)
                {
                    using (Image lImage = Image.FromFile(lPath))
                    {
                        return new Bitmap(lImage);
                    }
                }
            }
            return null;
        }

        public static void Log(string aText)
        {
            if (LogFile != null)
            {
                File.AppendAllText(LogFile, DateTime.Now.ToString("s") + " " + aText + Environment.NewLine);
            }
        }

        public static ErrorCode Report(ErrorCode aError, string aMessage)
        {
            Log(aError + ": " + aMessage);
            if (ErrorHandler != null)
            {
                ErrorHandler(aError, aMessage);
            }
            return aError;
        }

        /// <summary>
        /// Queues the job for the worker thread, which runs jobs one at a time in order; a blocking
        /// call runs it on the caller's thread instead.
        /// </summary>
        public static ErrorCode Run(bool aBlocking, Action aJob)
        {
            if (aBlocking)
            {
                aJob();
                return ErrorCode.ERROR_NONE;
            }
            lock (prJobs)
            {
                if (prWorker == null)
                {
                    prWorker = new Thread(() =>
                    {
                        foreach (Action lJob in prJobs.GetConsumingEnumerable())
                        {
                            try { lJob(); }
                            catch (Exception e) { Log(e.Message); }
                        }
                    });
                    prWorker.IsBackground = true;
                    prWorker.Start();
                }
            }
            prJobs.Add(aJob);
            return ErrorCode.ERROR_NONE;
        }

        /// <summary>
        /// Hands the bytes to the callback in unmanaged memory that lives for the call; no bytes
        /// give a zero-length callback.
        /// </summary>
        public static void Deliver(DataDelegate aCallback, IntPtr aParam, int aSequenceNum, byte[] aData)
        {
            if (aData == null || aData.Length == 0)
            {
                aCallback(aParam, aSequenceNum, default(DataFormat), 0, IntPtr.Zero);
                return;
            }
            IntPtr lPtr = Marshal.AllocHGlobal(aData.Length);
            try
            {
                Marshal.Copy(aData, 0, lPtr, aData.Length);
                aCallback(aParam, aSequenceNum, default(DataFormat), aData.Length, lPtr);
            }
            finally
            {
                Marshal.FreeHGlobal(lPtr);
            }
        }

        /// <summary>
        /// Copies the image to unmanaged memory as its width, its height and then 32bpp ARGB rows.
        /// The frame lives until FreeFrames.
        /// </summary>
        public static IntPtr ToFrame(Bitmap aImage, out int aLength)
        {
            int lRow = aImage.Width * 4;
            aLength = 8 + (lRow * aImage.Height);
            IntPtr lFrame = Marshal.AllocHGlobal(aLength);
            Marshal.WriteInt32(lFrame, 0, aImage.Width);
            Marshal.WriteInt32(lFrame, 4, aImage.Height);
            BitmapData lData = aImage.LockBits(new Rectangle(0, 0, aImage.Width, aImage.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            byte[] lPixels = new byte[lRow];
            for (int y = 0; y < aImage.Height; y++)
            {
                Marshal.Copy(lData.Scan0 + (y * lData.Stride), lPixels, 0, lRow);
                Marshal.Copy(lPixels, 0, lFrame + 8 + (y * lRow), lRow);
            }
            aImage.UnlockBits(lData);
            lock (prFrames)
            {
                prFrames.Add(lFrame);
            }
            return lFrame;
        }

        public static Bitmap FromFrame(IntPtr aFrame)
        {
            int lWidth = Marshal.ReadInt32(aFrame, 0);
            int lHeight = Marshal.ReadInt32(aFrame, 4);
            Bitmap lImage = new Bitmap(lWidth, lHeight, PixelFormat.Format32bppArgb);
            BitmapData lData = lImage.LockBits(new Rectangle(0, 0, lWidth, lHeight), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            byte[] lPixels = new byte[lWidth * 4];
            for (int y = 0; y < lHeight; y++)
            {
                Marshal.Copy(aFrame + 8 + (y * lPixels.Length), lPixels, 0, lPixels.Length);
                Marshal.Copy(lPixels, 0, lData.Scan0 + (y * lData.Stride), lPixels.Length);
            }
            lImage.UnlockBits(lData);
            return lImage;
        }

        public static void FreeFrames()
        {
            lock (prFrames)
            {
                prFrames.ForEach(Marshal.FreeHGlobal);
                prFrames.Clear();
            }
        }

        /// <summary>
        /// One tag a line of tags.txt: EPC, TID, user memory and reserved memory as hex, separated by
        /// white space; the last two may be left out. Each tag comes back as its four banks in
        /// UHF.MemoryBank order. With no file, the reader has no RF field and this is null.
        /// </summary>
        public static List<byte[][]> TagsInField()
        {
            string lPath = GlassFile("tags.txt");
            if (lPath == null)
            {
                return null;
            }
            List<byte[][]> lTags = new List<byte[][]>();
            foreach (string lLine in File.ReadAllLines(lPath))
            {
                string[] lFields = lLine.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (lFields.Length >= 2)
                {
                    byte[][] lBanks = new byte[4][];
                    lBanks[0] = Hex(lFields.Length > 3 ? lFields[3] : "");
                    lBanks[1] = Hex(lFields[0]);
                    lBanks[2] = Hex(lFields[1]);
                    lBanks[3] = Hex(lFields.Length > 2 ? lFields[2] : "");
                    lTags.Add(lBanks);
                }
            }
            return lTags;
        }

        private static byte[] Hex(string aText)
        {
            return Enumerable.Range(0, aText.Length / 2).Select(i => Convert.ToByte(aText.Substring(i * 2, 2), 16)).ToArray();
        }
    }
}
