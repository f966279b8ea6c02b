/*
 * Walks each job of the guard app end to end. A Prueba starts the app, and the tests log in, check
 * in and use the menu by tapping and typing numbered lines. They then assert on the rendered
 * screen and on the test backend's data. Most tests first point the app at the test backend; those
 * passing fijarUrl: false check only the first screens, local storage or the camera. Expected
 * texts and counts come from Prueba's data: one guard, caseta 7, two units, and invitations in
 * several states.
 */
using System;
using System.IO;
using System.Linq;
using InviteGuard.BD;
using InviteGuard.Interfaces;
using InviteGuard.BD.Facade;
using InviteGuard.TakePicture;
using InviteGuard.Util;
using InviteGuard.VO.Guardia;
using Plugin.Clipboard;
using Xamarin.Forms;
using Xunit;

namespace InviteGuard.Tests
{
    /// <summary>
    /// One test a job, from the login page that App opens to what the user sees and the backend then holds.
    /// </summary>
    public class TrabajosTests
    {
        [Fact]
        public void Inicio_MuestraLoginConDispositivoYVersion()
        {
            // With no URL setup the screen is exactly what App opens with, and its title is the
            // first line.
            using (var prueba = new Prueba(fijarUrl: false))
            {
                var lineas = prueba.Pantalla.Split('\n').Select(l => l.Trim()).ToList();
                Assert.Equal("== I-invite ==", lineas[0]);
                // The line after the label holds the device identifier, which must not be empty.
                Assert.NotEmpty(lineas[lineas.IndexOf("Identificador de Dispositivo:") + 1]);
                // The version line can be tapped (it opens the URL page), so it starts with its
                // bracketed number and only its end is fixed.
                Assert.Contains(lineas, l => l.EndsWith("Versión: 1.0.0.0"));
            }
        }

        [Fact]
        public void Login_ReemplazaLaPaginaPorLasCasetas()
        {
            using (var prueba = new Prueba())
            {
                prueba.Escribir("Usuario", "guardia");
                prueba.Escribir("Contraseña", "clave1");
                prueba.Tocar("Iniciar Sesión");

                Assert.Contains("== Check In Guardia ==", prueba.Pantalla);
                Assert.Contains("Residencial Prueba", prueba.Pantalla);
                // The console joins the caseta cell's labels with single spaces into one line:
                // number label, caseta name, phone label and phone.
                Assert.Contains("Número: Caseta Norte Teléfono: 555-0101", prueba.Pantalla);
                // One page on the stack: the login page was replaced, not pushed over, so going
                // back cannot return to it.
                Assert.Single(((NavigationPage)Application.Current.MainPage).NavigationStack);
            }
        }

        [Fact]
        public void CopiarDispositivo_PoneElIdEnElPortapapeles()
        {
            using (var prueba = new Prueba(fijarUrl: false))
            {
                // The device id is read from the line after its label, before the tap.
                var lineas = prueba.Pantalla.Split('\n').Select(l => l.Trim()).ToList();
                prueba.Tocar("*");

                Assert.Equal(lineas[lineas.IndexOf("Identificador de Dispositivo:") + 1], CrossClipboard.Current.GetText());
            }
        }

        [Fact]
        public void UrlServicios_ValidaGuardaYSeMuestraDeNuevo()
        {
            using (var prueba = new Prueba(fijarUrl: false))
            {
                // Opens the URL page, whose editor starts with the app's default service URL.
                prueba.Tocar("Versión");
                Assert.Contains(IRestService.RestUrl, prueba.Pantalla);

                // A number followed by a space and nothing else sets the field to the empty string
                // instead of leaving it unchanged.
                prueba.Escribir("URL de servicios", "");
                prueba.Tocar("<Guardar>");
                Assert.Contains("El campo es requerido.", prueba.Pantalla);

                prueba.Escribir("URL de servicios", "servicios sin formato");
                prueba.Tocar("<Guardar>");
                Assert.Contains("El campo no cuenta con formato válido.", prueba.Pantalla);

                prueba.Escribir("URL de servicios", prueba.Url);
                prueba.Tocar("<Guardar>");
                Assert.Contains("La URL se actualizó de forma exitosa.", prueba.Pantalla);
                prueba.Tocar("<Aceptar>");
                prueba.Tocar("Versión");

                // The editor has no placeholder, so the console labels it by its type name.
                Assert.Contains("_Editor_: " + prueba.Url, prueba.Pantalla);
                // The saved URL also reached the local configuration store under the URL code.
                Assert.Equal(prueba.Url, new ConfiguracionFacade().GetConfiguracionPorCodigo(IConfiguracion.URL_REST).Valor);
            }
        }

        [Fact]
        public void Caseta_RegistraLaEntradaYAbreElMenu()
        {
            using (var prueba = new Prueba())
            {
                prueba.EntrarAlMenu();

                Assert.Contains("<Visitas del día>", prueba.Pantalla);
                // Exactly one backend record, an entry for caseta 7, which is Caseta Norte's
                // Clave.
                Assert.StartsWith("Entrada guardia caseta 7", Assert.Single(prueba.Servidor.Datos.EntradasCaseta));
            }
        }

