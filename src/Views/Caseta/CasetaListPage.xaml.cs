/*
 * Lists the casetas of the session guard's housing complex, lets the guard enter one, and lets the
 * guard end the work session. The constructor binds an observable item list and starts a load it
 * does not await, which fills the list from the REST service. Tapping an item posts an entry
 * record for that caseta, then pushes the menu page. Check-out posts an exit record, then swaps
 * this page for a login page. Errors from each handler are shown as an alert instead of being
 * thrown.
 */
using InviteGuard.Util;
using InviteGuard.VO;
using InviteGuard.VO.Guardia;
using InviteGuard.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace InviteGuard.Views.Caseta
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CasetaListPage : ContentPage
    {
        private SesionVO sesion;

        private ObservableCollection<Util.ListViewItem> Items { get; set; }
        private WaitViewModel aWaiting;

        public CasetaListPage(SesionVO sesion)
        {
            // Items is created before InitializeComponent and exposed through an anonymous binding
            // object, so the XAML binds to "Items". Later Clear and Add calls reach the view
            // because the collection is observable.
            Items = new ObservableCollection<Util.ListViewItem>();
            InitializeComponent();
            this.sesion = sesion;
            this.lblConjunto.Text = sesion.Guardia.ConjuntoHabitacionalDesc;
            this.BindingContext = new
            {
                Items = Items
            };
            aWaiting = new WaitViewModel();
            // FillList is async void and not awaited, so the constructor returns before any data
            // arrives.
            FillList();
        }

        /// <summary>
        /// Carda la lista de la caseta
        /// </summary>
        private async void FillList()
        {
            try
            {
                // Clearing first makes a repeated call replace the entries rather than append to
                // them.
                Items.Clear();
                RestService rest = new RestService();
                List<GuardiaCasetaVO> response = await rest.ObtenerCasetaListAsync(this.sesion.Guardia);
                foreach (var entity in response)
                {
                    // Each item keeps its GuardiaCasetaVO as Entidad so OnItemTapped can cast it
                    // back.
                    Util.ListViewItem i = new Util.ListViewItem(entity)
                    {
                        Clave = entity.Clave,
                        Encabezado = entity.Numero,
                        Detalle = entity.Telefono
                    };
                    Items.Add(i);
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "Aceptar");
            }

        }

        /// <summary>
        /// Event que se ejecuta cuando se seleccion una caseta
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                // Reads SelectedItem from the sending ListView rather than e.Item. If nothing is
                // selected, the failure lands in the catch and shows an alert.
                var selected = (Util.ListViewItem)((ListView)sender).SelectedItem;
                var entity = (GuardiaCasetaVO)selected.Entidad;
                await openCaseta(entity);

            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "Aceptar");
            }
        }

        /// <summary>
        /// Abrir el menu de caseta
        /// </summary>
        private async Task openCaseta(GuardiaCasetaVO entidad)
        {
            GuardiaEntradaCasetaVO entrada = new GuardiaEntradaCasetaVO();
            entrada.Usuario = sesion.Guardia.Usuario;
            entrada.Contrasenia = sesion.Guardia.Contrasenia;
            entrada.Tipo = GuardiaTipoEntrada.Entrada;
            entrada.Caseta = entidad.Caseta;
            RestService rest = new RestService();
            // The entry record is sent before navigating. If this call throws, MenuPage is never
            // pushed and the caller's catch shows the error.
            await rest.CreateEntradaCasetaAsync(entrada);

            MenuPage m = new MenuPage(this.sesion, entidad);
            await Navigation.PushAsync(m);
        }

        /// <summary>
        /// Boton para hacer check out del guardia
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void OnCheckOutButtonClicked(object sender, EventArgs e)
        {
            try
            {
                var result = await DisplayAlert("Confirmación", "¿Confirma que desea terminar su sesión de trabajo?", "Aceptar", "Cancelar");
                if (result == false)
                {
                    return;
                }

                // Unlike the entry built in openCaseta, this exit record sets no Caseta.
                GuardiaEntradaCasetaVO cierre = new GuardiaEntradaCasetaVO();
                cierre.Usuario = sesion.Guardia.Usuario;
                cierre.Contrasenia = sesion.Guardia.Contrasenia;
                cierre.Tipo = GuardiaTipoEntrada.Salida;
                this.aWaiting.Show();
                RestService rest = new RestService();
                await rest.CreateEntradaCasetaAsync(cierre);
                this.aWaiting.Hide();
                
                // Inserting the login page beneath this page and then popping leaves login on top,
                // with this page removed from the stack.
                this.Navigation.InsertPageBefore(new Views.Login.LoginPage(), this);
                await Navigation.PopAsync();
                
            }
            catch (Exception ex)
            {
                // Hide is repeated here so a failed request still pairs the earlier Show with a
                // Hide.
                this.aWaiting.Hide();
                await DisplayAlert("Error", ex.Message, "Aceptar");
            }
        }

    }
}
