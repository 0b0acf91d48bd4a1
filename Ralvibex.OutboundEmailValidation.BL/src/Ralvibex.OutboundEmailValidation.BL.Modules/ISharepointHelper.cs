/*
 * Declares helpers around client files: last-updated timestamps, validation of catalog and
 * supervisor files, a master file existence check, the EVT icon path, and row indexes from an
 * OfficeOpenXml worksheet.
 */
using OfficeOpenXml;
using System;
using System.Collections.Generic;

namespace Ralvibex.OutboundEmailValidation.BL.Modules
{
    public interface ISharepointHelper
    {
        string GetClientFileLastUpdatedDateTimeUtc(string clientCatalogName);

        string GetClientFileLastUpdatedDateTime(DateTime date);

        bool IsValidateCatalogFile(string path);

        /// <summary>
        /// lastUpdate is passed as a string, matching the strings returned by the last-updated
        /// getters.
        /// </summary>
        void UpdateClientFileLastUpdated(string filePath, string clientName, string lastUpdate, string fileType);

        List<int> GetExcelDataRowIndex(ExcelWorksheet ws);

        /// <summary>
        ///  Retrieve the Toll installation directory.
        /// </summary>
        /// <returns>The Path of EVT installtion directory</returns>
        string GetEVTIconPath();

        bool IsMasterFileExists(string filename);

        string GetClientFileLastUpdated(string filePath, string clientName, string fileType);

        bool IsValidateSupervisorFile(string filePath);
    }
}
