/*
 * Lists the pending exits for the current day that a gate guard must process, and lets the guard
 * end the work shift. FillList asks the REST service for both QR invitations and manual
 * invitations, and turns them into one observable collection bound to the list. Tapping an entry
 * opens the matching detail page in exit mode. That page calls back to reload the list when its
 * action succeeds. The check-out button posts an exit entry for the guard and swaps this page for
 * the login page.
 */
using InviteGuard.Util;
using InviteGuard.VO;
using InviteGuard.VO.Base;
using InviteGuard.VO.Guardia;
using InviteGuard.VO.Invitacion;
using InviteGuard.ViewModel;
using System;
using System.Collections.ObjectModel;

using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace InviteGuard.Views.Visita
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InvitacionSalidaListPage : ContentPage
    {
        private SesionVO sesion;
        private WaitViewModel aWaiting;
        private GuardiaCasetaVO guardiacaseta;
        /// <summary>
        /// Mixes both invitation kinds; each item keeps its source entity so OnItemTapped can
        /// choose a page by runtime type.
        /// </summary>
        private ObservableCollection<ListViewItem> Items { get; set; }

        public InvitacionSalidaListPage(SesionVO sesion, GuardiaCasetaVO guardiacaseta)
        {
            Items = new ObservableCollection<ListViewItem>();  

            InitializeComponent();

            this.sesion = sesion;
            this.guardiacaseta = guardiacaseta;
            lblConjunto.Text = sesion.Guardia.ConjuntoHabitacionalDesc;

            // The anonymous object exposes the same collection under the name Items for XAML
            // binding, so later Clear/Add calls show up without rebinding.
            BindingContext = new
            {
                Items = Items
            };

            aWaiting = new WaitViewModel();
            FillList();
        }

        /// <summary>
        /// Callers never await this async void method, so it returns before the data arrives; it
        /// catches every exception itself so none escapes to the caller.
        /// </summary>
        private async void FillList()
        {
            // Re-entry guard: BeginRefresh sets IsRefreshing, so a second call during a load (e.g.
            // Recargar tapped twice) returns without a duplicate request.
            if (lstView.IsRefreshing)
            {
                return;
            }

            try
            {
                Items.Clear();
                lstView.BeginRefresh();


                await Task.Delay(500);

                // The request carries only the guard's credentials from the session; the service
                // works out which exits are pending.
                RequestVO r = new RequestVO();
                r.Usuario = sesion.Guardia.Usuario;
                r.Contrasenia = sesion.Guardia.Contrasenia;

                RestService client = new RestService();
                InvitacionesVO resultInvitaciones = await client.ObtenerInvitacionSalidaPendienteDiaListAsync(r);


                foreach (InvitacionVO invitacion in resultInvitaciones.InvitacionList)
                {
                    ListViewItem item = new ListViewItem(invitacion);
                    item.Clave = invitacion.Clave;
                    item.Encabezado = invitacion.ContactoNombre;
                    item.Detalle = "Fecha: " + invitacion.Fecha.Value.ToString("dd/MM/yyyy") + " " + (invitacion.TodoDia == SiNo.Si ? "Todo el día" : invitacion.HoraInicio.Value.ToString("hh:mm tt") + " - " + (invitacion.HoraFin.Value.ToString("hh:mm tt")))
                                        + "\nInvita: " + invitacion.SocioMovilDesc + "\nUni. Hab.: " + invitacion.UnidadHabitacionalDesc;
                    item.Icon = '\uf029';
                    // The icon glyph plus the "QR" label mark QR invitations apart from manual
                    // ones ("MA" below).
                    item.IconText = "QR";

                    Items.Add(item);
                }

                foreach (InvitacionManualVO invitacionManual in resultInvitaciones.InvitacionManualList)
                {
                    ListViewItem item = new ListViewItem(invitacionManual);
                    item.Clave = invitacionManual.Clave;
                    item.Encabezado = invitacionManual.Nombre;
                    item.Detalle = "Fecha: " + invitacionManual.FechaAutoriza.Value.ToString("dd/MM/yyyy hh:mm tt")
                                        + "\nUni. Hab.: " + invitacionManual.UnidadHabitacionalDesc;
                    item.Icon = '\uf040';
                    item.IconText = "MA";

                    Items.Add(item);
                }

            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "Aceptar");
            }
            finally
            {
                // In finally so IsRefreshing is cleared even after an error; otherwise the guard
                // at the top would block every later reload.
                lstView.EndRefresh();
            }
        }

        async void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                // Reads the ListView's SelectedItem rather than e.Item.
                ListViewItem item = (ListViewItem)((ListView)sender).SelectedItem;

                // Exact type comparison, so a subclass of either entity type opens no page.
                if (item.Entidad.GetType() == typeof(InvitacionVO))
                {
                    InvitacionPage page = new InvitacionPage(sesion, guardiacaseta, (InvitacionVO)item.Entidad);
                    page.ActivaModoSalida("Salidas", false);
                    // When the detail page reports success, the list reloads so the processed exit
                    // drops out.
                    page.ActionSuccess += delegate (object sen) { UpdateList(); return true; };

                    await Navigation.PushAsync(page);
                }
                else if (item.Entidad.GetType() == typeof(InvitacionManualVO))
                {
                    InvitacionManualPage page = new InvitacionManualPage(sesion, guardiacaseta, (InvitacionManualVO)item.Entidad);
                    page.ActivaModoSalida();
                    page.ActionSuccess += delegate (object sen) { UpdateList(); return true; };

                    await Navigation.PushAsync(page);
                }



            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "Aceptar");
            }
        }

        async void OnCheckOutButtonClicked(object sender, EventArgs e)
        {
            try
            {
                // Cancelling returns before any request is sent.
                bool answer = await DisplayAlert("Confirmación", "¿Confirma que desea terminar su sesión de trabajo?", "Aceptar", "Cancelar");

                if (!answer) return;

                GuardiaEntradaCasetaVO r = new GuardiaEntradaCasetaVO();
                r.Usuario = sesion.Guardia.Usuario;
                r.Contrasenia = sesion.Guardia.Contrasenia;
                r.Tipo = GuardiaTipoEntrada.Salida;

                // The waiting overlay is also hidden in the catch, so a failed request does not
                // leave it on screen.
                aWaiting.Show();

                RestService client = new RestService();
                await client.CreateEntradaCasetaAsync(r);

                aWaiting.Hide();

                // Putting the login page under this one and then popping leaves the login page
                // showing in place of the page that opened this one.
                Navigation.InsertPageBefore(new Login.LoginPage(), this);
                await Navigation.PopAsync();

            }
            catch (Exception ex)
            {
                aWaiting.Hide();
                await DisplayAlert("Error", ex.Message, "Aceptar");
            }
        }

        void OnSalirButtonClicked(object sender, EventArgs e)
        {
            Salir();
        }

        async void Salir()
        {
            await Navigation.PopAsync();
        }

        void OnRecargarButtonClicked(object sender, EventArgs e)
        {
            UpdateList();
        }

        /// <summary>
        /// Used by the Recargar button and by both detail pages' success callbacks.
        /// </summary>
        private void UpdateList()
        {
            Items.Clear();
            FillList();
        }
    }
}
