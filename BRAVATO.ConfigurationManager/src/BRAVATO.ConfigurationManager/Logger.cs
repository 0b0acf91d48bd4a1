/*
 * Appends exception details to one text log file per day, in the folder named by the LogPath app
 * setting. Any failure is swallowed, so logging never throws to the caller.
 */
using System;
using System.Configuration;
using System.IO;

namespace BRAVATO.ConfigurationManager
{
    public class Logger
    {
        static readonly object eventLog;
        private static string ErrorlineNo, Errormsg, extype, exurl, hostIp, ErrorLocation, HostAdd;

        public static void WriteToErrLog(Exception ex, string Message = null)
        {
            string newLine = System.Environment.NewLine + System.Environment.NewLine;

            try
            {
                // A missing LogPath setting leaves dirPath null; the exception this causes is
                // caught below and nothing is logged.
                string dirPath = System.Configuration.ConfigurationManager.AppSettings["LogPath"];
                if (!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }

                // The file name is appended with no separator, so LogPath must end with one; the
                // dd-MM-yy suffix starts a new file each day.
                dirPath = dirPath + "EVTAPILog" + DateTime.Today.ToString("dd-MM-yy") + ".txt";

                if (!File.Exists(dirPath))
                {
                    File.Create(dirPath).Dispose();
                }

                using (StreamWriter w = File.AppendText(dirPath))
                {
                    // ex may be null; the null-conditional then yields no exception text.
                    string Exmessage = "Log Written Date: " + DateTime.Now.ToString() + newLine + "**FullException message :" + ex?.ToString();

                    w.WriteLine("-----------Exception Details on  " + DateTime.Now.ToString() + "-----------------");
                    w.WriteLine("-------------------------------------------------------------------------------------");
                    if (Message != null)
                    {
                        w.WriteLine(Message);
                    }
                    w.WriteLine(newLine);
                    w.WriteLine(Exmessage);
                    w.WriteLine("--------------------------------*End*------------------------------------------");
                    w.WriteLine(newLine);
                    w.Flush();
                    w.Close();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
