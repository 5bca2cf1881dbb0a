namespace DravaFen.Features.Nexus;

public class NexusTCPServer
{
}
