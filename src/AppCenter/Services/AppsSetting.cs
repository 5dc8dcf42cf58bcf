using System;
using System.Collections.Generic;
using System.Text.Json;

namespace AppCenter.Services
{
    public class PatchRecord
    {
        /// <summary>
        /// Maps each patch name to the time it was applied; a key that is present marks that patch
        /// as already done.
        /// </summary>
        public Dictionary<string, DateTime> Applied { get; set; } = new();
    }

    public class Settings
    {
        /// <summary>
        /// Defaults to 3000 ms when the settings file leaves the value out.
        /// </summary>
        public int LockThresholdMillisecond { get; set; } = 3000;
    }
}
