// Stand-in for SignaturePad.Forms: the pad keeps the strokes drawn on it and returns them as a PNG
// (black lines on white); with nothing drawn it returns null.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SignaturePad.Forms
{
    public enum SignatureImageFormat { Png, Jpeg }

    public class SignaturePadView : View
    {
        public List<(int X, int Y)[]> Strokes { get; } = new List<(int, int)[]>();
        public Color StrokeColor { get; set; }
        public float StrokeWidth { get; set; }
        public string CaptionText { get; set; }
        public Color CaptionTextColor { get; set; }
        public double CaptionFontSize { get; set; }
        public string PromptText { get; set; }
        public Color PromptTextColor { get; set; }
        public double PromptFontSize { get; set; }

        /// <summary>
        /// The format argument is ignored, so the result is a PNG even when Jpeg is asked for,
        /// unlike SignaturePad, which encodes the requested format. StrokeColor and StrokeWidth
        /// have no effect here, while SignaturePad draws the signature with them.
        /// </summary>
        public Task<Stream> GetImageStreamAsync(SignatureImageFormat format)
        {
            if (Strokes.Count == 0) return Task.FromResult<Stream>(null);
            int w = Strokes.SelectMany(s => s).Max(p => p.X) + 2, h = Strokes.SelectMany(s => s).Max(p => p.Y) + 2;
            var pixels = new bool[w, h];
            foreach (var s in Strokes)
                for (int i = 1; i < s.Length; i++) Line(pixels, s[i - 1], s[i]);
            return Task.FromResult<Stream>(new MemoryStream(Png(pixels, w, h)));
        }

        static void Line(bool[,] px, (int X, int Y) a, (int X, int Y) b)
        {
            int steps = Math.Max(Math.Abs(b.X - a.X), Math.Abs(b.Y - a.Y));
            for (int i = 0; i <= steps; i++)
            {
                double t = steps == 0 ? 0 : (double)i / steps;
                px[(int)Math.Round(a.X + (b.X - a.X) * t), (int)Math.Round(a.Y + (b.Y - a.Y) * t)] = true;
            }
        }

        static byte[] Png(bool[,] px, int w, int h)
        {
            var raw = new MemoryStream();
            for (int y = 0; y < h; y++)
            {
                raw.WriteByte(0); // filter: none
                for (int x = 0; x < w; x++) raw.WriteByte(px[x, y] ? (byte)0 : (byte)255);
            }
            var data = new MemoryStream();
            using (var z = new ZLibStream(data, CompressionLevel.Optimal, true)) raw.WriteTo(z);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", BigEndian(w).Concat(BigEndian(h)).Concat(new byte[] { 8, 0, 0, 0, 0 }).ToArray()); // 8-bit greyscale
            Chunk(png, "IDAT", data.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static byte[] BigEndian(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

        static void Chunk(Stream s, string type, byte[] body)
        {
            var typed = System.Text.Encoding.ASCII.GetBytes(type).Concat(body).ToArray();
            s.Write(BigEndian(body.Length));
            s.Write(typed);
            s.Write(BigEndian((int)Crc(typed)));
        }

        static uint Crc(byte[] bytes)
        {
            uint c = 0xFFFFFFFF;
            foreach (var b in bytes)
            {
                c ^= b;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            }
            return c ^ 0xFFFFFFFF;
        }
    }
}
