/*
 * Checks the app's rules and error paths. Most tests build a Prueba, which starts the app on the
 * console platform. They drive it by tapping and typing into numbered lines, then read the
 * rendered screen or the test backend's data. Tests that pass fijarUrl: false keep the app's
 * default service URL and check only screens reached before any call to the test backend. The
 * validator test uses AValidator directly on value objects and plain labels, with no platform.
 * Tests run one at a time because the platform, Device.RuntimePlatform, the clipboard and the
 * data-folder variable are shared by the whole process.
 */
using System;
using System.Linq;
using InviteGuard.Interfaces;
using InviteGuard.Util;
using InviteGuard.VO.Invitacion;
using Plugin.Clipboard;
using Xamarin.Forms;
using Xunit;

namespace InviteGuard.Tests
{
    /// <summary>
    /// The rules and error paths the jobs rest on.
    /// </summary>
    public class ReglasTests
    {
        [Fact]
        public void Login_VacioMuestraAmbasEtiquetasDeError()
        {
            // With no URL setup the login page is the first screen, so the tap submits the empty
            // form.
            using (var prueba = new Prueba(fijarUrl: false))
            {
                prueba.Tocar("Iniciar Sesión");

                // Counts whole trimmed lines, one for the empty user and one for the empty
                // password; the text has no final period, unlike the URL page's required message,
                // so it must match exactly.
                Assert.Equal(2, prueba.Pantalla.Split('\n').Count(l => l.Trim() == "El campo es requerido"));
                // The title line shows the app stayed on the login page.
                Assert.Contains("== I-invite ==", prueba.Pantalla);
            }
        }

        [Fact]
        public void Backend_SuRechazoSeMuestraComoMensaje()
        {
            using (var prueba = new Prueba())
            {
                prueba.Escribir("Usuario", "guardia");
                prueba.Escribir("Contraseña", "incorrecta");
                prueba.Tocar("Iniciar Sesión");

                // Pantalla ends lines with Environment.NewLine, which is \r\n on Windows; removing
                // \r lets the alert's title line and message line match as one string.
                Assert.Contains("== Error ==\nUsuario o contraseña incorrectos.", prueba.Pantalla.Replace("\r", ""));
            }
        }

        [Fact]
        public void Escaneo_EstatusDeLaInvitacion()
        {
            using (var prueba = new Prueba())
            {
                prueba.EntrarAlMenu();
                // Each case is (menu button, scanned code, expected text): an unknown code, a
                // status of 5, a Generada invitation two days back, one whose exit is already
                // Autorizada, a Cancelada one, and exit scanning of a Generada invitation.
                var casos = new[]
                {
                    ("Leer QR", "NO-EXISTE", "No se encuentra la Invitación."),
                    ("Leer QR", "QR-INVALIDA", "La Invitación no tiene un Estatus válido."),
                    ("Leer QR", "QR-VENCIDA", "Vencida"),
                    ("Leer QR", "QR-USADA", "Ya fué usada"),
                    ("Leer QR", "QR-CANCELADA", "Invitación Cancelada"),
                    ("Salida QR", "QR-HOY", "La Invitación no tiene un Estatus válido."),
                };
                foreach (var (boton, codigo, mensaje) in casos)
                {
                    prueba.Escanear(boton, codigo);
                    Assert.Contains(mensaje, prueba.Pantalla);
                    // No line with Permitir means no entry or exit authorization was offered; the
                    // alert is then dismissed so the menu is back for the next scan.
                    Assert.DoesNotContain("Permitir", prueba.Pantalla);
                    prueba.Tocar("<Aceptar>");
                }

                // Rejected scans write nothing: no invitation gains an exit date, and the expired
                // one keeps its Generada status.
                Assert.All(prueba.Servidor.Datos.Invitaciones, i => Assert.Null(i.FechaSalida));
                Assert.Equal("Generada", prueba.Servidor.Datos.Invitaciones.Single(i => i.CodigoQR == "QR-VENCIDA").Estatus.ToString());
            }
        }

