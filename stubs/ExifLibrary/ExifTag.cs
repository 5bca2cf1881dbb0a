// Stand-in for ExifLibrary (ExifLibNet), which no registry serves: the EXIF tags.
namespace ExifLibrary;

public enum ExifTag
{
    DateTimeOriginal,
    Flash,
    GPSLatitude,
    GPSLatitudeRef,
    GPSLongitude,
    GPSLongitudeRef
}
