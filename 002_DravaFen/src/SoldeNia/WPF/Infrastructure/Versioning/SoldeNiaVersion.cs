namespace SoldeNia.WPF.Infrastructure.Versioning;

/// <summary>
/// A version number; two versions with the same parts are equal.
/// </summary>
public record SoldeNiaVersion(int Major = 0, int Minor = 0, int Build = 0, int Revision = 0)
{
    public override string ToString() => $"{Major}.{Minor}.{Build}.{Revision}";
}
