/*
 * Declares flag names paired with statuses, setting a status by name, and a status summary string.
 */
using System.Collections.Generic;

namespace SelraRa.Services.ExperimentalFlags
{
    public interface IExperimentalFlagsService
    {
        List<(string, bool)> GetAllExperimentalFlagsWithStatus();
        void SetExperimentalFlagStatus(string name, bool status);
        string GetAppInfoExperimentalFlagsStatus();
    }
}