        [Fact]
        public void CheckOut_RegistraLaSalidaYVuelveAlLogin()
        {
            using (var prueba = new Prueba())
            {
                prueba.EntrarAlMenu();
                // Check Out is a toolbar item, which the console writes in square brackets; the
                // alert that follows is confirmed.
                prueba.Tocar("[Check Out]");
                prueba.Tocar("<Aceptar>");

                Assert.Contains("== I-invite ==", prueba.Pantalla);
                // Check-out adds a later exit record for the same caseta.
                Assert.StartsWith("Salida guardia caseta 7", prueba.Servidor.Datos.EntradasCaseta.Last());
            }
        }

        [Fact]
        public void VisitasDelDia_MuestraPendientesYAtendidas()
        {
            using (var prueba = new Prueba())
            {
                prueba.EntrarAlMenu();
                prueba.Tocar("Visitas del día");

                // Removing the Windows \r lets the two counts match as adjacent lines.
                Assert.Contains("Pendientes: 1\nAtendidas: 2", prueba.Pantalla.Replace("\r", ""));
            }
        }

        [Fact]
        public void LeerQR_TomaVeYBorraFotosYAutoriza()
        {
            using (var prueba = new Prueba())
            {
                prueba.EntrarAlMenu();
                prueba.Escanear("Leer QR", "QR-HOY");
                Assert.Contains("Carlos Ruiz", prueba.Pantalla);

                // Two photos are taken so that one can be removed and one kept.
                prueba.Tocar("Tomar Foto");
                prueba.Tocar("Tomar Foto");
                prueba.Tocar("Ver Foto");
                Assert.Contains("(imagen ", prueba.Pantalla);
                // With no alert open, "atras" pops the photo viewer back to the invitation page.
                prueba.Plataforma.Ejecutar("atras");
                // A line ending in "] *" is a numbered line whose whole text is an icon glyph;
                // tapping it drops one photo, so the result reports 1 photo and the backend keeps
                // one.
                prueba.Plataforma.Ejecutar(prueba.Numero(l => l.EndsWith("] *")));
                prueba.Tocar("Si Permitir Visita");
                // The first Aceptar confirms the authorization; the next alert reports the result.
                prueba.Tocar("<Aceptar>");
                Assert.Contains("Autorizada con 1 foto(s).", prueba.Pantalla);
                prueba.Tocar("<Aceptar>");

                var invitacion = prueba.Servidor.Datos.Invitaciones.Single(i => i.CodigoQR == "QR-HOY");
                Assert.Equal("Autorizada", invitacion.Estatus.ToString());
                // The visit is tied to the caseta the guard checked in at.
                Assert.Equal(7, invitacion.CasetaVisita);
                Assert.Single(invitacion.FotoList);
                Assert.Contains("<Leer QR>", prueba.Pantalla);
            }
        }

        [Fact]
        public void CapturarVisita_GrabaNombreDepartamentoYComentario()
        {
            using (var prueba = new Prueba())
            {
                prueba.EntrarAlMenu();
                prueba.Tocar("Capturar Visita");
                prueba.Escribir("Nombre", "Ana Ruiz");
                // Taps the field under the Departamento label, which opens the unit search.
                prueba.Plataforma.Ejecutar(prueba.Debajo("Departamento"));
                // The lowercase search drops Calle Palma but keeps Av. Central 5, which is tapped
                // next.
                prueba.EscribirEn("_Buscar_", "central");
                Assert.DoesNotContain("Calle Palma", prueba.Pantalla);
                prueba.Tocar("Av. Central 5");
                prueba.Escribir("Comentarios", "Trae un paquete");
                prueba.Tocar("Grabar Visita");
                // One Aceptar confirms the save, the next closes the result.
                prueba.Tocar("<Aceptar>");
                prueba.Tocar("<Aceptar>");

                var visita = prueba.Servidor.Datos.VisitasManuales.Last();
                // The visit stores unit Clave 2 and the street-and-number text shown for it.
                Assert.Equal(("Ana Ruiz", 2, "Av. Central 5", "Trae un paquete"), (visita.Nombre, visita.UnidadHabitacional.Value, visita.UnidadHabitacionalDesc, visita.Comentario));
                Assert.Contains("<Capturar Visita>", prueba.Pantalla);
            }
        }

        [Fact]
        public void SalidaQR_PermiteLaSalidaDeQuienEstaDentro()
        {
            using (var prueba = new Prueba())
            {
                prueba.EntrarAlMenu();
                prueba.Escanear("Salida QR", "QR-DENTRO");
                prueba.Tocar("Permitir Salida");
                prueba.Tocar("<Aceptar>");
                prueba.Tocar("<Aceptar>");

                // An exit through the scanner sets Autorizada; an exit from the pending list sets
                // AutorizadaManual.
                Assert.Equal("Autorizada", prueba.Servidor.Datos.Invitaciones.Single(i => i.CodigoQR == "QR-DENTRO").EstatusSalida.ToString());
            }
        }

