// Stand-in for ExifLibrary (ExifLibNet), which no registry serves: a picture whose EXIF properties
// are set and saved. SixLabors.ImageSharp reads and writes the picture and its EXIF profile.
using SixLabors.ImageSharp;
using ImageSharpTag = SixLabors.ImageSharp.Metadata.Profiles.Exif.ExifTag;
using ExifProfile = SixLabors.ImageSharp.Metadata.Profiles.Exif.ExifProfile;
using System.Globalization;

namespace ExifLibrary;

public sealed class ImageFile : IDisposable
{
    private readonly Image image;

    private ImageFile(Image image) => this.image = image;

    /// <summary>The tags to write, by tag: a time, a flag, a number or text as each tag takes.</summary>
    public Dictionary<ExifTag, object> Properties { get; } = new();

    public static ImageFile FromStream(Stream stream) => new(Image.Load(stream));

    /// <summary>Writes the picture with its tags, in the format that the path's extension names.</summary>
    public void Save(string path)
    {
        var profile = image.Metadata.ExifProfile ?? new ExifProfile();
        foreach (var (tag, value) in Properties)
        {
            switch (tag)
            {
                case ExifTag.DateTimeOriginal:
                    var time = value is DateTimeOffset offset ? offset.DateTime : Convert.ToDateTime(value, CultureInfo.InvariantCulture);
                    profile.SetValue(ImageSharpTag.DateTimeOriginal, time.ToString("yyyy:MM:dd HH:mm:ss", CultureInfo.InvariantCulture));
                    break;
                case ExifTag.Flash:
                    profile.SetValue(ImageSharpTag.Flash, Convert.ToUInt16(value, CultureInfo.InvariantCulture));
                    break;
                case ExifTag.GPSLatitude:
                    profile.SetValue(ImageSharpTag.GPSLatitude, Degrees(value));
                    break;
                case ExifTag.GPSLongitude:
                    profile.SetValue(ImageSharpTag.GPSLongitude, Degrees(value));
                    break;
                case ExifTag.GPSLatitudeRef:
                    profile.SetValue(ImageSharpTag.GPSLatitudeRef, value.ToString());
                    break;
                case ExifTag.GPSLongitudeRef:
                    profile.SetValue(ImageSharpTag.GPSLongitudeRef, value.ToString());
                    break;
            }
        }
        image.Metadata.ExifProfile = profile;
        image.Save(path);
    }

    public void Dispose() => image.Dispose();

    /// <summary>Degrees, minutes and seconds of an angle given in degrees.</summary>
    private static Rational[] Degrees(object value)
    {
        double degrees = Math.Abs(Convert.ToDouble(value, CultureInfo.InvariantCulture));
        double minutes = (degrees - Math.Floor(degrees)) * 60;
        return [new Rational(Math.Floor(degrees)), new Rational(Math.Floor(minutes)), new Rational((minutes - Math.Floor(minutes)) * 60, false)];
    }
}
