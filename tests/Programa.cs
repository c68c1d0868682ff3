using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using WebSocketSharp;
using WebSocketSharp.Server;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AlveNor.Tests
{
    /// <summary>
    /// Runs AlveNor's Main on a thread of its own, with the reader stand-in watching a new folder,
    /// and ends it with Application.Exit.
    /// </summary>
    internal sealed class Programa : IDisposable
    {
        public readonly Form Form;
        /// <summary>
        /// A fresh random path under the temp folder. It is not created here, so the reader stays
        /// disconnected until Escanear makes it.
        /// </summary>
        public readonly string Lector = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly Thread hilo;

        /// <summary>
        /// Runs the program's assembly entry point in this domain with args, as if from the command
        /// line.
        /// </summary>
        public Programa(bool conLector, params string[] args)
            : this(conLector, () => AppDomain.CurrentDomain.ExecuteAssembly(typeof(Tools).Assembly.Location, args))
        {
        }

        public Programa(bool conLector, ThreadStart arranque)
        {
            Environment.SetEnvironmentVariable("DPFP_LECTOR", conLector ? Lector : null);
            hilo = new Thread(arranque);
            // Main's STAThread attribute does not apply to a thread started here, so the apartment
            // is set explicitly for Windows Forms.
            hilo.SetApartmentState(ApartmentState.STA);
            hilo.Start();
            // The first open form, once visible, is taken as the program's main window.
            Esperar(() => Application.OpenForms.Count > 0 && Application.OpenForms[0].Visible);
            Form = Application.OpenForms[0];
            // Load has run once the message loop takes a call.
            EnUI(() => { });
        }

        public T Campo<T>(string nombre)
        {
            // Reads a private instance field by name through reflection. A wrong name makes
            // GetField return null, and the GetValue call then throws a NullReferenceException.
            return (T)Form.GetType().GetField(nombre, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
        }

        public bool Registro(string prompt)
        {
            // Only a whole entry that is equal to prompt counts. Entries that carry extra text,
            // such as a time, do not match.
            return Campo<string[]>("eventos").Contains(prompt);
        }

        public void Escanear(byte[] archivo)
        {
            // The reader connects when its folder appears, so that it logs nothing at start.
            Directory.CreateDirectory(Lector);
            File.WriteAllBytes(Path.Combine(Lector, Path.GetRandomFileName()), archivo);
        }

        public void EnUI(Action accion)
        {
            // BeginInvoke queues the action on the form's UI thread. The 10-second wait turns a
            // hung UI into a test failure instead of a hang, and EndInvoke rethrows any exception
            // the action threw.
            IAsyncResult resultado = Form.BeginInvoke(new MethodInvoker(accion));
            Assert.True(resultado.AsyncWaitHandle.WaitOne(10000), "the UI thread does not answer");
            Form.EndInvoke(resultado);
        }

        public static void Esperar(Func<bool> condicion, int segundos = 10)
        {
            // Polls every 50 ms until the condition holds or the deadline passes, then asserts it
            // once more. A condition that turns true on that last check still passes.
            DateTime limite = DateTime.Now.AddSeconds(segundos);
            while (!condicion() && DateTime.Now < limite)
                Thread.Sleep(50);
            Assert.True(condicion());
        }

        public void Dispose()
        {
            // A form that is already disposed, as after a test's own Application.Exit, can no
            // longer take BeginInvoke.
            if (!Form.IsDisposed)
                EnUI(Application.Exit);
            // Waits for Main to return, so the next test starts with no forms open.
            hilo.Join();
            // The socket reconnects on every close, with no end of its own: unhook it for the next test.
            if (Form is DPFP.Capture.EventHandler)
            {
                WebSocket4Net.WebSocket ws = Campo<WebSocket4Net.WebSocket>("ws");
                // CreateDelegate rebuilds a delegate with the same target and method as the one
                // the form subscribed, so the -= operator finds and removes it.
                ws.Closed -= (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), Form, "websocket_Closed");
                ws.Close();
            }
        }
    }

    /// <summary>
    /// The server stand-in's Lector on a free loopback port, saved in Settings.Default.servidor,
    /// recording each message that it receives; a silent one answers nothing.
    /// </summary>
    internal sealed class ServidorDePrueba : IDisposable
    {
        /// <summary>
        /// A thread-safe queue that the server's session threads fill and Siguiente drains.
        /// </summary>
        public readonly BlockingCollection<string> Recibidos = new BlockingCollection<string>();
        /// <summary>
        /// Field initializers run before the constructor, so the address is fixed before the server
        /// is built on it.
        /// </summary>
        public readonly string Direccion = "ws://localhost:" + PuertoLibre() + "/";
        private readonly bool callado;
        private readonly WebSocketServer servidor;

        private class Grabadora : Servidor.Lector
        {
            private readonly ServidorDePrueba prueba;

            public Grabadora(ServidorDePrueba prueba)
            {
                this.prueba = prueba;
            }

            protected override void OnMessage(MessageEventArgs e)
            {
                prueba.Recibidos.Add(e.Data);
                // A silent server records the PING but never sends PONG, which makes the program's
                // idle check time out.
                if (!prueba.callado)
                    base.OnMessage(e);
            }
        }

        public ServidorDePrueba(bool callado = false)
        {
            this.callado = callado;
            // Lector writes huella-N.png into the current directory, so that directory is moved to
            // the temp folder.
            Environment.CurrentDirectory = Path.GetTempPath();
            servidor = new WebSocketServer(Direccion);
            // The factory gives each session its own Grabadora, bound to this instance.
            servidor.AddWebSocketService("/", () => new Grabadora(this));
            servidor.Start();
            // The program reads this setting when it connects, so this constructor must run before
            // Programa's.
            Properties.Settings.Default.servidor = Direccion;
        }

        public static int PuertoLibre()
        {
            TcpListener escucha = new TcpListener(IPAddress.Loopback, 0);
            escucha.Start();
            int puerto = ((IPEndPoint)escucha.LocalEndpoint).Port;
            escucha.Stop();
            return puerto;
        }

        public string Siguiente(int segundos = 10)
        {
            string mensaje;
            // TryTake returns the oldest message and waits up to the given number of seconds for
            // one.
            Assert.True(Recibidos.TryTake(out mensaje, segundos * 1000), "no message reached the server");
            return mensaje;
        }

        public void Enviar(string mensaje)
        {
            // Sends the text to every session connected at the "/" path.
            servidor.WebSocketServices["/"].Sessions.Broadcast(mensaje);
        }

        public void Dispose()
        {
            servidor.Stop();
        }
    }
}
