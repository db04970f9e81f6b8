// Instalacao a partir dos discos do usuario pelo comando install: os dois caminhos de conferencia
// (SHA-256 da imagem e conteudo da FST), o dump dividido e as recusas 101-116.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

/// <summary>
/// Each test builds GameCube-format images with T.Disc and a package with T.Package, then runs the
/// installer as a separate process through Install. dir is a fresh temp folder shared by all images
/// of one test.
/// </summary>
public class DiscTests
{
    static readonly string None = new string('0', 64);
    readonly string dir = T.Temp();

    static Dictionary<string, byte[]> Files(string a, string b) => new Dictionary<string, byte[]> { { "a.bin", Encoding.ASCII.GetBytes(a) }, { "b.bin", Encoding.ASCII.GetBytes(b) } };
    /// <summary>
    /// Maps each file name to the lowercase hex SHA-256 of its bytes. An array of two such maps per
    /// region, one map per disc, is what T.Package writes to content.json.
    /// </summary>
    static Dictionary<string, string> Shas(Dictionary<string, byte[]> f) => f.ToDictionary(x => x.Key, x => T.Sha(x.Value));
    /// <summary>
    /// Hash of the whole image file, the value T.Package puts in an edition's d1 or d2.
    /// </summary>
    static string Sha(string f) => T.Sha(File.ReadAllBytes(f));

    (int code, string output, string dest) Install(string pkg, params string[] discs)
    {
        // Each call gets a new temp parent, so dest does not exist yet and, after a refusal, its
        // parent can be checked for leftovers.
        string dest = Path.Combine(T.Temp(), "MGSTT");
        // Arguments go as install, dest, then the disc paths in the given order; the process runs
        // with the package folder as working directory.
        var r = T.Run(pkg, null, new[] { "install", dest }.Concat(discs).ToArray());
        return (r.code, r.output, dest);
    }

    [Fact]
    public void InstallsThroughTheImageHashAndThroughTheContent()
    {
        var f1 = Files("um", "dois"); var f2 = Files("tres", "quatro");
        string d1 = T.Disc(Path.Combine(dir, "jogo1.iso"), "GGSEA4", 0, f1), d2 = T.Disc(Path.Combine(dir, "jogo2.iso"), "GGSEA4", 1, f2);
        // The manifest holds the exact SHA-256 of both images and no content.json is written, so
        // this install can only pass on the image hashes.
        var r = Install(T.Package(new[] { ("USA", "GGSEA4", Sha(d1), Sha(d2)) }), d1, d2);
        Assert.True(r.code == 0, r.output);
        // The source image is 32832 bytes: data starts at 0x8000 after the FST, plus "tres" and
        // "quatro", each padded to 32 bytes. The installed Disc 2 still has this fixed length, so
        // the installer writes more than it reads.
        Assert.Equal(1459978240L, new FileInfo(Path.Combine(r.dest, "Discs", "Disc 2.iso")).Length);
        Assert.Contains("\"region\":\"USA\"", File.ReadAllText(Path.Combine(r.dest, "installation.json")));

        // Disco 2 num dump dividido, achado ao lado do disco 1; a imagem difere, o conteudo nao.
        byte[] all = File.ReadAllBytes(d2);
        // With d2 gone and only d1 passed below, disc 2 can only come from the x.part*.iso files
        // in d1's folder.
        File.Delete(d2);
        File.WriteAllBytes(Path.Combine(dir, "x.part0.iso"), all.Take(40000).ToArray());
        File.WriteAllBytes(Path.Combine(dir, "x.part1.iso"), all.Skip(40000).ToArray());
        // This package lists the content hashes of f1 and f2 under USA, which is the data the
        // content path checks against the FST.
        var pkg = T.Package(new[] { ("USA", "GGSEA4", None, None) }, new { USA = new[] { Shas(f1), Shas(f2) } });
        r = Install(pkg, d1);
        Assert.True(r.code == 0, r.output);
        // Compared only over the source length, since the installed image is longer.
        Assert.Equal(all, File.ReadAllBytes(Path.Combine(r.dest, "Discs", "Disc 2.iso")).Take(all.Length));
    }

