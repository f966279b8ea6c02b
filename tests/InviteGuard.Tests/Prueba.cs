extern alias servicios;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using InviteGuard.Consola;
using Newtonsoft.Json;
using Xamarin.Forms.Platform.Consola;
using Xunit;
using Datos = servicios::InviteGuard.Servicios.Datos;
using Servidor = servicios::InviteGuard.Servicios.Servidor;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace InviteGuard.Tests
{
    /// <summary>
    /// The app started as the platform head starts it, a data folder of its own, and the backend stand-in on a free port.
    /// </summary>
    public sealed class Prueba : IDisposable
    {
        /// <summary>
        /// QR-INVALIDA has a numeric Estatus instead of a name, and the scan test expects it to be
        /// reported as not valid. Ana Paz's access at 08:00 on 2020-01-01 is what the 07:59 exit in
        /// the exit test falls before.
        /// </summary>
        public const string DatosPrueba = """
        {
          "Conjuntos": [ { "Clave": 1, "Descripcion": "Residencial Prueba" } ],
          "Guardias": [ { "Clave": 1, "Usuario": "guardia", "Contrasenia": "clave1", "Nombre": "Juan", "ConjuntoHabitacional": 1 } ],
          "Casetas": [ { "Clave": 7, "ConjuntoHabitacional": 1, "Numero": "Caseta Norte", "Telefono": "555-0101", "Guardias": [ 1 ] } ],
          "Unidades": [
            { "Clave": 1, "ConjuntoHabitacional": 1, "CallePiso": "Calle Palma", "Numero": "10" },
            { "Clave": 2, "ConjuntoHabitacional": 1, "CallePiso": "Av. Central", "Numero": "5" } ],
          "Invitaciones": [
            { "Clave": 1, "CodigoQR": "QR-HOY", "ConjuntoHabitacional": 1, "ContactoNombre": "Carlos Ruiz", "Estatus": "Generada", "DiasFecha": 0, "TodoDia": "Si" },
            { "Clave": 2, "CodigoQR": "QR-VENCIDA", "ConjuntoHabitacional": 1, "Estatus": "Generada", "DiasFecha": -2 },
            { "Clave": 3, "CodigoQR": "QR-DENTRO", "ConjuntoHabitacional": 1, "ContactoNombre": "Sofía Méndez", "Estatus": "Autorizada",
              "EstatusSalida": "Pendiente", "DiasFecha": 0, "HorasAutoriza": -2, "TodoDia": "Si" },
            { "Clave": 4, "CodigoQR": "QR-USADA", "ConjuntoHabitacional": 1, "Estatus": "Autorizada", "EstatusSalida": "Autorizada", "DiasFecha": 0 },
            { "Clave": 5, "CodigoQR": "QR-CANCELADA", "ConjuntoHabitacional": 1, "Estatus": "Cancelada", "DiasFecha": 0 },
            { "Clave": 6, "CodigoQR": "QR-INVALIDA", "ConjuntoHabitacional": 1, "Estatus": 5, "DiasFecha": 0 } ],
          "VisitasManuales": [ { "Clave": 1, "ConjuntoHabitacional": 1, "Nombre": "Ana Paz", "FechaAutoriza": "2020-01-01T08:00:00" } ]
        }
        """;

        /// <summary>
        /// Each instance gets its own folder, and Dispose deletes it again.
        /// </summary>
        private readonly string carpeta = Path.Combine(Path.GetTempPath(), "InviteGuard.Tests." + Guid.NewGuid().ToString("N"));

        public Prueba(bool fijarUrl = true)
        {
            Directory.CreateDirectory(carpeta);
            // An environment variable is process-wide, so two instances must never overlap; the
            // assembly attribute above turns off parallel test runs.
            Environment.SetEnvironmentVariable("INVITEGUARD_DATOS", carpeta);
            ServiciosHost.Registrar();
            // Binding to port 0 makes the OS choose a free port. The listener is stopped so that
            // Servidor can bind that port.
            var libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            var puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            Url = "http://127.0.0.1:" + puerto + "/";
            Servidor = new Servidor(JsonConvert.DeserializeObject<Datos>(DatosPrueba));
            Servidor.Iniciar(puerto);
            // The constructor installs its context on the calling thread, so it must come before
            // LoadApplication and run on the test's thread.
            Plataforma = new PlataformaConsola();
            Plataforma.LoadApplication(new App());
            if (fijarUrl)
            {
                Tocar("Versión");
                Escribir("URL de servicios", Url);
                Tocar("<Guardar>");
                Tocar("<Aceptar>");
            }
        }

        public PlataformaConsola Plataforma { get; }

        public Servidor Servidor { get; }

        public string Url { get; }

        public string Pantalla => Plataforma.Pantalla();

        /// <summary>Taps the first numbered line that holds the text.</summary>
        public void Tocar(string texto) => Plataforma.Ejecutar(Numero(l => l.Contains(texto)));

        /// <summary>Types into the first field below the line that holds the label.</summary>
        public void Escribir(string etiqueta, string texto)
        {
            Plataforma.Ejecutar(Debajo(etiqueta) + " " + texto);
        }

        /// <summary>The number of the first numbered line below the line that holds the label.</summary>
        public string Debajo(string etiqueta)
        {
            var despues = Pantalla.Split('\n').SkipWhile(l => !l.Contains(etiqueta)).Skip(1);
            // The query is lazy and reruns for each line Numero checks, so the screen must render
            // the same text each time. With no numbered line below the label, First throws.
            return Numero(l => despues.First(d => d.StartsWith("[")) == l);
        }

        /// <summary>Types into the first numbered line that holds the text (a field's kind, e.g. "_Hora_").</summary>
        public void EscribirEn(string linea, string texto) => Plataforma.Ejecutar(Numero(l => l.Contains(linea)) + " " + texto);

        /// <summary>Logs in as the test's guard and checks in at its caseta.</summary>
        public void EntrarAlMenu()
        {
            Escribir("Usuario", "guardia");
            Escribir("Contraseña", "clave1");
            Tocar("Iniciar Sesión");
            Tocar("Caseta Norte");
        }

        /// <summary>Scans a code from the menu button that opens the scanner.</summary>
        public void Escanear(string boton, string codigo)
        {
            Tocar(boton);
            // On the scanner page, any line that is not a number is taken as the code the camera
            // read.
            Plataforma.Ejecutar(codigo);
        }

        public void Dispose()
        {
            Servidor.Detener();
            Directory.Delete(carpeta, true);
        }

        /// <summary>The number of the first numbered line that meets the criterion.</summary>
        public string Numero(Func<string, bool> criterio)
        {
            var linea = Pantalla.Split('\n').FirstOrDefault(l => l.StartsWith("[") && criterio(l))
                ?? throw new InvalidOperationException("No está en pantalla:\n" + Pantalla);
            // "[12] <Guardar>" gives "12".
            return linea.Substring(1, linea.IndexOf(']') - 1);
        }
    }
}
