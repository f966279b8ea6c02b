// Stand-in for a device's renderer (not Xamarin.Forms code): shows the top page as numbered text lines and reads
// typed commands. "N" taps line N, "N text" types text into line N ("N " empties it), "atras" goes back, "fin" ends; on the scanner
// page any other line is the code the camera read. The app's async work runs on this one thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Clipboard;
using ZXing.Net.Mobile.Forms;

namespace Xamarin.Forms.Platform.Consola
{
    public class PlataformaConsola
    {
        private readonly HiloUnico hilo = new HiloUnico();
        private readonly List<Action<string>> acciones = new List<Action<string>>();
        private Application app;
        private Alerta alerta;

        /// <summary>Starts the platform on the calling thread (the part of Forms.Init).</summary>
        public PlataformaConsola()
        {
            SynchronizationContext.SetSynchronizationContext(hilo);
            Device.HiloPrincipal = hilo;
            Device.RuntimePlatform = "Consola";
            Page.AlertHandler = (pagina, titulo, mensaje, aceptar, cancelar) =>
            {
                alerta = new Alerta { Titulo = titulo, Mensaje = mensaje, Aceptar = aceptar, Cancelar = cancelar };
                return alerta.Respuesta.Task;
            };
        }

        /// <summary>The page on top of the navigation stack.</summary>
        public Page PaginaActual => app.MainPage is NavigationPage nav ? nav.CurrentPage : app.MainPage;

        public void LoadApplication(Application application)
        {
            app = application;
            hilo.Esperar(() => alerta != null);
        }

        /// <summary>Reads commands until "fin" or the end of the input, showing the page after each one.</summary>
        public void Correr(TextReader entrada, TextWriter salida)
        {
            while (true)
            {
                salida.Write(Pantalla());
                salida.Write("> ");
                var linea = entrada.ReadLine();
                if (linea == null || linea.Trim() == "fin") { return; }
                try { Ejecutar(linea); }
                catch (Exception ex) { salida.WriteLine("! " + ex.Message); }
            }
        }

        /// <summary>Carries out one command and runs the work it started until it has run out.</summary>
        public void Ejecutar(string linea)
        {
            SynchronizationContext.SetSynchronizationContext(hilo);
            var partes = linea.TrimStart().Split(new[] { ' ' }, 2);
            linea = linea.Trim();
            if (acciones.Count == 0) { Pantalla(); }
            if (int.TryParse(partes[0], out var numero) && numero >= 1 && numero <= acciones.Count)
            {
                acciones[numero - 1](partes.Length > 1 ? partes[1] : null);
            }
            else if (linea.Length == 0)
            {
            }
            else if (linea == "atras")
            {
                if (alerta != null) { Responder(false); }
                else if (app.MainPage is NavigationPage nav) { nav.PopAsync(); }
            }
            else if (PaginaActual is ZXingScannerPage escaner && alerta == null)
            {
                escaner.Leer(linea);
            }
            else
            {
                throw new InvalidOperationException("Comando no reconocido: " + linea);
            }
            hilo.Esperar(() => alerta != null);
        }

        /// <summary>The top page (or the open alert) as numbered lines.</summary>
        public string Pantalla()
        {
            var texto = new StringBuilder();
            acciones.Clear();
            if (alerta != null)
            {
                texto.AppendLine("== " + alerta.Titulo + " ==").AppendLine(alerta.Mensaje);
                if (alerta.Aceptar != null) { Linea(texto, "<" + alerta.Aceptar + ">", _ => Responder(true)); }
                Linea(texto, "<" + alerta.Cancelar + ">", _ => Responder(false));
                return texto.ToString();
            }
            var pagina = PaginaActual;
            texto.AppendLine("== " + pagina.Title + " ==");
            foreach (var item in pagina.ToolbarItems) { Linea(texto, "[" + item.Text + "]", _ => item.Activar()); }
            Mostrar(texto, pagina);
            if (pagina is ZXingScannerPage) { texto.AppendLine("    (escriba el código que lee la cámara)"); }
            var portapapeles = CrossClipboard.Current.GetText();
            if (portapapeles != null) { texto.AppendLine("    (portapapeles: " + portapapeles + ")"); }
            return texto.ToString();
        }

        private void Responder(bool respuesta)
        {
            var abierta = alerta;
            alerta = null;
            abierta.Respuesta.SetResult(respuesta);
        }

        private void Linea(StringBuilder texto, string contenido, Action<string> accion = null)
        {
            if (accion == null)
            {
                texto.AppendLine("    " + contenido);
                return;
            }
            acciones.Add(accion);
            texto.AppendLine(("[" + acciones.Count + "]").PadRight(4) + contenido);
        }

