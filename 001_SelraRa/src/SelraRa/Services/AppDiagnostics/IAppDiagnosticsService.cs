/*
 * Declares async diagnostics steps: save the last session's crash, prune old crashes and errors,
 * list stored errors and update a crash-free counter.
 */
using SelraRa.Models.Database.AppDiagnostics;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SelraRa.Services.AppDiagnostics
{
    public interface IAppDiagnosticsService
    {
        Task SaveLastSessionCrash();
        Task ClearOldCrashesAndErrors();
        Task<List<AppDiagnosticsError>> GetErrors();
        Task UpdateCrashFreeCounter();
    }
}
