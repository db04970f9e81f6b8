/*
 * Each Kind maps to a float sample array built from sine, square and filtered-noise pieces. Wav
 * wraps that array in a 16-bit mono WAV image in unmanaged memory. Play builds the image on first
 * use, caches it by Kind index and hands the pointer to winmm's PlaySound. Non-hover sounds stamp
 * the clock so that hover sounds are dropped right after them.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

// Interface sounds synthesised at runtime (hover, choose, back, launch, snap, alert):
// 16-bit mono PCM built in memory once per kind and played asynchronously.
// MGSTT_UI_SOUND=0 disables them.
internal static class UiSound
{
    // Per-app mute switch.
    public static bool Muted;

    public enum Kind { Hover, Choose, Back, Launch, Snap, Alert }

    [DllImport("winmm.dll")]
    static extern bool PlaySound(IntPtr data, IntPtr module, uint flags);
    const uint SND_ASYNC = 0x0001, SND_NODEFAULT = 0x0002, SND_MEMORY = 0x0004, SND_NOSTOP = 0x0010;
    const int Rate = 44100;

    static readonly bool off = Environment.GetEnvironmentVariable("MGSTT_UI_SOUND") == "0";
    /// <summary>
    /// Holds one WAV block per Kind, indexed by enum value, so its length must match the number of
    /// kinds. Each block is built on first use and then reused.
    /// </summary>
    static readonly IntPtr[] cache = new IntPtr[6];
    static long lastMain = -100000; // hover yields to a click: no hover within 450ms of another sound
    static readonly Stopwatch clock = Stopwatch.StartNew();

    // Any failure simply skips that sound: a missing sound is better than an exception in every handler.
    public static void Play(Kind k)
    {
        if (off || Muted) return;
        try
        {
            // Example: a Choose at 1000 ms sets lastMain, so a hover at 1300 ms is dropped and one
            // at 1500 ms plays. The starting value lets the first hover through.
            if (k == Kind.Hover && clock.ElapsedMilliseconds - lastMain < 450) return;
            if (k != Kind.Hover) lastMain = clock.ElapsedMilliseconds;
            int i = (int)k;
            if (cache[i] == IntPtr.Zero) cache[i] = Wav(Make(k));
            // SND_MEMORY treats the pointer as a whole WAV image, and SND_ASYNC returns at once.
            PlaySound(cache[i], IntPtr.Zero, SND_ASYNC | SND_MEMORY | SND_NODEFAULT);
        }
        catch { }
    }

    /// <summary>
    /// Passing a null sound stops whatever is playing.
    /// </summary>
    public static void Stop() { try { PlaySound(IntPtr.Zero, IntPtr.Zero, 0); } catch { } }

    static float[] Make(Kind k)
    {
        switch (k)
        {
            case Kind.Hover: return Tone(new[] { 2350.0 }, 0.022, 0.10, 220, 0);
            case Kind.Choose: return Join(Tone(new[] { 880.0 }, 0.055, 0.22, 60, 0.25), Tone(new[] { 1320.0 }, 0.05, 0.20, 55, 0.25), Tone(new[] { 1760.0, 2640.0 }, 0.16, 0.17, 18, 0.15));
            case Kind.Back: return Join(Tone(new[] { 1175.0 }, 0.050, 0.18, 60, 0.2), Tone(new[] { 784.0 }, 0.110, 0.16, 26, 0.2));
            case Kind.Alert: return Join(Tone(new[] { 1046.5, 2093.0 }, 0.090, 0.18, 30, 0.1), Silence(0.04), Tone(new[] { 1046.5, 2093.0 }, 0.180, 0.16, 16, 0.1));
            case Kind.Launch: return Launch();
            default: return Snap(); // Snap
        }
    }

    // One struck note: the fundamental plus quieter harmonics, each a blend of sine and square by `bite`,
    // with exponential decay, a short attack ramp against clicks and a short release at the end.
    static float[] Tone(double[] f, double sec, double level, double decay, double bite)
    {
        int n = (int)(sec * Rate);
        var s = new float[n];
        for (int i = 0; i < n; i++)
        {
            double t = i / (double)Rate;
            // The envelope is exponential decay times an attack ramp of about 1.1 ms and a release
            // of about 3.3 ms before the end. Hover, for example, lasts 0.022 s, which is 970
            // samples.
            double env = Math.Exp(-decay * t) * Math.Min(1, t * 900) * Math.Min(1, (sec - t) * 300);
            double v = 0;
            for (int k = 0; k < f.Length; k++)
            {
                double tone = Math.Sin(2 * Math.PI * f[k] * t);
                // The first frequency has weight 1 and each other 0.35. A bite of 0.25 mixes three
                // quarters sine with a quarter square wave at amplitude 0.6.
                v += (k == 0 ? 1 : 0.35) * ((1 - bite) * tone + bite * Math.Sign(tone) * 0.6);
            }
            s[i] = (float)(level * env * v);
        }
        return s;
    }

    static float[] Silence(double sec) { return new float[(int)(sec * Rate)]; }
    static float[] Join(params float[][] parts)
    {
        int n = 0; foreach (var p in parts) n += p.Length;
        var s = new float[n]; int at = 0;
        foreach (var p in parts) { Array.Copy(p, 0, s, at, p.Length); at += p.Length; }
        return s;
    }

    // Rising chirp under a major arpeggio, with a fade tail
    static float[] Launch()
    {
        double dur = 0.95; int n = (int)(dur * Rate);
        var s = new float[n];
        double ph = 0;
        double[] arp = { 523.25, 659.25, 783.99, 1046.5 };
        for (int i = 0; i < n; i++)
        {
            double t = i / (double)Rate;
            double v = 0;
            if (t < 0.32)
            {
                double freq = 260 + 640 * Math.Pow(t / 0.32, 1.6);
                // The frequency sweeps from 260 to 900 Hz, so phase is accumulated per sample to
                // keep the waveform continuous.
                ph += 2 * Math.PI * freq / Rate;
                v += 0.16 * Math.Sin(ph) * Math.Min(1, t * 40) * (1 - (t / 0.32) * 0.4);
            }
            // From 0.28 s, overlapping the chirp by 40 ms, all four notes sound together with
            // phase offsets. They ramp in over about 8 ms and then decay.
            if (t >= 0.28)
            {
                double tt = t - 0.28;
                double env = Math.Min(1, tt * 120) * Math.Exp(-3.6 * tt);
                for (int k = 0; k < arp.Length; k++)
                    v += 0.075 * env * Math.Sin(2 * Math.PI * arp[k] * tt + k);
            }
            s[i] = (float)(v * Math.Min(1, (dur - t) * 40));
        }
        return s;
    }

    // Filtered noise burst with mechanical ticks and a cracking attack, about 1.15s
    static float[] Snap()
    {
        double dur = 1.15; int n = (int)(dur * Rate);
        var s = new float[n];
        // The fixed seed makes the sound identical whenever it is built.
        var rng = new Random(1365);
        double lp = 0, hpx = 0, hpy = 0;
        for (int i = 0; i < n; i++)
        {
            double t = i / (double)Rate;
            double noise = rng.NextDouble() * 2 - 1;
            // The one-pole lowpass coefficient falls from 0.18 to 0.05 over the sound, so the
            // noise grows duller as it decays.
            lp += (noise - lp) * (0.18 - 0.13 * t / dur);
            s[i] = (float)(0.10 * lp * Math.Exp(-2.4 * t) * Math.Min(1, t * 60));
        }
        // sparse short tick events across the body, denser and louder near the start
        for (int e = 0; e < 520; e++)
        {
            // Raising a uniform value to the power 1.9 bunches tick times toward the start.
            double et = Math.Pow(rng.NextDouble(), 1.9) * (dur - 0.03);
            int start = (int)(et * Rate);
            int len = 40 + rng.Next(160);
            double amp = (0.10 + 0.22 * rng.NextDouble()) * Math.Exp(-2.0 * et);
            double f = 2200 + 4200 * rng.NextDouble();
            for (int j = 0; j < len && start + j < n; j++)
                s[start + j] += (float)(amp * Math.Exp(-j / (len * 0.25)) * Math.Sin(2 * Math.PI * f * j / Rate));
        }
        for (int i = 0; i < 900 && i < n; i++) // 20ms dry cracking attack
            s[i] += (float)(0.42 * Math.Exp(-i / 120.0) * (rng.NextDouble() * 2 - 1));
        // one-pole highpass over the whole sound, removing the low rumble of the lowpassed noise
        for (int i = 0; i < n; i++) { hpy = 0.995 * (hpy + s[i] - hpx); hpx = s[i]; s[i] = (float)hpy; }
        return s;
    }

    static IntPtr Wav(float[] s)
    {
        // Example: 970 samples give 1940 data bytes, a 1984-byte block and a RIFF size field of
        // 1976.
        int data = s.Length * 2, total = 44 + data;
        var p = Marshal.AllocHGlobal(total);
        var b = new byte[total];
        void W32(int at, int v) { b[at] = (byte)v; b[at + 1] = (byte)(v >> 8); b[at + 2] = (byte)(v >> 16); b[at + 3] = (byte)(v >> 24); }
        void W16(int at, int v) { b[at] = (byte)v; b[at + 1] = (byte)(v >> 8); }
        void Tag(int at, string t) { for (int k = 0; k < 4; k++) b[at + k] = (byte)t[k]; }
        Tag(0, "RIFF"); W32(4, total - 8); Tag(8, "WAVE"); Tag(12, "fmt "); W32(16, 16);
        // Format is PCM (1), one channel, 44100 Hz, 88200 bytes per second, 2-byte blocks and 16
        // bits per sample, all written little-endian.
        W16(20, 1); W16(22, 1); W32(24, Rate); W32(28, Rate * 2); W16(32, 2); W16(34, 16);
        Tag(36, "data"); W32(40, data);
        for (int i = 0; i < s.Length; i++)
        {
            // Samples are clipped to ±1 and scaled to 30000, leaving headroom below the 16-bit
            // limit.
            int v = (int)Math.Round(Math.Max(-1f, Math.Min(1f, s[i])) * 30000);
            W16(44 + i * 2, v);
        }
        Marshal.Copy(b, 0, p, total);
        return p;
    }
}
