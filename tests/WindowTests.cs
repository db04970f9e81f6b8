// A janela do launcher (sob Xvfb), pelos seus próprios botões, numa instalação de teste com o que
// Core.VerifyLayout confere e o jogo substituto (stubs/game) no lugar do executável.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// Core.Root e o ambiente do processo são um só para todos os testes.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test writes a minimal installation into its own root, points Core.Root at it and drives a
/// real LauncherVisual through its private fields and buttons, pumping messages with DoEvents
/// instead of Application.Run.
/// </summary>
public class WindowTests
{
    /// <summary>
    /// The test output folder; it holds game.exe and is put first on PATH in the folder test.
    /// </summary>
    static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
    readonly string root = T.Temp();

    // Instalação em Core.Root (readonly: a janela só lê Core.Root, trocado aqui por reflexão).
    public WindowTests()
    {
        // Empty disc files and an empty controller database; only their presence is needed here.
        foreach (string d in new[] { "Discs", "Profile", "Data/Config", "update" }) Directory.CreateDirectory(Path.Combine(root, d));
        foreach (string f in new[] { "Discs/Disc 1.iso", "Discs/Disc 2.iso", "Data/Config/gamecontrollerdb.saved.txt" }) File.WriteAllText(Path.Combine(root, f), "");
        File.Copy(Path.Combine(Bin, "game.exe"), Path.Combine(root, "game.exe"));
        // backend=1 at the start, so clicking vk must rewrite it to 2.
        File.WriteAllText(Path.Combine(root, "Profile/settings.ini"), "language=pt-br\nbackend=1\n");
        File.WriteAllText(Path.Combine(root, "Profile/launcher.ini"), "ui_language=pt-br\n");
        // verificação automática de atualização já feita hoje: a janela não vai à rede
        File.WriteAllText(Path.Combine(root, "update/state.json"), "{\"checkedAt\":\"" + DateTime.UtcNow.ToString("o") + "\"}");
        // PAL region with paths relative to root; the save test derives the card region from this
        // PAL.
        File.WriteAllText(Path.Combine(root, "installation.json"), Core.Json.Serialize(new Installed {
            version = "2.1", region = "PAL", exe = "game.exe", disc1 = @"Discs\Disc 1.iso", disc2 = @"Discs\Disc 2.iso", profile = "Profile" }));
        // The trailing slash is kept; the folder test expects exactly root + "/".
        typeof(Core).GetField("Root").SetValue(null, root + "/");
        Lang.Code = "pt-br";
    }

    /// <summary>
    /// Waits until the art is loaded and either the first-run language picker or a status is shown,
    /// then pumps 300 ms more.
    /// </summary>
    static LauncherVisual Open(bool preview = false) { var w = new LauncherVisual(preview); w.Show(); Pump(() => F<bool>(w, "artReady") && (F<bool>(w, "askLang") || F<string>(w, "statusShown") != "")); Pump(300); return w; }
    static void Pump(int ms) { var c = Stopwatch.StartNew(); while (c.ElapsedMilliseconds < ms) { Application.DoEvents(); Thread.Sleep(5); } }
    /// <summary>
    /// Stops after 10 s even while until is still false, without failing; the assertions that
    /// follow then see the unfinished state.
    /// </summary>
    static void Pump(Func<bool> until) { var c = Stopwatch.StartNew(); while (!until() && c.ElapsedMilliseconds < 10000) { Application.DoEvents(); Thread.Sleep(5); } }
    /// <summary>
    /// Reads a private instance field by name; with a wrong name GetField returns null and the call
    /// throws.
    /// </summary>
    static X F<X>(LauncherVisual w, string name) => (X)typeof(LauncherVisual).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(w);
    // Clica o botão (campo da janela, ou item i de um campo vetor) e deixa a janela reagir.
    static void Click(LauncherVisual w, string name, int i = -1)
    {
        var b = i < 0 ? F<TacticalButton>(w, name) : F<TacticalButton[]>(w, name)[i];
        Assert.True(b.Visible && b.Enabled, name);
        b.PerformClick(); Pump(400);
    }
    // Abre as configurações (nav 1) e a seção pelo botão dado.
    static void Settings(LauncherVisual w, string name, int i = -1) { Click(w, "nav", 1); Pump(() => F<bool>(w, "preferences")); Pump(400); Click(w, name, i); }
    string Ini(string f) => File.ReadAllText(Path.Combine(root, "Profile", f));