        [Fact]
        public void CapturarSalida_RegistraSalidasYRecargaLaLista()
        {
            using (var prueba = new Prueba())
            {
                prueba.EntrarAlMenu();
                prueba.Tocar("Capturar Salida");
                prueba.Tocar("Sofía Méndez");
                // Types the exit comment into the first numbered editor line.
                prueba.EscribirEn("_Editor_", "Salió a pie");
                prueba.Tocar("Permitir Salida");
                prueba.Tocar("<Aceptar>");
                prueba.Tocar("<Aceptar>");
                // After the exit the pending list reloads without her.
                Assert.DoesNotContain("Sofía Méndez", prueba.Pantalla);

                prueba.Tocar("Ana Paz");
                prueba.Tocar("Permitir Salida");
                prueba.Tocar("<Aceptar>");
                prueba.Tocar("<Aceptar>");

                var invitacion = prueba.Servidor.Datos.Invitaciones.Single(i => i.CodigoQR == "QR-DENTRO");
                Assert.Equal(("AutorizadaManual", "Salió a pie"), (invitacion.EstatusSalida.ToString(), invitacion.ComentarioSalida));
                // The manual visit gets its exit date on the backend.
                Assert.NotNull(prueba.Servidor.Datos.VisitasManuales.Single().FechaSalida);
                Assert.DoesNotContain("Ana Paz", prueba.Pantalla);
                Assert.Contains("== Salidas Pendientes ==", prueba.Pantalla);

                // Once the backend password differs from the one the app logged in with, Recargar
                // shows the login rejection, so the reload sends the guard's credentials again.
                prueba.Servidor.Datos.Guardias.Single().Contrasenia = "otra";
                prueba.Tocar("[Recargar]");
                Assert.Contains("Usuario o contraseña incorrectos.", prueba.Pantalla);
            }
        }

        [Fact]
        public void AlmacenLocal_ConfiguracionYUsuario()
        {
            using (var prueba = new Prueba(fijarUrl: false))
            {
                var configuracion = new ConfiguracionFacade();
                // A fresh data folder holds one configuration row, the default service URL.
                Assert.Equal(IRestService.RestUrl, configuracion.GetConfiguracionList().Single().Valor);
                // Saving the same code twice keeps one value, the last one.
                configuracion.SaveConfiguracion(new VO.Configuracion.ConfiguracionVO { Codigo = IConfiguracion.URL_REST, Valor = "http://uno/" });
                configuracion.SaveConfiguracion(new VO.Configuracion.ConfiguracionVO { Codigo = IConfiguracion.URL_REST, Valor = "http://dos/" });
                // A second connection to the app's database file, in the test's data folder.
                using (var lector = new SQLite.SQLiteConnection(Path.Combine(Environment.GetEnvironmentVariable("INVITEGUARD_DATOS"), "InviteGuard.db3")))
                {
                    // A deferred SQLite transaction that has read holds a shared lock, so the
                    // facade's write cannot commit and throws.
                    lector.BeginTransaction();
                    lector.ExecuteScalar<int>("select count(*) from Configuracion");
                    Assert.Throws<SQLite.SQLiteException>(() => configuracion.SaveConfiguracion(new VO.Configuracion.ConfiguracionVO { Codigo = IConfiguracion.URL_REST, Valor = "http://tres/" }));
                }
                // The failed save left the earlier value in place.
                Assert.Equal("http://dos/", configuracion.GetConfiguracionPorCodigo(IConfiguracion.URL_REST).Valor);

                var usuarios = new UsuarioFacade();
                usuarios.SaveUsuario(new GuardiaVO { Usuario = "guardia", Contrasenia = "uno" });
                // Saving a second user replaces the first, so only the last password remains.
                usuarios.SaveUsuario(new GuardiaVO { Usuario = "guardia", Contrasenia = "dos" });
                Assert.Equal("dos", usuarios.GetUsuario().Contrasenia);
                usuarios.DeleteUsuario();
                Assert.Null(usuarios.GetUsuario());
                // Deleting when no user is stored throws, carrying a message for the user.
                Assert.Equal("No se encuentra el usuario a eliminar.", Assert.Throws<TelvirexException>(() => usuarios.DeleteUsuario()).MensajeUsuario);
            }
        }

        [Fact]
        public void TomarFoto_MuestraLaFotoDeLaCamara()
        {
            using (var prueba = new Prueba(fijarUrl: false))
            {
                // Uses the view model and camera directly; Prueba only supplies the data folder
                // and platform.
                var modelo = new TakePictureViewModel(new Camera());
                modelo.TakePicture.Execute(null);

                // The command leaves Picture as a file image whose file exists on disk.
                Assert.True(File.Exists(((FileImageSource)modelo.Picture).File));
            }
        }
    }
}
