// The stand-in for the game's Unity scene file: creates the scene's root objects and their scripts.
using UnityEngine;

namespace Host
{
    public static class Scene
    {
        public static void Build()
        {
        }
    }
}
