// Starts the IdP and OTLP collector stand-ins (see StubServer.cs) until the process is stopped.
// The port comes from the first argument, else from settings.json.
using System;
using System.IO;
using System.Threading;
using Stubs.Servers;

StubSettings settings = StubSettings.Load(Path.Combine(AppContext.BaseDirectory, "settings.json"));
if (args.Length > 0)
{
    settings.Port = int.Parse(args[0]);
}
using StubServer server = new(settings, Console.Out);
server.Start();
Console.WriteLine($"stubs listening on {server.Address}");
Thread.Sleep(Timeout.Infinite);
