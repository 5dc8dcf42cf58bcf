/*
 * Models the catalog JSON read and written through AppJsonContext: a CatalogRoot carries a list of
 * FlathubAppstream entries, a map of hit lists and a HitsMetadata block, and each entry nests
 * bundles, icons, screenshots and project links. Property names mirror the JSON keys in
 * snake_case, so renaming a property changes which key it binds to unless a JsonPropertyName is
 * added, as done for help. Collections start empty, so a key missing from the input leaves an
 * empty list or array rather than null.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace AppCenter.Services;

public class CatalogRoot
{
    public List<FlathubAppstream> appstreams { get; set; } = new();
    public Dictionary<string, List<int>> hits { get; set; } = new();
    public HitsMetadata hits_metadata { get; set; }
    /// <summary>
    /// Any top-level JSON property without a matching member lands here, so unknown keys survive a
    /// read and are written back on serialization.
    /// </summary>
    [JsonExtensionData]
    public Dictionary<string, JsonElement> ExtensionData { get; set; } = new();
}

public class FlathubAppstream
{
    /// <summary>
    /// The context's AllowReadingFromString option lets this int bind from a quoted number as well,
    /// e.g. "42" reads as 42.
    /// </summary>
    public int added_at { get; set; }
    public string additional_info { get; set; }
    public string arch { get; set; }
    /// <summary>
    /// Typed object, so System.Text.Json keeps whatever value appears as a JsonElement instead of
    /// failing on an unexpected shape; the other object-typed members work the same way.
    /// </summary>
    public object branding { get; set; }
    public List<Bundle> bundles { get; set; } = new();
    public string categories { get; set; }
    public object component_controls { get; set; }
    public object content_rating { get; set; }
    public object _disabled { get; set; } // Present for some, null for others
    public List<object> data { get; set; } = new();
    public string description { get; set; }
    public string developer { get; set; }
    public string developer_name { get; set; }
    public string developer_verification_description { get; set; }
    public string developer_verification_state { get; set; }
    /// <summary>
    /// Each value stays a raw JsonElement, left for callers to inspect by key.
    /// </summary>
    public Dictionary<string, JsonElement> extra { get; set; } = new();
    public string formarray { get; set; }
    public object geolocation { get; set; }
    public string icon { get; set; }
    public string icon_name { get; set; }
    public List<IconAppstram> icons { get; set; } = new();
    public string id { get; set; }
    public string[] keywords { get; set; } = Array.Empty<string>();
    public object kudos { get; set; } // Sometimes number, sometimes object
    public string license { get; set; }
    public string[] locales { get; set; } = Array.Empty<string>();
    public int metadata_updated { get; set; }
    public string name { get; set; }
    public List<FlathubAppstreamScreenshot> screenshots { get; set; } = new();
    public string sdk { get; set; }
    public string self { get; set; }
    public string short_description { get; set; }
    public string source_package { get; set; }
    public string summary { get; set; }
    public string translatable_name { get; set; }
    public string type { get; set; }
    public ProjectInfoUrls urls { get; set; }
}

public class ProjectInfoUrls
{
    public string bugtracker { get; set; }
    public string homepage { get; set; }

    /// <summary>
    /// Binds to the JSON key "help" even though the C# name carries a trailing underscore.
    /// </summary>
    [JsonPropertyName("help")]
    public string help_ { get; set; }
}

/// <summary>
/// These Pascal-case members still bind to lower-case keys such as "caption", because the context
/// matches property names case-insensitively.
/// </summary>
public class FlathubAppstreamScreenshot
{
    public string Caption { get; set; }
    public List<FlathubAppstreamSize> Sizes { get; set; }
}

public class FlathubAppstreamSize
{
    public string Src { get; set; }
    public string Width { get; set; }
    public string Height { get; set; }
}

public class Bundle
{
    public string id { get; set; }
    public string type { get; set; }
}

public class ContentRating
{
    /// <summary>
    /// Each key maps to a list of the ContentAttribute type nested inside AttributeParent.
    /// </summary>
    public Dictionary<string, List<AttributeParent.ContentAttribute>> attributes { get; set; }
    public List<ContentAttributeDetail> content_attributes { get; set; } = new();
    public Dictionary<string, List<AttributeParent>> included_content_attributes { get; set; } = new();
    public string rating { get; set; }
    public string rating_system { get; set; }
    public string version { get; set; }
}


public class Dependent
{
    public string Type { get; set; }

    public string Version { get; set; }
}

public class HitsMetadata
{
    public string appstream_version { get; set; }
    public string catalog_updated_at { get; set; }
    public string lastmod { get; set; }
}

public class IconAppstram
{
    public string height { get; set; }
    public string loc { get; set; }
    public string scale { get; set; }
    public string type { get; set; }
    public string width { get; set; }
}

public class AttributeParent
{
    /// <summary>
    /// Nested so its full name reads AttributeParent.ContentAttribute, as used by ContentRating.
    /// </summary>
    public class ContentAttribute
    {
        public string count { get; set; }
        public List<string> text { get; set; } = new();
    }

    public class AttributeValue
    {
        public string id { get; set; }
        public string type { get; set; }
    }
}
public class ContentAttributeDetail
{
    public int count { get; set; }
    public bool has_dangerous_override { get; set; }
    public string id { get; set; }
    public string name { get; set; }
    public string text_explanation { get; set; }
    public string type { get; set; }
    public List<string> exceptions { get; set; } = new();
}
