namespace AppCenter.Services;

/// <summary>An icon's file type, numbered as the engine numbers it.</summary>
internal enum WingetIconType
{
    Unknown,
    Jpeg,
    Png,
    Ico,
}

/// <summary>The theme an icon is drawn for, numbered as the engine numbers it.</summary>
internal enum WingetIconTheme
{
    Unknown,
    Default,
    Light,
    Dark,
    HighContrast,
}
