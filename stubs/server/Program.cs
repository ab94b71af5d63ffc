// Stands in for the game's server: starts GameServer on 127.0.0.1 and prints its address on the first line.
// Usage: server [PORT] [STATE_FILE]   (or env GAME_SERVER_PORT, GAME_SERVER_STATE; port 0 or none = a free port,
// state file default ./server_state.json). Runs until stopped (Ctrl+C); the state file is written after each change.
using System;
using System.IO;
using System.Threading;

namespace StandinServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
            string state = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("GAME_SERVER_STATE");
            if (string.IsNullOrEmpty(state))
                state = Path.Combine(Directory.GetCurrentDirectory(), "server_state.json");

            var server = new GameServer(state);
            Console.WriteLine(server.Start(string.IsNullOrEmpty(port) ? 0 : int.Parse(port)));
            Console.Out.Flush();
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
