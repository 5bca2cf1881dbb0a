/*
 * Declares no named values, so a VidType only carries a bare number.
 */
namespace SymeBex.FenreRia.Enum;

public enum VidType
{
}
