/*
 * Plain data holders with public get/set properties. They hold a manifest's version, notes and
 * file list; each file's path, size, SHA-256, address and region; and the saved version and check
 * time, kept as strings.
 */
using System.Collections.Generic;

// Update manifest as read from the server.
internal class UpdateManifest
{
    public string version { get; set; }
    public string notes { get; set; }
    public List<UpdateFile> files { get; set; }
}

// One file entry of the update manifest.
internal class UpdateFile
{
    public string path { get; set; }
    public long bytes { get; set; }
    public string sha256 { get; set; }
    public string url { get; set; }
    public string region { get; set; }
}

// The last seen update version and when updates were last checked.
internal class UpdateState
{
    public string version { get; set; }
    public string checkedAt { get; set; }
}
