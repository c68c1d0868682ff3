using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using Xunit;

namespace AlveNor.Tests
{
    public class FormPrincipalTests
    {
        private static byte[] Imagen()
        {
            using (Bitmap bitmap = new Bitmap(120, 150))
            using (MemoryStream ms = new MemoryStream())
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                    graphics.Clear(Color.Gray);
                bitmap.Save(ms, ImageFormat.Png);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// With no arguments Main opens the server form, and with cliente it opens the client form.
        /// Both must send the same connect message, which names this machine as a lector.
        /// </summary>
        [Theory]
        [InlineData(typeof(FormPrincipalServer))]
        [InlineData(typeof(FormPrincipalCliente), "cliente")]
        public void Inicio_ConectaEIdentificaAlLector(Type formulario, params string[] args)
        {
            using (ServidorDePrueba servidor = new ServidorDePrueba())
            using (Programa programa = new Programa(true, args))
            {
                Assert.IsType(formulario, programa.Form);
                Assert.Equal("Firma con Huella - 1.0.0.0", programa.Form.Text);
                // The identification is the first message the server takes, and it is compared
                // character for character, spacing included.
                Assert.Equal("{ \"type\": \"connect\",\"identifier\": { \"name\": \"" + Environment.MachineName + "\",\"type\": \"lector\" } } ", servidor.Siguiente());
                // Logging the connection can lag behind the server receiving the message, so this
                // waits rather than asserting at once.
                Programa.Esperar(() => programa.Registro("Conexión establecida"));
                Assert.True(programa.Registro("Puede comenzar a escanear"));
            }
        }

        [Fact]
        public void Escaneo_MuestraYEnviaLaHuellaBuena()
        {
            using (ServidorDePrueba servidor = new ServidorDePrueba())
            using (Programa programa = new Programa(true))
            {
                // Discards the connect message, so the next message taken is the scan's.
                servidor.Siguiente();
                programa.Escanear(Imagen());
                string mensaje = servidor.Siguiente();
                // Idle PING messages can arrive before the huella, so they are skipped.
                while (mensaje == "PING")
                    mensaje = servidor.Siguiente();
                var huella = new JavaScriptSerializer().Deserialize<Dictionary<string, string>>(mensaje);
                Assert.Equal("huella", huella["type"]);
                Assert.Equal("image/png", huella["mime"]);
                PictureBox pictureBoxHuella = programa.Campo<PictureBox>("pictureBoxHuella");
                Assert.NotNull(pictureBoxHuella.Image);
                // The sent PNG has the same size as the picture box that shows the scan.
                using (Image png = Image.FromStream(new MemoryStream(Convert.FromBase64String(huella["huella"]))))
                    Assert.Equal(pictureBoxHuella.Size, png.Size);

                programa.Escanear(Encoding.ASCII.GetBytes("no es una imagen"));
                Programa.Esperar(() => programa.Registro("La calidad de captura no es buena"));
                // Two finger-gone entries, one per scan, show that the second scan has finished.
                // Only then can the test be sure that no huella came from it.
                Programa.Esperar(() => programa.Campo<string[]>("eventos").Count(e => e == "El dedo fue quitado del lector") == 2);
                // Siguiente already took the first huella out of Recibidos, so any huella left
                // here would come from the bad scan.
                Assert.DoesNotContain(servidor.Recibidos, m => m.Contains("huella"));
            }
        }

        [Fact]
        public void Escaneo_SinServidorAvisaQueLaConexionSeCerro()
        {
            // Takes the connection and never answers the handshake, so the socket is never open.
            TcpListener mudo = new TcpListener(IPAddress.Loopback, 0);
            mudo.Start();
            // Port 0 lets the system pick a free port. The program is pointed at this mute
            // listener instead of at a ServidorDePrueba.
            Properties.Settings.Default.servidor = "ws://localhost:" + ((IPEndPoint)mudo.LocalEndpoint).Port + "/";
            using (Programa programa = new Programa(true))
            {
                programa.Escanear(Imagen());
                Programa.Esperar(() => programa.Registro("La conexión con el servidor se cerró"));
            }
            // The listener is stopped only after the program is disposed, so the handshake stays
            // unanswered the whole time.
            mudo.Stop();
        }

        [Fact]
        public void SinLector_AvisaYSeConectaIgual()
        {
            using (ServidorDePrueba servidor = new ServidorDePrueba())
            using (Programa programa = new Programa(false))
            {
                Assert.StartsWith("{ \"type\": \"connect\"", servidor.Siguiente());
                Assert.True(programa.Registro("No se puede inicializar dispositivo"));
                Assert.False(programa.Registro("Puede comenzar a escanear"));
            }
        }

        [Fact]
        public void Comandos_MinimizarMaximizarPingYOtroTexto()
        {
            using (ServidorDePrueba servidor = new ServidorDePrueba())
            using (Programa programa = new Programa(true))
            {
                servidor.Siguiente();
                PictureBox pictureBoxHuella = programa.Campo<PictureBox>("pictureBoxHuella");
                NotifyIcon notifyIconTray = programa.Campo<NotifyIcon>("notifyIconTray");
                // Sets an image so the asserts that follow MINIMIZAR and MAXIMIZAR can see that
                // each command clears it.
                programa.EnUI(() => pictureBoxHuella.Image = new Bitmap(Image.FromStream(new MemoryStream(Imagen()))));

                servidor.Enviar("MINIMIZAR");
                Programa.Esperar(() => !programa.Form.Visible);
                Assert.True(notifyIconTray.Visible);
                Assert.Null(pictureBoxHuella.Image);

                programa.EnUI(() => pictureBoxHuella.Image = new Bitmap(Image.FromStream(new MemoryStream(Imagen()))));
                servidor.Enviar("MAXIMIZAR");
                Programa.Esperar(() => programa.Form.Visible && pictureBoxHuella.Image == null);
                Assert.False(notifyIconTray.Visible);

                servidor.Enviar("PING");
                // The PONG reply is recorded by Grabadora like any other message.
                Programa.Esperar(() => servidor.Recibidos.Contains("PONG"));

                servidor.Enviar("HOLA");
                // Other text is logged after the time. The hour pattern takes one or two digits,
                // so an hour with or without a leading zero matches.
                Programa.Esperar(() => programa.Campo<string[]>("eventos").Any(e => e != null && Regex.IsMatch(e, @"^\d{1,2}:\d\d:\d\d Mensaje recibido HOLA$")));
            }
        }

        [Fact]
        public void Inactividad_EnviaPingCierraYReconectaALaDireccionGuardada()
        {
            // callado is created last, so its address is the one saved when Programa starts. otro
            // only serves as the reconnect target.
            using (ServidorDePrueba otro = new ServidorDePrueba())
            using (ServidorDePrueba callado = new ServidorDePrueba(true))
            using (Programa programa = new Programa(true))
            {
                callado.Siguiente();
                Stopwatch silencio = Stopwatch.StartNew();
                // The silent server never answers, and the PING is expected between 4 and 6
                // seconds after the connect message was taken.
                Assert.Equal("PING", callado.Siguiente());
                Assert.InRange(silencio.Elapsed.TotalSeconds, 4, 6);
                // The close follows the unanswered PING. The total time is checked to lie between
                // 6 and 8 seconds.
                Programa.Esperar(() => programa.Registro("Conexión cerrada"), 4);
                Assert.InRange(silencio.Elapsed.TotalSeconds, 6, 8);
                // Changing the setting after the close shows that each reconnect attempt reads the
                // address anew, so the program reaches otro and not callado.
                Properties.Settings.Default.servidor = otro.Direccion;
                // 15 seconds leaves room for the wait the program logs before it reconnects.
                Assert.StartsWith("{ \"type\": \"connect\"", otro.Siguiente(15));
                Assert.True(programa.Registro("Intentando conectar en 7"));
                Assert.True(programa.Registro("Reconectando..."));
            }
        }

        [Fact]
        public void Bandeja_CerrarYMinimizarOcultanYSalirDetieneLaCaptura()
        {
            using (ServidorDePrueba servidor = new ServidorDePrueba())
            using (Programa programa = new Programa(true))
            {
                NotifyIcon notifyIconTray = programa.Campo<NotifyIcon>("notifyIconTray");
                // Closing the form must hide it to the tray instead of disposing it.
                programa.EnUI(programa.Form.Close);
                Assert.False(programa.Form.IsDisposed);
                Assert.False(programa.Form.Visible);
                Assert.True(notifyIconTray.Visible);

                programa.EnUI(() =>
                {
                    notifyIconTray.Visible = false;
                    programa.Form.Show();
                });
                // Plain Xvfb has no window manager: mark the window minimized as one would.
                Process.Start("xprop", "-name \"" + programa.Form.Text + "\" -f _NET_WM_STATE 32a -set _NET_WM_STATE _NET_WM_STATE_HIDDEN").WaitForExit();
                Programa.Esperar(() => !programa.Form.Visible && notifyIconTray.Visible);

                programa.EnUI(Application.Exit);
                Programa.Esperar(() => programa.Form.IsDisposed);
                programa.Escanear(Imagen());
                Thread.Sleep(1500);
                Assert.NotEmpty(Directory.GetFiles(programa.Lector));
            }
        }
    }
}
