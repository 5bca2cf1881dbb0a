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
var management = new Stubs.Management.ManagementServer();
management.Put("receptions/StatusListener", management.Address);
management.Put("receptions/Edge", $"http://{edge.Address}/");
// The Control (also the AAPI) and Replay servers: presentation servers that keep what they are sent, none listed at first.
var control = new Stubs.Management.ManagementServer();
var replay = new Stubs.Management.ManagementServer();
control.Put("presentations", "[]");
replay.Put("presentations", "[]");
management.Put("receptions/ControlAPI", control.Address);
management.Put("receptions/AAPI", control.Address);
management.Put("receptions/Replay", replay.Address);
var clientHub = new Stubs.Servers.ClientHub.ClientHubServer("ClientHubConnection");
management.Put("receptions/ClientHubConnection", clientHub.Address);
Started("Management server (EdgeServiceProtocol, EdgeServiceUri, EdgeServicePort)", management, management.Address);
Started("Client hub (the management server's ClientHubConnection reception)", clientHub, clientHub.Address);
Started("Control server (the ControlAPI and AAPI receptions)", control, control.Address);
Started("Replay server (the Replay reception)", replay, replay.Address);
var licence = new Stubs.Licensing.RefusingServer();
Started("Licence server (LicenseServer)", licence, licence.Address);
var activation = new Stubs.Licensing.RefusingServer();
Started("Activation server (ActivationServer)", activation, activation.Address);
var validation = new Stubs.Licensing.RefusingServer();
Started("Validation server (ValidationServer)", validation, validation.Address);
var identity = new Stubs.IdentityProvider.IdentityProvider();
Started("Identity provider and Graph (AzureAD.Authority, MSGraph.MSGraphBaseUrl; trust its certificate)", identity, identity.Address);
var camera = new Stubs.Rayfin.RayfinCameraDevice("SoldeNia Rayfin #1 v2.1", 80) { DataReadings = ["Roll"] };
camera["Roll"] = "0";
camera["ConnectedUnits"] = "{\"IMU\":{\"ID\":1}}";
camera["Aux0Device"] = camera["Aux1Device"] = "NoDevice";
camera["ExpansionPorts"] = "{\"Type\":\"Power\",\"Outputs\":[{\"Id\":\"1\",\"IsOn\":false,\"IsFaulted\":false,\"IsTakingPictureDisabled\":false},{\"Id\":\"2\",\"IsOn\":false,\"IsFaulted\":false,\"IsTakingPictureDisabled\":true}]}";
camera["SupportedVideoOutputModes"] = "[\"1080p25\",\"1080p30\",\"2160p25\"]";
if (args.Length > 0)
{
    camera.DataDestination = new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, int.Parse(args[0]));
}
Started("Rayfin camera (found by detection; its data lines go to the UDP port given as argument)", camera, camera.Address);
var roms = new Stubs.RomStore.RomStore();
foreach (var rom in Directory.GetFiles(".", "*.rom"))
{
    roms.Put($"SoldeNiaSoftwareUpdate/Rom/{Path.GetFileName(rom)}", File.ReadAllBytes(rom));
}
Started("Cloud ROM store (S3Bucket; serves the .rom files of the folder it runs in)", roms, roms.Address);

Console.WriteLine("Press Enter to stop.");
Console.ReadLine();
running.ForEach(s => s.Dispose());
