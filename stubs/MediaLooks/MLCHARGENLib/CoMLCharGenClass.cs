// Stand-in for the MediaLooks character generator (COM library MLCHARGENLib), which no registry
// serves: the program names the overlay class only and calls none of its members.

namespace MLCHARGENLib;

public class CoMLCharGenClass
{
}
