// Starts every server and device stand-in of stubs/ on 127.0.0.1, each on its own port, prints where, and keeps
// them running until Enter is pressed. The README says which of the program's settings point at each one.
var running = new List<IDisposable>();
void Started(string name, IDisposable server, string address)
{
    running.Add(server);
    Console.WriteLine($"{name}: {address}");
}

// One line a stand-in, e.g. Started("Edge server", edge, edge.Address);
var edge = new Stubs.Servers.Edge.EdgeServer();
Started("Edge server", edge, edge.Address);

Console.WriteLine("Press Enter to stop.");
Console.ReadLine();
running.ForEach(s => s.Dispose());
