namespace Box.FileSharing.Providers.V2
{
    /// <summary>
    /// A web link
    /// </summary>
    public class BoxWebLink : BoxResource
    {
    }
}
