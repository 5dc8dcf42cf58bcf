/*
 * Immutable records carry a package manifest's metadata, with its tags, documentation links and
 * agreements, and an installed-package entry.
 */
using System.Collections.Generic;
using System.Text.Json;
namespace AppCenter.Services;

/// <summary>
/// Only Id, Name and Version are non-nullable strings; the three list members are non-nullable too,
/// and record equality compares them by reference, not by content.
/// </summary>
internal sealed record WingetManifest(
    string Id,                                   // e.g. "Microsoft.PowerShell"
    string Name,
    string Version,
    string? Publisher,
    string? PublisherUrl,
    string? PublisherSupportUrl,
    string? Author,
    string? Description,
    string? ShortDescription,
    string? Homepage,
    string? License,
    string? LicenseUrl,
    string? PrivacyUrl,
    string? Copyright,
    string? CopyrightUrl,
    string? ReleaseNotes,
    string? ReleaseNotesUrl,
    string? PurchaseUrl,
    string? InstallationNotes,
    IReadOnlyList<string> Tags,
    IReadOnlyList<WingetLink> Documentation,
    IReadOnlyList<WingetAgreement> Agreements);

/// <summary>
/// Both parts are required, unlike an agreement.
/// </summary>
internal sealed record WingetLink(string Label, string Url);
/// <summary>
/// Only Label is required, so an agreement may carry inline text, a link, both or neither.
/// </summary>
internal sealed record WingetAgreement(string Label, string? Text, string? Url);

// An installed package as its own manager reports it.
internal sealed record WingetInstalled(
    string Id,
    string Name,
    string Version,
    string? Latest,
    string Source,
    bool IsUpdate);
