/*
 * Lets a guard register a manual visitor entry or record that visitor's exit, then leave the page.
 * Init binds a fresh InvitacionManualVO, gives each of the three photo slots its own PictureVO,
 * and builds validation rules on that VO. For an entry, the guard picks a housing unit from a
 * catalog page and takes up to three photos, each filling the first hidden slot. Saving validates
 * the VO, converts the visible photos to base64, posts them through RestService and pops the page.
 * An exit uses the invitacion passed to the constructor to show read-only data and post an exit
 * date. Salir and checkout delete the photo files before the page is left.
 */
using InviteGuard.TakePicture;
using InviteGuard.Util;
using InviteGuard.VO;
using InviteGuard.VO.Base;
using InviteGuard.VO.Catalogos;
using InviteGuard.VO.Guardia;
using InviteGuard.VO.Invitacion;
using InviteGuard.ViewModel;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace InviteGuard.Views.Visita
{
    public partial class InvitacionManualPage : ContentPage
    {
        private SesionVO sesion;
        private GuardiaCasetaVO guardiacaseta;
        private UnidadHabitacionalVO unidadHabitacional;
        private AValidator aValidator;
        private WaitViewModel aWaiting;
        /// <summary>
        /// Existing invitation read only by exit mode; it is null when the two-argument constructor
        /// is used, and entry mode edits the VO in BindingContext instead.
        /// </summary>
        private InvitacionManualVO invitacion;

        /// <summary>
        /// Called with this page after a successful save or exit; its bool result is ignored.
        /// </summary>
        public Func<object, bool> ActionSuccess { get; set; }

        public InvitacionManualPage(SesionVO sesion, GuardiaCasetaVO guardiacaseta)
        {
            this.Init(sesion, guardiacaseta, null);
        }

        public InvitacionManualPage(SesionVO sesion, GuardiaCasetaVO guardiacaseta, InvitacionManualVO invitacion)
        {
            this.Init(sesion, guardiacaseta, invitacion);
        }
        /// <summary>
        /// InitializeComponent must run first because the named controls are used next.
        /// BindingContext must be set before addRules, since the validator is built on that VO. The
        /// Ids "1" to "3" are how OnEliminarFotoButtonTapped finds a slot.
        /// </summary>
        public void Init(SesionVO sesion, GuardiaCasetaVO guardiacaseta, InvitacionManualVO invitacion)
        {
            InitializeComponent();
            this.sesion = sesion;
            this.guardiacaseta = guardiacaseta;
            this.lblConjunto.Text = sesion.Guardia.ConjuntoHabitacionalDesc;
            this.invitacion = invitacion;
            BindingContext = new InvitacionManualVO();
            this.photo1.BindingContext = new PictureVO { Id = "1" };
            this.photo2.BindingContext = new PictureVO { Id = "2" };
            this.photo3.BindingContext = new PictureVO { Id = "3" };
            addRules();
            this.aWaiting = new WaitViewModel();
        }

        async void OnUnidadHabitacionalTapped(object sender, EventArgs e)
        {
            // The grabar button is hidden by ActivaModoSalida, so the unit cannot be changed while
            // recording an exit.
            if(!this.btnGrabarVisita.IsVisible)
            {
                return;
            }
            // Runs when a unit is chosen. Writing its Clave into the VO is the only way
            // UnidadHabitacional gets a value, and that field has a Required rule.
            Catalogos.UnidadHabitacionalListPage unidadHabitacionalListPage = new Catalogos.UnidadHabitacionalListPage(sesion, (UnidadHabitacionalVO unidadHabitacional) =>
            {
                this.unidadHabitacional = unidadHabitacional;
                lblUnidadHabitacional.Text = this.unidadHabitacional.CalleNumeroEdificio;

                ((InvitacionManualVO)BindingContext).UnidadHabitacional = this.unidadHabitacional.Clave;

                return true;
            });

            await Navigation.PushAsync(unidadHabitacionalListPage);
        }

        async void OnCancelarButtonClicked(object sender, EventArgs e)
        {
            // The warning mentions photos because Salir deletes their files from storage.
            bool answer = await DisplayAlert("Confirmación", "Al aplicar esta opción, si tiene fotos tomadas se perderán.\n\n¿Confirma que desea limpiar la información?", "Aceptar", "Cancelar");

            if (answer)
            {
                Salir();

            }
        }

        async void OnGrabarVisitaButtonClicked(object sender, EventArgs e)
        {
            try
            {
                // Validation runs before the confirmation dialog, so invalid data returns without
                // asking the guard or calling the service.
                aValidator.Validate();

                if (aValidator.HasErrors)
                {
                    aValidator.ShowErrors();
                    return;
                }


                bool answer = await DisplayAlert("Confirmación", "¿Confirma que desea grabar la visita?", "Aceptar", "Cancelar");

                if (!answer)
                {
                    return;

                }

                RestService restService = new RestService();

                InvitacionManualVO miVO = (InvitacionManualVO)this.BindingContext;

                // Each request carries the session's guard credentials.
                miVO.Usuario = sesion.Guardia.Usuario;
                miVO.Contrasenia = sesion.Guardia.Contrasenia;

                miVO.CasetaVisita = guardiacaseta.Caseta;

                miVO.FotoList = new List<string>();

                // Slots are read in fixed order and only visible ones with a photo contribute. For
                // example, if photo1 was deleted and photos 2 and 3 are set, FotoList holds two
                // entries: photo2's, then photo3's.
                StackLayout[] list = { photo1, photo2, photo3 };

                foreach (var photo in list)
                {
                    string item = await GetPhoto64(photo);

                    if (!string.IsNullOrEmpty(item))
                    {
                        miVO.FotoList.Add(item);
                    }
                }


                // The wait indicator covers only the network call; the catch hides it as well, so
                // a failure does not leave it showing.
                this.aWaiting.Show("Enviando autorización");

                ResponseVO responseVO = await restService.CreateInvitacionManualAsync(miVO);

                this.aWaiting.Hide();

                await DisplayAlert("Aviso", responseVO.ResponseMessage, "Aceptar");

                // Salir is async void, so ActionSuccess can run before the pop has finished.
                Salir();


                ActionSuccess?.Invoke(this);

            }
            catch (Exception ex)
            {
                this.aWaiting.Hide();
                await DisplayAlert("Error", ex.Message, "Aceptar");
            }
        }

        /// <summary>
        /// A null result means no picture was taken, and nothing changes.
        /// </summary>
        async void OnTomarFotoButtonClicked(object sender, EventArgs e)
        {
            Camera camera = new Camera();

            CameraResult result = await camera.TakePictureAsync();

            if (result != null)
            {
                // The file is resized in place, then there is a one-second pause before the photo
                // is shown.
                ImagenesUtil.ResizeImage(result.FilePath);
                await Task.Delay(1000);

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

                // With all three slots shown, the camera button is hidden; deleting a photo shows
                // it again.
                if (photo1.IsVisible && photo2.IsVisible && photo3.IsVisible)
                {
                    btnTomarFoto.IsVisible = false;
                }
            }
        }

        async void OnMostrarFotoButtonTapped(object sender, System.EventArgs e)
        {
            // Sender is the tapped slot, whose BindingContext is that slot's PictureVO.
            PictureVO picture = (PictureVO)((StackLayout)sender).BindingContext;

            await Navigation.PushAsync(new Foto.FotoPage(picture.Result.FilePath));
        }

        void OnEliminarFotoButtonTapped(object sender, System.EventArgs e)
        {
            PictureVO picture = (PictureVO)((StackLayout)sender).BindingContext;

            // DeletePhoto64 reads Result.FilePath, so it must run before Result is cleared below.
            if (picture.Id == "1")
            {
                photo1.IsVisible = false;
                this.DeletePhoto64(photo1);
            }
            else if (picture.Id == "2")
            {
                photo2.IsVisible = false;
                this.DeletePhoto64(photo2);
            }
            else if (picture.Id == "3")
            {
                photo3.IsVisible = false;
                this.DeletePhoto64(photo3);
            }

            // Clearing Result stops GetPhoto64 and later deletes from using the removed file.
            picture.Result = null;
            btnTomarFoto.IsVisible = true;
        }

        /// <summary>
        /// Deletes every slot's file, then pops. Being async void, callers cannot await it.
        /// </summary>
        private async void Salir()
        {
            DeletePhoto64(photo1);
            DeletePhoto64(photo2);
            DeletePhoto64(photo3);

            await Navigation.PopAsync();

        }

        /// <summary>
        /// Returns an empty string for a hidden slot or one with no picture; the caller skips empty
        /// strings.
        /// </summary>
        private async Task<string> GetPhoto64(StackLayout layout)
        {
            string photo64 = "";

            if (layout.IsVisible)
            {
                CameraResult result = ((PictureVO)layout.BindingContext).Result;

                if (result != null)
                {
                    photo64 = await ImagenesUtil.GetImagenBase64(result.FilePath);
                }

            }

            return photo64;
        }


        /// <summary>
        /// Deletes the file only. Result is left as is, so callers that reuse the slot must clear
        /// it.
        /// </summary>
        private void DeletePhoto64(StackLayout layout)
        {
            CameraResult result = ((PictureVO)layout.BindingContext).Result;


            if (result != null)
            {
                ImagenesUtil.DeleteImagen(result.FilePath);
            }
        }


        /// <summary>
        /// The validator is created once and bound to the current BindingContext. Rules are keyed
        /// by VO property names: Nombre is required and at most 100 characters, UnidadHabitacional
        /// is required, and Comentario is optional but at most 255 characters.
        /// </summary>
        private void addRules()
        {
            if (aValidator == null)
            {
                aValidator = new AValidator((InvitacionManualVO)this.BindingContext);
            }

            aValidator.AddValidationRule("Nombre", AVRuleType.Required, null, "El campo es requerido.", errorNombre);
            aValidator.AddValidationRule("Nombre", AVRuleType.MaxLength, 100, "La longitud del campo es máximo 100 caracteres.", errorNombre);
            aValidator.AddValidationRule("UnidadHabitacional", AVRuleType.Required, null, "El campo es requerido", errorUnidadHabitacional);
            aValidator.AddValidationRule("Comentario", AVRuleType.MaxLength, 255, "La longitud del campo es máximo 255 caracteres.", errorComentario);
        }

        /// <summary>
        /// Ends the guard's shift: posts a Salida entry for the booth, removes photo files, and
        /// swaps this page for the login page.
        /// </summary>
        private async void OnCheckOutButtonClicked(object sender, System.EventArgs e)
        {
            try
            {
                bool answer = await DisplayAlert("Confirmación", "¿Confirma que desea terminar su sesión de trabajo?", "Aceptar", "Cancelar");

                if (!answer)
                {
                    return;
                }

                GuardiaEntradaCasetaVO guardiaEntradaCaseta = new GuardiaEntradaCasetaVO();

                guardiaEntradaCaseta.Usuario = sesion.Guardia.Usuario;
                guardiaEntradaCaseta.Contrasenia = sesion.Guardia.Contrasenia;
                // The same DTO type records shift entries; Tipo marks this one as an exit.
                guardiaEntradaCaseta.Tipo = GuardiaTipoEntrada.Salida;
                guardiaEntradaCaseta.Caseta = guardiacaseta.Caseta;

                aWaiting.Show();

                RestService restService = new RestService();
                await restService.CreateEntradaCasetaAsync(guardiaEntradaCaseta);

                DeletePhoto64(photo1);
                DeletePhoto64(photo2);
                DeletePhoto64(photo3);

                aWaiting.Hide();


                // Inserting LoginPage beneath this page and then popping makes login the visible
                // page; any pages below remain on the stack.
                Navigation.InsertPageBefore(new Login.LoginPage(), this);
                await Navigation.PopAsync();

            }
            catch (Exception ex)
            {
                aWaiting.Hide();
                await DisplayAlert("Error", ex.Message, "Aceptar");
            }
        }

        /// <summary>
        /// Entry mode shows editable name and comment fields and the entry buttons, and hides the
        /// exit section.
        /// </summary>
        public void ActivaModoEntrada()
        {
            txtNombre.IsVisible = true;
            lblNombre.IsVisible = false;
            txtComentario.IsVisible = true;
            lblComentario.IsVisible = false;
            Title = "Entradas";
            layoutSalida.IsVisible = false;
            btnAceptar.IsVisible = false;
            btnCancelar.IsVisible = true;
            btnGrabarVisita.IsVisible = true;
            btnSalidaVisita.IsVisible = false;
            btnTomarFoto.IsVisible = true;
        }

        /// <summary>
        /// Exit mode needs invitacion to be non-null with FechaAutoriza set, because
        /// FechaAutoriza.Value is read directly. The exit date cannot be set earlier than the
        /// access date, and the time defaults to the current hour and minute.
        /// </summary>
        public void ActivaModoSalida()
        {
            txtNombre.IsVisible = false;
            lblNombre.IsVisible = true;
            txtComentario.IsVisible = false;
            lblComentario.IsVisible = true;
            Title = "Salidas";
            layoutSalida.IsVisible = true;
            btnAceptar.IsVisible = true;
            btnCancelar.IsVisible = false;
            btnGrabarVisita.IsVisible = false;
            btnSalidaVisita.IsVisible = true;
            btnTomarFoto.IsVisible = false;
            btnAceptar.Text = "Cancelar Salida";
            dtFechaSalida.MinimumDate = this.invitacion.FechaAutoriza.Value;
            tpHoraSalida.Time = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, 0);
            lblNombre.Text = this.invitacion.Nombre;
            lblUnidadHabitacional.Text = this.invitacion.UnidadHabitacionalDesc;
            lblComentario.Text = this.invitacion.Comentario;
            // Shown in 12-hour form with an AM/PM marker.
            lblFechaAcceso.Text = this.invitacion.FechaAutoriza.HasValue ? this.invitacion.FechaAutoriza.Value.ToString("dd/MM/yyyy hh:mm tt") : "";
        }

        private async void OnPermitirSalidaButtonClicked(object sender, System.EventArgs e)
        {
            try
            {
                ResponseVO responseVO = null;

                // Combines the picker's day with the time picker's hours and minutes, with seconds
                // set to zero.
                DateTime? fechaSalida = new DateTime(dtFechaSalida.Date.Year, dtFechaSalida.Date.Month, dtFechaSalida.Date.Day, tpHoraSalida.Time.Hours, tpHoraSalida.Time.Minutes, 0);

                // Only a strictly earlier exit is rejected, and a null FechaAutoriza makes the
                // comparison false. Because seconds are dropped, an access at 10:15:40 with an
                // exit picked at 10:15 gives 10:15:00 and is rejected.
                if (fechaSalida < this.invitacion.FechaAutoriza)
                {
                    await DisplayAlert("Error", "La Fecha de Salida debe ser mayor a la Fecha Acceso.", "Aceptar");
                    return;
                }


                bool answer = await DisplayAlert("Confirmación", "¿Confirma que desea permitir la salida?", "Aceptar", "Cancelar");

                if (!answer)
                {
                    return;
                }

                RestService restService = new RestService();

                InvitacionSalidaVO invitacionSalidaVO = new InvitacionSalidaVO();

                invitacionSalidaVO.Usuario = sesion.Guardia.Usuario;
                invitacionSalidaVO.Contrasenia = sesion.Guardia.Contrasenia;
                invitacionSalidaVO.CasetaSalida = guardiacaseta.Caseta;
                invitacionSalidaVO.FechaSalida = fechaSalida;
                invitacionSalidaVO.ComentarioSalida = txtComentarioSalida.Text;
                // Clave identifies which invitation is being closed.
                invitacionSalidaVO.Clave = invitacion.Clave;

                aWaiting.Show("Enviando salida");

                responseVO = await restService.SalidaInvitacionManualAsync(invitacionSalidaVO);

                this.aWaiting.Hide();

                await DisplayAlert("Aviso", responseVO.ResponseMessage, "Aceptar");

                Salir();

                ActionSuccess?.Invoke(this);

            }
            catch (Exception ex)
            {
                this.aWaiting.Hide();
                await DisplayAlert("Error", ex.Message, "Aceptar");
            }
        }

        /// <summary>
        /// Leaves without confirmation, still deleting any photo files.
        /// </summary>
        void OnSalirButtonClicked(object sender, System.EventArgs e)
        {
            Salir();
        }
    }
}