    [Fact]
    public void FindsDisc2BesideABareFileNameInTheLanguageOfTheVariable()
    {
        var f1 = Files("um", "dois"); var f2 = Files("tres", "quatro");
        string pkg = T.Package(new[] { ("USA", "GGSEA4", None, None) }, new { USA = new[] { Shas(f1), Shas(f2) } });
        // The discs sit in the package folder, which Run uses as working directory, so the bare
        // name usa1.iso resolves there and usa2.iso is found beside it.
        T.Disc(Path.Combine(pkg, "usa1.iso"), "GGSEA4", 0, f1); T.Disc(Path.Combine(pkg, "usa2.iso"), "GGSEA4", 1, f2);
        string dest = Path.Combine(T.Temp(), "MGSTT");
        // MGSTT_UI_LANG is set only for the child process, and the assertion expects it to reach
        // the installed profile's settings.ini.
        var r = T.Run(pkg, new Dictionary<string, string> { { "MGSTT_UI_LANG", "en" } }, "install", dest, "usa1.iso");
        Assert.True(r.code == 0, r.output);
        Assert.Contains("language=en", File.ReadAllText(Path.Combine(dest, "Profile", "settings.ini")));
    }

    [Fact]
    public void RefusesSwappedDiscsMixedEditionsAWiiDiscAndAnArchive()
    {
        // All four sets share b.bin = "x" and differ only in a.bin, so each disc's content set is
        // distinct.
        var j1 = Files("j1", "x"); var j2 = Files("j2", "x"); var k1 = Files("k1", "x"); var k2 = Files("k2", "x");
        string e0 = T.Disc(Path.Combine(dir, "e0.iso"), "GGSEA4", 0, j1), e1 = T.Disc(Path.Combine(dir, "e1.iso"), "GGSEA4", 1, j2);
        string p1 = T.Disc(Path.Combine(dir, "p1.iso"), "GGSPA4", 1, j2);
        // Both are GGSJA4, but jap carries the JAP disc 1 files and ko the KO disc 2 files, so
        // each disc matches a different edition with the same id.
        string jap = T.Disc(Path.Combine(dir, "j0.iso"), "GGSJA4", 0, j1), ko = T.Disc(Path.Combine(dir, "k1.iso"), "GGSJA4", 1, k2);
        string wii = Path.Combine(dir, "wii.iso"), zip = Path.Combine(dir, "discos.zip");
        // A 4 KB file with another game id at offset 0 and four bytes written at 0x18; offset 0x1C
        // stays zero.
        var w = new byte[0x1000]; Encoding.ASCII.GetBytes("RMCE01").CopyTo(w, 0); new byte[] { 0x5D, 0x1C, 0x9E, 0xA3 }.CopyTo(w, 0x18);
        File.WriteAllBytes(wii, w);
        // Ten bytes starting with the ZIP local file header signature: "PK", 3, 4.
        File.WriteAllBytes(zip, new byte[] { 0x50, 0x4B, 3, 4, 20, 0, 0, 0, 0, 0 });
        // JAP and KO share the id GGSJA4 and are told apart only by the content hashes given for
        // them.
        string pkg = T.Package(new[] { ("USA", "GGSEA4", None, None), ("JAP", "GGSJA4", None, None), ("KO", "GGSJA4", None, None) },
            new Dictionary<string, object> { { "JAP", new[] { Shas(j1), Shas(j2) } }, { "KO", new[] { Shas(k1), Shas(k2) } } });
        // Expected codes: disc 2 given first (E110), a GGSPA4 disc 2 beside a GGSEA4 disc 1
        // (E111), discs 1 and 2 from different editions with the same id (E116), the Wii-like file
        // (E102) and the archive (E101).
        foreach (var (discs, code) in new[] { (new[] { e1, e0 }, "E110"), (new[] { e0, p1 }, "E111"), (new[] { jap, ko }, "E116"), (new[] { wii, e1 }, "E102"), (new[] { zip, e1 }, "E101") })
        {
            var r = Install(pkg, discs);
            Assert.True(r.code == 1 && r.output.Contains(code), code + ": " + r.output);
            // A refused install must leave nothing under the fresh parent folder, not even an
            // empty MGSTT.
            Assert.Empty(Directory.GetFileSystemEntries(Path.GetDirectoryName(r.dest)));
        }
        // The mixed-edition message names the GGSPA4 disc's edition as Europa (PAL), although the
        // package lists no PAL edition.
        Assert.Contains("Europa (PAL)", Install(pkg, e0, p1).output);
    }

