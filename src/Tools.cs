/*
 * Static helpers with no shared state, so they can be called in any order. The image helpers build
 * a new bitmap from the input instead of writing to it: one stretches colour channels around
 * mid-grey, one centres the image on a white canvas, and one masks it to an inscribed ellipse. The
 * others return a host address from DNS and a four-part version string.
 */
namespace AlveNor
{
    using System;
    using System.Deployment.Application;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Linq;
    using System.Net;
    using System.Reflection;

    internal class Tools
    {
        /// <summary>
        /// Value is a percentage change that becomes ((100 + Value) / 100) squared, so 20 gives
        /// 1.44 and -100 gives 0, which flattens every channel to 127.
        /// </summary>
        public static unsafe Bitmap AdjustContrast(Bitmap Image, float Value)
        {
            Value = ((100f + Value) / 100f);
            Value *= Value;
            Bitmap bitmap = new Bitmap(Image);
            Rectangle rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            BitmapData bitmapdata = bitmap.LockBits(rect, ImageLockMode.ReadWrite, bitmap.PixelFormat);
            int height = bitmap.Height;
            int width = bitmap.Width;
            for (int y = 0; y < height; y++)
            {
                // Pixels are read through raw pointers four bytes apart in blue, green, red order,
                // and the fourth byte is left unchanged.
                byte* rowPtr = (byte*)(bitmapdata.Scan0 + (y * bitmapdata.Stride));
                int index = 0;
                for (int x = 0; x < width; x++)
                {
                    byte blue = rowPtr[index];
                    byte green = rowPtr[index + 1];
                    byte red = rowPtr[index + 2];
                    float redF = red / 255f;
                    float greenF = green / 255f;
                    float blueF = blue / 255f;
                    // With factor 1.44, a channel of 200 becomes (0.784 - 0.5) * 1.44 + 0.5 =
                    // 0.909, which times 255 truncates to 231 before clamping to 0..255.
                    int newRed = (int)((((redF - 0.5f) * Value) + 0.5f) * 255f);
                    newRed = (newRed > 0xff) ? 0xff : newRed;
                    newRed = (newRed < 0) ? 0 : newRed;
                    int newGreen = (int)((((greenF - 0.5f) * Value) + 0.5f) * 255f);
                    newGreen = (newGreen > 0xff) ? 0xff : newGreen;
                    newGreen = (newGreen < 0) ? 0 : newGreen;
                    int newBlue = (int)((((blueF - 0.5f) * Value) + 0.5f) * 255f);
                    newBlue = (newBlue > 0xff) ? 0xff : newBlue;
                    newBlue = (newBlue < 0) ? 0 : newBlue;
                    rowPtr[index] = (byte)newBlue;
                    rowPtr[index + 1] = (byte)newGreen;
                    rowPtr[index + 2] = (byte)newRed;
                    index += 4;
                }
            }
            // Unlocking commits the pointer writes into the bitmap.
            bitmap.UnlockBits(bitmapdata);
            return bitmap;
        }

        /// <summary>
        /// The image keeps its own size and is centred on a white canvas: a 100 by 50 image on 200
        /// by 200 lands at left 50, top 75, and a larger image gets negative offsets and is
        /// cropped.
        /// </summary>
        public static Bitmap ScaleImage(Bitmap image, int maxWidth, int maxHeight)
        {
            int width = image.Width;
            int height = image.Height;
            Bitmap result = new Bitmap(maxWidth, maxHeight);
            Graphics graphics = Graphics.FromImage(result);
            graphics.Clear(Color.White);
            graphics.Dispose();
            using (Graphics graphics2 = Graphics.FromImage(result))
            {
                int top = (maxHeight / 2) - (height / 2);
                int left = (maxWidth / 2) - (width / 2);
                graphics2.DrawImage(image, left, top, width, height);
            }
            return result;
        }

        public static string getMiIP()
        {
            // The result may be IPv4 or global IPv6, and First throws when no address passes the
            // filter.
            return Dns.GetHostEntry(Dns.GetHostName()).AddressList.Where(ips => !ips.IsIPv6LinkLocal && !ips.IsIPv6Multicast && !ips.IsIPv6SiteLocal).First().ToString();
        }

        public static string VersionLabel()
        {
            // A network-deployed application reports its deployment version, otherwise the
            // executing assembly's version is used.
            if (ApplicationDeployment.IsNetworkDeployed)
            {
                Version currentVersion = ApplicationDeployment.CurrentDeployment.CurrentVersion;
                return string.Format("{0}.{1}.{2}.{3}", currentVersion.Major, currentVersion.Minor, currentVersion.Build, currentVersion.Revision, Assembly.GetEntryAssembly().GetName().Name);
            }
            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            return string.Format("{0}.{1}.{2}.{3}", version.Major, version.Minor, version.Build, version.Revision, Assembly.GetEntryAssembly().GetName().Name);
        }

        public static Bitmap ClipToCircle(Bitmap origen)
        {
            Bitmap image = new Bitmap(origen.Width, origen.Height, origen.PixelFormat);
            using (Graphics graphics = Graphics.FromImage(image))
            {
                RectangleF rect = new RectangleF(0f, 0f, image.Width, image.Height);
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                using (Brush brush = new SolidBrush(Color.White))
                {
                    graphics.FillRectangle(brush, 0, 0, image.Width, image.Height);
                }
                GraphicsPath path = new GraphicsPath();
                // The ellipse fills the whole rectangle, so only a square image gives a circle,
                // and the white fill stays outside the clip.
                path.AddEllipse(rect);
                graphics.SetClip(path);
                graphics.DrawImage(origen, 0, 0);
                path.Dispose();
                return image;
            }
        }
    }
}
