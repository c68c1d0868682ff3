/*
 * Checks two image helpers of Tools on tiny 32-bit bitmaps. AdjustContrast must clip each channel
 * to 0..255, keep alpha and leave its input untouched. ClipToCircle must whiten the corners while
 * keeping the centre.
 */
using System.Drawing;
using System.Drawing.Imaging;
using Xunit;

namespace AlveNor.Tests
{
    public class ToolsTests
    {
        [Fact]
        public void AdjustContrast_AplicaLaGananciaYRecortaA0y255SinTocarAlfa()
        {
            Bitmap origen = new Bitmap(2, 1, PixelFormat.Format32bppArgb);
            origen.SetPixel(0, 0, Color.FromArgb(255, 250, 100, 10));
            origen.SetPixel(1, 0, Color.FromArgb(200, 0, 0, 0));

            Bitmap resultado = Tools.AdjustContrast(origen, 20);

            // Gain 1.44: 250 -> above 255, 100 -> 87, 10 -> below 0.
            Assert.Equal(Color.FromArgb(255, 255, 87, 0), resultado.GetPixel(0, 0));
            // A pixel whose channels are all 0 stays 0 and keeps its alpha of 200.
            Assert.Equal(Color.FromArgb(200, 0, 0, 0), resultado.GetPixel(1, 0));
            // The source is left unchanged, so the result is a separate bitmap.
            Assert.Equal(Color.FromArgb(255, 250, 100, 10), origen.GetPixel(0, 0));
        }

        [Fact]
        public void ClipToCircle_DejaLasEsquinasBlancas()
        {
            Bitmap origen = new Bitmap(20, 20, PixelFormat.Format32bppArgb);
            using (Graphics graphics = Graphics.FromImage(origen))
                graphics.Clear(Color.Black);

            Bitmap resultado = Tools.ClipToCircle(origen);

            // The values are compared with ToArgb because Color equality also compares names, and
            // Color.White is named while GetPixel returns an unnamed colour. The corners lie
            // outside the circle and come out white.
            Assert.Equal(Color.White.ToArgb(), resultado.GetPixel(0, 0).ToArgb());
            Assert.Equal(Color.White.ToArgb(), resultado.GetPixel(19, 19).ToArgb());
            Assert.Equal(Color.Black.ToArgb(), resultado.GetPixel(10, 10).ToArgb());
        }
    }
}