    [Fact]
    public void StartsReadyOnTheInstallationAndLockedInPreview()
    {
        using (var w = Open())
        {
            // Strings go through Lang.S, so the expected status follows the current language.
            Assert.Equal(Lang.S("PRONTO PARA JOGAR"), F<string>(w, "statusShown"));
            Assert.Equal("INSTALAÇÃO LOCAL", F<string>(w, "message"));
            Assert.True(F<TacticalButton>(w, "play").Enabled);
        }
        // sem instalação lida não há perfil, então o seletor de idioma vem antes do status
        using (var w = Open(true))
        {
            // A preview opens without a profile, so the picker must be answered before any status
            // appears.
            Click(w, "firstLang", 0);
            Pump(() => F<string>(w, "statusShown") != "");
            Assert.Equal(Lang.S("MODO PRÉVIA"), F<string>(w, "statusShown"));
            Assert.False(F<TacticalButton>(w, "play").Enabled);
        }
    }

    [Fact]
    public void LanguageFromTheFirstRunPickerThenFromSettings()
    {
        // An empty launcher.ini has no ui_language, which makes the window ask for a language.
        File.WriteAllText(Path.Combine(root, "Profile/launcher.ini"), "");
        using (var w = Open())
        {
            Assert.True(F<bool>(w, "askLang"));
            // Picking the second language writes ui_language=en and relabels the navigation at
            // once.
            Click(w, "firstLang", 1);
            Assert.Contains("ui_language=en", Ini("launcher.ini"));
            Assert.Equal("HOME", F<TacticalButton[]>(w, "nav")[0].Text);
            // In settings, nav item 3 opens the language section. Languages item 3 saves de, and
            // the same nav button then reads SPRACHE.
            Settings(w, "nav", 3);
            Click(w, "languages", 3);
            Assert.Equal("de", Lang.Saved(Path.Combine(root, "Profile")));
            Assert.Equal("SPRACHE", F<TacticalButton[]>(w, "nav")[3].Text);
        }
    }

    [Fact]
    public void PlaysWithTheChosenGraphicsAndRendererAndSeesTheGameEnd()
    {
        using (var w = Open())
        {
            Settings(w, "renderNav");
            Click(w, "gfx", 2);   // MSAA 4x -> 8x
            // vk switches the renderer; settings.ini then holds backend=2 instead of the starting
            // 1.
            Click(w, "vk");
            Click(w, "backNav");
            Click(w, "play");
            // Waits for the game process to end, up to Pump's 10 s.
            Pump(() => !F<bool>(w, "running"));
            Assert.Equal("JOGO ENCERRADO", F<string>(w, "message"));
            // game.exe writes game-run.txt in root; the assertions expect it to mention --disc2
            // and R2_MODS_DIR=.
            string run = File.ReadAllText(Path.Combine(root, "game-run.txt"));
            Assert.Contains("--disc2", run);
            Assert.Contains("R2_MODS_DIR=", run);
            Assert.Contains("msaa=8", Ini("settings.ini"));
            Assert.Contains("backend=2", Ini("settings.ini"));
            // After the gfx click, the third entry of values holds 3.
            Assert.Equal(3, F<int[]>(w, "values")[2]);
        }
    }

    [Fact]
    public void SoundAndMotionTogglesAreStored()
    {
        using (var w = Open())
        {
            // Each toggle is written to launcher.ini at once; a second window then reads
            // reduceMotion on and sound off.
            Settings(w, "audioNav");
            Click(w, "soundPref");
            Click(w, "motionNav");
            Click(w, "motionPref");
            Assert.Contains("ui_sound=0", Ini("launcher.ini"));
            Assert.Contains("ui_motion=0", Ini("launcher.ini"));
        }
        using (var w = Open()) Assert.True(F<bool>(w, "reduceMotion") && !F<bool>(w, "sound"));
    }

    [Fact]
    public void ImportsSavesFromDolphinAndFromPickedFiles()
    {
        // Reuses the private save builder of SaveImportTests.
        var save = typeof(SaveImportTests).GetMethod("Save", BindingFlags.NonPublic | BindingFlags.Static);
        // A config folder in Dolphin's GC/USA/Card A layout under XDG_CONFIG_HOME holds one
        // American save; the picked J save lies outside it.
        string cfg = T.Temp(), gci = Path.Combine(cfg, "Dolphin Emulator/GC/USA/Card A");
        Directory.CreateDirectory(gci);
        File.WriteAllBytes(Path.Combine(gci, "a.gci"), (byte[])save.Invoke(null, new object[] { 'E', "MGS-A", 100u, 1 }));
        string picked = Path.Combine(cfg, "b.gci");
        File.WriteAllBytes(picked, (byte[])save.Invoke(null, new object[] { 'J', "MGS-B", 200u, 2 }));
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", cfg);
        // The card is the one for the region derived from the PAL installation.
        string card = SaveImport.CardPath(Path.Combine(root, "Profile"), SaveImport.RegionOfInstall("PAL"));
        using (var w = Open())
        {
            // Nav item 5, then scan and import: only the save in the Dolphin folder reaches the
            // card.
            Click(w, "nav", 5);
            Click(w, "scanSaves");
            Click(w, "importSaves");
            Assert.Equal(new[] { "MGS-A" }, SaveImport.OurSaves(File.ReadAllBytes(card)).Select(s => s.Name));
        }
        // With both variables set, opening the window imports the picked file with no clicks, so
        // the card then holds both saves, compared sorted by name.
        Environment.SetEnvironmentVariable("MGSTT_SAVES_TEST", picked);
        Environment.SetEnvironmentVariable("MGSTT_SAVES_NOW", "1");
        try { using (var w = Open()) Assert.Equal(new[] { "MGS-A", "MGS-B" }, SaveImport.OurSaves(File.ReadAllBytes(card)).Select(s => s.Name).OrderBy(n => n)); }
        finally { Environment.SetEnvironmentVariable("MGSTT_SAVES_TEST", null); }
    }

