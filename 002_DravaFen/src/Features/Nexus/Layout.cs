namespace DravaFen.Features.Nexus;

public class Layout
{
}
