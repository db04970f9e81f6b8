/*
 * Plain data holders for a manifest of files and per-region discs and for a record of one install,
 * plus a progress counter whose fraction can be read while another thread updates Done.
 */
using System;
using System.Collections.Generic;
using System.Threading;

class FileEntry {
  public string path { get; set; }
  public string sha256 { get; set; }
  public string region { get; set; }
  public long bytes { get; set; }
}

class DiscEntry {
  public string region { get; set; }
  public string id { get; set; }
  public string exe { get; set; }
  public string d1 { get; set; }
  public string d2 { get; set; }
}

class Bundle {
  public string version { get; set; }
  public string status { get; set; }
  public List<FileEntry> files { get; set; }
  public List<DiscEntry> discs { get; set; }
}

class Installed {
  public string version { get; set; }
  public string region { get; set; }
  public string exe { get; set; }
  public string disc1 { get; set; }
  public string disc2 { get; set; }
  public string profile { get; set; }
}

sealed class Progress {
  public string Phase = "";
  public long Done;
  public long Total;
  /// <summary>
  /// Interlocked.Read keeps the 64-bit read of Done whole even in a 32-bit process; a zero Total
  /// yields 0, and Done 150 of Total 100 is clamped to 1.
  /// </summary>
  public double Fraction => Total > 0 ? Math.Min(1, (double)Interlocked.Read(ref Done) / Total) : 0;
}
