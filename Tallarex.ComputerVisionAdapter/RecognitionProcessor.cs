/*
 * Runs a native recognition routine on two image paths and turns its flat result record into a
 * RecognitionOutput. Recognize normalizes the paths and calls into TallarexCV-bl.dll, which fills
 * a RecognitionOutputInterop passed by reference. If the call throws, or the success field is not
 * 1, the method returns null. Otherwise the fields are mapped to two ImageOutput objects.
 */
using NLog;
using Tallarex.Contracts.Interfaces;
using Tallarex.Contracts.Models;
using System;
using System.Runtime.InteropServices;

namespace Tallarex.ComputerVisionAdapter {
    public class RecognitionProcessor : IRecognition
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        [DllImport("TallarexCV-bl.dll", EntryPoint = "StrReplace@12", CallingConvention = CallingConvention.StdCall)]
        public static extern string StrReplace(string source, string pattern, string target);

        /// <summary>
        /// The native function writes its results into the caller's struct through the ref
        /// parameter. Strings are marshalled as UTF-16, and ExactSpelling makes the runtime look up
        /// this entry point name exactly as written.
        /// </summary>
        [DllImport("TallarexCV-bl.dll", EntryPoint = "Recognize@12", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall, ExactSpelling = true)]
        public static extern void Recognize(string imagePath1, string imagePath2, ref RecognitionOutputInterop output);

        public RecognitionOutput Recognize(RecognitionInput input)
        {
            // The struct starts zeroed, so if the native side never sets success it stays 0 and
            // the method returns null.
            RecognitionOutputInterop recognitionOutputInterop = new RecognitionOutputInterop();
            try {
                // Backslashes become forward slashes only for the native call. The unconverted
                // paths are the ones stored in each ImageOutput.
                Recognize(input.ImagePath1.Replace("\\", "/"), input.ImagePath2.Replace("\\", "/"),
                          ref recognitionOutputInterop);
            }
            catch (AccessViolationException ex)
            {
                logger.Error(ex.ToString());
                // Setting success to -1 makes the check below return null instead of mapping
                // fields.
                recognitionOutputInterop.success = -1;
            }
            catch (Exception ex) {
                logger.Error(ex.ToString());
                recognitionOutputInterop.success = -1;
            }
            // Only a value of exactly 1 counts as success, so 0, -1 or any other value falls
            // through to null.
            if (recognitionOutputInterop.success == 1) {
                // Fields ending in 1x, id1, weight1 and statusCodeImg1 build image 1, and the 2x
                // fields build image 2. The third point is kept only if its rate is strictly above
                // 50: a rate of 51 gives a point, and 50 gives null. Status codes are cast
                // straight to ImageOutputStatus.
                return new RecognitionOutput(
                    new ImageOutput(recognitionOutputInterop.id1, recognitionOutputInterop.weight1, input.ImagePath1,
                        new RecognizedPoint(
                            recognitionOutputInterop.X11,
                            recognitionOutputInterop.Y11,
                            recognitionOutputInterop.RecognitionSuccessRate11
                        ),
                        new RecognizedPoint(
                            recognitionOutputInterop.X12,
                            recognitionOutputInterop.Y12,
                            recognitionOutputInterop.RecognitionSuccessRate12
                        ),
                        recognitionOutputInterop.RecognitionSuccessRate13 > 50 
                            ? new RecognizedPoint(
                            recognitionOutputInterop.X13,
                            recognitionOutputInterop.Y13,
                            recognitionOutputInterop.RecognitionSuccessRate13)
                            : null,
                            (ImageOutputStatus)recognitionOutputInterop.statusCodeImg1),
                    new ImageOutput(recognitionOutputInterop.id2, recognitionOutputInterop.weight2,input.ImagePath2,
                        new RecognizedPoint(
                            recognitionOutputInterop.X21,
                            recognitionOutputInterop.Y21,
                            recognitionOutputInterop.RecognitionSuccessRate21
                        ),
                        new RecognizedPoint(
                            recognitionOutputInterop.X22,
                            recognitionOutputInterop.Y22,
                            recognitionOutputInterop.RecognitionSuccessRate22
                        ),
                        recognitionOutputInterop.RecognitionSuccessRate23 > 50 
                            ? new RecognizedPoint(
                            recognitionOutputInterop.X23,
                            recognitionOutputInterop.Y23,
                            recognitionOutputInterop.RecognitionSuccessRate23)
                            : null,
                            (ImageOutputStatus)recognitionOutputInterop.statusCodeImg2)
                    );
            }
            return null;
        }
    }

    /// <summary>
    /// Sequential layout with Pack=1 puts the fields in declaration order with no padding, so this
    /// layout must match the native record byte for byte. For example, X11 sits at offset 0, Y11 at
    /// 8, RecognitionSuccessRate11 at 16 and X12 at 20, and reordering any field shifts every later
    /// offset.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1)]
    public struct RecognitionOutputInterop
    {
        /// <summary>
        /// The first digit names the image and the second the point within it.
        /// </summary>
        public double X11;
        public double Y11;
        public int RecognitionSuccessRate11;

        public double X12;
        public double Y12;
        public int RecognitionSuccessRate12;

        public double X13;
        public double Y13;
        public int RecognitionSuccessRate13;

        public double X21;
        public double Y21;
        public int RecognitionSuccessRate21;

        public double X22;
        public double Y22;
        public int RecognitionSuccessRate22;

        public double X23;
        public double Y23;
        public int RecognitionSuccessRate23;

        /// <summary>
        /// The adapter maps results only when this is 1.
        /// </summary>
        public int success;

        public int id1;
        public int id2;

        public int weight1;
        public int weight2;

        public int statusCodeImg1;
        public int statusCodeImg2;
    }
}
