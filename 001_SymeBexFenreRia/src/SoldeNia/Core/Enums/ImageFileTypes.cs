namespace SoldeNia.Core.Enums
{
    /// <summary>
    /// File types a still can be saved as.
    /// </summary>
    public enum ImageFileTypes
    {
        PNG,
        JPG,
        JPEG
    }
}
