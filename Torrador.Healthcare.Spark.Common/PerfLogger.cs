/*
 * Appends one timing line per call to PerfLog.txt, giving the caller's source file, a comment and
 * the time to tenths of a second.
 */
namespace Torrador.Healthcare.Spark.Common
{
    using System;
    using System.Diagnostics;
    using System.IO;

    public static class PerfLogger
    {
        public static void LogToFile(StackFrame stackFrame, DateTime dateTime, string comment = "")
        {
            try
            {
                using (StreamWriter outputFile = new StreamWriter(Path.Combine("D:\\wwwroot\\PELDERIO\\" + "Logs" + @"\Spark", "PerfLog.txt"), true))
                {
                    // With no file name in the frame, the file part is blank; any write error is
                    // dropped by the catch.
                    outputFile.WriteLine("File : " + Path.GetFileName(stackFrame.GetFileName()) + "  Comment : " + comment + "  Time: " + dateTime.ToString("dd-MM-yyyy HH:mm:ss.f"));
                }
            }
            catch (Exception)
            {

                //Do Nothing
            }
        }
    }
}