    [Fact]
    public void NamesWhatIsWrongWithADisc()
    {
        var f1 = Files("um", "dois"); var f2 = Files("tres", "quatro");
        string good = T.Disc(Path.Combine(dir, "bom2.iso"), "GGSEA4", 1, f2);
        string pkg = T.Package(new[] { ("USA", "GGSEA4", None, None) }, new { USA = new[] { Shas(f1), Shas(f2) } });
        // Writes a valid disc 1 image of f1 under name, applies change to its bytes in place and
        // rewrites the file, so each case differs from a good disc by the one edit shown.
        string Image(string name, System.Action<byte[]> change)
        {
            string p = T.Disc(Path.Combine(dir, name), "GGSEA4", 0, f1);
            byte[] b = File.ReadAllBytes(p); change(b); File.WriteAllBytes(p, b);
            return p;
        }
        // y.part0.iso is a full copy of the good disc 2 and y.part2.iso exists, but y.part1.iso
        // does not, which is the gap E115 names.
        File.WriteAllBytes(Path.Combine(dir, "y.part0.iso"), File.ReadAllBytes(good));
        File.WriteAllBytes(Path.Combine(dir, "y.part2.iso"), new byte[10]);
        File.WriteAllBytes(Path.Combine(dir, "vazio.iso"), new byte[100]);
        // For cortado.iso, b.bin is the third FST entry, at 0x2440 + 24, and its length field
        // starts 8 bytes in, so byte 9 is the second-highest byte. Its length of 4 becomes
        // 0x00300004, ending about 3 MB past the 32832-byte image. For mod.iso, a.bin's data
        // starts at 0x8000, so one flipped bit changes only a.bin. disco3.iso sets the disc number
        // byte to 2, where good discs use 0 and 1.
        var cases = new (string disc, string message)[]
        {
            (Path.Combine(dir, "vazio.iso"), "E103"),
            (Image("gba.iso", b => b[0x1C] = 0), "E104"),
            (Image("outro.iso", b => Encoding.ASCII.GetBytes("GALE01").CopyTo(b, 0)), "E105 · Este disco é de outro jogo (GALE01)"),
            (Image("disco3.iso", b => b[6] = 2), "E106"),
            (Image("cortado.iso", b => b[0x2440 + 24 + 9] = 0x30), "E107 · O arquivo do disco está incompleto: faltam 3 MB"),
            (Image("fst.iso", b => b[0x2440] = 0), "E108"),
            (Image("ciso.iso", b => Encoding.ASCII.GetBytes("CISO").CopyTo(b, 0)), "E109"),
            (Image("mod.iso", b => b[0x8000] ^= 1), "E114 · O arquivo a.bin do seu disco não é o esperado"),
            (T.Disc(Path.Combine(dir, "trad.iso"), "GGSEA4", 0, Files("UM", "DOIS"), 0, 1),
                "E113 · O Disco 1 (América do Norte) não é o jogo original: o conteúdo foi alterado (tradução, patch ou mod) ou está danificado. Use um dump limpo dos seus próprios discos. (revisão 1 do disco; o instalador conhece a revisão 0)"),
            (Path.Combine(dir, "y.part0.iso"), "E115 · Falta a parte 1 do dump dividido (y.part1.iso)"),
        };
        foreach (var (disc, message) in cases)
        {
            // The good disc 2 goes second in every case, so the refusal comes from the first
            // argument.
            var r = Install(pkg, disc, good);
            Assert.True(r.code == 1 && r.output.Contains(message), message + ": " + r.output);
        }
    }
}
