/*
 * Works with local files for outbound email validation: it checks the headers of a catalog XML
 * file and a supervisor CSV file, and reads and writes per-client last-updated stamps in an Excel
 * workbook through EPPlus. It also finds an icon under the install or local app data folders and
 * copies a master file into local app data. The only shared state is the logger and a logging flag
 * that the constructor reads once from app config; every log call checks that flag.
 * GetClientFileLastUpdated runs IsMasterFileExists before it opens the workbook. Most methods
 * catch exceptions and return a default such as false or an empty string instead of throwing.
 */
using Ralvibex.OutboundEmailValidation.Logger.Interfaces;
using OfficeOpenXml;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Security;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Ralvibex.OutboundEmailValidation.BL.Modules
{
    public class SharepointHelper : ISharepointHelper
    {
        /// <summary>
        /// Read once at construction; when false, every log call in this class is skipped,
        /// including the exception logs.
        /// </summary>
        private bool __isAdvanceSearchLoggingEnabled { get; set; }
        private ILogger _logger { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public SharepointHelper()
        {
            _logger = new Logger.Implementations.Logger();

            // The isAdvanceSearchLoggingEnabled app setting must exist and parse as a boolean,
            // since ToString is called on it directly; otherwise construction throws.
            __isAdvanceSearchLoggingEnabled = Convert.ToBoolean(ConfigurationManager.AppSettings["isAdvanceSearchLoggingEnabled"].ToString());

        }

        /// <summary>
        /// Get client catalog file last updated date time
        /// </summary>
        /// <returns></returns>
        public string GetClientFileLastUpdatedDateTimeUtc(string clientCatalogName)
        {
            try
            {
                // A blank name or a missing file takes the else branch rather than throwing.
                if (!string.IsNullOrWhiteSpace(clientCatalogName) && File.Exists(clientCatalogName))
                {
                    return GetClientFileLastUpdatedDateTime(File.GetLastWriteTimeUtc(clientCatalogName));
                }
                else
                {
                    // The fallback is DateTime.MinValue formatted by the current culture, so it
                    // does not follow the yyyy-MM-dd HH:mm:ss pattern used for real files.
                    return new DateTime().ToString();
                }
            }
            catch (Exception)
            {
                // Any exception, such as an access error while reading the timestamp, yields an
                // empty string.
                return string.Empty;
            }
        }

        /// <summary>
        /// Get client file last updated date time 
        /// </summary>
        /// <returns></returns>
        public string GetClientFileLastUpdatedDateTime(DateTime date)
        {
            string lastUpdated = "";
            try
            {
                // Uses a four-digit year, a 24-hour clock and no time zone marker, so the caller
                // must know whether the value passed in was UTC.
                lastUpdated = Convert.ToDateTime(date).ToString("yyyy-MM-dd HH:mm:ss");
            }
            catch (Exception)
            {
            }
            return lastUpdated;
        }

        public bool IsValidateCatalogFile(string path)
        {
            bool isValid = false;
            try
            {
                // Elements are matched by local name only, so namespace prefixes in the
                // spreadsheet XML do not matter; only Row elements under a Worksheet element
                // count.
                List<XElement> contacts = XDocument.Load(path)
                                  .Descendants()
                                  .ToList().Descendants().Where(x => x.Name.LocalName == "Worksheet").Descendants().Where(x => x.Name.LocalName == "Row").ToList();
                // With no rows firstRow is null and the next line throws, which the catch turns
                // into false.
                var firstRow = contacts.FirstOrDefault();
                // The header is read from the elements beneath the Cell elements (the first and
                // second such elements), trimmed, and compared without case against "email" and
                // then "domain".
                var header1val = firstRow.Descendants().Where(x => x.Name.LocalName == "Cell")
                                                    .Descendants().FirstOrDefault().Value.ToString().Trim();
                var header2val = firstRow.Descendants().Where(x => x.Name.LocalName == "Cell")
                                                    .Descendants().Skip(1).FirstOrDefault().Value.ToString().Trim();
                if (!string.IsNullOrWhiteSpace(header1val) && !string.IsNullOrWhiteSpace(header2val)
                    && header1val.Equals("email", StringComparison.OrdinalIgnoreCase) && header2val.Equals("domain", StringComparison.OrdinalIgnoreCase))
                {
                    isValid = true;
                }

            }
            catch (Exception ex)
            {
                // Malformed XML, a missing file, or fewer than two header values all end here as
                // an invalid file.
                isValid = false;
                if (__isAdvanceSearchLoggingEnabled)
                {
                    _logger.WriteLog("IsValidateCatalogFile():Exception " + ex.Message + (ex.InnerException != null ? ex.InnerException.Message : ""), (int)Logger.Models.LogLevel.Error, "");
                }
            }
            return isValid;
        }
        public void UpdateClientFileLastUpdated(string filePath, string clientName, string lastUpdate, string fileType)
        {
            try
            {
                var existingFile = new FileInfo(filePath);
                using (var package = new ExcelPackage(existingFile))
                {
                    // The sheet name is the fileType prefix followed by LastUpdateDetails; an
                    // unknown sheet leaves ws null, so the query throws, the catch logs it, and
                    // nothing is saved.
                    var ws = package.Workbook.Worksheets[fileType + "LastUpdateDetails"];
                    // Column A holds client names, matched exactly and case-sensitively; the query
                    // is lazy and is only run when FirstOrDefault is called.
                    var row = from cell in ws.Cells["a:a"]
                              where Convert.ToString(cell.Value).Equals(clientName)
                              select ws.Cells[cell.Start.Row, 1].Text;
                    if (row.FirstOrDefault() != null)
                    {
                        var refRow = from cell in ws.Cells["a:a"]
                                     where Convert.ToString(cell.Value).Equals(clientName)
                                     select ws.Cells[cell.Start.Row, 2];
                        if (refRow.Any())
                        {
                            var refsell = refRow.First();
                            // Only the first matching row is updated; column B of that row
                            // receives the new stamp as a string.
                            ws.Cells[refsell.Address].Value = lastUpdate;
                        }
                        package.Save();
                    }
                    else
                    {
                        // Appends after the row of the last non-empty cell that the enumeration
                        // yields: if that cell is on row 7, the client goes to A8 and the stamp to
                        // B8; on an empty sheet the result is row 1.
                        int nextEmptyRow = ws.Cells.Where(cell => !string.IsNullOrEmpty(cell.Value?.ToString() ?? string.Empty)).LastOrDefault()?.End.Row ?? 0;
                        ws.Cells[nextEmptyRow + 1, 1].Value = clientName;
                        ws.Cells[nextEmptyRow + 1, 2].Value = lastUpdate;

                        package.Save();
                    }
                }
            }
            catch (Exception ex)
            {
                if (__isAdvanceSearchLoggingEnabled)
                {
                    _logger.WriteLog("UpdateClientFileLastUpdated():Exception " + ex.Message + (ex.InnerException != null ? ex.InnerException.Message : ""), (int)Logger.Models.LogLevel.Error, "");
                }
            }
        }

        /// <summary>
        /// Returns the ascending 1-based numbers of rows that hold any value, for example 1, 2 and
        /// 5 when rows 3 and 4 are blank.
        /// </summary>
        public List<int> GetExcelDataRowIndex(ExcelWorksheet ws)
        {
            // setup list of ints to hold found rows that have data
            List<int> intRows = new List<int>();
            // set count up to last filled row on the sheet
            // loop through each row on the sheet to check for data
            for (int i = ws.Cells.Where(cell => !string.IsNullOrEmpty(cell.Value?.ToString() ?? string.Empty)).LastOrDefault()?.End.Row ?? 0; i >= 1; i--)
            {
                // set a ExcelRange object to a specific row, from the first cell to the last.
                // and using Any() check to see if there is any data int he specific row. If there is
                // add the current looped row object to the list of int
                if (ws.Cells[i, 1, i, ws.Dimension.End.Column].Any(c => c.Value != null))
                {
                    // Rows are collected from the bottom up, so the OrderBy below is what makes
                    // the result ascending. On an empty sheet the start value is 0, the loop never
                    // runs, and Dimension is never read.
                    intRows.Add(i);
                }

            }
            return intRows.OrderBy(x => x).ToList();
        }

        /// <summary>
        /// Get Icon path from shared location
        /// </summary>
        /// <returns></returns>
        public string GetEVTIconPath()
        {
            string refXMLPath = "";
            try
            {
                // On 64-bit systems the x86 Program Files folder is tried first, then Program
                // Files, then local app data; 32-bit systems skip the x86 folder. The first path
                // that exists wins.
                if (Environment.Is64BitOperatingSystem)
                {
                    if (File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), @"OutboundEmailValidation\Images\icn_evt_01.png")))
                    {
                        refXMLPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), @"OutboundEmailValidation\Images\icn_evt_01.png");
                    }
                    else if (File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), @"OutboundEmailValidation\Images\icn_evt_01.png")))
                    {
                        refXMLPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), @"OutboundEmailValidation\Images\icn_evt_01.png");
                    }
                    else if (File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"OutboundEmailValidation\Images\icn_evt_01.png")))
                    {
                        refXMLPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"OutboundEmailValidation\Images\icn_evt_01.png");
                    }
                }
                else
                {
                    if (File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), @"OutboundEmailValidation\Images\icn_evt_01.png")))
                    {
                        refXMLPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), @"OutboundEmailValidation\Images\icn_evt_01.png");
                    }
                    else if (File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"OutboundEmailValidation\Images\icn_evt_01.png")))
                    {
                        refXMLPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"OutboundEmailValidation\Images\icn_evt_01.png");
                    }
                }
                if (__isAdvanceSearchLoggingEnabled)
                {
                    // Logged at Error level even on success, so the result is only visible when
                    // the logging flag is on.
                    _logger.WriteLog("IsCatalogMasterFileExists()-refXMLPath = " + refXMLPath, (int)Logger.Models.LogLevel.Error, "");
                }
            }
            catch (Exception ex)
            {
                if (__isAdvanceSearchLoggingEnabled)
                {
                    _logger.WriteLog("GetCatalogMasterFilePath():Exception " + ex.Message + (ex.InnerException != null ? ex.InnerException.Message : ""), (int)Logger.Models.LogLevel.Error, "");
                }
            }
            // Empty when the icon was found in none of the folders or when a lookup threw.
            return refXMLPath;
        }

        /// <summary>
        /// Is master file exists to local app path
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public bool IsMasterFileExists(string filename)
        {
            // Only the file name part of the argument is used; the directory it came from is
            // ignored.
            bool isMasterFileExists = false;
            if (__isAdvanceSearchLoggingEnabled)
            {
                _logger.WriteLog("IsCatalogMasterFileExists()filename = " + filename, (int)Logger.Models.LogLevel.Error, "");
            }
            try
            {
                var fileInfo = new FileInfo(filename);
                //Copy Catalog File from location to Local app data path
                if (!File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"OutboundEmailValidation\Files\" + fileInfo.Name)))
                {
                    string refXMLPath = string.Empty;
                    if (Environment.Is64BitOperatingSystem)
                    {
                        // The copy source is the Files folder under x86 Program Files on 64-bit
                        // systems and under Program Files otherwise; no other location is tried.
                        refXMLPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), @"OutboundEmailValidation\Files\" + fileInfo.Name);
                    }
                    else
                    {
                        refXMLPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), @"OutboundEmailValidation\Files\" + fileInfo.Name);
                    }
                    // Throws when the source is absent or the target folder does not exist, and
                    // the catch then reports false.
                    File.Copy(refXMLPath, Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"OutboundEmailValidation\Files\" + fileInfo.Name));
                    if (__isAdvanceSearchLoggingEnabled)
                    {
                        _logger.WriteLog("IsCatalogMasterFileExists()-refXMLPath = " + refXMLPath, (int)Logger.Models.LogLevel.Error, "");
                        _logger.WriteLog("IsCatalogMasterFileExists()-refXMLPath = " + fileInfo.Name, (int)Logger.Models.LogLevel.Error, "");
                    }
                    // True here means the local copy now exists; true in the else branch means it
                    // already did.
                    isMasterFileExists = true;
                }
                else
                {
                    isMasterFileExists = true;
                }
            }
            catch (Exception ex)
            {
                isMasterFileExists = false;
                if (__isAdvanceSearchLoggingEnabled)
                {
                    _logger.WriteLog("GetCatalogMasterFilePath():Exception " + ex.Message + (ex.InnerException != null ? ex.InnerException.Message : ""), (int)Logger.Models.LogLevel.Error, "");
                }
            }
            return isMasterFileExists;
        }

        /// <summary>
        /// Returns column B of the first row whose column A exactly equals clientName. The result
        /// is null if that cell is empty, and empty if there is no match, the master check fails,
        /// or anything throws.
        /// </summary>
        public string GetClientFileLastUpdated(string filePath, string clientName, string fileType)
        {
            string lastUpdate = "";
            try
            {
                var fileinfo = new FileInfo(filePath);
                // IsMasterFileExists may copy the named file into local app data as a side effect;
                // the workbook opened afterwards is the one at the full path of filePath.
                if (IsMasterFileExists(fileinfo.FullName))
                {
                    var existingFile = new FileInfo(fileinfo.FullName);
                    using (var package = new ExcelPackage(existingFile))
                    {
                        // Uses the same sheet naming as UpdateClientFileLastUpdated, so both must
                        // be given the same fileType for a stamp to be found again.
                        var ws = package.Workbook.Worksheets[fileType + "LastUpdateDetails"];
                        var row = from cell in ws.Cells["a:a"]
                                  where Convert.ToString(cell.Value).Equals(clientName)
                                  select ws.Cells[cell.Start.Row, 2];
                        if (row.Any())
                        {
                            var refsell = row.First();
                            lastUpdate = ws.Cells[refsell.Address].Value?.ToString();
                        }
                        package.Save();
                    }
                }
            }
            catch (Exception ex)
            {
                if (__isAdvanceSearchLoggingEnabled)
                {
                    _logger.WriteLog("GetClientCatalogLastUpdated():Exception " + ex.Message + (ex.InnerException != null ? ex.InnerException.Message : ""), (int)Logger.Models.LogLevel.Error, "");
                }
            }
            return lastUpdate;
        }

        /// <summary>
        /// Passes when the first line of the file, split on commas, holds a header equal to "id"
        /// and one equal to "supervisormail", ignoring case. For example, "Id,SupervisorMail,Name"
        /// passes, but "Id, SupervisorMail" fails because the leading space is not trimmed.
        /// </summary>
        public bool IsValidateSupervisorFile(string filePath)
        {
            bool isValid = false;
            try
            {
                if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
                {
                    using (StreamReader reader = new StreamReader(filePath))
                    {
                        // An empty file makes ReadLine return null, so Split throws and the catch
                        // returns false.
                        var headers = reader.ReadLine().Split(',').ToList();
                        var hasSupervisorId = headers.Where(p => p.ToLower() == "id").FirstOrDefault();
                        var hasSupervisorMail = headers.Where(p => p.ToLower() == "supervisormail").FirstOrDefault();
                        if (hasSupervisorId != null && hasSupervisorMail != null)
                        {
                            // Returning from inside the using block still disposes the reader.
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                isValid = false;
                if (__isAdvanceSearchLoggingEnabled)
                {
                    _logger.WriteLog("IsValidateSupervisorFile():Exception " + ex.Message + (ex.InnerException != null ? ex.InnerException.Message : ""), (int)Logger.Models.LogLevel.Error, "");
                }
            }
            return isValid;
        }
    }
}
