using System.Text.Json;
using System.Text.Json.Serialization;

namespace AppCenter.Services;



[JsonSourceGenerationOptions(
    PropertyNameCaseInsensitive = true,
    ReadCommentHandling = JsonCommentHandling.Skip,
    AllowTrailingCommas = true,
    NumberHandling = JsonNumberHandling.AllowReadingFromString,
    WriteIndented = true
)]
[JsonSerializable(typeof(CatalogRoot))]
[JsonSerializable(typeof(Settings))]
[JsonSerializable(typeof(FlathubAppstream))]
[JsonSerializable(typeof(StoreEdgeDocument))]
[JsonSerializable(typeof(PatchRecord))]
internal partial class AppJsonContext : JsonSerializerContext { }