    [Fact]
    public void CoverTurnsAndManualPagesPage()
    {
        using (var w = Open())
        {
            // OnMouseDown and OnMouseMove are protected on Control, so the drag is sent by
            // reflection.
            var on = typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance);
            var move = typeof(Control).GetMethod("OnMouseMove", BindingFlags.NonPublic | BindingFlags.Instance);
            float k = F<float>(w, "k"), ox = F<float>(w, "ox"), oy = F<float>(w, "oy");
            // k, ox and oy map layout coordinates to pixels: a press at (905, 300) and a move 180
            // units right, both scaled by k.
            int x = (int)(ox + 905 * k), y = (int)(oy + 300 * k);
            on.Invoke(w, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
            move.Invoke(w, new object[] { new MouseEventArgs(MouseButtons.Left, 0, x + (int)(180 * k), y, 0) });
            // The drag must turn the cover past an angle of 100, after which the back image is
            // set.
            Pump(() => F<float>(w, "angle") > 100);
            Assert.NotNull(F<System.Drawing.Image>(w, "back"));
            // Opening the manual sets a page image; next moves to page 1 and sets its image.
            Click(w, "manualButton");
            Assert.NotNull(F<System.Drawing.Image>(w, "manualPage"));
            Click(w, "next");
            Assert.Equal(1, F<int>(w, "page"));
            Assert.NotNull(F<System.Drawing.Image>(w, "manualPage"));
        }
    }

    [Fact]
    public void OpensTheFolderAndCloses()
    {
        string path = Environment.GetEnvironmentVariable("PATH");
        // Bin goes first on PATH, joined with ':', so a program found there first answers the
        // launcher's open-folder call. The test then expects explorer-args.txt in Bin holding root
        // + "/".
        Environment.SetEnvironmentVariable("PATH", Bin + ":" + path);
        try
        {
            var w = Open();
            Click(w, "nav", 2);
            Click(w, "open");
            Pump(() => File.Exists(Path.Combine(Bin, "explorer-args.txt")));
            Assert.Equal(root + "/", File.ReadAllText(Path.Combine(Bin, "explorer-args.txt")).Trim());
            // Close disposes the window; there is no using here, since the disposal is what is
            // checked.
            Click(w, "close");
            Pump(() => w.IsDisposed);
            Assert.True(w.IsDisposed);
        }
        finally { Environment.SetEnvironmentVariable("PATH", path); File.Delete(Path.Combine(Bin, "explorer-args.txt")); }
    }

    [Fact]
    public void DamagedInstallationShowsE206AndASecondCopyOfTheGameIsRefused()
    {
        // Without Disc 2 the message starts with E206 and the language picker comes first; after
        // it is answered the status is not installed.
        File.Delete(Path.Combine(root, "Discs/Disc 2.iso"));
        using (var w = Open())
        {
            Assert.StartsWith("E206", F<string>(w, "message"));
            Click(w, "firstLang", 0);
            Pump(() => F<string>(w, "statusShown") != "");
            Assert.Equal(Lang.S("NÃO INSTALADO"), F<string>(w, "statusShown"));
        }
        // Disc 2 is back, so only the running process can block play.
        File.WriteAllText(Path.Combine(root, "Discs/Disc 2.iso"), "");
        // o jogo já aberto: um processo nativo com o caminho do executável
        File.Copy("/bin/sleep", Path.Combine(root, "game.exe"), true);
        using (var game = Process.Start(Path.Combine(root, "game.exe"), "30"))
        using (var w = Open())
        {
            try
            {
                Click(w, "play");
                // Play is refused with E207 and the launcher does not mark the game running; the
                // copy is killed afterwards.
                Assert.StartsWith("E207", F<string>(w, "message"));
                Assert.False(F<bool>(w, "running"));
            }
            finally { game.Kill(); }
        }
    }
}
