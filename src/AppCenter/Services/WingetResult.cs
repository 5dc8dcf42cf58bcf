/*
 * Holds a finished process's exit code and output, and classifies the exit code into success, a
 * restart category and an installed verdict that also counts any code mapped to ToFinish or
 * Underway.
 */
namespace AppCenter.Services
{
    public sealed record WingetResult(int ExitCode, string StdOut, string StdErr)
    {
        public bool Success => ExitCode == 0;

        /// <summary>
        /// Codes not listed, including 0, give None; for example 3010 gives ToFinish, so Installed
        /// is true while Success is false.
        /// </summary>
        public RestartNeed Restart => ExitCode switch
        {
            RebootRequiredToFinish => RestartNeed.ToFinish,
            RebootRequiredForInstall => RestartNeed.ToRetry,
            RebootInitiated or RebootInitiatedMsi => RestartNeed.Underway,
            RebootRequiredMsi => RestartNeed.ToFinish,
            _ => RestartNeed.None,
        };

        // treat "will happen after reboot" as "installed"
        public bool Installed =>
            Success || Restart is RestartNeed.ToFinish or RestartNeed.Underway;

        /// <summary>
        /// These are compared against ExitCode as signed ints.
        /// </summary>
        private const int RebootRequiredToFinish = -1978334967;
        private const int RebootRequiredForInstall = -1978334966;
        private const int RebootInitiated = -1978334965;
        private const int RebootRequiredMsi = 3010;
        private const int RebootInitiatedMsi = 1641;
    }
}
