/*
 * Shows one invitation's details to a guard and lets the guard act on it in one of three modes,
 * which the caller picks after construction: entry (take up to three photos, then authorize or
 * reject), read-only, or exit (by QR or manual with date, time and comment). Each of the three
 * photo slots is a StackLayout whose binding context is a PictureVO; the slot's visibility marks
 * it as in use, and PictureVO.Result holds the captured file path. On submit, the visible photos
 * are turned into Base64 and sent through RestService with the guard's credentials, booth and QR
 * code. After a successful submit, Salir deletes the photo files and pops the page, and
 * ActionSuccess is then invoked. A separate check-out action records the guard's exit and swaps
 * this page for the login page.
 */
using InviteGuard.TakePicture;
using InviteGuard.Util;
using InviteGuard.VO;
using InviteGuard.VO.Base;
using InviteGuard.VO.Guardia;
using InviteGuard.VO.Invitacion;
using InviteGuard.ViewModel;
using InviteGuard.Views.Foto;
using InviteGuard.Views.Login;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace InviteGuard.Views.Visita
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InvitacionPage : ContentPage
    {
        private SesionVO sesion;
        private InvitacionVO invitacion;
        private GuardiaCasetaVO guardiacaseta;
        private WaitViewModel aWaiting;
        /// <summary>
        /// Chooses the exit path in OnPermitirSalidaButtonClicked: true sends a QR exit, false
        /// sends a manual exit with date and comment.
        /// </summary>
        private bool IsQR;

        /// <summary>
        /// Called with this page after a successful authorize, reject or exit; its return value is
        /// ignored.
        /// </summary>
        public Func<Object, bool> ActionSuccess { get; set; }

        public InvitacionPage(SesionVO sesion, GuardiaCasetaVO guardiacaseta, InvitacionVO invitacion)
        {
            InitializeComponent();
            this.sesion = sesion;
            this.guardiacaseta = guardiacaseta;
            // invitacion must be assigned before Fill, which reads it; sesion.Guardia is
            // dereferenced just below, so it must be non-null.
            this.invitacion = invitacion;
            this.lblConjunto.Text = sesion.Guardia.ConjuntoHabitacionalDesc;
            aWaiting = new WaitViewModel();
            Fill();
            // Defaults to the QR exit path; ActivaModoSalida overwrites it.
            IsQR = true;
        }

        private void Fill()
        {
            lblNombreInvita.Text = invitacion.SocioMovilDesc ?? "";
            lblUnidadHabitacional.Text = invitacion.UnidadHabitacionalDesc ?? "";
            lblComentarios.Text = invitacion.Comentario ?? "";
            lblNombre.Text = invitacion.ContactoNombre;
            lblFecha.Text = invitacion.Fecha == null ? "" : invitacion.Fecha.Value.ToString("dd/MM/yyyy");
            // A null Tipo, or any value other than Visita or Invitacion, shows an empty label.
            lblTipo.Text = invitacion.Tipo == null ? "" : invitacion.Tipo == TipoInvitacion.Visita ? "Visita" : invitacion.Tipo == TipoInvitacion.Invitacion ? "Invitación" : "";
            // "hh:mm tt" is a 12-hour clock with the culture's AM/PM designator, so 14:05 shows as
            // 02:05 plus the PM designator.
            lblHoraInicio.Text = invitacion.HoraInicio == null ? "" : invitacion.HoraInicio.Value.ToString("hh:mm tt");
            lblHoraFin.Text = invitacion.HoraFin == null ? "" : invitacion.HoraFin.Value.ToString("hh:mm tt");
            lblTodoDia.Text = invitacion.TodoDia == SiNo.Si ? "Si" : "No";
            lblRequiereCoche.Text = invitacion.RequiereCoche == SiNo.Si ? "Si" : "No";
            // Shown only when both times exist and the start is later than the end, such as a
            // 22:00 start with a 02:00 end.
            lblMasHora.IsVisible = invitacion.HoraInicio != null && invitacion.HoraFin != null && invitacion.HoraInicio > invitacion.HoraFin;

            lblFechaAcceso.Text = invitacion.FechaAutoriza == null ? "" : invitacion.FechaAutoriza.Value.ToString("dd/MM/yyyy hh:mm tt");

            // Each slot gets its own PictureVO whose Id lets the delete handler map a tapped
            // layout back to its slot; Result stays null until a photo is taken.
            photo1.BindingContext = new PictureVO { Id = "1" };
            photo2.BindingContext = new PictureVO { Id = "2" };
            photo3.BindingContext = new PictureVO { Id = "3" };
        }

        private async void OnCancelarButtonClicked(object sender, EventArgs e)
        {
            if (await DisplayAlert("Confirmación", "Al aplicar esta opción, si tiene fotos tomadas se perderán.\n\n¿Confirma que desea limpiar la información?", "Aceptar", "Cancelar"))
                Salir();
        }

        private async void OnNoPermitirButtonClicked(object sender, EventArgs e)
        {
            await PermitirVisita(false);
        }

        private async void OnSiPermitirButtonClicked(object sender, EventArgs e)
        {
            await PermitirVisita(true);
        }

        /// <summary>
        /// Shared by both decision buttons. Confirmation comes first, so declining sends nothing
        /// and keeps the photos. On any exception the page stays open with its photos intact.
        /// </summary>
        private async Task PermitirVisita(bool isPermitir)
        {
            try
            {
                if (!await DisplayAlert("Confirmación", isPermitir ? "¿Confirma que desea permitir la visita?" : "¿Confirma que no permite la visita?", "Aceptar", "Cancelar"))
                    return;

                var restService = new RestService();

                ResponseVO myResult = null;
                InvitacionPermitirVO miVO = new InvitacionPermitirVO();
                miVO.Usuario = sesion.Guardia.Usuario;
                miVO.Contrasenia = sesion.Guardia.Contrasenia;
                miVO.CasetaVisita = guardiacaseta.Caseta;
                miVO.CodigoQR = invitacion.CodigoQR;
                miVO.FotoList = new List<string>();

                // Photos are gathered in slot order and empty slots are skipped, so FotoList holds
                // zero to three entries; for example, slots 1 and 3 filled gives two entries.
                var layouts = new[] { photo1, photo2, photo3 };
                foreach (var layout in layouts)
                {
                    var img64 = await GetPhoto64(layout);
                    if (!string.IsNullOrEmpty(img64))
                        miVO.FotoList.Add(img64);
                }

                // The wait indicator covers only the REST call, not the Base64 conversion above.
                if (isPermitir)
                {
                    aWaiting.Show("Enviando autorización");
                    myResult = await restService.AutorizarInvitacionAsync(miVO);
                }
                else
                {
                    aWaiting.Show("Enviando rechazar");
                    myResult = await restService.RechazarInvitacionAsync(miVO);
                }
                aWaiting.Hide();
                await DisplayAlert("Aviso", myResult.ResponseMessage, "Aceptar");
                // Salir is async void and cannot be awaited, so ActionSuccess runs without waiting
                // for the navigation pop to finish.
                Salir();
                ActionSuccess?.Invoke(this);
            }
            catch (Exception ex)
            {
                aWaiting.Hide();
                await DisplayAlert("Error", ex.Message, "Aceptar");
            }
        }

        private async void OnTomarFotoButtonClicked(object sender, EventArgs e)
        {
            var camera = new Camera();
            CameraResult result = await camera.TakePictureAsync();
            // A null result leaves every slot unchanged.
            if (result != null)
            {
                ImagenesUtil.ResizeImage(result.FilePath);
                await Task.Delay(1000);

                // A new photo goes into the first hidden slot, in the order 1, 2, 3.
                if (!photo1.IsVisible)
                {
                    photo1.IsVisible = true;
                    ((PictureVO)photo1.BindingContext).Result = result;
                }
                else if (!photo2.IsVisible)
                {
                    photo2.IsVisible = true;
                    ((PictureVO)photo2.BindingContext).Result = result;
                }
                else if (!photo3.IsVisible)
                {
                    photo3.IsVisible = true;
                    ((PictureVO)photo3.BindingContext).Result = result;
                }

                // Once all three slots are filled the camera button is hidden; deleting a photo
                // shows it again.
                if (photo1.IsVisible && photo2.IsVisible && photo3.IsVisible)
                {
                    btnTomarFoto.IsVisible = false;
                }
            }
        }

        private async void OnMostrarFotoButtonTapped(object sender, EventArgs e)
        {
            // The sender is the tapped slot. A slot becomes visible only in
            // OnTomarFotoButtonClicked, which sets Result at the same time, so pic.Result holds
            // the photo's path here.
            var caja = ((StackLayout)sender);
            var pic = ((PictureVO)caja.BindingContext);
            await Navigation.PushAsync(new FotoPage(pic.Result.FilePath));
        }
        
        private void OnEliminarFotoButtonTapped(object sender, EventArgs e)
        {
            var caja = ((StackLayout)sender);
            var pic = ((PictureVO)caja.BindingContext);

            // Hides the slot and deletes its file. DeletePhoto64 reads Result, so Result is
            // cleared only afterwards.
            if (pic.Id == "1")
            {
                photo1.IsVisible = false;
                DeletePhoto64(photo1);
            }
            else if (pic.Id == "2")
            {
                photo2.IsVisible = false;
                DeletePhoto64(photo2);
            }
            else if (pic.Id == "3")
            {
                photo3.IsVisible = false;
                DeletePhoto64(photo3);
            }
            pic.Result = null;
            // A slot is now free, so another photo can be taken.
            btnTomarFoto.IsVisible = true;
        }

        /// <summary>
        /// Deletes the file of every slot that still has a Result, visible or not, then leaves the
        /// page.
        /// </summary>
        private async void Salir()
        {
            DeletePhoto64(photo1);
            DeletePhoto64(photo2);
            DeletePhoto64(photo3);
            await Navigation.PopAsync();
        }

        /// <summary>
        /// Returns an empty string for a hidden slot or one without a photo; PermitirVisita skips
        /// such values.
        /// </summary>
        private async Task<string> GetPhoto64(StackLayout layout)
        {
            var img64 = "";
            if (layout.IsVisible)
            {
                var miResult = ((PictureVO)layout.BindingContext).Result;
                if (miResult != null)
                {
                    img64 = await ImagenesUtil.GetImagenBase64(miResult.FilePath);
                }
            }
            return img64;
        }

        private void DeletePhoto64(StackLayout layout)
        {
            // Does nothing when there is no photo; Result itself is left set.
            var result = ((PictureVO)layout.BindingContext).Result;
            if (result != null)
            {
                ImagenesUtil.DeleteImagen(result.FilePath);
            }
        }

        /// <summary>
        /// Records a Salida entry for the guard's booth. Photos are deleted only after the call
        /// succeeds; on failure the page stays as it is.
        /// </summary>
        private async void OnCheckOutButtonClicked(object sender, EventArgs e)
        {
            try
            {
                if (!await DisplayAlert("Confirmación", "¿Confirma que desea terminar su sesión de trabajo?", "Aceptar", "Cancelar"))
                    return;

                var entradaCaseta = new GuardiaEntradaCasetaVO();
                entradaCaseta.Usuario = sesion.Guardia.Usuario;
                entradaCaseta.Contrasenia = sesion.Guardia.Contrasenia;
                entradaCaseta.Tipo = GuardiaTipoEntrada.Salida;
                entradaCaseta.Caseta = guardiacaseta.Caseta;

                aWaiting.Show();
                var restService = new RestService();
                await restService.CreateEntradaCasetaAsync(entradaCaseta);

                DeletePhoto64(photo1);
                DeletePhoto64(photo2);
                DeletePhoto64(photo3);

                aWaiting.Hide();
                // Putting LoginPage beneath this page and then popping leaves login in this page's
                // place on the stack.
                Navigation.InsertPageBefore(new LoginPage(), this);
                await Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                aWaiting.Hide();
                await DisplayAlert("Error", ex.Message, "Aceptar");
            }
        }

        public void ActivaModoEntrada(string title)
        {
            // Leaves the photo slots' visibility unchanged; only buttons and title change.
            btnTomarFoto.IsVisible = true;
            btnAceptar.IsVisible = false;
            btnPermitir.IsVisible = true;
            btnRechazar.IsVisible = true;
            btnCancelar.IsVisible = true;
            btnSalidaVisita.IsVisible = false;
            this.Title = title;
        }

        public void ActivaModoLectura(string encabezado, string title)
        {
            // Hides the slots without deleting their files or clearing Result.
            photo1.IsVisible = false;
            photo2.IsVisible = false;
            photo3.IsVisible = false;
            btnTomarFoto.IsVisible = false;
            btnAceptar.IsVisible = true;
            btnPermitir.IsVisible = false;
            btnRechazar.IsVisible = false;
            btnCancelar.IsVisible = false;
            btnSalidaVisita.IsVisible = false;
            // A null or empty encabezado hides the header.
            this.lblEncabezado.IsVisible = !string.IsNullOrEmpty(encabezado);
            this.lblEncabezado.Text = encabezado ?? "";
            this.Title = title;
        }

        public void ActivaModoSalida(string title, bool isQR)
        {
            btnTomarFoto.IsVisible = false;
            btnAceptar.IsVisible = true;
            btnAceptar.Text = "Cancelar Salida";
            btnPermitir.IsVisible = false;
            btnRechazar.IsVisible = false;
            btnCancelar.IsVisible = false;
            btnSalidaVisita.IsVisible = true;
            this.Title = title;

            this.IsQR = isQR;
            // The manual date, time and comment fields are shown only for a non-QR exit.
            layoutSalida.IsVisible = !IsQR;
            // Requires FechaAutoriza to be set; reading Value on a null date throws
            // InvalidOperationException.
            dtFechaSalida.MinimumDate = invitacion.FechaAutoriza.Value;
            // The time picker starts at the current hour and minute, with seconds set to zero.
            tpHoraSalida.Time = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, 0);
        }

        private async void OnPermitirSalidaButtonClicked(object sender, EventArgs e)
        {
            try
            {
                DateTime? fechaSalida = null;
                if (!IsQR)
                {
                    // Takes the day from the date picker and the hours and minutes from the time
                    // picker, with seconds at zero. For example, a picked date of 05/03 and a time
                    // of 14:30 give 14:30:00 on that day.
                    fechaSalida = new DateTime(dtFechaSalida.Date.Year, dtFechaSalida.Date.Month, dtFechaSalida.Date.Day, tpHoraSalida.Time.Hours, tpHoraSalida.Time.Minutes, 0);
                    // An exit equal to the access time is accepted; only an earlier one is
                    // refused, before any confirmation is asked.
                    if (fechaSalida < invitacion.FechaAutoriza)
                    {
                        await DisplayAlert("Error", "La Fecha de Salida debe ser mayor a la Fecha Acceso.", "Aceptar");
                        return;
                    }
                }

                if (!await DisplayAlert("Confirmación", "¿Confirma que desea permitir la salida?", "Aceptar", "Cancelar"))
                    return;

                var restService = new RestService();

                ResponseVO myResult = null;
                InvitacionSalidaVO miVO = new InvitacionSalidaVO();
                miVO.Usuario = sesion.Guardia.Usuario;
                miVO.Contrasenia = sesion.Guardia.Contrasenia;
                miVO.CasetaSalida = guardiacaseta.Caseta;
                miVO.CodigoQR = invitacion.CodigoQR;

                aWaiting.Show("Enviando salida");
                // The QR exit sends neither a date nor a comment.
                if (IsQR)
                    myResult = await restService.SalidaInvitacionAsync(miVO);
                else
                {
                    miVO.FechaSalida = fechaSalida;
                    miVO.ComentarioSalida = txtComentarios.Text;
                    myResult = await restService.SalidaManualInvitacionAsync(miVO);
                }
                aWaiting.Hide();

                await DisplayAlert("Aviso", myResult.ResponseMessage, "Aceptar");
                Salir();
                ActionSuccess?.Invoke(this);

            }
            catch (Exception ex)
            {
                aWaiting.Hide();
                await DisplayAlert("Error", ex.Message, "Aceptar");
            }
        }

        /// <summary>
        /// Leaves at once, with no confirmation, deleting any captured photos.
        /// </summary>
        private void OnSalirButtonClicked(object sender, EventArgs e)
        {
            Salir();
        }
    }
}
