/*
 * Draws each animation frame into a reused 32-bit premultiplied bitmap, backed by a GDI DIB
 * section when one can be created, and otherwise by an ordinary managed bitmap. Render calls
 * Ensure, which rebuilds the frame and the vignette overlay only when the size changes, then
 * paints layers in a fixed order: gradient, scrolling grid, helix, specks, sweep, and the vignette
 * last. The frame, the vignette, the DIB handle and the scanline brush belong to the instance and
 * are released by Dispose.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

// Renders the animated backdrop: a red/teal double helix drifting over a
// gridded surface, with falling specks, an orbit sweep and a vignette. The
// frame bitmap is backed by a 32-bpp top-down DIB section when one can be
// created.
internal sealed class Scene : IDisposable
{
    public static readonly Color Red  = Color.FromArgb(196, 22, 34);
    public static readonly Color Teal = Color.FromArgb(42, 214, 200);
    public static readonly Color Ink  = Color.FromArgb(226, 236, 232);

    Bitmap frame, vignette;
    IntPtr dib = IntPtr.Zero;
    /// <summary>
    /// Per-speck seeds for 90 specks; Z sets depth, which scales speed, size and opacity.
    /// </summary>
    readonly float[] snowX = new float[90], snowY = new float[90], snowZ = new float[90];
    TextureBrush scan;

    /// <summary>
    /// Sequential layout matches the native BITMAPINFOHEADER; biSize is set to its 40-byte size.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct BitmapInfoHeader
    {
        public int biSize; public int biWidth, biHeight;
        public short biPlanes, biBitCount;
        public int biCompression, biSizeImage, biXPelsPerMeter, biYPelsPerMeter, biClrUsed, biClrImportant;
    }
    [DllImport("gdi32.dll")]
    static extern IntPtr CreateDIBSection(IntPtr hdc, ref BitmapInfoHeader bmi, uint usage, out IntPtr bits, IntPtr section, uint offset);
    [DllImport("gdi32.dll")]
    internal static extern bool DeleteObject(IntPtr h);

    /// <summary>Top‑down BGRA DIB handle, or zero when no DIB section could be created.</summary>
    public IntPtr Dib { get { return dib; } } public int FrameW { get { return frame != null ? frame.Width : 0; } } public int FrameH { get { return frame != null ? frame.Height : 0; } }

    public Scene()
    {
        // Reads the phase table with strides 1, 7 and 13 and different offsets, so each speck's X,
        // Y and Z come from different entries.
        var ph = HelixTable.Phase;
        for (int i = 0; i < snowX.Length; i++)
        {
            snowX[i] = (ph[i % ph.Length] - 0.5f) * 2f;
            snowY[i] = (ph[(i * 7 + 3) % ph.Length] - 0.5f) * 2f;
            snowZ[i] = ph[(i * 13 + 5) % ph.Length] * 2f - 1f;
        }
        // In the 1x3 tile only the third row is dark, so tiling darkens every third scanline.
        var hatch = new Bitmap(1, 3);
        hatch.SetPixel(0, 0, Color.FromArgb(0, 0, 0, 0));
        hatch.SetPixel(0, 1, Color.FromArgb(0, 0, 0, 0));
        hatch.SetPixel(0, 2, Color.FromArgb(38, 0, 0, 0));
        scan = new TextureBrush(hatch);
        hatch.Dispose(); // the brush keeps its own copy of the tile
    }

    void Ensure(int w, int h)
    {
        // Same size means the existing frame, vignette and DIB are reused unchanged.
        if (frame != null && frame.Width == w && frame.Height == h) return;
        // The frame is disposed before DeleteObject because a DIB-backed frame points into the
        // section's pixel memory.
        if (frame != null) frame.Dispose();
        if (vignette != null) vignette.Dispose();
        if (dib != IntPtr.Zero) DeleteObject(dib);

        // Negative height makes the DIB top-down, so its row order matches a GDI+ bitmap's scan0
        // layout.
        var bmi = new BitmapInfoHeader { biSize = 40, biWidth = w, biHeight = -h, biPlanes = 1, biBitCount = 32 };
        IntPtr bits;
        try { dib = CreateDIBSection(IntPtr.Zero, ref bmi, 0, out bits, IntPtr.Zero, 0); }
        // Sem CreateDIBSection (Mono fora do Windows): fica o bitmap comum abaixo.
        catch (EntryPointNotFoundException) { dib = IntPtr.Zero; bits = IntPtr.Zero; }
        if (dib != IntPtr.Zero)
        {
            // Stride w*4 matches unpadded 32-bit rows, so the bitmap and the DIB share one pixel
            // buffer.
            frame = new Bitmap(w, h, w * 4, PixelFormat.Format32bppPArgb, bits);
        }
        else
        {
            // Fallback when the section fails; dib stays zero, so Dib reports zero.
            frame = new Bitmap(w, h, PixelFormat.Format32bppPArgb);
        }
        vignette = new Bitmap(w, h, PixelFormat.Format32bppPArgb);
        using (var gv = Graphics.FromImage(vignette))
        using (var path = new GraphicsPath())
        {
            // The ellipse reaches past the frame's edges; Clear paints the corners outside it, and
            // the gradient fades from clear at the centre to the same dark tone.
            path.AddEllipse(-w * 0.25f, -h * 0.35f, w * 1.5f, h * 1.7f);
            using (var pg = new PathGradientBrush(path))
            {
                pg.CenterColor = Color.FromArgb(0, 0, 0, 0);
                pg.SurroundColors = new[] { Color.FromArgb(148, 2, 5, 7) };
                gv.Clear(Color.FromArgb(148, 2, 5, 7));
                gv.FillPath(pg, path);
                gv.FillRectangle(scan, 0, 0, w, h);
            }
        }
    }

    public Bitmap Render(int w, int h, double t, float hueShift)
    {
        // Clamps the size to at least 64x48; for example, a 30x20 request yields a 64x48 frame.
        Ensure(Math.Max(64, w), Math.Max(48, h));
        w = frame.Width; h = frame.Height;
        using (var g = Graphics.FromImage(frame))
        {
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.CompositingQuality = CompositingQuality.HighSpeed;

            // Cool backdrop window light
            using (var bg = new LinearGradientBrush(new Rectangle(0, 0, w, h), Color.FromArgb(17, 34, 40), Color.FromArgb(6, 12, 16), 90f))
                g.FillRectangle(bg, 0, 0, w, h);
            // With h=450 the cell is 50; at t=20, t*4 mod 50 = 30, so vertical lines start at
            // x=-30 and shift as t grows.
            using (var gridPen = new Pen(Color.FromArgb(14, 120, 200, 190), 1f))
            {
                float cell = h / 9f;
                float ox = (float)((t * 4) % cell), oy = (float)((t * 4) % cell);
                for (float x = -ox; x < w; x += cell) g.DrawLine(gridPen, x, 0, x, h);
                for (float y = oy; y < h; y += cell) g.DrawLine(gridPen, 0, y, w, y);
            }

            // ------------------------------------------------------------ helix
            float cy = h * 0.56f, amp = h * 0.27f;
            // One full turn spans 62% of the width; with w=1000 the period is 620 px.
            float freq = 6.2831855f / (w * 0.62f), drift = (float)(t * 0.55);
            float[] ph = HelixTable.Phase;
            // Strand 0 draws segments whose mean depth is negative, and strand 1 the rest, so back
            // halves lie under front halves.
            for (int strand = 0; strand < 2; strand++)
            {
                for (int shade = 0; shade < 2; shade++)
                {
                    // Shade 1 is offset by pi, giving the second, teal strand; hue shifts push the
                    // two colours in opposite directions.
                    var col = shade == 0 ? Shift(Red, hueShift) : Shift(Teal, -hueShift);
                    float px = 0, py = 0, pz = 0;
                    for (int i = 0; i <= 120; i++)
                    {
                        float x = -w * 0.05f + i * (w * 1.1f / 120f);
                        double a = x * freq + drift + shade * Math.PI;
                        // The amplitude swings between 0.72 and 1.0 of amp as t and i vary.
                        float y = cy + (float)Math.Sin(a) * amp * (0.86f + 0.14f * (float)Math.Sin(t * 0.3 + i * 0.05));
                        float z = (float)Math.Cos(a);
                        // Needs i>0 because the first point has no predecessor.
                        if (i > 0 && ((z + pz) * 0.5f < 0) == (strand == 0))
                        {
                            // Maps mean depth from -1..1 to 0..1; with h=500 and dz=1 the pen is
                            // 18.2 px wide at alpha 220.
                            float dz = ((z + pz) * 0.5f + 1f) * 0.5f;
                            float wpen = 2.2f + dz * h * 0.032f;
                            using (var pen = new Pen(Color.FromArgb((int)(46 + dz * 174), col), wpen) { StartCap = LineCap.Round, EndCap = LineCap.Round })
                            {
                                g.DrawLine(pen, px, py, x, y);
                                // Offset 64 gives the teal strand a different dot pattern from the
                                // red one.
                                float phx = ph[(i + shade * 64) % ph.Length];
                                if (phx > 0.82f)
                                {
                                    using (var dot = new SolidBrush(Color.FromArgb((int)(40 + dz * 170), Lighten(col, 0.45f))))
                                    {
                                        float rr = 0.8f + dz * h * 0.008f;
                                        g.FillEllipse(dot, x - rr, y - rr + (phx - 0.91f) * wpen, rr * 2, rr * 2);
                                    }
                                }
                            }
                        }
                        // Keeps this point as the next segment's start, even when a segment is
                        // skipped.
                        px = x; py = y; pz = z;
                    }
                }
            }

            // ------------------------------------------------------------ snow
            using (var sb = new SolidBrush(Color.FromArgb(150, 220, 235, 240)))
                for (int i = 0; i < snowX.Length; i++)
                {
                    float wz = (snowZ[i] + 1) * 0.5f;
                    // Fractional part only, so a speck wraps around; with wz=1 it falls 0.07 frame
                    // heights per time unit, with radius 1.8 and alpha 160.
                    float sy = (float)(((snowY[i] + 1) * 0.5 + t * (0.02 + 0.05 * wz)) % 1);
                    float sx = (float)(((snowX[i] + 1) * 0.5 + Math.Sin(t * 0.4 + i) * 0.006 + t * 0.004) % 1);
                    float r = 0.5f + wz * 1.3f;
                    sb.Color = Color.FromArgb((int)(40 + wz * 120), 220, 235, 240);
                    g.FillEllipse(sb, sx * w - r, sy * h - r, r * 2, r * 2);
                }

            // ---------------------------------------------------------- satellite
            float gx = w * 0.9f, gy = h * 0.84f, gr = h * 0.12f;
            using (var orbit = new Pen(Color.FromArgb(40, 90, 230, 150), 1f))
            {
                g.DrawEllipse(orbit, gx - gr, gy - gr, gr * 2, gr * 2);
                g.DrawEllipse(orbit, gx - gr / 2, gy - gr / 2, gr, gr);
            }
            // 70 degrees per time unit; at t=6 this gives 60, so the pie covers 20 to 60 degrees.
            float sweep = (float)((t * 70) % 360);
            using (var sweepPath = new GraphicsPath())
            {
                sweepPath.AddPie(gx - gr, gy - gr, gr * 2, gr * 2, sweep - 40f, 40f);
                using (var hb = new SolidBrush(Color.FromArgb(34, 90, 230, 150)))
                    g.FillPath(hb, sweepPath);
            }

            // Drawn last so the edge darkening and scanlines cover every layer.
            g.DrawImageUnscaled(vignette, 0, 0);
            // The bitmap stays owned by Scene and is replaced on resize; callers must not dispose
            // it.
            return frame;
        }
    }

    static Color Lighten(Color c, float f)
    {
        // Moves each channel toward 255 by fraction f; Red at 0.45 becomes (222, 126, 133).
        return Color.FromArgb(c.A, (int)(c.R + (255 - c.R) * f), (int)(c.G + (255 - c.G) * f), (int)(c.B + (255 - c.B) * f));
    }

    public void Dispose()
    {
        if (frame != null) frame.Dispose();
        if (vignette != null) vignette.Dispose();
        if (scan != null) scan.Dispose();
        // Zeroing the handle keeps a repeated Dispose from deleting it twice.
        if (dib != IntPtr.Zero) DeleteObject(dib); dib = IntPtr.Zero;
    }

    static Color Shift(Color c, float f)
    {
        // At f=1, Red becomes (236, 32, 4); at f=-1, Teal becomes (2, 204, 230).
        return f == 0 ? c : Color.FromArgb(c.A, Clamp(c.R + f * 40), Clamp(c.G + f * 10), Clamp(c.B - f * 30));
    }
    static int Clamp(float v) { return (int)Math.Max(0, Math.Min(255, v)); }
}