        [Fact]
        public void Salida_AntesDelAccesoSeRechaza()
        {
            using (var prueba = new Prueba())
            {
                prueba.EntrarAlMenu();
                prueba.Tocar("Capturar Salida");
                // Sofía Méndez's invitation has DiasFecha 0 and HorasAutoriza -2, so noon two days
                // back falls before her entry; Ana Paz entered at 08:00 on 01/01/2020, and 07:59
                // that day is one minute earlier. The date must parse with the picker's Format,
                // because the console uses ParseExact with it.
                foreach (var (nombre, fecha, hora) in new[] { ("Sofía Méndez", DateTime.Today.AddDays(-2).ToString("dd/MM/yyyy"), "12:00"), ("Ana Paz", "01/01/2020", "07:59") })
                {
                    prueba.Tocar(nombre);
                    prueba.EscribirEn("_Fecha_", fecha);
                    prueba.EscribirEn("_Hora_", hora);
                    prueba.Tocar("Permitir Salida");

                    Assert.Contains("La Fecha de Salida debe ser mayor a la Fecha Acceso.", prueba.Pantalla);
                    prueba.Tocar("<Aceptar>");
                    // Leaves the rejected exit page so the next name in the list can be tapped.
                    prueba.Tocar("Cancelar Salida");
                }

                Assert.Equal("Pendiente", prueba.Servidor.Datos.Invitaciones.Single(i => i.CodigoQR == "QR-DENTRO").EstatusSalida.ToString());
                Assert.Null(prueba.Servidor.Datos.VisitasManuales.Single().FechaSalida);
            }
        }

        [Fact]
        public void Validador_ReglasYEtiquetas()
        {
            // Two labels start hidden and the comment's label starts visible, so ShowErrors is
            // seen both showing and hiding labels.
            var nombre = new Label { IsVisible = false };
            var unidad = new Label { IsVisible = false };
            var comentario = new Label { IsVisible = true };
            // A name made of spaces counts as missing for Required, and a 255-character comment
            // sits exactly on its MaxLength of 255, so it passes.
            var vo = new InvitacionManualVO { Nombre = "   ", Comentario = new string('x', 255) };
            var validador = new AValidator(vo);
            validador.AddValidationRule("Nombre", AVRuleType.Required, null, "requerido", nombre);
            validador.AddValidationRule("Nombre", AVRuleType.MaxLength, 100, "largo", nombre);
            validador.AddValidationRule("UnidadHabitacional", AVRuleType.Required, null, "sin unidad", unidad);
            validador.AddValidationRule("Comentario", AVRuleType.MaxLength, 255, "comentario largo", comentario);

            validador.Validate();
            validador.ShowErrors();
            Assert.True(validador.HasErrors);
            Assert.Equal((true, "requerido", true, "sin unidad", false), (nombre.IsVisible, nombre.Text, unidad.IsVisible, unidad.Text, comentario.IsVisible));

            // 101 characters break MaxLength 100 and a unit is now set, so the name label switches
            // to "largo" and the unit label hides.
            vo.Nombre = new string('n', 101);
            vo.UnidadHabitacional = 2;
            validador.Validate();
            validador.ShowErrors();
            Assert.Equal(("largo", false), (nombre.Text, unidad.IsVisible));

            vo.Nombre = "Ana";
            // Validate alone sets HasErrors; ShowErrors only updates the labels.
            validador.Validate();
            Assert.False(validador.HasErrors);

            var url = new Xamarin.Forms.Label();
            // http and https addresses pass the Url rule; another scheme or a missing scheme fails
            // it.
            foreach (var (texto, valida) in new[] { ("http://127.0.0.1:5080/", true), ("https://servicios.ejemplo/rest/", true), ("ftp://servicios/", false), ("servicios/rest", false) })
            {
                var configuracion = new VO.Configuracion.ConfiguracionVO { UrlRest = texto };
                var reglaUrl = new AValidator(configuracion);
                reglaUrl.AddValidationRule("UrlRest", AVRuleType.Url, null, "formato", url);
                reglaUrl.Validate();
                Assert.Equal(!valida, reglaUrl.HasErrors);
            }
        }

        [Fact]
        public void UrlServicios_EnUwpMuestraYCopiaElCodigoDelPaquete()
        {
            using (var prueba = new Prueba(fijarUrl: false))
            {
                // RuntimePlatform is static; the next Prueba's PlataformaConsola sets it back to
                // "Consola".
                Device.RuntimePlatform = Device.UWP;
                DependencyService.RegisterSingleton<IGeneralService>(new PaqueteUwp());
                prueba.Tocar("Versión");
                Assert.Contains("Código", prueba.Pantalla);
                // The copy icon is a private-use glyph that the console shows as "*", so this taps
                // the first numbered line that holds it.
                prueba.Tocar("*");

                Assert.Equal("InviteGuard_8wekyb3d8bbwe", CrossClipboard.Current.GetText());
            }
        }

        /// <summary>The package name the UWP head hands in.</summary>
        private sealed class PaqueteUwp : IGeneralService
        {
            public string PackageFamilyName => "InviteGuard_8wekyb3d8bbwe";
        }
    }
}
