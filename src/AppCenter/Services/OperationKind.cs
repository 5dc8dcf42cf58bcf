namespace AppCenter.Services;

/// <summary>What a winget operation does; UpdateAll covers every package in one run.</summary>
public enum OperationKind
{
    Install,
    Update,
    Uninstall,
    Reinstall,
    Skip,
    Resume,
    UpdateAll,
}

/// <summary>
/// The stages winget's output passes through, declared in the order it reaches them, because
/// <see cref="Operation" /> only lets the phase move to a later value.
/// </summary>
public enum OperationPhase
{
    Starting,
    Located,
    Downloading,
    Verified,
    Installing,
    Done,
}