        private void Mostrar(StringBuilder texto, Element elemento)
        {
            if (elemento is VisualElement visual && !visual.IsVisible) { return; }
            var toques = (elemento as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
            if (toques?.Count > 0)
            {
                var contenido = TextoDe(elemento);
                Linea(texto, contenido.Length > 0 ? contenido : "(vacío)", _ => toques.ForEach(t => t.Tocar((View)elemento)));
                return;
            }
            switch (elemento)
            {
                case Label label:
                    if (!string.IsNullOrWhiteSpace(label.Text)) { Linea(texto, Legible(label.Text)); }
                    break;
                case InputView campo:
                    var valor = campo is Entry entry && entry.IsPassword ? new string('*', campo.Text?.Length ?? 0) : campo.Text;
                    Linea(texto, "_" + (campo.Placeholder ?? campo.GetType().Name) + "_: " + valor, t => campo.Text = t ?? campo.Text);
                    break;
                case Button boton:
                    Linea(texto, "<" + boton.Text + ">", _ => boton.Pulsar());
                    break;
                case Image imagen:
                    Linea(texto, "(imagen " + imagen.Source + ")");
                    break;
                case DatePicker fecha:
                    Linea(texto, "_Fecha_: " + fecha.Date.ToString(fecha.Format), t => fecha.Date = DateTime.ParseExact(t, fecha.Format, null));
                    break;
                case TimePicker hora:
                    Linea(texto, "_Hora_: " + hora.Time.ToString(@"hh\:mm"), t => hora.Time = TimeSpan.Parse(t));
                    break;
                case ListView lista:
                    foreach (var item in lista.ItemsSource?.Cast<object>().ToList() ?? new List<object>())
                    {
                        var celda = (ViewCell)lista.ItemTemplate.CreateContent();
                        celda.BindingContext = item;
                        Linea(texto, TextoDe(celda), _ => lista.Tocar(item));
                    }
                    break;
                default:
                    foreach (var hijo in elemento.Hijos) { Mostrar(texto, hijo); }
                    break;
            }
        }

        private static string TextoDe(Element elemento)
        {
            if (elemento is VisualElement visual && !visual.IsVisible) { return ""; }
            if (elemento is Label label) { return Legible(label.Text ?? "").Trim(); }
            return string.Join(" ", elemento.Hijos.Select(TextoDe).Where(t => t.Length > 0));
        }

        /// <summary>Icon glyphs (private use characters) as a plain mark, line breaks as " | ".</summary>
        private static string Legible(string texto) =>
            new string(texto.Select(c => c >= '\uE000' && c <= '\uF8FF' ? '*' : c).ToArray()).Replace("\n", " | ");

        private sealed class Alerta
        {
            public string Titulo, Mensaje, Aceptar, Cancelar;
            public readonly TaskCompletionSource<bool> Respuesta = new TaskCompletionSource<bool>();
        }

        /// <summary>Runs posted work on the platform's thread and counts the async void work still going.</summary>
        private sealed class HiloUnico : SynchronizationContext
        {
            private readonly BlockingCollection<Action> cola = new BlockingCollection<Action>();
            private int operaciones;

            /// <summary>
            /// .NET's SynchronizationContext.Post hands work to the thread pool; this one puts it
            /// in the queue, which only Esperar empties. Continuations of the app's awaits
            /// therefore run on the command thread, between commands.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) => cola.Add(() => d(state));

            public override void Send(SendOrPostCallback d, object state) => d(state);

            /// <summary>
            /// The base SynchronizationContext does nothing in OperationStarted and
            /// OperationCompleted. Here they count async void methods still running, and each
            /// completion queues an empty item so that a TryTake waiting in Esperar wakes at once.
            /// </summary>
            public override void OperationStarted() => Interlocked.Increment(ref operaciones);

            public override void OperationCompleted()
            {
                Interlocked.Decrement(ref operaciones);
                cola.Add(() => { });
            }

            /// <summary>Runs queued work until none is left and no async work goes on, or the user is asked.</summary>
            public void Esperar(Func<bool> preguntaAbierta)
            {
                var limite = DateTime.UtcNow.AddSeconds(60);
                while (true)
                {
                    while (cola.TryTake(out var trabajo)) { trabajo(); }
                    if (operaciones == 0 || preguntaAbierta()) { return; }
                    if (DateTime.UtcNow > limite) { throw new TimeoutException("La aplicación no terminó su trabajo."); }
                    if (cola.TryTake(out var siguiente, 100)) { siguiente(); }
                }
            }
        }
    }
}
