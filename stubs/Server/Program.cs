// Stand-in for the app's servers, run as a program: Server [--port N] [--res FOLDER]; env STANDIN_PORT / STANDIN_RES; runs until killed.
using System;
using System.Threading;

int port = int.TryParse(Environment.GetEnvironmentVariable("STANDIN_PORT"), out var p) ? p : 8765;
string res = Environment.GetEnvironmentVariable("STANDIN_RES");
for (int i = 0; i + 1 < args.Length; i += 2)
{
    if (args[i] == "--port") port = int.Parse(args[i + 1]);
    else if (args[i] == "--res") res = args[i + 1];
}
using var server = StandInServer.Start(port, string.IsNullOrEmpty(res) ? null : res);
server.Log = Console.WriteLine;
Console.WriteLine($"listening on 127.0.0.1:{server.Port}, res.example from {server.ResFolder}");
Thread.Sleep(Timeout.Infinite);
