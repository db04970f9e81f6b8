/*
 * Runs the launcher's single borderless window. The whole interface is laid out on a fixed
 * 1120x680 logical canvas: k scales it and ox/oy center it, and the real buttons are placed from
 * logical rectangles recorded in a dictionary. Painting stacks four layers. A gradient base cached
 * per client size comes first, then the animated backdrop, then a static overlay bitmap that is
 * redrawn only when a state stamp changes, and finally the radio bars and status card, which are
 * drawn on every frame. A 16 ms timer eases the nav highlight, sidebar slide and cover rotation
 * and requests repaints. Handlers change fields and then call RefreshSection, which syncs control
 * visibility, text and selection. The window also launches the game with graphics arguments,
 * checks for and applies updates, reads settings.ini and imports memory-card saves.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

/// <summary>
/// Sections are numbered 0 home, 1 graphics, 2 files, 3 language, 4 about, 5 sound, 6 motion and 7
/// saves. Sections 1, 3, 4, 5 and 6 are reached through the preferences sidebar, and the others
/// through the main sidebar.
/// </summary>
internal class LauncherVisual : Form {
    /// <summary>
    /// Logical canvas size. Every logical coordinate in this class is relative to it before scaling
    /// by k.
    /// </summary>
    const int W = 1120, H = 680;
    readonly bool preview;
    Installed installation;
    string message;
    /// <summary>
    /// The current section number, as listed above. It drives the overlay text, the selected nav
    /// row and which controls RefreshSection shows.
    /// </summary>
    int section;
    /// <summary>
    /// 0 selects the first renderer button and 1 the second. StartGame passes "1" or "2" to
    /// Core.Launch, and LoadGraphics sets 1 when settings.ini has backend=2.
    /// </summary>
    int backend;
    bool running;
    readonly Color bg = Color.FromArgb(10, 15, 19);
    readonly Color muted = Color.FromArgb(140, 161, 165);
    readonly Color teal = Color.FromArgb(153, 218, 205);
    readonly Color white = Color.FromArgb(231, 239, 235);
    readonly Color red = Color.FromArgb(191, 76, 67);
    readonly Color amber = Color.FromArgb(225, 174, 91);
    /// <summary>
    /// Scale from logical canvas units to client pixels. The constructor sets it to fit the
    /// monitor, and Relayout recomputes it from the client size.
    /// </summary>
    float k = 1f;
    /// <summary>
    /// Current logical y of the sidebar highlight. The timer eases it toward SelectedRow() so the
    /// bar glides between rows.
    /// </summary>
    float navY = 193;
    /// <summary>
    /// Logical y of each nav button. Entries 0 and 3 share 193 because nav[3] is only visible in
    /// the preferences sidebar, where nav[0] is hidden.
    /// </summary>
    int[] navPositions = { 193, 400, 253, 193, 385, 313 };
    /// <summary>
    /// Drives all interface animation at roughly 60 ticks per second. Its tick handler returns
    /// early while the window is minimized or hidden.
    /// </summary>
    System.Windows.Forms.Timer motion = new System.Windows.Forms.Timer { Interval = 16 };
    Image cover, back, spine, manualFront, manualBack, manualPage;
    Stopwatch transition = Stopwatch.StartNew();
    Stopwatch sidebarTransition = Stopwatch.StartNew();
    Stopwatch pulseClock = Stopwatch.StartNew();
    /// <summary>
    /// Display label for each cover-art edition, indexed by art (0 to 5).
    /// </summary>
    string[] artifactNames = { "USA / EN", "PAL / FR", "PAL / DE", "PAL / ES", "PAL / IT", "JAP / JA" };
    string[] headings = { "INÍCIO", "CONFIGURAÇÕES", "ARQUIVOS", "IDIOMA", "SOBRE" };
    string[] names = { "01   INÍCIO", "02   CONFIGURAÇÕES", "03   ARQUIVOS", "04   IDIOMA", "05   SOBRE", "06   SAVES" };
    /// <summary>
    /// Sidebar captions indexed as [locale][nav index]. The row order matches codes, so locale
    /// selects the row directly.
    /// </summary>
    string[][] translatedNav = {
        new[]{"INÍCIO","CONFIGURAÇÕES","ARQUIVOS","IDIOMA","SOBRE","SAVES"}, new[]{"HOME","SETTINGS","FILES","LANGUAGE","ABOUT","SAVES"},
        new[]{"ACCUEIL","PARAMÈTRES","FICHIERS","LANGUE","À PROPOS","SAUVEGARDES"}, new[]{"START","OPTIONEN","DATEIEN","SPRACHE","INFO","SPIELSTÄNDE"},
        new[]{"INICIO","AJUSTES","ARCHIVOS","IDIOMA","ACERCA DE","PARTIDAS"}, new[]{"HOME","IMPOSTAZIONI","FILE","LINGUA","INFO","SALVATAGGI"},
        new[]{"ホーム","設定","ファイル","言語","情報","セーブ"}, new[]{"홈","설정","파일","언어","정보","세이브"} };
    string ver = "2.1.2";
    bool preferences;
    bool reduceMotion;
    bool sidebarTarget;
    int lastMain = 0, sidebarPhase = 0;
    float sidebarOffset = 0f;
    long lastPulse;
    TacticalButton[] nav = new TacticalButton[6];
    TacticalButton[] gfx = new TacticalButton[10];
    /// <summary>
    /// gfxLabels, gfxOptions, values and dirty are parallel arrays over the ten graphics options.
    /// values[i] is an index into gfxOptions[i], not a raw setting value.
    /// </summary>
    string[] gfxLabels = { "PRESET GRÁFICO", "RESOLUÇÃO INTERNA", "MSAA", "ANISOTRÓPICO", "QUADROS", "JANELA DO JOGO", "VSYNC", "SHADERS ANTECIPADOS",
        "TEXTURAS HD / CACHE", "PROPORÇÃO" };
    string[][] gfxOptions = { new[]{"CUSTOM","GAMECUBE","NEXT GEN","PSX HD","VANILLA HD"}, new[]{"JANELA","480p","960p","1440p","2160p / 4K"},
        new[]{"OFF","2x","4x","8x BETA"}, new[]{"OFF","2x","4x","8x","16x"}, new[]{"NATIVO / 30","60 FPS"}, new[]{"AUTO","1280x720","1920x1080","2560x1440","3840x2160","TELA CHEIA"},
        new[]{"OFF","ON"}, new[]{"OFF","ON"}, new[]{"OFF","ON"}, new[]{"4:3","16:9","JANELA"} };
    /// <summary>
    /// Default option indices, used until LoadGraphics replaces them from settings.ini.
    /// </summary>
    int[] values = { 0, 4, 2, 4, 1, 0, 1, 1, 1, 1 };
    /// <summary>
    /// Marks the options the user has changed since the last launch. GraphicsArgs sends only these,
    /// and StartGame clears them after launching.
    /// </summary>
    bool[] dirty = new bool[10];
    /// <summary>
    /// The logical (unscaled) rectangle of each button created by Btn. Relayout maps these to
    /// pixels whenever the client size changes.
    /// </summary>
    Dictionary<Control, Rectangle> logical = new Dictionary<Control, Rectangle>();
    /// <summary>
    /// The stamp of the state last rendered into overlayCache. Setting it to "" forces the next
    /// paint to redraw the overlay.
    /// </summary>
    string overlayKey = "";
    /// <summary>
    /// The last reel frame version seen by the timer. A change means a new backdrop frame and
    /// triggers a repaint.
    /// </summary>
    int reelSeen = -1;
    ToolTip hints = new ToolTip();
    /// <summary>
    /// Returns every sidebar button. The sidebar slide moves all of them together, and hidden ones
    /// are skipped by the caller.
    /// </summary>
    TacticalButton[] SideItems() {
        return new[] { nav[0], nav[1], nav[2], nav[3], nav[4], nav[5], exitNav, backNav, renderNav, audioNav, motionNav };
    }
    /// <summary>
    /// Refuses a request that matches the current state, and any request while a slide-out (phase
    /// 1) is running. With motion enabled, phase 1 slides the old items out, and the timer then
    /// calls ApplySidebar, which starts the phase 2 slide-in.
    /// </summary>
    void SwitchSidebar(bool show) {
        if (preferences == show || sidebarPhase == 1) return;
        sidebarTarget = show; PlaySound(false);
        if (reduceMotion) ApplySidebar(show); else { sidebarPhase = 1; sidebarTransition.Restart(); }
    }
    /// <summary>
    /// Remembers the main section when entering preferences and restores it on leaving. Example:
    /// from saves (section 7), opening settings stores lastMain=7 and shows section 1, and going
    /// back returns to 7. With reduced motion the phase ends at 0 instead of 2.
    /// </summary>
    void ApplySidebar(bool show) {
        if (show) lastMain = section;
        preferences = show;
        section = show ? 1 : lastMain;
        sidebarPhase = reduceMotion ? 0 : 2;
        sidebarTransition.Restart(); transition.Restart(); RefreshSection();
    }
    /// <summary>
    /// Flips launcher sounds, mirrors the state to UiSound and the speaker icon, and persists it as
    /// ui_sound in the profile's launcher.ini. The click plays only after unmuting.
    /// </summary>
    void ToggleSound() { sound = !sound; UiSound.Muted = !sound; Lang.SetIni(profDir, "ui_sound", sound ? "1" : "0"); soundButton.Muted = !sound;
        soundButton.AccessibleName = sound ? "Silenciar sons" : "Ativar sons";
        soundButton.Invalidate(); if (sound) PlaySound(false); RefreshSection(); }
    /// <summary>
    /// Persists ui_motion as "0" when motion is reduced, so the key records whether animation is
    /// on. The constructor reads ui_motion=0 back as reduceMotion.
    /// </summary>
    void ToggleMotion() { reduceMotion = !reduceMotion; Lang.SetIni(profDir, "ui_motion", reduceMotion ? "0" : "1"); if (reduceMotion) { play.Pulse = 0f; play.Invalidate(); } RefreshSection(); }
    /// <summary>
    /// Maps the section to the logical y of its sidebar button, which the highlight eases toward.
    /// In preferences: language 193, graphics 241, sound 289, motion 337, about 385. In the main
    /// sidebar: files 253, saves 313, and 193 (home) otherwise.
    /// </summary>
    float SelectedRow() { return preferences ? (section == 3 ? 193 : section == 5 ? 289 : section == 6 ? 337 : section == 4 ? 385 : 241) :
        (section == 2 ? 253 : section == 7 ? 313 : 193); }
    /// <summary>
    /// Loads each sound on first use and caches it. Any playback or load failure is swallowed so a
    /// missing sound never interrupts navigation.
    /// </summary>
    void PlaySound(bool back = false) { if (!sound) return; try { if (back && backSound == null) backSound = Audio("ui_exit.wav");
        if (!back && clickSound == null) clickSound = Audio("ui_cursor.wav"); var p = back ? backSound : clickSound; if (p != null) p.Play(); } catch { } }
    /// <summary>
    /// Returns null when the embedded resource is absent or cannot be loaded. PlaySound then plays
    /// nothing.
    /// </summary>
    System.Media.SoundPlayer Audio(string name) { try { var s = LauncherArt.Open(name); if (s == null) return null; var p = new System.Media.SoundPlayer(s); p.Load(); return p; } catch { return null; } }
    string[] codes = { "pt-br", "en", "fr", "de", "es", "it", "ja", "ko" };
    string[] languageNames = { "PORTUGUÊS BR", "ENGLISH", "FRANÇAIS", "DEUTSCH", "ESPAÑOL", "ITALIANO", "日本語", "한국어" };
    /// <summary>
    /// Maps a locale index to its cover-art edition. -1 means there is no edition for that
    /// language, and PickLocale falls back to InstalledArt().
    /// </summary>
    int[] editions = { -1, 0, 1, 2, 3, 4, 5, -1 };
    bool sound = true;
    TacticalButton[] languages = new TacticalButton[8];
    TacticalButton[] firstLang = new TacticalButton[8];
    int locale;
    /// <summary>
    /// Edition index of the cover and manual currently shown. Art resource names are built from it,
    /// such as art + "-front".
    /// </summary>
    int art;
    int page;
    bool manual;
    bool turning;
    /// <summary>
    /// Cover rotation in degrees. Dragging moves targetAngle, and the timer eases angle toward it.
    /// </summary>
    float angle, targetAngle;
    int lastX;
    TacticalButton exitNav, backNav, renderNav, audioNav, motionNav, soundPref, motionPref, maxButton;
    TacticalButton dx, vk, play, open, close, min;
    TacticalButton manualButton, previous, next, soundButton, updateBtn;
    bool askLang;
    string profDir;
    System.Media.SoundPlayer clickSound, backSound;
    UpdateManifest pendingUpdate;
    bool updating;
    SnakeReel reel;
    bool gfxChanged;
    /// <summary>
    /// Letterbox offsets in client pixels that center the scaled canvas when the window's aspect
    /// ratio differs from 1120:680.
    /// </summary>
    float ox, oy;
    float sceneTime;
    bool maximized;
    Image[] snakeFrames;
    Scene scene;
    long lastScene;
    bool artReady;
    Bitmap overlayCache;
    /// <summary>
    /// The last known normal-state bounds. They are captured before maximizing and reapplied after
    /// a restore, because the system's own restore can land on different bounds.
    /// </summary>
    Rectangle exactNormal;
    /// <summary>
    /// Set while a restore is in flight so OnLocationChanged does not overwrite exactNormal with
    /// intermediate positions.
    /// </summary>
    bool pendingRestore;
    const int WM_SYSCOMMAND = 0x0112;
    const int SC_MINIMIZE = 0xF020, SC_MAXIMIZE = 0xF030, SC_RESTORE = 0xF120, SC_CLOSE = 0xF060;
    [DllImport("user32.dll")] static extern IntPtr SendMessage(IntPtr hwnd, int msg, IntPtr w, IntPtr l);
    protected override CreateParams CreateParams {
        // ORs fixed style bits onto the base style of the borderless form. The WM_NCCALCSIZE
        // branch in WndProc still makes the whole window client area.
        get { var p = base.CreateParams; p.Style = p.Style | 0x00CF0000; return p; }
    }
    protected override void WndProc(ref Message m) {
        if (m.Msg == 0x0083) { // WM_NCCALCSIZE: janela sem área não-cliente.
            // When WParam is nonzero, LParam points to a structure whose first rectangle becomes
            // the client area. Writing the monitor's working area there keeps the maximized window
            // inside it.
            if (m.WParam != IntPtr.Zero && WindowState == FormWindowState.Maximized) {
                // Maximizado: a área cliente ocupa exatamente a área de trabalho do monitor.
                var wa = Screen.FromHandle(Handle).WorkingArea;
                Marshal.StructureToPtr(new NativeRect { Left = wa.Left, Top = wa.Top,
                    Right = wa.Right, Bottom = wa.Bottom }, m.LParam, false);
            }
            // Returning zero without calling the base removes the non-client frame in every window
            // state.
            m.Result = IntPtr.Zero; return;
        }
        if (m.Msg == 0x0084 && IsHandleCreated) {
            // WM_NCHITTEST: bordas de 8px redimensionam; a faixa do título arrasta a janela.
            long l = m.LParam.ToInt64(); var p = PointToClient(new Point((short)(l & 0xFFFF), (short)((l >> 16) & 0xFFFF)));
            // b is the resize border in pixels. h starts as 1, which is the plain client hit code
            // used when no edge or caption rule matches.
            int b = 8, h = 1;
            // Resize edges apply only in the normal state, so a maximized window cannot be resized
            // from its edges.
            if (WindowState == FormWindowState.Normal) {
                bool left = p.X < b, right = p.X >= ClientSize.Width - b, top = p.Y < b, bottom = p.Y >= ClientSize.Height - b;
                h = top ? (left ? 13 /*HTTOPLEFT*/ : right ? 14 /*HTTOPRIGHT*/ : 12 /*HTTOP*/)
                    : bottom ? (left ? 16 /*HTBOTTOMLEFT*/ : right ? 17 /*HTBOTTOMRIGHT*/ : 15 /*HTBOTTOM*/)
                    : left ? 10 /*HTLEFT*/ : right ? 11 /*HTRIGHT*/ : 1;
            }
            // Points in the 54-unit header band that lie left of logical x=930 report the caption
            // code, so dragging there moves the window. The window buttons start at 936, so they
            // still receive clicks. Example: at k=1 and ox=oy=0, the point (500,20) returns 2.
            if (h == 1 && p.Y >= oy && p.Y < oy + 54f * k && p.X < ox + 930f * k) h = 2;
            m.Result = (IntPtr)h; return;
        }
        if (m.Msg == WM_SYSCOMMAND) {
            Trace("WM_SYSCOMMAND " + ((int)m.WParam & 0xFFF0).ToString("X"));
            // The low four bits of a system command's WParam are masked off before it is compared
            // with the SC_ values.
            int cmd = (int)m.WParam & 0xFFF0;
            // Captures the exact normal bounds just before a maximize, while they are still the
            // normal ones.
            if (cmd == SC_MAXIMIZE && WindowState == FormWindowState.Normal) exactNormal = Bounds;
            if (cmd == SC_RESTORE && WindowState == FormWindowState.Maximized && exactNormal.Width > 0) {
                // Lets the system restore first, then queues the reapply of exactNormal. The
                // queued call runs after the restore has finished moving the window.
                pendingRestore = true; base.WndProc(ref m);
                // O Windows finaliza Restore depois do comando; reafirma o Bounds exato.
                if (!IsDisposed && IsHandleCreated) BeginInvoke(new Action(() => {
                    if (!IsDisposed && WindowState == FormWindowState.Normal) { Bounds = exactNormal; pendingRestore = false; Relayout(); }
                }));
                return;
            }
        }
        base.WndProc(ref m);
    }
    /// <summary>
    /// Routes maximize and restore through WM_SYSCOMMAND so they pass through the bounds
    /// bookkeeping in WndProc.
    /// </summary>
    void Sys(int cmd) { Trace("Sys " + cmd.ToString("X")); SendMessage(Handle, WM_SYSCOMMAND, (IntPtr)cmd, IntPtr.Zero); Trace("Sys volta"); }
    public static void TraceS(string t) { Trace(t); }
    /// <summary>
    /// Writes only when MGSTT_CLOSE_TRACE is "1". Lines are appended with a millisecond timestamp
    /// to a file in the temp folder, and write errors are ignored.
    /// </summary>
    static void Trace(string t) { if (Environment.GetEnvironmentVariable("MGSTT_CLOSE_TRACE")=="1") { try {
        System.IO.File.AppendAllText(System.IO.Path.Combine(System.IO.Path.GetTempPath(),"mgstt-close-trace.txt"),
            DateTime.Now.ToString("HH:mm:ss.fff")+" "+t+"\r\n");} catch {} } }
    void ToggleMax() { Sys(WindowState == FormWindowState.Maximized ? SC_RESTORE : SC_MAXIMIZE); }
    /// <summary>
    /// Creates a button at scaled pixel coordinates and records its logical rectangle, so Relayout
    /// can move it later. The font starts at 10 pt scaled by k, with a floor of 8 pt.
    /// </summary>
    TacticalButton Btn(string text, int x, int y, int w, int h, Action action) {
        var b = new TacticalButton { Text = text, Location = new Point((int)(x * k), (int)(y * k)), Size = new Size((int)(w * k), (int)(h * k)),
            Font = new Font("Segoe UI Semibold", Math.Max(8f, 10 * k), FontStyle.Regular, GraphicsUnit.Point), AccessibleName = text };
        b.Click += (s,e) => action(); Controls.Add(b); logical[b] = new Rectangle(x, y, w, h); return b;
    }
    Point drag;
    protected override void OnLocationChanged(EventArgs e) {
        base.OnLocationChanged(e);
        // Records normal bounds on every move, but not during construction (maxButton is null
        // then), while maximized, or while a restore is still settling.
        if (maxButton != null && WindowState == FormWindowState.Normal && !pendingRestore && !maximized)
            exactNormal = Bounds;
    }
    protected override void OnResize(EventArgs e) {
        base.OnResize(e);
        // The null checks skip resize events raised while the constructor is still creating
        // buttons. Minimizing is ignored so a zero-size client never reaches Relayout.
        if (maxButton == null || play == null || WindowState == FormWindowState.Minimized) return;
        maximized = WindowState == FormWindowState.Maximized; maxButton.Text = maximized ? "❐" : "□"; Relayout();
    }
    /// <summary>
    /// k is the smaller of the width and height ratios, with a floor of 0.25. The leftover space is
    /// split evenly into ox/oy. Example: a 1400x680 client gives k=min(1.25,1)=1, ox=140, oy=0.
    /// </summary>
    void Relayout() {
        if (logical.Count == 0) return;
        float old = k;
        k = Math.Max(0.25f, Math.Min(ClientSize.Width / (float)W, ClientSize.Height / (float)H));
        ox = (ClientSize.Width - W * k) * 0.5f; oy = (ClientSize.Height - H * k) * 0.5f;
        foreach (KeyValuePair<Control,Rectangle> it in logical) {
            Rectangle r = it.Value; Control c = it.Key;
            c.SetBounds((int)(ox + r.X * k), (int)(oy + r.Y * k), (int)(r.Width * k), (int)(r.Height * k));
            // Fonts are rebuilt only when k moved by more than 0.015, which avoids recreating
            // fonts on tiny resizes. Buttons sized by Small rescale from their stored size, and
            // their floor is 6.5 pt instead of 8.
            if (Math.Abs(old - k) > 0.015f) { var f = c.Font; float pt; if (!fontPt.TryGetValue(c, out pt)) pt = 10f;
                c.Font = new Font("Segoe UI Semibold", Math.Max(pt < 10f ? 6.5f : 8f, pt * k)); f.Dispose(); }
        }
        // The play button's circular shape depends on its size, so it is rebuilt after every
        // reposition.
        play.ShapeCircle();
        Invalidate();
    }
    protected override bool ShowWithoutActivation { get { return offscreen || base.ShowWithoutActivation; } }
    protected override void OnShown(EventArgs e) {
        base.OnShown(e);
        // With MGSTT_OFFSCREEN set, the window is parked far off-screen and hidden from the
        // taskbar, while it still paints for snapshots.
        if (offscreen) { Location = new Point(-6000, -6000); ShowInTaskbar = false; }
        string savesTest = Environment.GetEnvironmentVariable("MGSTT_SAVES_TEST");
        // Test hooks. MGSTT_SAVES_TEST="aba" opens the saves section. Any other value is read as a
        // semicolon-separated file list, and MGSTT_SAVES_NOW=1 imports the selected saves at once.
        if (savesTest == "aba") BeginInvoke(new Action(() => ChangeSection(7)));
        else if (!string.IsNullOrEmpty(savesTest)) BeginInvoke(new Action(() =>
            LoadSaves(savesTest.Split(';'), Environment.GetEnvironmentVariable("MGSTT_SAVES_NOW") == "1")));
        string snap = Environment.GetEnvironmentVariable("MGSTT_SNAPSHOT");
        if (string.IsNullOrEmpty(snap)) return;
        int n = 0;
        // The first snapshot is taken after 4 s, and each later one 700 ms after the previous.
        // After two PNG files named snap-0 and snap-1 the window closes.
        var t = new System.Windows.Forms.Timer { Interval = 4000 };
        t.Tick += (s, a) => {
            t.Interval = 700;
            try { using (var b = new Bitmap(this.Width, this.Height)) { DrawToBitmap(b, new Rectangle(0, 0, this.Width, this.Height));
                    b.Save(snap + "-" + n + ".png"); } } catch { }
            if (++n >= 2) { t.Stop(); Close(); }
        };
        t.Start();
    }
    bool snapDone, snapping;
    protected override void OnFormClosing(FormClosingEventArgs e) {
        Trace("Closing reason=" + e.CloseReason + " cancel=" + e.Cancel + " snapDone=" + snapDone + " snapping=" + snapping);
        // The first user close, or any close when MGSTT_SNAP_FRAMES is set, is cancelled so
        // SnapClose can run its closing animation. Its callback sets snapDone and calls Close
        // again, and that second call passes straight through.
        if (!snapDone && (e.CloseReason == CloseReason.UserClosing
            || Environment.GetEnvironmentVariable("MGSTT_SNAP_FRAMES") != null) && SnapClose.Enabled) {
            // A second close that arrives while the animation is running is let through
            // immediately rather than cancelled again.
            if (snapping) { snapDone = true; base.OnFormClosing(e); return; }
            e.Cancel = true; snapping = true;
            // The timer and the reel are stopped so they do not repaint over the closing
            // animation.
            try { motion.Stop(); } catch { } if (reel != null) reel.Paused = true;
            BeginInvoke(new Action(() => SnapClose.Run(this, () => { snapDone = true; try { Close(); } catch { } }))); return;
        }
        base.OnFormClosing(e);
    }
    protected override void OnFormClosed(FormClosedEventArgs e) {
        Trace("Closed");
        // The reel is disposed here because Dispose below does not release it.
        if (reel != null) reel.Dispose();
        if (scene != null) scene.Dispose();
        base.OnFormClosed(e);
    }
    /// <summary>
    /// Pixel rectangle of the backdrop band between the 54-unit header and the footer at logical
    /// 625, which is 571 units tall.
    /// </summary>
    Rectangle ReelRect() {
        return new Rectangle((int)Math.Round(ox), (int)Math.Round(oy + 54f * k),
            (int)Math.Round(W * k), (int)Math.Round(571f * k));
    }
    static readonly bool reelOld = Environment.GetEnvironmentVariable("MGSTT_REEL_OLD") == "1";
    static readonly bool paintProf = Environment.GetEnvironmentVariable("MGSTT_PAINT_PROF") == "1";
    // Sob o Mono, SourceCopy no buffer duplo apaga o quadro inteiro da tela (ver PaintAll).
    static readonly bool mono = Type.GetType("Mono.Runtime") != null;
    Bitmap baseCache;
    Size baseSize;
    /// <summary>
    /// The gradient base is rebuilt only when the client size changes. ox, oy and k are derived
    /// from that size, so the cached bitmap stays valid until then.
    /// </summary>
    void EnsureBase() {
        var sz = ClientSize;
        if (baseCache != null && baseSize == sz) return;
        if (baseCache != null) baseCache.Dispose();
        baseSize = sz;
        // Premultiplied ARGB is used because PaintAll copies this bitmap every frame with
        // SourceCopy.
        baseCache = new Bitmap(Math.Max(1, sz.Width), Math.Max(1, sz.Height), PixelFormat.Format32bppPArgb);
        using (Graphics g = Graphics.FromImage(baseCache)) {
            g.Clear(bg);
            g.TranslateTransform(ox, oy); g.ScaleTransform(k, k);
            using (var fillBrush = new LinearGradientBrush(new Rectangle(0,0,W,H),
                Color.FromArgb(19,34,39), bg, 28)) g.FillRectangle(fillBrush, 0,0,W,H);
        }
    }
    Image motionFrame;
    string[] motionResources;
    int motionIndex = -1;
    /// <summary>
    /// Used when no reel exists. The integer part of sceneTime steps through frames 0,1,2,1 in a
    /// ping-pong loop, and the fractional part blends in the next frame with alpha. Example:
    /// sceneTime 2.3 gives index 2, draws frame 2, then frame 1 at 30% alpha. index+1 reaches at
    /// most 4, and source has five entries.
    /// </summary>
    void DrawSnakeBackdrop(Graphics g) {
        if (snakeFrames == null || snakeFrames[0] == null) return;
        int index = reduceMotion ? 0 : (int)sceneTime % 4;
        int[] source = { 0, 1, 2, 1, 0 };
        float mix = reduceMotion ? 0f : sceneTime - (int)sceneTime;
        Rectangle r = new Rectangle(0, 54, W, 571);
        g.DrawImage(snakeFrames[source[index]], r);
        if (mix > 0.01f) using (var a = new ImageAttributes()) { var m = new ColorMatrix();
            m.Matrix33 = mix; a.SetColorMatrix(m); var img = snakeFrames[source[index + 1]];
            g.DrawImage(img, r, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, a); }
        // A translucent dark wash over the frames keeps the overlay text readable. The reel is
        // created with the same tint.
        Fill(g, r, Color.FromArgb(108, 7, 16, 19));
    }
    /// <summary>
    /// Steps at four frames per second, wrapping over the resource list. An image is loaded and the
    /// previous one disposed only when the index changes. Example: at 2.6 s with 10 resources,
    /// (int)(10.4) % 10 = 0.
    /// </summary>
    void AdvanceNativeMotion(double seconds) {
        if (motionResources == null || motionResources.Length < 2) return;
        int index = reduceMotion ? 0 : (int)(seconds * 4.0) % motionResources.Length;
        if (index == motionIndex) return; var next = LoadArt(motionResources[index]); if (next == null) return;
        if (motionFrame != null) motionFrame.Dispose(); motionFrame = next; motionIndex = index;
    }
    /// <summary>
    /// Draws 26 bars whose heights (3 to 15 units) and alpha (95 to 195) follow sine and cosine
    /// waves over sceneTime. Reduced motion fixes every bar at 30%.
    /// </summary>
    void Radio(Graphics g, float x, float y) {
        T(g, "SIGNAL / LOCAL", x, y, 9, muted, FontStyle.Regular, "Consolas");
        for (int i = 0; i < 26; i++) {
            float h = reduceMotion ? 0.3f : (float)Math.Abs(Math.Sin(i * .62 + sceneTime * 1.9) * Math.Cos(i * .29 - sceneTime));
            float hh = 3f + 12f * h;
            Fill(g, new RectangleF(x + i * 4, y + 21f - hh / 2, 2f, hh), Color.FromArgb(95 + (int)(100 * h), 107, 201, 186));
        }
    }
    string statusShown = "", statusPrev = "";
    Color statusColor, statusPrevColor;
    Stopwatch statusClock = Stopwatch.StartNew();
    /// <summary>
    /// The first matching state wins: updating, running, update available, checking, preview, not
    /// installed, ready. The tone and the progress-bar mode come from the same branch.
    /// </summary>
    void DrawStatus(Graphics g) {
        string statusTitle;
        Color statusTone;
        bool progressive = false;
        // The checking label appears only after 250 ms, so quick checks do not flash it.
        bool checkingVisual = checking && checkClock.ElapsedMilliseconds > 250;
        if (updating) { statusTitle = Lang.S("ATUALIZANDO"); statusTone = amber; progressive = true; }
        else if (running) { statusTitle = Lang.S("JOGO EM EXECUÇÃO"); statusTone = teal; }
        else if (pendingUpdate != null) { statusTitle = Lang.F("ATUALIZAÇÃO {0}", pendingUpdate.version); statusTone = amber; }
        else if (checkingVisual) { statusTitle = Lang.S("VERIFICANDO ATUALIZAÇÕES"); statusTone = teal; progressive = true; }
        else if (preview) { statusTitle = Lang.S("MODO PRÉVIA"); statusTone = amber; }
        else if (installation == null) { statusTitle = Lang.S("NÃO INSTALADO"); statusTone = red; }
        else { statusTitle = Lang.S("PRONTO PARA JOGAR"); statusTone = teal; }

        // A new title moves the old one to statusPrev and restarts statusClock, which drives the
        // cross-fade further down.
        if (statusTitle != statusShown) { statusPrev = statusShown; statusPrevColor = statusColor;
            statusShown = statusTitle; statusColor = statusTone; statusClock.Restart(); }
        bool still = reduceMotion;
        float time = (float)pulseClock.Elapsed.TotalSeconds;
        Panel(g, new Rectangle(27, 500, 217, 59), Color.FromArgb(17, 30, 35));
        Fill(g, new RectangleF(27, 500, 217, 2f), Color.FromArgb(63, 101, 102));
        // Clipping keeps the sweep, pulse and progress effects inside the status card.
        var oldClip = g.Clip; g.SetClip(new Rectangle(28, 500, 216, 59));
        if (!still) {
            // A 70-unit highlight sweeps across the card's top edge from x=-43 to x=314, repeating
            // about every 2.4 s (1/0.42).
            float sweep = -43f + (float)((time * 0.42) % 1.0) * 357f;
            using (var sweepBrush = new LinearGradientBrush(new RectangleF(sweep, 500, 70, 2),
                Color.FromArgb(0, statusTone), Color.FromArgb(230, statusTone), 0f)) {
                sweepBrush.WrapMode = WrapMode.TileFlipX;
                g.FillRectangle(sweepBrush, sweep, 500, 70, 2);
            }
        }
        T(g, Lang.S("STATUS DO SISTEMA"), 39, 508, 10, muted, FontStyle.Regular, "Consolas");
        float cx = 43.5f, cy = 535.5f;
        if (!still) {
            // A ring grows from radius 3.5 to 10 every 1.6 s. Its alpha falls quadratically, so it
            // fades faster near the end.
            float p = (time % 1.6f) / 1.6f; float cr = 3.5f + 6.5f * p;
            using (var pen = new Pen(Color.FromArgb((int)(170 * (1 - p) * (1 - p)), statusTone), 1.4f))
                g.DrawEllipse(pen, cx - cr, cy - cr, cr * 2, cr * 2);
        }
        // The dot's brightness oscillates between 44% and 100%.
        float beat = still ? 1f : 0.72f + 0.28f * (float)Math.Sin(time * 3.1);
        using (var b = new SolidBrush(Color.FromArgb((int)(255 * beat), statusTone)))
            g.FillEllipse(b, cx - 3.5f, cy - 3.5f, 7, 7);
        // Troca: título sai para cima e entra de baixo.
        float age = still ? 1f : Math.Min(1f, statusClock.ElapsedMilliseconds / 340f);
        // Cubic ease-out over 340 ms. Example: halfway (age 0.5) the label has covered 1-0.125 =
        // 87.5% of its move.
        float eased = 1f - (1f - age) * (1f - age) * (1f - age);
        // The previous title rises 9 units and fades out while the new one rises from 9 units
        // below and fades in.
        if (eased < 1f && statusPrev.Length > 0) StatusLabel(g, statusPrev, 527f - 9f * eased, (int)(255 * (1 - eased)));
        StatusLabel(g, statusTitle, 527f + 9f * (1 - eased), (int)(255 * eased));
        if (progressive && !still) {
            Fill(g, new RectangleF(54, 550, 178, 2), Color.FromArgb(40, statusTone));
            // The moving segment's left edge runs from x=14 to x=232, repeating about every 1.1 s.
            // The fill below clamps it to the track from 54 to 232.
            float seg = (float)((time * .90) % 1.0), sx = 54 + seg * 218 - 40;
            // tile em flip: linear gradient nao clampa fora do retangulo, e 1px de barra sujava o card
            using (var w = new LinearGradientBrush(new RectangleF(sx, 549, 40, 4), Color.FromArgb(0, statusTone),
                          Color.FromArgb(240, statusTone), 0f)) { w.WrapMode = WrapMode.TileFlipX;
                // The width is the overlap of the segment [sx, sx+40] with the track [54, 232].
                // Example: sx=20 draws from 54 with width min(232,60)-54 = 6.
                g.FillRectangle(w, Math.Max(54, sx), 549, Math.Max(0, Math.Min(232, sx + 40) - Math.Max(54, sx)), 4); }
        } else {
            string foot = "v"+ver + (installation != null ? "  ·  " + installation.region : "");
            // The VERIFICAR hint appears only when CanCheck allows a check. A click is caught by
            // MouseDown through StatusRect.
            if (CanCheck()) foot += "  ·  " + Lang.S("VERIFICAR") + " ›";   // hit-test vive em StatusRect()
            T(g, foot, 54, 546, 9, muted, FontStyle.Regular, "Consolas");
        }
        g.Clip = oldClip;
    }
    /// <summary>
    /// A label wider than 182 units at 14 px is shrunk in proportion, down to 9 px. Example: width
    /// 260 gives 14*182/260 ≈ 9.8 px. The y shift keeps smaller text near the original baseline.
    /// </summary>
    void StatusLabel(Graphics g, string s, float y, int alpha) {
        if (alpha <= 0) return;
        float size = 14f;
        using (var f = new Font("Segoe UI", size, FontStyle.Bold, GraphicsUnit.Pixel)) {
            float w = g.MeasureString(s, f, PointF.Empty, StringFormat.GenericTypographic).Width;
            if (w > 182f) size = Math.Max(9f, size * 182f / w);
        }
        T(g, s, 54, y + (14f - size) * 0.6f, size, Color.FromArgb(Math.Min(255, alpha), white), FontStyle.Bold, "Segoe UI");
    }
    /// <summary>
    /// The status card's rectangle in client pixels, used for clicks and the hand cursor.
    /// </summary>
    Rectangle StatusRect() { return new Rectangle((int)(ox + 27 * k), (int)(oy + 500 * k), (int)(217 * k), (int)(59 * k)); }
    bool checking = false;
    Stopwatch checkClock = new Stopwatch();
    /// <summary>
    /// A check is allowed only with an installation, outside preview, with no check, update or game
    /// running, no update already found, and Updater enabled.
    /// </summary>
    bool CanCheck() { return !preview && installation != null && !checking && !updating && !running && pendingUpdate == null && Updater.Enabled; }
    void ForceUpdateCheck() {
        if (!CanCheck()) return; PlaySound(false); RunUpdateCheck(true);
    }
    /// <summary>
    /// The continuation runs off the UI thread and hands its result back through BeginInvoke. A
    /// faulted or cancelled task counts as no update. The "no new update" message is shown only for
    /// a check the user asked for.
    /// </summary>
    void RunUpdateCheck(bool force) {
        checking = true;
        checkClock.Restart();
        Invalidate();
        Updater.CheckAsync(Core.Root, force).ContinueWith(t => {
            // If the form was closed during the check, the result is dropped. The catch covers
            // BeginInvoke failing on a handle that is being destroyed.
            try { if (IsDisposed || !IsHandleCreated) return;
            BeginInvoke(new Action(() => { checking = false;
                var m = t.Status == System.Threading.Tasks.TaskStatus.RanToCompletion ? t.Result : null;
                if (m != null) { pendingUpdate = m; message = Lang.F("ATUALIZAÇÃO {0} DISPONÍVEL", m.version);
                    UiSound.Play(UiSound.Kind.Alert); }
                else if (force) { message = Lang.S("NENHUMA ATUALIZAÇÃO NOVA"); }
                RefreshSection(); })); } catch { }
        });
    }
    /// <summary>
    /// Before the automatic startup check, a leftover update backup folder under the root is
    /// deleted. Any failure is ignored.
    /// </summary>
    void StartUpdateCheck() {
        if (preview || installation == null) return;
        try { string stale = Path.Combine(Core.Root, "update", "backup"); if (Directory.Exists(stale)) Directory.Delete(stale, true); } catch { }
        RunUpdateCheck(false);
    }
    /// <summary>
    /// Accepts only the first choice while the first-run picker is open. The picked code is
    /// persisted as ui_language.
    /// </summary>
    void ChooseFirstLanguage(int j) {
        if (!askLang) return; askLang = false; PickLocale(j); Lang.SetIni(profDir, "ui_language", codes[j]);
        UiSound.Play(UiSound.Kind.Choose);
        RefreshSection();
    }
    /// <summary>
    /// Updater.Apply runs on the thread pool. Progress text and percentage are marshalled to the UI
    /// as they arrive. The task's string result is an error message, or null for success.
    /// </summary>
    void ApplyUpdate() {
        if (pendingUpdate == null || updating || installation == null) return;
        if (running) { message = Lang.S("FECHE O JOGO ANTES DE ATUALIZAR"); Invalidate(); return; }
        updating = true; RefreshSection();
        // The update and installation are copied to locals because the background task must not
        // read fields the UI thread may change.
        var m = pendingUpdate; var inst = installation;
        System.Threading.Tasks.Task.Run(() => Updater.Apply(Core.Root, inst, m, (f, txt) => {
            try { BeginInvoke(new Action(() => { message = Lang.Phase(txt).ToUpperInvariant() + "  " + (int)(f * 100) + "%"; Invalidate(); })); } catch { }
        })).ContinueWith(t => { try { BeginInvoke(new Action(() => {
            updating = false;
            string err = t.IsFaulted ? Core.Friendly(t.Exception.GetBaseException()) : t.Result;
            if (err != null) { message = Lang.S(err).ToUpperInvariant(); RefreshSection(); }
            else { message = Lang.F("ATUALIZADO PARA {0}: REINICIANDO", m.version); UiSound.Play(UiSound.Kind.Choose);
                Invalidate();
                try { Process.Start(new ProcessStartInfo(Path.Combine(Core.Root, "MGSTT.exe")) { WorkingDirectory = Core.Root, UseShellExecute = true }); } catch { }
                snapDone = true;
                Close(); }
        })); } catch { } });
    }
    /// <summary>
    /// Ignored in preview, without an installation, or while the game is already running. running
    /// is set before launching, so repeated clicks are blocked.
    /// </summary>
    void StartGame() {
        if (preview || installation == null || running) return;
        running = true; RefreshSection();
        try {
            // Only window sizes 1 to 4 are passed as text. AUTO (0) and fullscreen (5) pass "",
            // and fullscreen reaches the game through GraphicsArgs instead.
            string window = values[5] > 0 && values[5] < 5 ? gfxOptions[5][values[5]] : "";
            // Guarda a janela escolhida para a próxima leitura das configurações.
            Lang.SetIni(profDir, "launcher_window", values[5].ToString());
            UiSound.Play(UiSound.Kind.Launch);
            // Graphics arguments are sent only when an option changed since the last launch. The
            // dirty flags are then cleared, so the next launch sends only new changes.
            var process = Core.Launch(installation, backend == 0 ? "1" : "2", gfxChanged ? GraphicsArgs() : "", window, codes[locale]);
            gfxChanged = false; Array.Clear(dirty, 0, dirty.Length);
            // On game exit, settings.ini is read again so the options page reflects changes made
            // inside the game; a language changed there goes through PickLocale, as a click would.
            // InvalidOperationException from a closing form is ignored.
            process.Exited += (s, e) => { try { if (!IsDisposed && IsHandleCreated) BeginInvoke(new Action(() => {
                running = false; message = "JOGO ENCERRADO"; LoadGraphics(); if (codes[locale] != Lang.Code) PickLocale(locale); else RefreshSection(); })); } catch (InvalidOperationException) { }
                process.Dispose(); };
            // Exit events are enabled after the handler is attached.
            process.EnableRaisingEvents = true; message = "OPERAÇÃO INICIADA"; Invalidate();
        } catch (Exception ex) { running = false; message = Core.Friendly(ex); RefreshSection(); }
    }
    /// <summary>
    /// Stores the button's base point size for Relayout and applies it at the current scale, with a
    /// 6.5 pt floor.
    /// </summary>
    void Small(TacticalButton b, float pt) {
        fontPt[b] = pt;
        Font f = b.Font;
        b.Font = new Font("Segoe UI Semibold", Math.Max(6.5f, pt * k)); f.Dispose();
    }
    static readonly bool offscreen = Environment.GetEnvironmentVariable("MGSTT_OFFSCREEN") == "1";
    Dictionary<Control, float> fontPt = new Dictionary<Control, float>();
    List<CardSave> found = new List<CardSave>();
    /// <summary>
    /// Kept as a function so the note is rebuilt on each paint and follows a language change made
    /// after it was set.
    /// </summary>
    Func<string> savesNote = () => "";
    string savesCardInfo = "";
    TacticalButton scanSaves, pickSaves, importSaves, savesPrev, savesNext;
    TacticalButton[] saveRows = new TacticalButton[6];
    /// <summary>
    /// savesPage is the current page of six rows.
    /// </summary>
    int savesPage, saveStamp = 0; // muda a cada redesenho do painel: invalida o overlay cache
    /// <summary>
    /// With no installation, the region letter defaults to 'E'.
    /// </summary>
    char OurRegion() { return installation != null ? SaveImport.RegionOfInstall(installation.region) : 'E'; }
    string OurCardPath() { return installation != null && profDir != null ? SaveImport.CardPath(profDir, OurRegion()) : null; }
    /// <summary>
    /// Matches processes by executable name and then by full path, excluding this process.
    /// Processes whose module cannot be read are skipped.
    /// </summary>
    bool GameOpen() {
        // Também detecta o jogo aberto fora do launcher.
        if (running) return true;
        try { string exe = Path.GetFullPath(Core.Safe(Core.Root, installation.exe)); int me = Process.GetCurrentProcess().Id;
            foreach (var p in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(installation.exe))) using (p) {
                try { if (p.Id != me && string.Equals(Path.GetFullPath(p.MainModule.FileName), exe, StringComparison.OrdinalIgnoreCase)) return true; } catch { }
            } } catch { }
        return false;
    }
    /// <summary>
    /// Pre-selects saves greedily in list order. A save is picked when it is valid, not already on
    /// the card, and its block need fits the remaining space. With an unreadable card, free starts
    /// at 56. Otherwise it is the card's free blocks minus 3, keeping one save's room spare as the
    /// import note describes.
    /// </summary>
    void MarkFitting() { // pré-seleciona o que cabe no cartão (a importação confere de novo)
        var have = new HashSet<string>(); int free = 56;
        try { bool z; var card = SaveImport.OurCard(OurCardPath(), out z);
            if (card != null) { foreach (var s in SaveImport.OurSaves(card)) have.Add(s.Name); free = SaveImport.FreeBlocks(card) - SaveImport.Reserve; }
        } catch { }
        // need is computed from the file length. Example: a 24,640-byte file gives (24640-64)/8192
        // = 3. With free=10 and four such saves, three are selected and the fourth is not (3 > 1).
        foreach (var s in found) { s.Present = have.Contains(s.Name); int need = (s.Gci.Length - SaveImport.E) / SaveImport.B;
            s.Selected = s.Ok && !s.Present && need <= free; if (s.Selected) free -= need; }
    }
    /// <summary>
    /// Shows up to six rows for the current page and hides the rest. The whole panel is hidden
    /// outside the saves section, in preferences, and during first-run language choice.
    /// </summary>
    void RefreshSaves() {
        bool visible = !preferences && section == 7 && !askLang;
        bool has = !preview && installation != null;
        scanSaves.Text = Lang.S("PROCURAR NO DOLPHIN"); pickSaves.Text = Lang.S("ESCOLHER ARQUIVO");
        scanSaves.Visible = pickSaves.Visible = importSaves.Visible = visible;
        pickSaves.Enabled = scanSaves.Enabled = has;
        int sel = found.Count(s => s.Selected && s.Ok);
        importSaves.Text = sel > 0 ? Lang.F("IMPORTAR {0} SAVES", sel) : Lang.S("IMPORTAR");
        importSaves.Enabled = has && sel > 0;
        char region = OurRegion();
        for (int i = 0; i < 6; i++) {
            int idx = savesPage * 6 + i;
            var row = saveRows[i]; row.Visible = visible && idx < found.Count;
            if (!row.Visible) continue;
            var s = found[idx];
            // Line2 is split at its first space into a title and a time. The hour is parsed as an
            // int to drop a leading zero. Example: "ABC 07:12" shows title "ABC" and time "7:12".
            string title = s.Line2, rel = "";
            int sp = s.Line2.IndexOf(' ');
            if (sp > 0) { title = s.Line2.Substring(0, sp); string date = s.Line2.Substring(sp + 1); int cl = date.IndexOf(':'), h;
                if (cl > 0 && int.TryParse(date.Substring(0, cl), out h)) rel = h + date.Substring(cl); }
            // An arrow to the installed region is shown when the save comes from another region
            // and will be converted.
            string origin = SaveImport.RegionName(s.Region) + (s.Region != region ? " → " + SaveImport.RegionName(region) : "");
            // Row markers: ✕ damaged, ✓ already on the card and not selected, ■ selected, □
            // unselected.
            row.Text = (!s.Ok ? "✕  " : s.Present && !s.Selected ? "✓  " : s.Selected ? "■  " : "□  ")
                + Lang.S("ÁREA") + " " + s.Area + "   " + title + "   " + rel + "   " + origin
                + (!s.Ok ? "   " + Err.Prefix(SaveImport.ProblemCode(s.Problem)) + Lang.S("DANIFICADO") : "");
            row.Selected = s.Selected; row.Enabled = s.Ok; row.AccessibleName = row.Text; row.Invalidate();
        }
        // Paging arrows appear only when there are more than six saves. Each is enabled only when
        // a page exists in its direction.
        savesPrev.Visible = savesNext.Visible = visible && found.Count > 6;
        savesPrev.Enabled = savesPage > 0; savesNext.Enabled = (savesPage + 1) * 6 < found.Count;
        savesCardInfo = "";
        // The card summary is blank when there is no card or it cannot be read.
        if (has) { try { bool z; var card = SaveImport.OurCard(OurCardPath(), out z);
            if (card != null) savesCardInfo = Lang.F("{0}  ·  {1} saves no cartão  ·  {2}/59 blocos livres",
                installation.region, SaveImport.OurSaves(card).Count, SaveImport.FreeBlocks(card)); } catch { } }
        // Changing saveStamp changes the overlay stamp, so every RefreshSection call also redraws
        // the cached overlay.
        saveStamp++;
    }
    /// <summary>
    /// Toggles only valid saves. Damaged rows are also disabled as buttons.
    /// </summary>
    void ToggleSave(int row) {
        int idx = savesPage * 6 + row;
        if (idx < found.Count && found[idx].Ok) { found[idx].Selected = !found[idx].Selected; PlaySound(false); RefreshSection(); }
    }
    /// <summary>
    /// With no card files found, the list is cleared and a note suggests picking a file. Otherwise
    /// the found files go through LoadSaves without importing.
    /// </summary>
    void ScanDolphin() {
        PlaySound(false);
        var paths = SaveImport.DolphinFiles();
        if (paths.Count == 0) { found.Clear(); savesNote = () => Lang.S("Nenhum cartão do Dolphin foi encontrado. Use ESCOLHER ARQUIVO."); RefreshSection(); return; }
        LoadSaves(paths.ToArray(), false);
    }
    /// <summary>
    /// Files chosen here are loaded with now=true, so any pre-selected saves are imported at once.
    /// </summary>
    void PickSaveFiles() {
        using (var d = new OpenFileDialog { Multiselect = true, Title = Lang.S("Escolha o cartão ou os saves"),
            Filter = Lang.S("Saves do GameCube") + " (*.raw;*.gci;*.gcs;*.sav)|*.raw;*.gci;*.gcs;*.sav|" + Lang.S("Todos os arquivos") + " (*.*)|*.*" })
            if (d.ShowDialog(this) == DialogResult.OK) LoadSaves(d.FileNames, true);
    }
    /// <summary>
    /// Leaves preferences immediately, without the slide, and jumps to the saves section. The list
    /// is replaced and the page reset before selection is recomputed.
    /// </summary>
    void LoadSaves(string[] files, bool now) {
        if (preview || installation == null || askLang) return;
        if (preferences) ApplySidebar(false);
        if (section != 7) { section = 7; transition.Restart(); }
        found = SaveImport.Collect(files); savesPage = 0; MarkFitting();
        if (found.Count == 0) { savesNote = () => Err.Prefix(301) + Lang.S("Nenhum save do Twin Snakes nesses arquivos."); RefreshSection(); return; }
        if (now && found.Any(s => s.Selected)) { ImportSelected(); return; }
        // The note lists each distinct problem once, with its error-code prefix.
        int nf = found.Count; var why = found.Where(x => !x.Ok).Select(x => x.Problem).Distinct().ToList();
        savesNote = () => Lang.F("{0} saves encontrados: marque os que quiser e clique em IMPORTAR.", nf)
            + string.Concat(why.Select(w => " " + Err.Prefix(SaveImport.ProblemCode(w)) + Lang.S(w)));
        RefreshSection();
    }
    /// <summary>
    /// Refuses while the game runs, inside or outside the launcher, so the card file is not written
    /// while the game may be using it.
    /// </summary>
    void ImportSelected() {
        if (preview || installation == null) return;
        if (GameOpen()) { savesNote = () => Err.Prefix(306) + Lang.S("Feche o jogo antes de importar saves."); UiSound.Play(UiSound.Kind.Alert); RefreshSection(); return; }
        var pick = found.Where(s => s.Selected && s.Ok).ToList();
        if (pick.Count == 0) { savesNote = () => Lang.S("Nenhum save marcado."); RefreshSection(); return; }
        // The note's closure captures the result counts and builds the localized summary from them
        // at paint time.
        try { var res = SaveImport.Import(profDir, OurRegion(), pick); string region = installation.region;
            savesNote = () => { var b = new List<string>();
                if (res.Added + res.Replaced > 0) b.Add(Lang.F("{0} saves convertidos para {1} e gravados no seu cartão.", res.Added + res.Replaced, region));
                if (res.Same > 0) b.Add(Lang.F("{0} já estavam no cartão.", res.Same));
                if (res.NoSpace > 0) b.Add(Err.Prefix(305) + Lang.F("{0} não couberam: o cartão tem 59 blocos, 3 por save, e sempre sobra lugar para 1 save novo.", res.NoSpace));
                if (res.Bad > 0) b.Add(Lang.F("{0} danificados ficaram de fora.", res.Bad));
                return string.Join(" ", b); };
            UiSound.Play(res.Changed ? UiSound.Kind.Choose : UiSound.Kind.Back);
        }
        catch (Exception ex) { savesNote = () => Core.Friendly(ex); UiSound.Play(UiSound.Kind.Alert); }
        // Selection is recomputed against the updated card, so imported saves now show as present.
        MarkFitting(); RefreshSection();
    }
    /// <summary>
    /// Draws text wrapped inside a box. Font sizes are in pixels so they scale with the canvas
    /// transform. A font and brush are created per call.
    /// </summary>
    void TW(Graphics g, string t, float x, float y, float w, float h, float size, Color c) { // texto com wrap
        if (string.IsNullOrEmpty(t)) return;
        using (Font f = new Font("Segoe UI", size, FontStyle.Regular, GraphicsUnit.Pixel)) using (SolidBrush b = new SolidBrush(c))
            g.DrawString(t, f, b, new RectangleF(x, y, w, h));
    }
    /// <summary>
    /// Single-line text at logical coordinates. GenericTypographic removes GDI+ padding, so x and y
    /// are the glyph origin.
    /// </summary>
    void T(Graphics g, string t, float x, float y, float size, Color c, FontStyle style = FontStyle.Regular, string face = "Segoe UI") {
        using (Font f = new Font(face, size, style, GraphicsUnit.Pixel)) using (SolidBrush b = new SolidBrush(c)) g.DrawString(t, f, b, x, y, StringFormat.GenericTypographic);
    }
    void Line(Graphics g, float x, float y, float xx, float yy, Color c) { using (Pen p = new Pen(c, 1)) g.DrawLine(p, x, y, xx, yy); }
    void Fill(Graphics g, RectangleF r, Color c) { using (SolidBrush b = new SolidBrush(c)) g.FillRectangle(b, r); }
    void Panel(Graphics g, Rectangle r, Color c) { Fill(g, r, c); using (Pen p = new Pen(Color.FromArgb(58, 76, 77))) g.DrawRectangle(p, r); }
    /// <summary>
    /// Draws three parallelogram faces (top, left, right). Each face is split into a 3x3 grid by
    /// mapping (a, b) along the edges q0→q1 and q0→q3. The insets .04 and .96 leave gaps, and alpha
    /// alternates 205/255 in a checker pattern.
    /// </summary>
    void Cube(Graphics g, float x, float y) {
        Color[] c = { Color.FromArgb(42, 218, 212), Color.FromArgb(94, 225, 126), Color.FromArgb(159, 92, 235) };
        PointF[][] faces = {
            new []{new PointF(x,y+8),new PointF(x+15,y),new PointF(x+30,y+8),new PointF(x+15,y+16)},
            new []{new PointF(x,y+8),new PointF(x+15,y+16),new PointF(x+15,y+33),new PointF(x,y+25)},
            new []{new PointF(x+15,y+16),new PointF(x+30,y+8),new PointF(x+30,y+25),new PointF(x+15,y+33)}
        };
        for (int f = 0; f < 3; f++) {
            PointF[] q = faces[f];
            for (int c2 = 0; c2 < 3; c2++) for (int r = 0; r < 3; r++) {
                // Grade isométrica 3x3 por face, com pequenas frestas entre os blocos.
                Func<float,float,PointF> map = (a, b) => new PointF(
                    q[0].X + (q[1].X-q[0].X) * a + (q[3].X-q[0].X) * b,
                    q[0].Y + (q[1].Y-q[0].Y) * a + (q[3].Y-q[0].Y) * b);
                PointF[] pts = { map((c2+.04f)/3,(r+.04f)/3), map((c2+.96f)/3,(r+.04f)/3),
                                 map((c2+.96f)/3,(r+.96f)/3), map((c2+.04f)/3,(r+.96f)/3) };
                using (SolidBrush br = new SolidBrush(Color.FromArgb(205 + ((c2+r)%2)*50, c[f]))) g.FillPolygon(br, pts);
            }
        }
    }
    /// <summary>
    /// In manual mode, a page image is drawn scaled to 408 units tall and at most 340 wide. Edition
    /// 0 has numbered page images, and the others have only a front and a back. Cover mode uses the
    /// rotation below.
    /// </summary>
    void DrawCase(Graphics g) {
        if (manual) {
            Image m = art == 0 ? manualPage : (page == 0 ? manualFront : manualBack);
            if (m != null) { float mh = 408, mw = Math.Min(340, m.Width * mh / m.Height); g.DrawImage(m, 905 - mw / 2, 101, mw, mh); }
            return;
        }
        if (cover == null) return;
        double rad = angle * Math.PI / 180.0;
        float cos = (float)Math.Cos(rad), sin = (float)Math.Sin(rad);
        // The cover is 392 units tall, and its width follows the image aspect ratio, capped at
        // 288.
        float h = 392f, w = Math.Min(288f, cover.Width * h / cover.Height);
        // The back and spine images load only once the rotation first needs them.
        if (cos < 0 && back == null) back = LoadArt(art + "-back");
        if (Math.Abs(sin) > .05f && spine == null) spine = LoadArt(art + "-spine");
        float halfW = w / 2f, depth = 15f, cx = 905f, top = 112f;
        // cos sets the face's half-width and sin the spine's width. Example: at 60° the face is
        // half its width and the spine is 15*0.866 ≈ 13 units. A negative cos (beyond 90°) shows
        // the back image.
        float dx = cos * halfW, ds = sin * depth;
        Image face = cos >= 0 ? cover : back;
        float l = cx - Math.Abs(dx), r = cx + Math.Abs(dx);
        using (SolidBrush sh = new SolidBrush(Color.FromArgb(65, 0, 0, 0))) g.FillEllipse(sh, 765, 490, 280, 29);
        if (spine != null && Math.Abs(ds) > 1) {
            float edge = sin >= 0 ? r : l, other = edge + (sin >= 0 ? Math.Abs(ds) : -Math.Abs(ds));
            float sx = Math.Min(edge, other);
            // The three points map the image to a parallelogram (upper-left, upper-right,
            // lower-left). The spine is skewed 4 units to suggest depth.
            g.DrawImage(spine, new[]{new PointF(sx, top + 4),new PointF(sx + Math.Abs(ds), top),new PointF(sx, top + h + 4)});
        }
        // l and r use the absolute width, so the back image is drawn upright rather than mirrored.
        if (face != null && r - l > 1) g.DrawImage(face, new[]{new PointF(l, top), new PointF(r, top), new PointF(l, top + h)});
        using (Pen p = new Pen(Color.FromArgb(185, 140, 163, 162))) g.DrawRectangle(p, l, top, Math.Max(1, r - l), h);
    }
    protected override void OnPaint(PaintEventArgs e) {
        // Pintura durante o fechamento ou com área inválida é ignorada.
        if (IsDisposed || Disposing || snapDone) return;
        // GDI+ argument, disposed-object and state errors during a paint are swallowed, so the
        // frame is skipped and the loop keeps running.
        try { PaintAll(e); } catch (ArgumentException) { }
        catch (System.ObjectDisposedException) { } catch (InvalidOperationException) { }
    }
    void PaintAll(PaintEventArgs e) {
        base.OnPaint(e);
        var g = e.Graphics; long t0 = paintProf ? Stopwatch.GetTimestamp() : 0;
        EnsureBase();
        // The opaque base and reel are copied without blending for speed. Blending is turned back
        // on below for the translucent layers. No Mono a base opaca é desenhada com a mistura,
        // com o mesmo resultado.
        if (!mono) g.CompositingMode = CompositingMode.SourceCopy;
        g.InterpolationMode = InterpolationMode.NearestNeighbor; g.PixelOffsetMode = PixelOffsetMode.Half;
        g.DrawImageUnscaled(baseCache, 0, 0);
        Rectangle reelRect = ReelRect();
        if (reel != null) {
            if (reel.Size != reelRect.Size) reel.Resize(reelRect.Size);
            reel.Draw(g, reelRect.Location);
        }
        g.CompositingMode = CompositingMode.SourceOver;
        // Without a reel, the canvas transform is applied temporarily to draw either the loaded
        // motion frame or the blended backdrop, then removed again.
        if (reel == null) {
            var oldGfx = g.Save();
            g.PixelOffsetMode = PixelOffsetMode.Default; g.InterpolationMode = InterpolationMode.Bilinear;
            g.TranslateTransform(ox, oy); g.ScaleTransform(k, k);
            if (motionFrame != null) {
                var dst = new Rectangle(0, 54, W, 571);
                g.DrawImage(motionFrame, dst); Fill(g, dst, Color.FromArgb(108, 7, 16, 19));
            } else { DrawSnakeBackdrop(g); }
            // Sem quadros da cobra: o fundo animado da Scene ocupa a faixa do reel.
            if (motionFrame == null && (snakeFrames == null || snakeFrames[0] == null))
                g.DrawImage((scene ?? (scene = new Scene())).Render(reelRect.Width, reelRect.Height, sceneTime, 0f), new Rectangle(0, 54, W, 571));
            g.Restore(oldGfx);
        }
        // A dark veil over the content column that decays quadratically over 280 ms after a
        // section change. Example: at 140 ms its alpha is 135*0.25 ≈ 33.
        int overlayFade = (reduceMotion || transition.ElapsedMilliseconds >= 280) ? 0 : (int)(135 * Math.Pow(1 - transition.ElapsedMilliseconds / 280.0, 2));
        Size outer = ClientSize;
        // The stamp holds every value the overlay draws or depends on. When DrawOverlay starts
        // reading new state, that state must be added here, or the cached overlay will not update
        // when it changes.
        string overlayStamp = string.Join("|", saveStamp.ToString(), section.ToString(), preferences.ToString(), locale.ToString(), art.ToString(), manual.ToString(), page.ToString(),
            artReady.ToString(), angle.ToString("F2", CultureInfo.InvariantCulture),
            navY.ToString("F2", CultureInfo.InvariantCulture), message, overlayFade.ToString(), reduceMotion.ToString(),
            askLang.ToString(), ver, outer.Width.ToString(), outer.Height.ToString());
        // A sobreposição estática só é redesenhada quando a chave muda; rádio e status animam por cima a cada quadro.
        if (overlayCache == null || overlayKey != overlayStamp) {
            // The overlay bitmap is recreated only when the client size changes. Otherwise it is
            // cleared and reused.
            if (overlayCache == null || overlayCache.Width != outer.Width || overlayCache.Height != outer.Height) {
                if (overlayCache != null) overlayCache.Dispose();
                overlayCache = new Bitmap(Math.Max(1, outer.Width), Math.Max(1, outer.Height), PixelFormat.Format32bppPArgb);
            }
            using (Graphics cg = Graphics.FromImage(overlayCache)) {
                cg.Clear(Color.Transparent);
                cg.SmoothingMode = SmoothingMode.AntiAlias; cg.InterpolationMode = InterpolationMode.HighQualityBicubic;
                cg.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                cg.TranslateTransform(ox, oy); cg.ScaleTransform(k, k);
                DrawOverlay(cg, overlayFade);
            }
            overlayKey = overlayStamp;
        }
        g.DrawImageUnscaled(overlayCache, 0, 0);
        g.PixelOffsetMode = PixelOffsetMode.Default;
        g.TranslateTransform(ox, oy); g.ScaleTransform(k, k);
        g.SmoothingMode = SmoothingMode.AntiAlias; g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
        // The radio bars and status card animate continuously, so they are drawn every frame on
        // top of the cached overlay.
        Radio(g, 781, 8);
        if (askLang) DrawLangTitle(g); else DrawStatus(g);
        // With MGSTT_PAINT_PROF set, paint times are accumulated. Every 120 paints their mean and
        // maximum are appended to a temp file and the counters reset.
        if (paintProf) { double ms = (Stopwatch.GetTimestamp() - t0) * 1000.0 / Stopwatch.Frequency;
            profSum += ms; profN++; if (ms > profMax) profMax = ms;
            if (profN >= 120) { try { System.IO.File.AppendAllText(System.IO.Path.Combine(System.IO.Path.GetTempPath(),
                    "mgstt-launcher-paint.txt"), string.Format(CultureInfo.InvariantCulture,
                    "{0:HH:mm:ss} paints {1} mean {2:F2} ms max {3:F2} ms client {4}x{5} reel {6}\r\n",
                    DateTime.Now, profN, profSum / profN, profMax, outer.Width, outer.Height, reel != null ? reel.Version : -1)); } catch { }
                profN = 0; profSum = 0; profMax = 0; } }
    }
    double profSum; double profMax; int profN;
    /// <summary>
    /// Cycles through the picker titles every 1.9 s. Each fades in during its first fifth and out
    /// during its last fifth. Example: p=0.1 gives fade 0.5, and the title sits 3 units low.
    /// </summary>
    void DrawLangTitle(Graphics g) {
        float time = (float)pulseClock.Elapsed.TotalSeconds;
        if (reduceMotion) { T(g, Lang.PickTitle[0] + "  /  " + Lang.PickTitle[1], 338, 168, 22, white, FontStyle.Bold, "Bahnschrift"); return; }
        int i = (int)(time / 1.9f) % Lang.PickTitle.Length;
        float p = (time / 1.9f) - (float)Math.Floor(time / 1.9f);
        float fade = Math.Min(1f, Math.Min(p * 5, (1f - p) * 5));
        T(g, Lang.PickTitle[i], 338, 168 + 6f * (1f - fade), 27, Color.FromArgb((int)(255 * fade), white), FontStyle.Bold, "Bahnschrift");
        Fill(g, new RectangleF(338, 204, 140 * fade, 2), Color.FromArgb((int)(200 * fade), teal));
    }
    /// <summary>
    /// Regions drawn: header 0–54, sidebar 0–267, case panel 716–1094, section text from x=290, and
    /// footer 625–680. All coordinates are logical.
    /// </summary>
    void DrawOverlay(Graphics g, int fade) {
        Fill(g, new RectangleF(0,0,W,54), Color.FromArgb(8,13,16)); Line(g,0,54,W,54,Color.FromArgb(62,88,88));
        var oldGfx = g.Save(); g.TranslateTransform(24,5); g.ScaleTransform(1.3f,1.3f); Cube(g,0,0); g.Restore(oldGfx);
        T(g,"SYVINEX",77,11,24,white,FontStyle.Bold,"Segoe UI");
        T(g,"MGSTT 2.1 / PC EDITION",79,37,9,teal,FontStyle.Regular,"Consolas");

        using (var leftShade = new LinearGradientBrush(new Rectangle(0,55,267,570),
            Color.FromArgb(185,17,32,38), Color.FromArgb(220,10,18,23), 90f)) g.FillRectangle(leftShade,0,55,267,570);
        Line(g,266,55,266,625,Color.FromArgb(60,83,86));
        Fill(g,new RectangleF(27,83,3,9),Color.FromArgb(88,214,196));
        T(g,"S H A D O W   M O S E S",38,80,11,muted,FontStyle.Regular,"Consolas");
        T(g,Lang.S(preferences ? "AJUSTES" : "CENTRAL"),26,102,31,white,FontStyle.Bold,"Bahnschrift");
        T(g,Lang.S(preferences ? "DO LAUNCHER" : "DE OPERAÇÕES"),28,139,17,teal,FontStyle.Regular,"Segoe UI");
        Line(g,28,166,243,166,Color.FromArgb(51,76,80));
        if (!preferences) Line(g,29,373,244,373,Color.FromArgb(43,66,70));
        // A soft glow and solid bar drawn at navY mark the selected nav row.
        for (int i=0;i<4;i++) Fill(g,new RectangleF(20+i,navY+5,1,33),Color.FromArgb(22+i*20,55,213,197));
        Fill(g,new RectangleF(24,navY+5,3,33),Color.FromArgb(145,235,220));
        Line(g,28,575,243,575,Color.FromArgb(44,67,70));
        T(g,"MGSTT 2.1",29,585,12,white,FontStyle.Bold,"Segoe UI");
        T(g,"FAN PROJECT / BETA " + ver,29,603,9,muted,FontStyle.Regular,"Consolas");

        Panel(g,new Rectangle(716,78,378,526),Color.FromArgb(95,14,23,28));
        DrawCase(g);
        Fill(g,new RectangleF(716,578,378,26),Color.FromArgb(135,8,13,17));
        T(g,manual?"MANUAL":"THE TWIN SNAKES",731,583,12,white,FontStyle.Bold,"Segoe UI");
        // The page counter shows n/40 for edition 0 and n/2 for the others. Outside the manual it
        // shows the edition label.
        T(g,manual?(art==0?(page+1).ToString()+"/40":(page+1).ToString()+"/2"):artifactNames[art],987,584,10,teal,FontStyle.Regular,"Consolas");

        // The small caption above each section is chosen from the section number, falling back to
        // the about caption.
        T(g,section == 0 ? "TACTICAL ESPIONAGE ACTION" : section == 1 ? "SYSTEM / RENDER" : section == 2 ? "LOCAL / STORAGE" : section == 3 ? "LANGUAGE / EDITION" : section == 5 ? "SYSTEM / AUDIO" : section == 6 ? "SYSTEM / MOTION" : section == 7 ? "LOCAL / MEMORY CARD" : "PROJECT / INFORMATION",292,91,12,teal,FontStyle.Regular,"Consolas");
        if (section == 0) {
            T(g,"METAL GEAR",290,124,47,white,FontStyle.Bold,"Bahnschrift"); T(g,"SOLID",290,178,47,white,FontStyle.Bold,"Bahnschrift");
            T(g,"THE TWIN SNAKES",293,242,24,teal,FontStyle.Bold,"Bahnschrift");
            Fill(g,new RectangleF(293,284,48,3),red); Line(g,341,285,646,285,Color.FromArgb(54,75,76));
            T(g,Lang.S("EDIÇÃO"),292,309,12,muted,FontStyle.Regular,"Consolas"); T(g,installation==null?"PAL / USA / JAP / KO":installation.region,292,332,23,white,FontStyle.Bold,"Segoe UI");
            T(g,Lang.S(installation==null?"Nenhuma instalação validada nesta prévia.":"Discos e perfil vinculados à instalação local."),292,369,13,muted,FontStyle.Regular,"Segoe UI");
            T(g,Lang.S("RENDERIZADOR"),292,414,12,teal,FontStyle.Regular,"Consolas");
            T(g,Lang.S(preview?"INICIALIZAÇÃO BLOQUEADA":"PRONTO PARA INICIAR"),292,533,15,teal,FontStyle.Bold,"Segoe UI");
            T(g,Lang.S(preview?"Disponível após validação da instalação.":"Use o botão Play ao lado da capa."),292,559,13,muted,FontStyle.Regular,"Segoe UI");
        } else if (section == 1) {
            T(g,Lang.S("GRÁFICOS"),292,120,30,white,FontStyle.Bold,"Segoe UI");
            for (int i=0;i<10;i++) T(g,Lang.S(gfxLabels[i]),292+(i%2)*181,162+(i/2)*77,10,teal,FontStyle.Regular,"Consolas");
            T(g,Lang.S("Aplicados ao iniciar. O preset vale para o jogo inteiro, como no menu."),292,568,12,white,FontStyle.Regular,"Segoe UI");
            T(g,Lang.S("MSAA 2x: o dobro de pixels, sem MSAA. 8x: 4x MSAA + o dobro de pixels (beta)."),292,588,11,muted,FontStyle.Regular,"Segoe UI");
        } else if (section == 2) {
            T(g,Lang.S("ARQUIVOS"),292,136,33,white,FontStyle.Bold,"Segoe UI");
            T(g,Lang.S("01   Discos da edição"),292,211,17,white,FontStyle.Regular,"Segoe UI");
            T(g,Lang.S("02   Perfil e saves isolados"),292,253,17,white,FontStyle.Regular,"Segoe UI");
            T(g,Lang.S("03   Recursos locais"),292,295,17,white,FontStyle.Regular,"Segoe UI");
            T(g,Lang.S(installation==null?"Disponível após instalação validada.":"Pasta independente da instalação."),292,359,14,muted,FontStyle.Regular,"Segoe UI");
        } else if (section == 3) {
            T(g,translatedNav[locale][3],292,136,30,white,FontStyle.Bold,"Segoe UI");
            T(g,Lang.S("CAPA / MANUAL"),292,430,12,teal,FontStyle.Regular,"Consolas"); T(g,artifactNames[art] + (editions[locale]<0?"  /  FALLBACK":""),292,455,18,white,FontStyle.Regular,"Segoe UI");
            T(g,Lang.S("O idioma vale para o launcher e para o jogo. A região vem dos seus discos."),292,492,13,muted,FontStyle.Regular,"Segoe UI");
        } else if (section == 7) {
            T(g,translatedNav[locale][5],292,114,30,white,FontStyle.Bold,"Segoe UI");
            TW(g,Lang.S("Saves do GameCube de qualquer região: o launcher converte na hora para a sua edição."),292,152,410,38,12,muted);
            if (found.Count == 0) {
                TW(g,"1   " + Lang.S("PROCURAR NO DOLPHIN acha sozinho os cartões de memória do Dolphin."),292,256,410,40,13,white);
                TW(g,"2   " + Lang.S("ESCOLHER ARQUIVO, ou arraste para esta janela: cartão .raw ou saves .gci .gcs .sav (Dolphin, Nintendont)."),292,306,410,58,13,white);
                TW(g,"3   " + Lang.S("A conversão é na hora; o cartão anterior fica guardado em Profile\\saves\\backup."),292,374,410,40,13,white);
            }
            T(g,savesCardInfo,292,493,11,teal,FontStyle.Regular,"Consolas");
            TW(g,savesNote(),292,576,410,40,11,amber);
        } else if (section == 5) {
            T(g,Lang.S("SOM DO LAUNCHER"),292,136,30,white,FontStyle.Bold,"Segoe UI");
            T(g,Lang.S("Ativa os sons locais de navegação e seleção."),292,201,14,muted,FontStyle.Regular,"Segoe UI");
            T(g,Lang.S("O volume do jogo permanece independente."),292,230,14,muted,FontStyle.Regular,"Segoe UI");
        } else if (section == 6) {
            T(g,Lang.S("ANIMAÇÕES"),292,136,30,white,FontStyle.Bold,"Segoe UI");
            T(g,Lang.S("Controle das transições e efeitos da interface."),292,201,14,muted,FontStyle.Regular,"Segoe UI");
            T(g,Lang.S("Reduza o movimento para uma interface estática."),292,230,14,muted,FontStyle.Regular,"Segoe UI");
        } else {
            T(g,"MGSTT 2.1",292,136,35,white,FontStyle.Bold,"Segoe UI");
            T(g,Lang.S("Projeto de fãs, não oficial."),292,202,16,muted,FontStyle.Regular,"Segoe UI");
            T(g,"Metal Gear e The Twin Snakes",292,240,16,white,FontStyle.Regular,"Segoe UI");
            T(g,Lang.S("Marcas e artes de seus respectivos titulares."),292,270,13,muted,FontStyle.Regular,"Segoe UI");
            T(g,Lang.S("Atribuições e licenças acompanham o pacote."),292,324,14,teal,FontStyle.Regular,"Segoe UI");
        }
        Fill(g,new RectangleF(0,625,W,55),Color.FromArgb(8,13,16)); Line(g,0,625,W,625,Color.FromArgb(51,75,77));
        Fill(g,new RectangleF(28,650,6,6),preview ? red : teal);
        // The message is localized and then cut to 87 characters plus "..." when longer than 90.
        string shown = Lang.S(message) ?? ""; T(g,shown.Length>90?shown.Substring(0,87)+"...":shown,46,642,13,muted,FontStyle.Regular,"Segoe UI");
        T(g,"LOCAL / v"+ver,975,643,12,teal,FontStyle.Regular,"Consolas");
        // The first-run picker dims the content area and draws its panel. The language buttons
        // created in the constructor sit on top.
        if (askLang) {
            Fill(g,new RectangleF(0,55,W,570), Color.FromArgb(214,6,11,14));
            Panel(g,new Rectangle(318,146,484,392),Color.FromArgb(246,12,21,25));
            Fill(g,new RectangleF(318,146,484,2),Color.FromArgb(63,101,102));
            Fill(g,new RectangleF(336,146,72,3),red);
            T(g,"LANGUAGE  ·  IDIOMA  ·  LANGUE  ·  SPRACHE  ·  言語  ·  언어",338,214,10,teal,FontStyle.Regular,"Consolas");
            T(g,"Vale para o launcher e para o jogo. Dá para trocar depois em Configurações.",338,486,11,muted,FontStyle.Regular,"Segoe UI");
            T(g,"Applies to the launcher and the game. You can change it later in Settings.",338,504,11,muted,FontStyle.Regular,"Segoe UI");
        }
        // The section-change veil covers only the content column, leaving the sidebar and case
        // panel untouched.
        if (fade > 0) Fill(g,new RectangleF(268,55,440,570),Color.FromArgb(fade,10,15,19));
    }
    /// <summary>
    /// Releases the timer, tooltip, cached bitmaps, art, sounds and backdrop frames.
    /// </summary>
    protected override void Dispose(bool disposing) {
        if (disposing) { motion.Stop(); motion.Dispose(); hints.Dispose(); if (overlayCache != null) overlayCache.Dispose(); if (baseCache != null) baseCache.Dispose();
            if (motionFrame != null) motionFrame.Dispose();
            foreach (var image in new[]{cover,back,spine,manualFront,manualBack,manualPage}) if (image != null) image.Dispose();
            if (clickSound != null) clickSound.Dispose();
            if (backSound != null) backSound.Dispose();
            if (snakeFrames != null) foreach (Image f in snakeFrames) if (f != null) f.Dispose();
        }
        base.Dispose(disposing);
    }
    #region LauncherArtLoading
    [StructLayout(LayoutKind.Sequential)] struct NativeRect { public int Left, Top, Right, Bottom; }
    /// <summary>
    /// The image is copied into a new Bitmap so the resource stream can be closed safely. Returns
    /// null when the resource is missing.
    /// </summary>
    static Image LoadArt(string n) { using (var s = LauncherArt.Open(n)) { if (s == null) return null; using (var img = Image.FromStream(s)) return new Bitmap(img); } }
    /// <summary>
    /// Parses settings.ini as key=value lines, then converts raw values to option indices. Unknown
    /// or missing keys fall back to defaults, and any file error leaves the current values
    /// unchanged.
    /// </summary>
    void LoadGraphics() {
        if (installation == null) return;
        try {
            var current = new Dictionary<string,string>();
            foreach (string line in File.ReadAllLines(Core.Safe(Core.Root, installation.profile + "\\settings.ini"))) { int p=line.IndexOf('='); if (p>0) current[line.Substring(0,p).Trim()]=line.Substring(p+1).Trim(); }
            Func<string,int,int> n = (key, fallback) => { string s; int v; return current.TryGetValue(key,out s) && int.TryParse(s,out v) ? v : fallback; };
            // Presets 1 and 2 keep their index, setting 4 maps to option 3 and setting 5 to option
            // 4, and anything else becomes CUSTOM (0). GraphicsArgs applies the reverse mapping.
            values[0]=n("preset",0)==1||n("preset",0)==2?n("preset",0):n("preset",0)==4?3:n("preset",0)==5?4:0;
            // MSAA takes the highest threshold the value meets. Example: msaa=6 gives index 2
            // (4x).
            values[1]=Math.Max(0,Math.Min(4,n("resolution",4))); values[2]=n("msaa",4)>=8?3:n("msaa",4)>=4?2:n("msaa",4)>=2?1:0;
            // An anisotropy value not in the list gives IndexOf -1, which is clamped to 0 (OFF).
            values[3]=Math.Max(0,Array.IndexOf(new[]{1,2,4,8,16},n("anisotropy",16))); values[4]=n("fps",60)==30?0:1;
            values[5]=n("fullscreen",0)!=0?5:0;
            // Fullscreen maps to option 5. Otherwise the window size last chosen in the launcher
            // (1 to 4) is read from launcher.ini, because settings.ini stores only the fullscreen
            // flag.
            if (values[5]==0) { try { foreach (string line in File.ReadAllLines(Core.Safe(Core.Root, installation.profile + "\\launcher.ini"))) {
                int window; if (line.StartsWith("launcher_window=") && int.TryParse(line.Substring(16), out window) && window>0 && window<5) values[5] = window; } } catch { } }
            values[6]=n("vsync",1)!=0?1:0; values[7]=n("precompile_shaders",1)!=0?1:0;
            values[8]=n("custom_textures",1)!=0 && n("prefetch_textures",1)!=0?1:0;
            // Aspect 0 maps to 4:3 and aspect 5 to the window option. Any other value shows 16:9.
            values[9]=n("aspect",1)==0?0:n("aspect",1)==5?2:1; backend=n("backend",1)==2?1:0;
            string language; if (current.TryGetValue("language", out language)) { int j=Array.IndexOf(codes, language); if (j>=0) locale=j; }
        } catch { }
    }
    /// <summary>
    /// all[i] gives the setting text for option i, and only dirty entries are sent. Texture caching
    /// writes two keys at once. Example: changing only MSAA to 2x produces "msaa=2;preset=0".
    /// </summary>
    string GraphicsArgs() {
        string[] all={"","resolution="+values[1],"msaa="+(new[]{1,2,4,8})[values[2]],"anisotropy="+(new[]{1,2,4,8,16})[values[3]],
            "fps="+(values[4]==0?30:60),"fullscreen="+(values[5]==5?1:0),"vsync="+values[6],"precompile_shaders="+values[7],
            "custom_textures="+values[8]+";prefetch_textures="+values[8],"aspect="+(new[]{0,1,5})[values[9]]};
        List<string> args=new List<string>();
        for (int i=1;i<10;i++) if (dirty[i]) args.Add(all[i]);
        // Preset option indices 3 and 4 map back to setting values 4 and 5. apply_preset is sent
        // alongside preset.
        if (values[0]!=0 && dirty[0]) { int p2 = values[0] == 3 ? 4 : values[0] == 4 ? 5 : values[0];
            args.Add("preset=" + p2); args.Add("apply_preset=" + p2); }
        else if (dirty[1]||dirty[2]||dirty[3]||dirty[4]||dirty[8]||dirty[9]) args.Add("preset=0");
        return string.Join(";",args);
    }
    #endregion
    #region CoreOperations
    public LauncherVisual(bool preview) {
        this.preview = preview;
        Text = "MGSTT 2.1 | Launcher";
        FormBorderStyle = FormBorderStyle.None; MaximizeBox = true; MinimizeBox = true;
        MinimumSize = new Size(760, 460); StartPosition = FormStartPosition.CenterScreen;
        AutoScaleMode = AutoScaleMode.None; DoubleBuffered = true; BackColor = bg;
        var wa = Screen.FromPoint(Cursor.Position).WorkingArea;
        // The scale fits the monitor's working area minus a 40-pixel margin, clamped to 0.55–1.15.
        // Example: a 1366x728 area gives min(1.18, 1.01) ≈ 1.01.
        k = Math.Min(1.15f, Math.Min((wa.Width - 40f) / W, (wa.Height - 40f) / H));
        k = Math.Max(0.55f, k);
        ClientSize = new Size((int)(W * k), (int)(H * k));
        StartPosition = FormStartPosition.Manual;
        Location = new Point(wa.Left + (wa.Width - Width) / 2, wa.Top + (wa.Height - Height) / 2);
        try { Icon = System.Drawing.Icon.ExtractAssociatedIcon(Application.ExecutablePath); } catch { }
        message = preview ? "PRÉVIA VISUAL  /  INICIALIZAÇÃO DESABILITADA" : "INSTALAÇÃO LOCAL";
        // VerifyLayout's failure text becomes the footer message, and installation stays null.
        if (!preview) { try { installation = Core.VerifyLayout(Core.Root); } catch (Exception ex) { message = Core.Friendly(ex); } }
        if (installation != null) { try { profDir = Core.Safe(Core.Root, installation.profile); ver = Updater.InstalledVersion(Core.Root); } catch { } }
        for (int i = 0; i < 6; i++) { int j = i;
            // Nav 1 opens the preferences sidebar instead of changing section. Nav 5 opens the
            // saves section (7).
            nav[i] = Btn(names[i], 29, navPositions[i], 215, 43, () => { if (j == 1) { SwitchSidebar(true); return; } ChangeSection(j == 5 ? 7 : j); });
            nav[i].NavIndex = i == 5 ? 9 : i; }
        scanSaves = Btn("PROCURAR NO DOLPHIN", 292, 192, 200, 42, ScanDolphin); Small(scanSaves, 7.6f);
        pickSaves = Btn("ESCOLHER ARQUIVO", 500, 192, 200, 42, PickSaveFiles); Small(pickSaves, 7.6f);
        for (int i = 0; i < 6; i++) { int j = i; saveRows[i] = Btn("", 292, 244 + i * 40, 408, 36, () => ToggleSave(j)); Small(saveRows[i], 8f); }
        savesPrev = Btn("<", 618, 486, 38, 28, () => { if (savesPage > 0) { savesPage--; PlaySound(false); RefreshSection(); } });
        savesNext = Btn(">", 662, 486, 38, 28, () => { if ((savesPage + 1) * 6 < found.Count) { savesPage++; PlaySound(false); RefreshSection(); } });
        importSaves = Btn("IMPORTAR", 292, 524, 408, 46, ImportSelected); importSaves.Primary = true;
        AllowDrop = true;
        // Files are accepted only with an installation and after the first-run language choice.
        DragEnter += (s, e) => { if (!askLang && !preview && installation != null && e.Data.GetDataPresent(DataFormats.FileDrop)) e.Effect = DragDropEffects.Copy; };
        // Dropped files are loaded with now=true, so pre-selected saves are imported immediately.
        DragDrop += (s, e) => { var files = e.Data.GetData(DataFormats.FileDrop) as string[]; if (files != null) LoadSaves(files, true); };
        exitNav = Btn("SAIR", 29, 450, 215, 40, () => { Trace("SAIR"); Close(); }); exitNav.NavIndex = 5;
        backNav = Btn("VOLTAR", 29, 450, 215, 40, () => SwitchSidebar(false)); backNav.NavIndex = 6;
        renderNav = Btn("GRÁFICOS", 29, 241, 215, 43, () => ChangeSection(1)); renderNav.NavIndex = 1;
        audioNav = Btn("SOM", 29, 289, 215, 43, () => ChangeSection(5)); audioNav.NavIndex = 7;
        motionNav = Btn("ANIMAÇÕES", 29, 337, 215, 43, () => ChangeSection(6)); motionNav.NavIndex = 8;
        soundPref = Btn("SOM ATIVADO", 292, 305, 354, 48, ToggleSound);
        motionPref = Btn("ANIMAÇÕES SUAVES", 292, 305, 354, 48, ToggleMotion);
        KeyPreview = true;
        // Escape leaves the preferences sidebar. KeyPreview lets the form see the key before the
        // focused button.
        KeyDown += (s, e) => { if (e.KeyCode == Keys.Escape && preferences) { SwitchSidebar(false); e.Handled = true; } };
        dx = Btn("DIRECTX 12", 292, 438, 173, 48, () => { backend = 0; RefreshSection(); });
        vk = Btn("VULKAN", 473, 438, 173, 48, () => { backend = 1; RefreshSection(); });
        play = Btn("JOGAR", 1010, 509, 72, 72, StartGame); play.RoundPlay = true; play.ShapeCircle();
        hints.SetToolTip(play, "Jogar");
        open = Btn("ABRIR PASTA", 292, 523, 354, 55, () => { if (installation != null) Process.Start("explorer.exe", "\"" + Core.Root + "\""); });
        updateBtn = Btn("ATUALIZAR", 292, 590, 354, 38, ApplyUpdate); updateBtn.Visible = false; updateBtn.Primary = true;
        close = Btn("X", 1065, 15, 35, 30, () => { Trace("X"); Close(); });
        maxButton = Btn("□", 1022, 15, 35, 30, ToggleMax);
        min = Btn("-", 979, 15, 35, 30, () => { WindowState = FormWindowState.Minimized; });
        for (int i = 0; i < 8; i++) { int j = i;
            // Choosing a language persists it as ui_language and reloads the matching cover
            // through PickLocale.
            languages[i] = Btn(languageNames[i], 292 + i % 2 * 181, 205 + i / 2 * 51, 173, 43, () => { PickLocale(j); Lang.SetIni(profDir, "ui_language", codes[j]); }); }
        for (int i = 0; i < 8; i++) { int j = i;
            firstLang[i] = Btn(Lang.Names[i], 338 + i % 2 * 226, 242 + i / 2 * 58, 218, 48, () => ChooseFirstLanguage(j)); firstLang[i].Visible = false; }
        manualButton = Btn("MANUAL", 737, 534, 170, 35, () => { manual = !manual; page = 0; UpdatePage(); PlaySound(false); }); manualButton.BookStyle = true;
        previous = Btn("<", 908, 527, 48, 40, () => { if (page > 0) page--; UpdatePage(); PlaySound(false); });
        // Edition 0 has pages 0–39, and the other editions only pages 0–1.
        next = Btn(">", 968, 527, 48, 40, () => { if (page < (art == 0 ? 39 : 1)) page++; UpdatePage(); PlaySound(false); });
        soundButton = Btn("Som", 936, 14, 35, 30, ToggleSound); soundButton.AudioIcon = true;
        hints.SetToolTip(soundButton, "Ativar ou silenciar som do launcher");
        for (int i = 0; i < 10; i++) { int j = i;
            gfx[i] = Btn("", 292 + i % 2 * 181, 180 + i / 2 * 77, 173, 43, () => CycleGfx(j)); hints.SetToolTip(gfx[i], "Clique para alternar a opção"); }
        // settings.ini may set locale through its language key. A language saved by the launcher
        // then overrides it.
        LoadGraphics();
        string saved = Lang.Saved(profDir);
        // With no saved language, the first-run picker opens. An unrecognized code gives IndexOf
        // -1, which becomes locale 0.
        if (saved != null) locale = Math.Max(0, Array.IndexOf(codes, saved)); else askLang = true;
        Lang.Code = codes[locale];
        // When profDir is null or launcher.ini is missing, the read throws, is caught, and the
        // defaults stay.
        try { foreach (string line in File.ReadAllLines(Path.Combine(profDir, "launcher.ini"))) {
            if (line == "ui_sound=0") sound = false; if (line == "ui_motion=0") reduceMotion = true; } } catch { }
        soundButton.Muted = !sound; UiSound.Muted = !sound;
        TacticalButton.HoverSound = () => UiSound.Play(UiSound.Kind.Hover);
        // Art loading, the update check and the reel start run once after the form is shown.
        // artReady then lets PickLocale load covers directly.
        Shown += (s, e) => BeginInvoke(new Action(() => {
            if (IsDisposed) return;
            artReady = true; cover = LoadArt(art + "-front");
            snakeFrames = new[] { LoadArt("snake-0"), LoadArt("snake-1"), LoadArt("snake-2") };
            if (reelOld) { motionResources = Array.FindAll(LauncherArt.Names(), x => x.StartsWith("native-frame-"));
                Array.Sort(motionResources, StringComparer.Ordinal); AdvanceNativeMotion(0); }
            StartUpdateCheck();
            // The reel gets the same tint colour as the fallback backdrop. If it cannot be
            // created, the timer keeps driving the fallback frames.
            if (!reelOld) { reel = SnakeReel.FromResources("snake-motion-", 24, Color.FromArgb(108, 7, 16, 19));
                if (reel != null) { reel.Resize(ReelRect().Size); reel.Still = reduceMotion; reel.Start(); } }
            Invalidate();
        }));
        motion.Tick += (s, e) => {
            if (WindowState == FormWindowState.Minimized || !Visible) return;
            foreach (var b in nav) if (b != null && b.Visible) b.AnimateNav();
            foreach (var b in new[] { exitNav, backNav, renderNav, audioNav, motionNav }) if (b.Visible) b.AnimateNav();
            // navY covers 24% of the remaining distance each tick and snaps once within 0.15
            // units. Example: a 60-unit gap moves 14.4 units on the first tick.
            float row = SelectedRow(), delta = row - navY; bool redraw = false;
            if (Math.Abs(delta) > 0.15f) { navY += reduceMotion ? delta : delta * 0.24f; redraw = true; }
            else if (navY != row) { navY = row; redraw = true; }
            if (sidebarPhase != 0) {
                // Slide-out takes 155 ms with a linear fade, and slide-in takes 270 ms with a
                // quadratic ease-out. Items shift from 0 to -12 units when leaving and from +12 to
                // 0 when entering.
                float p = reduceMotion ? 1f : Math.Min(1f, sidebarTransition.ElapsedMilliseconds / (sidebarPhase == 1 ? 155f : 270f));
                bool leaving = sidebarPhase == 1;
                float reveal = leaving ? 1f - p : 1f - (1f - p) * (1f - p);
                sidebarOffset = (leaving ? -12 : 12) * (1f - reveal);
                foreach (var b in SideItems()) if (b.Visible) { b.Left = (int)(ox + (29f + sidebarOffset) * k); b.Reveal = reveal; b.Invalidate(); }
                // At the end of a slide-out the sidebar swaps and starts its slide-in. At the end
                // of a slide-in the phase resets.
                if (p >= 1f) { if (leaving) ApplySidebar(sidebarTarget); else { sidebarPhase = 0; sidebarOffset = 0f; } }
                redraw = true;
            }
            // The play button's pulse is updated at most every 32 ms.
            if (play.Visible && WindowState != FormWindowState.Minimized && !reduceMotion && pulseClock.ElapsedMilliseconds - lastPulse >= 32) {
                lastPulse = pulseClock.ElapsedMilliseconds; play.Pulse = (float)(pulseClock.Elapsed.TotalSeconds * 1.9); play.Invalidate(); }
            float turn = targetAngle - angle;
            // The cover angle eases 20% of the way toward the dragged target each tick, or jumps
            // straight to it with reduced motion.
            if (Math.Abs(turn) > 0.15f) { angle += reduceMotion ? turn : turn * 0.2f; redraw = true; }
            if (reel != null) {
                // The reel pauses while minimized and slows while the launcher is not the active
                // form. A new frame version updates sceneTime and triggers a repaint.
                reel.Paused = WindowState == FormWindowState.Minimized; reel.Slow = ActiveForm != this; reel.Still = reduceMotion;
                int v = reel.Version;
                if (v != reelSeen) { reelSeen = v; sceneTime = (float)(pulseClock.Elapsed.TotalSeconds * 0.65); redraw = true; }
            } else if (!reduceMotion && WindowState != FormWindowState.Minimized && pulseClock.ElapsedMilliseconds - lastScene >= 83) {
                lastScene = pulseClock.ElapsedMilliseconds; sceneTime = (float)(pulseClock.Elapsed.TotalSeconds * 0.65);
                AdvanceNativeMotion(pulseClock.Elapsed.TotalSeconds); redraw = true;
            }
            // Repaints continue for 330 ms after a section change so the 280 ms fade finishes.
            if (redraw || !reduceMotion && transition.ElapsedMilliseconds < 330) Invalidate();
        };
        motion.Start();
        MouseDown += (s, e) => {
            if (e.Button == MouseButtons.Left && !askLang) {
                // A left click on the status card starts a manual update check.
                if (StatusRect().Contains(e.Location)) { ForceUpdateCheck(); return; }
            }
            // Dragging starts only inside the case panel, above the manual controls, and not while
            // a manual is shown. Capture keeps the mouse messages coming when the pointer leaves
            // the panel.
            if (e.Button == MouseButtons.Left && !askLang && !manual && e.X - ox > 716f*k && e.X - ox < 1094f*k && e.Y - oy > 78f*k && e.Y - oy < 510f*k) { turning=true; lastX=e.X; Capture=true; }
        };
        // The pixel delta is converted to logical units and turned into 0.75° per unit. Example:
        // at k=1, a 40-pixel drag turns the cover 30°.
        MouseMove += (s, e) => { if (Capture && turning && e.Button == MouseButtons.Left) { targetAngle += (e.X-lastX)/k*.75f; lastX=e.X; Invalidate(); } };
        MouseUp += (s, e) => { turning=false; Capture=false; };
        // Shows the hand cursor over the status card only when a check can start.
        MouseMove += (s, e) => { if (!Capture) Cursor = askLang || !CanCheck() || !StatusRect().Contains(e.Location) ? Cursors.Default : Cursors.Hand; };
        // Applies the initial locale, which loads the edition art state and runs the first
        // RefreshSection.
        PickLocale(locale);
    }
    /// <summary>
    /// Syncs control text, visibility, selection and tab order with the current fields, then
    /// invalidates. Most state changes end here.
    /// </summary>
    void RefreshSection() {
        for (int i = 0; i < 6; i++) {
            nav[i].Text = translatedNav[locale][i]; nav[i].AccessibleName = nav[i].Text;
            // The main sidebar shows nav 0, 1, 2 and 5. Preferences shows nav 3 (language) and 4
            // (about).
            nav[i].Visible = preferences ? i == 3 || i == 4 : i == 0 || i == 1 || i == 2 || i == 5;
            nav[i].Selected = i == 5 ? section == 7 : i == section; nav[i].Invalidate();
        }
        RefreshSaves();
        exitNav.Text = Lang.S("SAIR"); backNav.Text = Lang.S("VOLTAR"); renderNav.Text = Lang.S("GRÁFICOS");
        audioNav.Text = Lang.S("SOM"); motionNav.Text = Lang.S("ANIMAÇÕES"); open.Text = Lang.S("ABRIR PASTA");
        foreach (var b in new[] { exitNav, backNav, renderNav, audioNav, motionNav, open }) b.AccessibleName = b.Text;
        hints.SetToolTip(play, Lang.S("Jogar")); hints.SetToolTip(soundButton, Lang.S("Ativar ou silenciar som do launcher"));
        exitNav.Visible = !preferences;
        backNav.Visible = renderNav.Visible = audioNav.Visible = motionNav.Visible = preferences;
        nav[0].TabIndex = 0; nav[2].TabIndex = 1; nav[5].TabIndex = 2; nav[4].TabIndex = 2; nav[1].TabIndex = 3; exitNav.TabIndex = 4;
        nav[3].TabIndex = 0; renderNav.TabIndex = 1; audioNav.TabIndex = 2; motionNav.TabIndex = 3; backNav.TabIndex = 4;
        dx.TabIndex = 10; vk.TabIndex = 11; play.TabIndex = 12; manualButton.TabIndex = 13;
        for (int i = 0; i < 8; i++) languages[i].TabIndex = 10 + i;
        renderNav.Selected = section == 1; audioNav.Selected = section == 5; motionNav.Selected = section == 6;
        soundPref.Visible = preferences && section == 5; motionPref.Visible = preferences && section == 6;
        soundPref.Text = Lang.S(sound ? "SOM ATIVADO" : "SOM DESATIVADO");
        motionPref.Text = Lang.S(reduceMotion ? "MOVIMENTO REDUZIDO" : "ANIMAÇÕES SUAVES");
        soundPref.Selected = sound; motionPref.Selected = !reduceMotion; soundPref.Invalidate(); motionPref.Invalidate();
        for (int i = 0; i < 8; i++) { languages[i].Visible = section == 3; languages[i].Selected = i == locale; languages[i].Invalidate(); }
        manualButton.Text = Lang.S(manual ? "CAPA" : "MANUAL");
        previous.Visible = next.Visible = manual;
        previous.Enabled = page > 0; next.Enabled = page < (art == 0 ? 39 : 1);
        // Each graphics button shows its current option and an arrow. A click cycles it through
        // CycleGfx.
        for (int i = 0; i < 10; i++) { gfx[i].Visible = preferences && section == 1; gfx[i].Text = Lang.S(gfxOptions[i][values[i]]) + "  >"; gfx[i].Invalidate(); }
        // On the graphics page the renderer buttons shrink into the header row. Their logical
        // rectangles are updated too, so later Relayout calls keep the new placement.
        bool compact = preferences && section == 1;
        dx.Visible = vk.Visible = section == 0 | compact;
        logical[dx] = compact ? new Rectangle(475, 116, 79, 30) : new Rectangle(292, 438, 173, 48);
        logical[vk] = compact ? new Rectangle(560, 116, 86, 30) : new Rectangle(473, 438, 173, 48);
        dx.Text = compact ? "DX12" : "DIRECTX 12"; vk.Text = "VULKAN";
        foreach (var b in new[] { dx, vk }) { var r = logical[b];
            b.SetBounds((int)(ox + r.X * k), (int)(oy + r.Y * k), (int)(r.Width * k), (int)(r.Height * k)); }
        dx.Selected = backend == 0; vk.Selected = backend == 1; dx.Invalidate(); vk.Invalidate();
        // Play appears only on the home section, outside the manual, and is enabled only when the
        // game can start.
        play.Visible = !preferences && section == 0 && !manual;
        play.Enabled = !preview && installation != null && !running;
        open.Visible = section == 2; open.Enabled = installation != null;
        updateBtn.Visible = pendingUpdate != null && !preferences && section == 0 && !manual;
        updateBtn.Enabled = !updating && !running;
        if (pendingUpdate != null) updateBtn.Text = updating ? Lang.S("ATUALIZANDO…") : Lang.F("ATUALIZAR PARA {0}", pendingUpdate.version);
        foreach (var b in firstLang) b.Visible = askLang;
        if (!askLang) { soundButton.Visible = true; manualButton.Visible = true; }
        // During first-run language choice, every control except the picker buttons and the window
        // buttons is hidden.
        if (askLang) foreach (Control c in Controls)
            if (Array.IndexOf<Control>(firstLang, c) < 0 && c != close && c != min && c != maxButton) c.Visible = false;
        Invalidate();
    }
    /// <summary>
    /// Switching language picks the matching edition art, or the installed region's art when the
    /// language has none. Cached images are released, the manual is closed and the rotation is
    /// reset.
    /// </summary>
    void PickLocale(int i) { locale=i; Lang.Code=codes[i]; art=editions[i]<0?InstalledArt():editions[i];
        foreach (var image in new[] { cover, back, spine, manualFront, manualBack, manualPage }) if (image != null) image.Dispose();
        cover = back = spine = manualFront = manualBack = manualPage = null; manual = false; page = 0; targetAngle = angle = 0;
        // The cover reloads only after startup art loading has run.
        if (artReady) cover = LoadArt(art + "-front"); transition.Restart(); if (artReady) PlaySound(false); RefreshSection(); }
    /// <summary>
    /// JAP and KO installations use edition 5. All others use edition 0.
    /// </summary>
    int InstalledArt() { return installation != null && (installation.region=="JAP" || installation.region=="KO") ? 5 : 0; }
    /// <summary>
    /// Edition 0 loads one image per page, named with a two-digit page number. Other editions cache
    /// their front and back. Clearing overlayKey forces the overlay to repaint with the new page.
    /// </summary>
    void UpdatePage() { if (manual) { if (art==0) Swap(ref manualPage,"usa-page-"+page.ToString("00")); else if (page==0 && manualFront == null) manualFront=LoadArt(art+"-manualfront"); else if (page==1 && manualBack == null) manualBack=LoadArt(art+"-manualback"); } else if (manualPage != null) { manualPage.Dispose(); manualPage=null; } overlayKey = ""; RefreshSection(); }
    /// <summary>
    /// Ignored when the section is already shown or while the sidebar is sliding out.
    /// </summary>
    void ChangeSection(int i) { if (section == i || sidebarPhase == 1) return;
        section = i; transition.Restart(); PlaySound(false); RefreshSection(); }
    void Swap(ref Image image, string name) { if (image != null) image.Dispose(); image = LoadArt(name); }
    /// <summary>
    /// Cycles the option with wrap-around and marks it changed.
    /// </summary>
    void CycleGfx(int i) { values[i] = (values[i] + 1) % gfxOptions[i].Length; gfxChanged = true; dirty[i] = true;
        // Choosing a preset replaces the whole row. Window, vsync and shaders (r, o, s) are kept,
        // except that preset 3 forces vsync on, and the quality options are marked dirty. Example:
        // preset 1 gives {1,1,0,0,0,r,o,s,0,0}.
        if (i == 0 && values[0] != 0) { int r = values[5], o = values[6], s = values[7];
            int[] p = values[0] == 4 ? new[] { 4,4,2,4,1,r,o,s,1,1 } : values[0] == 3 ? new[] { 3,4,3,4,1,r,1,s,1,0 } : values[0] == 1 ? new[] { 1,1,0,0,0,r,o,s,0,0 } : new[] { 2,4,2,4,1,r,o,s,1,1 };
            // Changing any quality option by hand switches the preset to CUSTOM (0). Window, vsync
            // and shader changes leave the preset alone.
            values = p; foreach (int d in new[] { 1, 2, 3, 4, 8, 9 }) dirty[d] = true; } else if (i != 0 && i != 5 && i != 6 && i != 7) values[0] = 0;
        PlaySound(false); RefreshSection(); }
    #endregion
}
