// Importacao de saves para o cartao do perfil: Collect -> Import, com backup, conversao de
// regiao e os caminhos de erro que a janela mostra (301, 302, 304, 305).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Xunit;

/// <summary>
/// Saves are built in memory and passed straight to SaveImport's methods in this test process, not
/// through the program run as a child process.
/// </summary>
public class SaveImportTests
{
    // Um save do jogo em GCI (cabecalho + 3 blocos), cifrado pelo proprio SaveImport.
    static byte[] Save(char region, string name, uint time, int fill)
    {
        // A 64-byte header plus three 8192-byte blocks, 24640 bytes in all.
        var gci = new byte[64 + 3 * 8192];
        // The id at offset 0 is GGS, the region letter and A4, the same pattern as the disc ids.
        Encoding.ASCII.GetBytes("GGS" + region + "A4").CopyTo(gci, 0);
        Encoding.ASCII.GetBytes(name).CopyTo(gci, 8);
        // The time is stored big-endian at 40 to 43; different times let the same name be imported
        // again as a different save.
        gci[40] = (byte)(time >> 24); gci[41] = (byte)(time >> 16); gci[42] = (byte)(time >> 8); gci[43] = (byte)time;
        // Byte 57 is set to 3, matching the three blocks that follow the header.
        gci[57] = 3;
        // Written 32 bytes into the first block; Collect reports it back as Line2.
        Encoding.ASCII.GetBytes("HELIPORTO 07:12").CopyTo(gci, 64 + 32);
        // The main part is 7012 bytes for region E and 7016 for the others; WriteSave receives the
        // region and both parts.
        var main = new byte[region == 'E' ? 7012 : 7016];
        var second = new byte[7168];
        // Seeded with fill, so the same fill always gives the same bytes and different fills give
        // different saves.
        var rnd = new Random(fill);
        rnd.NextBytes(main); rnd.NextBytes(second);
        // Outside region E, bytes 222 to 225 are set to 0, 0, 0, 1 before encoding.
        if (region != 'E') { main[222] = main[223] = main[224] = 0; main[225] = 1; }
        var inner = new byte[3 * 8192];
        Buffer.BlockCopy(gci, 64, inner, 0, inner.Length);
        // WriteSave is private and static, so it is reached by reflection. It returns new block
        // contents, which replace inner and are copied back after the header.
        var w = typeof(SaveImport).GetMethod("WriteSave", BindingFlags.NonPublic | BindingFlags.Static);
        inner = (byte[])w.Invoke(null, new object[] { inner, region, main, second });
        Buffer.BlockCopy(inner, 0, gci, 64, inner.Length);
        return gci;
    }

    static string Write(string dir, string name, byte[] b) { string p = Path.Combine(dir, name); File.WriteAllBytes(p, b); return p; }

    [Fact]
    public void ImportsIntoANewCardThenIntoTheExistingOneWithBackup()
    {
        string dir = T.Temp(), prof = Path.Combine(dir, "Profile");
        byte[] pal = Save('P', "MGS-A", 100, 1);
        // Um cartao do Dolphin com um save americano, feito pelo proprio SaveImport.
        var dolphin = SaveImport.Import(Path.Combine(dir, "dolphin"), 'E', SaveImport.Collect(new[] { Write(dir, "b.gci", Save('E', "MGS-B", 200, 2)) }));
        var found = SaveImport.Collect(new[] { Write(dir, "a.gci", pal), dolphin.Card });
        // The save from the card is listed first, although a.gci is passed first.
        Assert.Equal(new[] { "MGS-B", "MGS-A" }, found.Select(s => s.Name));
        Assert.All(found, s => Assert.True(s.Ok && s.Selected));
        Assert.Equal("HELIPORTO 07:12", found[1].Line2);

        // A fresh profile has no card, so both saves are added and no backup is made.
        var first = SaveImport.Import(prof, 'E', found);
        Assert.Equal((2, 0, null), (first.Added, first.Replaced, first.Backup));
        Assert.Equal(SaveImport.CardPath(prof, 'E'), first.Card);
        var onCard = SaveImport.OurSaves(File.ReadAllBytes(first.Card));
        Assert.All(onCard, s => Assert.True(s.Ok && s.Region == 'E'));
        // O save europeu foi convertido; de volta para a regiao dele, e o mesmo save.
        var back = SaveImport.Convert(onCard.Single(s => s.Name == "MGS-A"), 'P');
        // Only the bytes after the 64-byte header are compared, so the check covers the converted
        // blocks, not the header.
        Assert.Equal(pal.Skip(64), back.Skip(64));

        byte[] before = File.ReadAllBytes(first.Card);
        // The new MGS-A has time 300 and fill 3, so it replaces the card's MGS-A. MGS-B from the
        // dolphin card is identical and counts as Same.
        var again = SaveImport.Import(prof, 'E', SaveImport.Collect(new[] { Write(dir, "a2.gci", Save('P', "MGS-A", 300, 3)), dolphin.Card }));
        Assert.Equal((0, 1, 1), (again.Added, again.Replaced, again.Same));
        // The backup holds the card exactly as it was before this import.
        Assert.Equal(before, File.ReadAllBytes(again.Backup));
        Assert.Equal(2, SaveImport.OurSaves(File.ReadAllBytes(again.Card)).Count);
    }

