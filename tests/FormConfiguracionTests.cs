/*
 * Checks that FormConfiguracion shows the saved server address and the event log oldest first, and
 * that editing the address and pressing the save button stores it. The form runs on its own UI
 * thread through Programa, with no reader. The finally block resets the setting, so later tests
 * start from the default address.
 */
using System;
using System.Windows.Forms;
using Xunit;

namespace AlveNor.Tests
{
    public class FormConfiguracionTests
    {
        [Fact]
        public void MuestraLaDireccionYElRegistroYGuardaLaDireccion()
        {
            Properties.Settings.Default.servidor = "ws://localhost:8080/";
            // Wrapped log: slot 2 is the next to write, so it holds the oldest entry.
            string[] eventos = { "c", null, "a", "b" };
            using (Programa programa = new Programa(false, () => Application.Run(new FormConfiguracion(eventos, 2))))
            {
                TextBox textBoxServidor = programa.Campo<TextBox>("textBoxServidor");
                Assert.Equal("ws://localhost:8080/", textBoxServidor.Text);
                string nl = Environment.NewLine;
                // Reading from slot 2 and wrapping gives a, b, c in that order. The null slot
                // comes after them and is not checked.
                Assert.StartsWith("a" + nl + "b" + nl + "c" + nl, programa.Campo<TextBox>("textBoxLog").Text);

                try
                {
                    programa.EnUI(() =>
                    {
                        textBoxServidor.Text = "ws://localhost:8081/";
                        programa.Campo<Button>("buttonGuardar").PerformClick();
                    });
                    // Reload rereads the stored value, so the assert sees what the save button
                    // wrote rather than the copy held in memory.
                    Properties.Settings.Default.Reload();
                    Assert.Equal("ws://localhost:8081/", Properties.Settings.Default.servidor);
                }
                finally
                {
                    Properties.Settings.Default.Reset();
                }
            }
        }
    }
}
