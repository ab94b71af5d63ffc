/*
 * Holds build settings as a ScriptableObject asset: a float version, an integer bundle version and
 * several on/off build flags.
 */
using UnityEngine;

public class BuildHelper_Asset : ScriptableObject {
    //Versions
    public float Version;
    public int BundleVersion;

    // Build Type
    public bool Development_Build = false;
    public bool China_Build = false;
    public bool Attatch_Profiler;
    public bool Godmod;
    public bool TesterMod;
    public bool Debug_Log;
}
