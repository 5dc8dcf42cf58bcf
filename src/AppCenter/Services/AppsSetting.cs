/*
 * Holds app settings; the lock threshold defaults to 3000 milliseconds.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace AppCenter.Services
{
    public class Settings
    {
        public int LockThresholdMillisecond { get; set; } = 3000;
    }
}
