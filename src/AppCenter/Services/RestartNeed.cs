namespace AppCenter.Services;

/// <summary>What an install asked of the machine's restart.</summary>
public enum RestartNeed
{
    None,
    /// <summary>Installed, but a restart finishes it.</summary>
    ToFinish,
    /// <summary>Not installed yet: restart, then run the install again.</summary>
    ToRetry,
    /// <summary>The installer has already started the restart.</summary>
    Underway,
}
