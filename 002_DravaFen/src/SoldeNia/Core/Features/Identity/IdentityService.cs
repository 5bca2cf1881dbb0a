/*
 * Declares an empty class with no members or behaviour of its own.
 */
namespace SoldeNia.Core.Features.Identity;

public class IdentityService
{
}
