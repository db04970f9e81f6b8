// Placeholder until its issue lands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
static class DiscImage {
    public static string[] Extensions => throw new NotImplementedException();
    public static bool IsLaterPart(string f) => throw new NotImplementedException();
    public static long Length(string p) => throw new NotImplementedException();
    public static Stream Open(string p) => throw new NotImplementedException();
}
