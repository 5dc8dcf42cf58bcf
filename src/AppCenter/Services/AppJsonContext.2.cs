using System.Text.Json;
using System.Text.Json.Serialization;
using AppCenter.Models;

namespace AppCenter.Services;

[JsonSerializable(typeof(CatalogRoot))]
[JsonSerializable(typeof(Settings))]
[JsonSerializable(typeof(FlathubAppstream))]
[JsonSerializable(typeof(StoreEdgeDocument))]
[JsonSerializable(typeof(PatchRecord))]
[JsonSourceGenerationOptions(WriteIndented = true, PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true, NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowReadingFromString)]
internal partial class AppJsonContext : JsonSerializerContext;
