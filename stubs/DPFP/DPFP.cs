// Stand-in for the fingerprint reader's SDK (namespaces DPFP and DPFP.Capture): the reader is a
// folder named by the environment variable DPFP_LECTOR, and each file put into it is one scan.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;

namespace DPFP
{
    /// <summary>
    /// Capture polls the folder every 100 ms on a background thread until StopCapture, reporting
    /// connect or disconnect as the folder appears or vanishes. Each file left unchanged for over
    /// 300 ms is read, deleted and reported as touch, quality, completion (only if it decodes as an
    /// image) and finger gone, so EventHandler must be set before StartCapture. Sample keeps those
    /// bytes, and SampleConversion decodes them again into a 32-bit bitmap.
    /// </summary>
    public class Sample
    {
        internal readonly byte[] Datos;

        internal Sample(byte[] datos)
        {
            Datos = datos;
        }
    }
}

namespace DPFP.Capture
{
    public enum CaptureFeedback
    {
        Good,
        Poor
    }

    public interface EventHandler
    {
        void OnComplete(object Capture, string ReaderSerialNumber, Sample Sample);
        void OnFingerGone(object Capture, string ReaderSerialNumber);
        void OnFingerTouch(object Capture, string ReaderSerialNumber);
        void OnReaderConnect(object Capture, string ReaderSerialNumber);
        void OnReaderDisconnect(object Capture, string ReaderSerialNumber);
        void OnSampleQuality(object Capture, string ReaderSerialNumber, CaptureFeedback CaptureFeedback);
    }

    public class Capture
    {
        private readonly string carpeta;
        private volatile bool capturando;

        public EventHandler EventHandler { get; set; }

        public Capture()
        {
            carpeta = Environment.GetEnvironmentVariable("DPFP_LECTOR");
            if (string.IsNullOrEmpty(carpeta))
                throw new InvalidOperationException("No reader driver: DPFP_LECTOR is not set.");
        }

        public void StartCapture()
        {
            capturando = true;
            new Thread(Vigilar) { IsBackground = true }.Start();
        }

        public void StopCapture()
        {
            capturando = false;
        }

        private void Vigilar()
        {
            bool conectado = false;
            while (capturando)
            {
                if (Directory.Exists(carpeta) != conectado)
                {
                    conectado = !conectado;
                    if (conectado)
                        EventHandler.OnReaderConnect(this, carpeta);
                    else
                        EventHandler.OnReaderDisconnect(this, carpeta);
                }
                if (conectado)
                {
                    foreach (string archivo in Directory.GetFiles(carpeta))
                    {
                        // A file still being written waits for the next round.
                        if (DateTime.UtcNow - File.GetLastWriteTimeUtc(archivo) > TimeSpan.FromMilliseconds(300))
                            Escanear(archivo);
                    }
                }
                Thread.Sleep(100);
            }
        }

        private void Escanear(string archivo)
        {
            byte[] datos = File.ReadAllBytes(archivo);
            File.Delete(archivo);
            EventHandler.OnFingerTouch(this, carpeta);
            bool buena;
            try
            {
                using (Image.FromStream(new MemoryStream(datos)))
                    buena = true;
            }
            catch (Exception)
            {
                buena = false;
            }
            EventHandler.OnSampleQuality(this, carpeta, buena ? CaptureFeedback.Good : CaptureFeedback.Poor);
            if (buena)
                EventHandler.OnComplete(this, carpeta, new Sample(datos));
            EventHandler.OnFingerGone(this, carpeta);
        }
    }

    public class SampleConversion
    {
        /// <summary>
        /// Fills bitmap with the sample's image as 32 bits per pixel.
        /// </summary>
        public void ConvertToPicture(Sample Sample, ref Bitmap bitmap)
        {
            using (Image imagen = Image.FromStream(new MemoryStream(Sample.Datos)))
            {
                bitmap = new Bitmap(imagen.Width, imagen.Height, PixelFormat.Format32bppArgb);
                using (Graphics graphics = Graphics.FromImage(bitmap))
                    graphics.DrawImage(imagen, 0, 0, imagen.Width, imagen.Height);
            }
        }
    }
}
