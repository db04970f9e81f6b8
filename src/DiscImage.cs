// Imagem de disco no arquivo do usuário: um .iso/.gcm inteiro, ou um dump dividido em
// nome.part0.iso, nome.part1.iso, ... que é lido como uma imagem só.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

static class DiscImage
{
    // Extensões que o instalador aceita como imagem de disco (as mesmas do filtro do diálogo).
    public static readonly string[] Extensions = { ".iso", ".gcm" };

    static readonly Regex Part = new Regex(@"^(.*)\.part(\d+)\.iso$", RegexOptions.IgnoreCase);

    // Parte 1 em diante de um dump dividido: quem procura discos pula, a parte 0 representa o todo.
    public static bool IsLaterPart(string f)
    {
        Match m = Part.Match(Path.GetFileName(f));
        return m.Success && int.Parse(m.Groups[2].Value) > 0;
    }

    // Os arquivos que formam a imagem, em ordem; falta de uma parte é o erro 115.
    static List<string> Parts(string p)
    {
        Match m = Part.Match(Path.GetFileName(p));
        if (!m.Success) return new List<string> { p };
        string dir = Path.GetDirectoryName(Path.GetFullPath(p)), name = m.Groups[1].Value;
        int last = Directory.EnumerateFiles(dir).Select(f => Part.Match(Path.GetFileName(f)))
            .Where(x => x.Success && string.Equals(x.Groups[1].Value, name, StringComparison.OrdinalIgnoreCase))
            .Max(x => int.Parse(x.Groups[2].Value));
        var parts = new List<string>();
        for (int i = 0; i <= last; i++)
        {
            string f = Path.Combine(dir, name + ".part" + i + ".iso");
            if (!File.Exists(f)) throw Err.E(115, Lang.F("Falta a parte {0} do dump dividido ({1}.part{0}.iso). Deixe todas as partes .partN.iso juntas na mesma pasta.", i, name));
            parts.Add(f);
        }
        return parts;
    }

    public static long Length(string p) { return Parts(p).Sum(f => new FileInfo(f).Length); }

    public static Stream Open(string p)
    {
        List<string> parts = Parts(p);
        return parts.Count == 1 ? (Stream)new FileStream(p, FileMode.Open, FileAccess.Read, FileShare.Read) : new Joined(parts);
    }

    // Leitura das partes em sequência, como se fossem um arquivo só.
    sealed class Joined : Stream
    {
        readonly FileStream[] parts;
        long pos;
        public Joined(List<string> files) { parts = files.Select(f => new FileStream(f, FileMode.Open, FileAccess.Read, FileShare.Read)).ToArray(); }
        public override bool CanRead => true;
        public override bool CanSeek => true;
        public override bool CanWrite => false;
        public override long Length => parts.Sum(s => s.Length);
        public override long Position { get { return pos; } set { pos = value; } }
        public override long Seek(long o, SeekOrigin from) { return pos = (from == SeekOrigin.Begin ? 0 : from == SeekOrigin.Current ? pos : Length) + o; }
        public override int Read(byte[] buf, int off, int count)
        {
            long at = pos;
            foreach (FileStream s in parts)
            {
                if (at >= s.Length) { at -= s.Length; continue; }
                s.Position = at;
                int n = s.Read(buf, off, (int)Math.Min(count, s.Length - at));
                pos += n;
                return n;
            }
            return 0;
        }
        protected override void Dispose(bool disposing) { if (disposing) foreach (FileStream s in parts) s.Dispose(); base.Dispose(disposing); }
        public override void Flush() { }
        public override void SetLength(long v) { throw new NotSupportedException(); }
        public override void Write(byte[] b, int o, int c) { throw new NotSupportedException(); }
    }
}
