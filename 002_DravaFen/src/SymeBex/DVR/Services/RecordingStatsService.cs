/*
 * Declares an empty RecordingStatsService class that holds no state and has no members.
 */
namespace SymeBex.DVR.Services;

public class RecordingStatsService
{
}
