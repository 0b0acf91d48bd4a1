using BRAVATO.API.Models;
using BRAVATO.ConfigurationManager;
using Npgsql;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace BRAVATO.API.BL_Layer
{
    /// <summary>
    /// Writes the audit of the validated emails into the audit database (connection string "AuditLog", App_Data/AuditLog.sql)
    /// </summary>
    public class AuditLogBL
    {
        /// <summary>
        /// Inserts the AuditLog row (Tables[0]) and, with insertResult, its validation results (Tables[1]) as one AuditLogResult row
        /// </summary>
        /// <returns>The EmailGUID of the row, or "" when it could not be written</returns>
        public string InsertintoAuditLogTable(DataSet dsAudit, bool insertResult)
        {
            // Any failure is logged and reported as "" instead of thrown, including a missing
            // table or an empty Tables[0].
            try
            {
                // Only the first row of each table is written; further rows are ignored.
                DataRow auditRow = dsAudit.Tables[0].Rows[0];
                using (NpgsqlConnection connection = OpenConnection())
                using (NpgsqlTransaction transaction = connection.BeginTransaction())
                {
                    InsertRow(connection, "AuditLog", auditRow, null);
                    if (insertResult)
                    {
                        // The audit row's EmailGUID is added as the last column, so Tables[1] must
                        // not carry an EmailGUID column of its own, or the INSERT names it twice.
                        InsertRow(connection, "AuditLogResult", dsAudit.Tables[1].Rows[0], auditRow["EmailGUID"]);
                    }
                    // Disposing an uncommitted transaction rolls it back, so a failed result
                    // insert leaves no AuditLog row either.
                    transaction.Commit();
                }
                return auditRow["EmailGUID"].ToString();
            }
            catch (Exception ex)
            {
                Logger.WriteToErrLog(ex, "InsertintoAuditLogTable");
                return "";
            }
        }

        /// <summary>
        /// Records whether the email was sent and the times of its dialog on its AuditLog row
        /// </summary>
        /// <returns>The number of rows updated: 0 when there is no row for the EmailGUID</returns>
        public int UpdateAuditLog(LogSummary logSummary)
        {
            using (NpgsqlConnection connection = OpenConnection())
            using (NpgsqlCommand command = new NpgsqlCommand("UPDATE AuditLog SET EmailSendStatus = @status, DialogStartTime = @start, DialogEndTime = @end, UserActionsStart = @action WHERE EmailGUID = @guid", connection))
            {
                command.Parameters.AddWithValue("status", logSummary.EmailSendStatus);
                command.Parameters.AddWithValue("start", logSummary.DialogStartTime);
                command.Parameters.AddWithValue("end", logSummary.DialogEndTime);
                command.Parameters.AddWithValue("action", logSummary.UserActionStartTime);
                command.Parameters.AddWithValue("guid", logSummary.EmailGUID);
                // The number of rows whose EmailGUID matches: 0 when none does. Errors are not
                // caught here and reach the caller.
                return command.ExecuteNonQuery();
            }
        }

        private static NpgsqlConnection OpenConnection()
        {
            // ConnectionStrings returns null for an unknown name, so a missing "AuditLog" entry
            // throws here.
            NpgsqlConnection connection = new NpgsqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["AuditLog"].ConnectionString);
            // The caller owns the opened connection and must dispose it.
            connection.Open();
            return connection;
        }

        /// <summary>
        /// Inserts the row into the table: a column for each of the row's columns, and EmailGUID when it is given
        /// </summary>
        private static void InsertRow(NpgsqlConnection connection, string table, DataRow row, object emailGuid)
        {
            List<string> columns = row.Table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList();
            // ItemArray follows the order of Columns, so @p0, @p1 and so on line up with the
            // column names.
            List<object> values = row.ItemArray.ToList();
            if (emailGuid != null)
            {
                columns.Add("EmailGUID");
                values.Add(emailGuid);
            }
            // Table and column names go into the SQL text as they are, and only the values are
            // parameters. For example, columns A and B plus EmailGUID give "INSERT INTO
            // AuditLogResult (A, B, EmailGUID) VALUES (@p0, @p1, @p2)".
            using (NpgsqlCommand command = new NpgsqlCommand("INSERT INTO " + table + " (" + string.Join(", ", columns) + ") VALUES (" + string.Join(", ", columns.Select((c, i) => "@p" + i)) + ")", connection))
            {
                for (int i = 0; i < values.Count; i++)
                {
                    command.Parameters.AddWithValue("p" + i, values[i]);
                }
                command.ExecuteNonQuery();
            }
        }
    }
}
