/*
 * Two independent screen effects live here. SnakeReel runs one worker thread that turns elapsed
 * time into a frame index, decodes that JPEG at the size last given to Resize, and swaps it into
 * the buffer Draw paints from. Start must be called once before any frame appears, and Dispose
 * ends the thread. SnapClose.Run captures a form's pixels and hands them to Play. Play animates
 * cell-sized fragments on a borderless layered window, and done runs on every exit, including a
 * failed capture.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Media.Imaging;

// Animated reel of JPEG frames. A background thread decodes, rescales and converts each frame
// into a 32bpp premultiplied back buffer, then swaps it with the front buffer under the gate.
// A frame is decoded again only when the frame index or the target size changes.
internal sealed class SnakeReel : IDisposable
{
    readonly byte[][] frames; // raw JPEG bytes per frame, in order
    readonly int fps;
    readonly Color tint;
    readonly object gate = new object();
    readonly AutoResetEvent wake = new AutoResetEvent(false);
    readonly Thread worker;

    /// <summary>
    /// back is used by the worker thread alone, which also releases it. After each swap the old
    /// front becomes the next back, and it is reused when its size still matches, so steady
    /// playback alternates two bitmaps without allocating.
    /// </summary>
    Bitmap front, back; // front guarded by gate
    volatile bool stop;
    int version; // bumps on each new finished composite
    double workMs;
    int workN;
    Size want = new Size(1, 1); // guarded by gate
    static readonly bool prof = Environment.GetEnvironmentVariable("MGSTT_PAINT_PROF") == "1";

    /// <summary>
    /// Read without taking the gate; a changed value means a newer composite has been swapped into
    /// front since the caller last read it.
    /// </summary>
    public int Version { get { return Volatile.Read(ref version); } }
    /// <summary>
    /// Paused makes the worker idle in 200 ms polls. Slow doubles the wait between checks but not
    /// the clock that picks frames, so frames are skipped rather than slowed. Still pins frame 0
    /// and polls every 250 ms.
    /// </summary>
    public volatile bool Paused, Slow, Still;
    public Size Size { get { lock (gate) return want; } }

    /// <summary>
    /// Only creates the thread; nothing is decoded until Start runs it.
    /// </summary>
    SnakeReel(byte[][] frames, int fps, Color tint)
    {
        this.frames = frames;
        this.fps = fps;
        this.tint = tint;
        // Background and below normal: never steal foreground priority.
        worker = new Thread(Run) { IsBackground = true, Name = "SnakeReel", Priority = ThreadPriority.BelowNormal };
    }

    // Loads the frames whose resource names start with prefix, in ordinal order.
    // Returns null when fewer than two frames are found.
    public static SnakeReel FromResources(string prefix, int fps, Color tint)
    {
        string[] names = Array.FindAll(LauncherArt.Names(), n => n.StartsWith(prefix, StringComparison.Ordinal));
        if (names.Length < 2) return null;
        // Ordinal order decides playback order, so frame numbers need zero padding: "f10" sorts
        // before "f2".
        Array.Sort(names, StringComparer.Ordinal);
        byte[][] frames = new byte[names.Length][];
        // Each resource is copied into a byte array up front, so the worker decodes from memory
        // and never reopens a resource stream.
        for (int i = 0; i < names.Length; i++)
            using (var st = LauncherArt.Open(names[i]))
            using (var ms = new MemoryStream())
            { st.CopyTo(ms); frames[i] = ms.ToArray(); }
        return new SnakeReel(frames, fps, tint);
    }

    /// <summary>
    /// Thread.Start throws on a second call, so Start belongs once per reel.
    /// </summary>
    public void Start() { worker.Start(); }

    public void Resize(Size s)
    {
        // Empty or negative sizes are ignored, so the target is never empty. An unchanged size
        // returns without waking the worker.
        if (s.Width < 1 || s.Height < 1) return;
        lock (gate)
        {
            if (want == s) return;
            want = s;
        }
        // Waking the worker makes it redraw at the new size now rather than at its next timed
        // wake.
        wake.Set();
    }

    public void Draw(Graphics g, Point at)
    {
        lock (gate)
        {
            // Holding the gate stops the worker from swapping buffers mid-draw. The image is drawn
            // 1:1 because it was already scaled to the requested size.
            if (front != null) g.DrawImageUnscaled(front, at.X, at.Y);
        }
    }

    void Run()
    {
        var timer = Stopwatch.StartNew();
        int lastFrame = -1;
        Size lastWant = Size.Empty;

        while (!stop)
        {
            // The clock keeps running while paused, so on resume playback jumps to whatever frame
            // the elapsed time selects. Resize and Dispose can cut the 200 ms wait short.
            if (Paused) { wake.WaitOne(200); continue; }

            Size want; lock (gate) want = this.want;
            long ms = timer.ElapsedMilliseconds;
            // The frame comes from elapsed time, not a counter. For example, with fps 24 and 10
            // frames, 1000 ms gives 24 % 10 = frame 4. The product is computed as a long before
            // dividing.
            int idx = Still ? 0 : (int)((ms * fps / 1000) % frames.Length);

            if (idx != lastFrame || want != lastWant)
            {
                try
                {
                    long started = Stopwatch.GetTimestamp();
                    // The back buffer is reallocated only when the target size differs from its
                    // own.
                    if (back == null || back.Size != want)
                    {
                        if (back != null) back.Dispose();
                        back = new Bitmap(want.Width, want.Height, PixelFormat.Format32bppPArgb);
                    }
                    // WIC decode -> rescale to the target size -> Pbgra32, copied straight into the back buffer.
                    BitmapFrame decoded = new JpegBitmapDecoder(new MemoryStream(frames[idx], false),
                        BitmapCreateOptions.None, BitmapCacheOption.OnLoad).Frames[0];
                    // Each axis is scaled independently onto want, so the picture stretches to the
                    // window's aspect ratio rather than keeping the image's.
                    var scaled = new FormatConvertedBitmap(
                        new TransformedBitmap(decoded, new System.Windows.Media.ScaleTransform(
                            (double)want.Width / decoded.PixelWidth, (double)want.Height / decoded.PixelHeight)),
                        System.Windows.Media.PixelFormats.Pbgra32, null, 0);
                    var data = back.LockBits(new Rectangle(0, 0, want.Width, want.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb);
                    try
                    {
                        // Rounding in the transform can leave the scaled image one pixel off from
                        // want. Clamping to the smaller size keeps the copy inside both the source
                        // and the locked buffer.
                        int cw = Math.Min(want.Width, scaled.PixelWidth);
                        int ch = Math.Min(want.Height, scaled.PixelHeight);
                        scaled.CopyPixels(new System.Windows.Int32Rect(0, 0, cw, ch), data.Scan0, data.Stride * want.Height, data.Stride);
                    }
                    finally { back.UnlockBits(data); }

                    // Every 96 decoded frames, the mean decode time is appended to the temp file
                    // and the totals reset, even if the write fails.
                    if (prof)
                    {
                        workMs += (Stopwatch.GetTimestamp() - started) * 1000.0 / Stopwatch.Frequency;
                        if (++workN >= 96)
                        {
                            try
                            {
                                File.AppendAllText(Path.Combine(Path.GetTempPath(), "mgstt-launcher-paint.txt"),
                                    string.Format(CultureInfo.InvariantCulture, "reel frames {0} mean {1:F2} ms size {2}x{3}\r\n",
                                        workN, workMs / workN, want.Width, want.Height));
                            }
                            catch { }
                            workN = 0;
                            workMs = 0;
                        }
                    }

                    // This swap is the only point where the image that Draw paints changes.
                    lock (gate) { var t = front; front = back; back = t; }
                    // These are recorded only after a successful swap, which is what makes a
                    // failed frame retry.
                    lastFrame = idx;
                    lastWant = want;
                    Interlocked.Increment(ref version);
                }
                catch { } // decode error: keep last front, try again on next wake
            }

            // Example: fps 24 gives a 41 ms period, or 83 ms when Slow. Waiting for the period
            // minus elapsed modulo period aligns wakes to period boundaries, and at least 1 ms is
            // waited so the loop never spins.
            int period = Slow ? 2000 / fps : 1000 / fps;
            int idleWait = Still ? 250 : (int)(period - (timer.ElapsedMilliseconds % period));
            wake.WaitOne(Math.Max(1, idleWait));
        }
        // Both bitmaps are released here, by the thread that writes into back, since Dispose may
        // stop waiting while a frame is still being decoded.
        lock (gate) { if (front != null) front.Dispose(); if (back != null) back.Dispose(); front = back = null; }
    }

    public void Dispose()
    {
        // The loop sees stop at its next check. Join waits at most 500 ms before front is released
        // under the gate. back is left to the worker, which may still be decoding into it and
        // releases both as it ends, after which Draw paints nothing.
        stop = true;
        wake.Set();
        try { worker.Join(500); } catch { }
        lock (gate) { if (front != null) front.Dispose(); front = null; }
    }
}

// Before a dialog closes, its on-screen image is copied into a 32bpp bitmap and blown apart
// in small fragments on a transparent layered window, then `done` runs.
// MGSTT_SNAP=0 (read at every call) restores instant close.
internal static class SnapClose
{
    /// <summary>
    /// Pt and Sz mirror the Win32 POINT and SIZE layouts that UpdateLayeredWindow takes by
    /// reference.
    /// </summary>
    struct Pt { public int X, Y; public Pt(int x, int y) { X = x; Y = y; } }
    struct Sz { public int W, H; public Sz(int w, int h) { W = w; H = h; } }
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct Blend { public byte Op, Flags, Alpha, Format; } // BLENDFUNCTION

    [DllImport("user32.dll")]
    static extern bool UpdateLayeredWindow(IntPtr hwnd, IntPtr hdcDst, ref Pt dst, ref Sz size,
        IntPtr hdcSrc, ref Pt src, int key, ref Blend blend, int flags);

    [DllImport("user32.dll")]
    static extern IntPtr GetDC(IntPtr h);
    [DllImport("user32.dll")]
    static extern int ReleaseDC(IntPtr h, IntPtr dc);
    [DllImport("gdi32.dll")]
    static extern IntPtr CreateCompatibleDC(IntPtr hdc);
    [DllImport("gdi32.dll")]
    static extern bool DeleteDC(IntPtr hdc);
    [DllImport("gdi32.dll")]
    static extern IntPtr SelectObject(IntPtr hdc, IntPtr h);
    [DllImport("gdi32.dll")]
    static extern bool DeleteObject(IntPtr h);
    [DllImport("gdi32.dll")]
    static extern IntPtr CreateDIBSection(IntPtr hdc, ref BitmapInfoHeader bmi, uint usage,
        out IntPtr bits, IntPtr section, uint offset);

    /// <summary>
    /// BITMAPINFOHEADER: Size holds its 40-byte length, and a negative Height requests a top-down
    /// DIB.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct BitmapInfoHeader
    {
        public int Size, Width, Height;
        public short Planes, BitCount;
        public int Compression, SizeImage, XPels, YPels, ClrUsed, ClrImportant;
    }

    const int CELL = 4; // fragment size in pixels
    const int PAD = 180; // bitmap extends this far above the top so departing flakes don't clip
    /// <summary>
    /// The loop stops at 1.25 s whether or not every fragment has faded.
    /// </summary>
    const int MIN_MS = 1250;

    public static bool Enabled => Environment.GetEnvironmentVariable("MGSTT_SNAP") != "0";

    public static void Run(System.Windows.Forms.Form form, Action done)
    {
        // The sound plays even if the capture below fails.
        if (Enabled && form.Visible && form.WindowState != System.Windows.Forms.FormWindowState.Minimized) UiSound.Play(UiSound.Kind.Snap);

        Bitmap shot = null;
        try
        {
            // A hidden or minimized form has nothing to capture, so done runs immediately.
            if (!Enabled || form.WindowState == System.Windows.Forms.FormWindowState.Minimized || !form.Visible) { done(); return; }
            var b = form.Bounds;
            shot = new Bitmap(b.Width, b.Height, PixelFormat.Format32bppArgb);
            // With MGSTT_OFFSCREEN=1 the form renders itself. Otherwise the screen under its
            // bounds is copied, including any window overlapping it.
            if (Environment.GetEnvironmentVariable("MGSTT_OFFSCREEN") == "1")
                form.DrawToBitmap(shot, new Rectangle(0, 0, b.Width, b.Height));
            else using (var g = Graphics.FromImage(shot))
                g.CopyFromScreen(b.Location, Point.Empty, b.Size);
        }
        catch
        {
            if (shot != null) shot.Dispose(); // new Bitmap/FromImage can throw after allocation; no leak
            done(); return;
        }

        Play(form, shot, done);
    }

    static void Play(System.Windows.Forms.Form form, Bitmap shot, Action done)
    {
        int w = shot.Width, h = shot.Height;
        // Cell counts round up. A 402 px wide form gives 101 columns, the last only 2 px wide, and
        // the pixel loops stop at the image edge.
        int cw = (w + CELL - 1) / CELL, ch = (h + CELL - 1) / CELL;
        // The frame is 260 px wider and 180 px taller than the form, leaving room for fragments
        // drifting right and, via PAD, upward.
        int W = w + 260, H = h + 180;
        var screenRect = form.Bounds;

        // Pixels are copied into a managed array so the capture can be disposed before the
        // animation starts.
        int[] src = new int[w * h];
        var map = shot.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
        Marshal.Copy(map.Scan0, src, 0, src.Length);
        shot.UnlockBits(map);
        shot.Dispose();

        int n = cw * ch;
        float[] depth = new float[n], vx = new float[n], vy = new float[n], life = new float[n];
        var rng = new Random(1998); // fixed seed: the same shatter every time
        for (int gy = 0; gy < ch; gy++)
            for (int gx = 0; gx < cw; gx++)
            {
                int i = gy * cw + gx;
                double flake = Hash(gx / 6, gy / 6); // big runs of flakes, not salt and pepper
                // Depth is the delay in seconds before a cell departs. It adds up to 0.55 s from
                // left to right, up to 0.30 s from its 24 px block's hash and up to 0.08 s jitter,
                // so the break sweeps left to right in patches.
                depth[i] = (float)(0.55 * gx / cw + 0.30 * flake + 0.08 * rng.NextDouble());
                // Each cell moves right at 70 to 240 px/s and up at 25 to 145 px/s, and fades over
                // 0.35 to 0.65 s once it leaves.
                vx[i] = (float)(70 + 170 * rng.NextDouble());
                vy[i] = (float)(-(25 + 120 * rng.NextDouble()));
                life[i] = (float)(0.35 + 0.3 * rng.NextDouble());
            }

        // Placing the layered window PAD pixels above the form keeps cells that have not moved
        // exactly over their original screen position.
        var dust = new Dust { Bounds = new Rectangle(screenRect.X, screenRect.Y - PAD, W, H) };
        IntPtr screen = IntPtr.Zero, mem = IntPtr.Zero, bmp = IntPtr.Zero, old = IntPtr.Zero, bits;
        var frame = new int[W * H];
        try
        {
            // A Height of -H makes row 0 the top row, matching frame's row-major layout so it can
            // be copied straight into the DIB.
            var bi = new BitmapInfoHeader { Size = 40, Width = W, Height = -H, Planes = 1, BitCount = 32 };
            screen = GetDC(IntPtr.Zero);
            mem = CreateCompatibleDC(screen);
            bmp = CreateDIBSection(screen, ref bi, 0, out bits, IntPtr.Zero, 0);
            if (bmp == IntPtr.Zero) throw new Exception("dib");
            old = SelectObject(mem, bmp);

            dust.Show();
            // The form turns transparent only after the fragment window is shown, so the spot is
            // not left empty between the two.
            form.Opacity = 0;
            var clock = Stopwatch.StartNew();
            string framesDir = Environment.GetEnvironmentVariable("MGSTT_SNAP_FRAMES");
            int saved = 0;
            dust.Update();
            while (true)
            {
                double t = clock.Elapsed.TotalSeconds;
                bool finished = t >= MIN_MS / 1000.0;
                try
                {
                    if (!finished)
                    {
                    // Cleared pixels are fully transparent, so only cells drawn in this pass show.
                    Array.Clear(frame, 0, frame.Length);
                    for (int i = 0; i < n; i++)
                    {
                        // a is the time in seconds since this cell left. Example: depth 0.5 and t
                        // 0.7 give a = 0.2; with life 0.5 the remaining fraction is 0.6, so alpha
                        // is 153. A vx of 100 gives 21 px right, and a vy of -50 gives 11 px up.
                        // Cells that have not yet left draw in place at full opacity.
                        float a = (float)(t - depth[i]);
                        int dx = 0, dy = 0, alpha = 255;
                        if (a > 0f)
                        {
                            float lt = 1.0f - a / life[i];
                            if (lt <= 0f) continue;
                            dx = (int)(vx[i] * a + 40 * a * a);
                            dy = (int)(vy[i] * a - 30 * a * a);
                            alpha = (int)(lt * 255);
                        }
                        int gx = i % cw, gy = i / cw;
                        int sx0 = gx * CELL, sy0 = gy * CELL;
                        int al = alpha;
                        for (int j = 0; j < CELL; j++)
                        {
                            int sy = sy0 + j; if (sy >= h) break;
                            int dyy = sy + PAD + dy;
                            if (dyy < 0 || dyy >= H) continue;
                            int so = sy * w, fo = dyy * W;
                            for (int k = 0; k < CELL; k++)
                            {
                                int sx = sx0 + k; if (sx >= w) break;
                                int dxx = sx + dx;
                                if (dxx < 0 || dxx >= W) continue;
                                int argb = src[so + sx];
                                // Per-pixel alpha in UpdateLayeredWindow needs premultiplied
                                // colour. Full opacity forces alpha to 255; otherwise each channel
                                // is scaled, so red 200 at alpha 153 becomes 120.
                                if (al >= 255) frame[fo + dxx] = argb | unchecked((int)0xFF000000);
                                else
                                {
                                    int r8 = (argb >> 16 & 255) * al / 255;
                                    int g8 = (argb >> 8 & 255) * al / 255, b8 = (argb & 255) * al / 255;
                                    frame[fo + dxx] = al << 24 | r8 << 16 | g8 << 8 | b8;
                                }
                            }
                        }
                    }
                    Marshal.Copy(frame, 0, bits, frame.Length);
                    // With MGSTT_SNAP_FRAMES set, up to four frames are saved at 0.25 s steps as
                    // prefix-0.png to prefix-3.png, reading the DIB bits with stride W*4. A failed
                    // save still counts.
                    if (framesDir != null && saved < 4 && t >= 0.25 * (saved + 1))
                    {
                        try { using (var b = new Bitmap(W, H, W * 4, PixelFormat.Format32bppPArgb, bits)) b.Save(framesDir + "-" + saved + ".png"); saved++; }
                        catch { saved++; }
                    }
                    var org = new Pt(dust.Left, dust.Top);
                    var size = new Sz(W, H);
                    var pos = new Pt(0, 0);
                    var blend = new Blend { Op = 0, Flags = 0, Alpha = 255, Format = 1 }; // AC_SRC_ALPHA
                    // Flag 2 is ULW_ALPHA, which blends by per-pixel alpha; the window is placed
                    // at its own top-left corner.
                    UpdateLayeredWindow(dust.Handle, screen, ref org, ref size, mem, ref pos, 0, ref blend, 2);
                    }
                }
                catch { finished = true; }
                // A failure while building a frame ends the animation early and falls through to
                // the normal cleanup.
                if (finished) break;
                // The clock sets the pace, so a slow frame makes fragments jump ahead rather than
                // stretching the effect.
                System.Threading.Thread.Sleep(8);
            }

            // The original bitmap is selected back in before the DIB is deleted, then the DC is
            // deleted and the screen DC released.
            try { SelectObject(mem, old); DeleteObject(bmp); DeleteDC(mem); ReleaseDC(IntPtr.Zero, screen); } catch { }
            try { dust.Close(); dust.Dispose(); } catch { }
            done();
        }
        catch
        {
            try
            {
                // Setup stopped partway, so only the handles that were actually obtained are
                // released before done runs.
                if (old != IntPtr.Zero) SelectObject(mem, old);
                if (bmp != IntPtr.Zero) DeleteObject(bmp);
                if (mem != IntPtr.Zero) DeleteDC(mem);
                if (screen != IntPtr.Zero) ReleaseDC(IntPtr.Zero, screen);
            } catch { }
            try { dust.Dispose(); } catch { }
            done();
        }
    }

    /// <summary>
    /// Deterministic integer hash giving a value from 0 to 1, taken from the low 16 bits; the same
    /// block always gets the same value.
    /// </summary>
    static double Hash(int x, int y)
    {
        int h = unchecked(x * 374761393 + y * 668265263);
        h = unchecked((h ^ (int)((uint)h >> 13)) * 1274126177);
        return (uint)((h ^ (int)((uint)h >> 16)) & 0xFFFF) / 65535.0;
    }

    // Transparent, click-through, non-activating surface the fragments are drawn on.
    sealed class Dust : System.Windows.Forms.Form
    {
        protected override System.Windows.Forms.CreateParams CreateParams
        {
            get
            {
                var cp = base.CreateParams;
                cp.ExStyle |= 0x08000000 | 0x00080000 | 0x00000080 | 0x00000020; // WS_EX_NOACTIVATE | WS_EX_LAYERED | WS_EX_TOOLWINDOW | WS_EX_TRANSPARENT
                return cp;
            }
        }
        /// <summary>
        /// Showing without activation leaves keyboard focus where it was while the effect plays.
        /// </summary>
        protected override bool ShowWithoutActivation { get { return true; } }
        public Dust()
        {
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            TopMost = true;
        }
    }
}
