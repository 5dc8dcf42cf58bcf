using System;

namespace AppCenter.Services;

internal sealed record WingetIcon(String? Url, WingetIconType Type, Int32 Pixels, WingetIconTheme Theme);

/// <summary>
/// Answered keeps "replied with a default or empty value" apart from "no reply".
/// </summary>
internal readonly record struct Answer<T>(Boolean Answered, T? Value)
{
    /// <summary>
    /// Shared default meaning no reply; Value is default and carries no meaning here.
    /// </summary>
    public readonly static Answer<T> Unanswered = new(false, default);
    public static Answer<T> Of(T value) => new Answer<T>(true, value);
}
