/*
 * Loads the housing units for the session's guard from a REST service and shows them as list items
 * with a header, detail and icon. Typing in the search bar swaps the list's source between the
 * full collection and a filtered query. Picking an item hands its underlying unit to the caller's
 * callback and then pops this page off the navigation stack.
 */
using InviteGuard.Util;
using InviteGuard.VO;
using InviteGuard.VO.Catalogos;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace InviteGuard.Views.Catalogos
{
    public partial class UnidadHabitacionalListPage : ContentPage
    {
        private SesionVO sesion;
        /// <summary>
        /// Called with the picked unit; when null, picking only closes the page, and its bool
        /// result is never read.
        /// </summary>
        private Func<UnidadHabitacionalVO, bool> actionSuccess;
        public ObservableCollection<ListViewItem> Items { get; set; }

        public UnidadHabitacionalListPage(SesionVO sesion, Func<UnidadHabitacionalVO, bool> actionSuccess)
        {
            this.InitializeComponent();

            #region atributtes
            this.sesion = sesion;
            this.actionSuccess = actionSuccess;
            #endregion

            Items = new ObservableCollection<ListViewItem>();

            // The anonymous context holds the same Items instance that FillList fills later, so
            // added rows reach the bound list.
            BindingContext = new
            {
                Items = Items
            };

            //Search
            this.sBar.TextChanged += (sender, e) =>
            {
                this.FilterList(this.sBar.Text);
            };

            lstView.ItemSelected += OnItemSelected;

            // FillList is async void, so the constructor returns before the data arrives and rows
            // appear as each is added.
            FillList();
        }

        private async void FillList()
        {
            try
            {
                RestService restService = new RestService();

                // Create List
                List<UnidadHabitacionalVO> unidadHabitacionals = await restService.ObtenerUnidadHabitacionalListAsync(this.sesion.Guardia);
                foreach (UnidadHabitacionalVO unidadHabitacional in unidadHabitacionals)
                {
                    ListViewItem lstViewItem = new ListViewItem(unidadHabitacional);
                    lstViewItem.Clave = unidadHabitacional.Clave;
                    lstViewItem.Encabezado = unidadHabitacional.CalleNumeroEdificio;
                    lstViewItem.Detalle = unidadHabitacional.CalleNumeroEdificio;
                    lstViewItem.Icon = '\uF015';
                    Items.Add(lstViewItem);
                }
            }
            catch (Exception ex)
            {
                // Rows added before the failure stay in the list.
                await DisplayAlert("Error", ex.Message, "Aceptar");
            }
        }

        void FilterList(string filter)
        {
            lstView.BeginRefresh();
            if (string.IsNullOrWhiteSpace(filter))
            {
                lstView.ItemsSource = Items;
            }
            else
            {
                // Case-insensitive substring match on header or detail, e.g. "av" matches "Av.
                // Reforma 12"; the query is deferred and runs when the list enumerates it.
                lstView.ItemsSource = from x in Items
                                      where x.Encabezado.ToLower().Contains(filter.ToLower()) ||
                                        x.Detalle.ToLower().Contains(filter.ToLower())
                                      select x;
            }
            lstView.EndRefresh();
        }

        private async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ListViewItem lstViewItem = (ListViewItem)e.SelectedItem;
            if (this.actionSuccess != null)
            {
                this.actionSuccess((UnidadHabitacionalVO)lstViewItem.Entidad);
            }
            // Runs after the callback.
            await Navigation.PopAsync();
        }
    }
}
