/*
 * A SQLite row recording one app error. It inherits an auto-increment Id from BaseDatabaseModel.
 */
using System;

namespace SelraRa.Models.Database.AppDiagnostics
{
    public class AppDiagnosticsError : BaseDatabaseModel
    {
        public string Type { get; set; }

        public DateTime AppErrorTime { get; set; }

        public DateTime AppStartTime { get; set; }

        public string CrashId { get; set; }

        /// <summary>
        /// Holds the exception as text, not as an Exception object, so it can be stored in a
        /// column.
        /// </summary>
        public string Exception { get; set; }

        public string Details { get; set; }
    }
}