    [Fact]
    public void ReadsLooseSavesInEachFormat()
    {
        string dir = T.Temp();
        byte[] gci = Save('J', "MGS-J", 1, 4);
        // The same save behind a 272-byte prefix (.gcs) and behind a 128-byte prefix (.sav).
        var gcs = new byte[272].Concat(gci).ToArray();
        var sav = new byte[128].Concat(gci).ToArray();
        // In the .sav copy the two bytes at each listed header offset are swapped, so those 16-bit
        // fields are held in the other byte order.
        foreach (int o in new[] { 6, 44, 46, 48, 50, 52, 60, 62 }) { byte t = sav[128 + o]; sav[128 + o] = sav[129 + o]; sav[129 + o] = t; }
        var found = SaveImport.Collect(new[] { Write(dir, "x.gcs", gcs), Write(dir, "x.sav", sav), Write(dir, "x.gci", gci) });
        // Os tres sao o mesmo save: fica um so, valido.
        var s = Assert.Single(found);
        Assert.True(s.Ok);
        Assert.Equal('J', s.Region);
        // 30000 zero bytes produce no entry at all, not even a damaged one.
        Assert.Empty(SaveImport.Collect(new[] { Write(dir, "nada.gci", new byte[30000]) }));
    }

    [Fact]
    public void DamagedSavesAndFullCardsAreCountedAndNothingChangesWithoutNews()
    {
        string dir = T.Temp(), prof = Path.Combine(dir, "Profile");
        byte[] bad = Save('E', "MGS-X", 1, 5);
        // 64 + 0x2020 lands 32 bytes into the second block; one flipped byte there makes the save
        // fail its check.
        bad[64 + 0x2020 + 10] ^= 0xFF;
        var damaged = Assert.Single(SaveImport.Collect(new[] { Write(dir, "bad.gci", bad) }));
        Assert.False(damaged.Ok || damaged.Selected);
        Assert.Equal(302, SaveImport.ProblemCode(damaged.Problem));

        // 59 blocos livres, 3 sempre de reserva: 18 saves de 3 blocos cabem, o resto nao.
        var many = Enumerable.Range(0, 20).Select(i => SaveImport.Collect(new[] { Write(dir, i + ".gci", Save('E', "MGS-" + i, (uint)i, 10 + i)) })[0]).ToList();
        var res = SaveImport.Import(prof, 'E', many.Concat(new[] { damaged }));
        // 59 free blocks minus 3 reserved leaves 56, enough for 18 saves of 3 blocks (54 blocks).
        // The other 2 saves find no space, and the damaged one is counted as Bad instead of
        // imported.
        Assert.Equal((18, 2, 1), (res.Added, res.NoSpace, res.Bad));
        // 59 − 54 leaves 5 free blocks: the 3 reserved plus 2, too few for another save.
        Assert.Equal(59 - 18 * 3, SaveImport.FreeBlocks(File.ReadAllBytes(res.Card)));

        byte[] card = File.ReadAllBytes(res.Card);
        // Re-importing three saves already on the card changes nothing: no write, no backup, and
        // the backup folder is never created.
        var same = SaveImport.Import(prof, 'E', many.Take(3));
        Assert.Equal((false, 3, null), (same.Changed, same.Same, same.Backup));
        Assert.Equal(card, File.ReadAllBytes(res.Card));
        Assert.False(Directory.Exists(Path.Combine(prof, "saves", "backup")));
    }

    [Fact]
    public void ADamagedCardIsRefusedWith304AndLeftAlone()
    {
        string prof = T.Temp();
        string card = SaveImport.CardPath(prof, 'P');
        Directory.CreateDirectory(Path.GetDirectoryName(card));
        // 64 blocks of 8192 zero bytes at the card path; the import throws with code 304 and the
        // file keeps its exact bytes.
        var junk = new byte[64 * 8192];
        File.WriteAllBytes(card, junk);
        var e = Assert.ThrowsAny<Exception>(() => SaveImport.Import(prof, 'P', SaveImport.Collect(new[] { Write(prof, "a.gci", Save('P', "MGS-A", 1, 6)) })));
        Assert.Equal(304, Err.CodeOf(e));
        Assert.Equal(junk, File.ReadAllBytes(card));
    }
}
