namespace AppCenter.Services;

/// <summary>A store listing document as the store's edge service returns it.</summary>
public class StoreEdgeDocument
{
    public StoreEdgePayload? Payload { get; set; }
}

/// <summary>The listing itself; only its images are read.</summary>
public class StoreEdgePayload
{
    public List<StoreEdgeImage> Images { get; set; } = new();
}

/// <summary>One image of a listing; the sizes are absent for some images.</summary>
public class StoreEdgeImage
{
    public string? ImageType { get; set; }
    public int? Width { get; set; }
    public int? Height { get; set; }
    public string? Url { get; set; }
}
