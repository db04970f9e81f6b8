// Placeholder until its issue lands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
static class DiscCheck {
    public static void Inspect(string p) => throw new NotImplementedException();
    public static string Edition(string id) => throw new NotImplementedException();
    public static string RegionName(string r) => throw new NotImplementedException();
    public static string RegionOf(string c) => throw new NotImplementedException();
    public static string Content(string p, Progress pr, CancellationToken ct) => throw new NotImplementedException();
    public static string KnownContent(string r, int d) => throw new NotImplementedException();
    public static string Mismatch(int d, string p) => throw new NotImplementedException();
}
