// The host: does the engine's part for the game — builds the scene, runs frames, reads commands.
using System;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Engine.Reset();
            Engine.LoadScene(() => Scene.Build());
            Console.WriteLine("started");
        }
    }
}
