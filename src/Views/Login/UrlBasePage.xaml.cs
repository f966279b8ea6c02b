/*
 * Lets the user view and change the stored base URL of the REST services. The constructor binds a
 * ConfiguracionVO keyed by BD.IConfiguracion.URL_REST, registers validation rules on that same
 * object, then Fill loads the stored value into it and into txtUrl. Saving validates, trims,
 * checks the network and that the new URL answers, persists through ConfiguracionFacade and pops
 * to the root page. On UWP the page also shows the package family name, which can be copied.
 */
using InviteGuard.Interfaces;
using InviteGuard.Util;
using InviteGuard.VO.Configuracion;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace InviteGuard.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UrlBasePage : ContentPage
    {
        AValidator aValidator;
        ViewModel.WaitViewModel aWaiting;
        IGeneralService _generalService;

        public UrlBasePage()
        {
            InitializeComponent();
            // BindingContext must be set first, because addRules and Fill both cast it to
            // ConfiguracionVO.
            this.BindingContext = new ConfiguracionVO { Codigo = BD.IConfiguracion.URL_REST };
            addRules();
            aWaiting = new ViewModel.WaitViewModel();

            // _generalService stays null off UWP; the next two lines read it only when
            // layoutCodigo is visible, which is only on UWP.
            _generalService = Device.RuntimePlatform == Device.UWP ? DependencyService.Get<IGeneralService>() : null;
            layoutCodigo.IsVisible = Device.RuntimePlatform == Device.UWP;
            lblCodigo.Text = layoutCodigo.IsVisible ? _generalService.PackageFamilyName : string.Empty;

            // Fill is async void, so the constructor returns without waiting for the stored URL to
            // load.
            Fill();
        }

        private async void OnCopiarTapped(object sender, EventArgs e)
        {
            await Task.Delay(500);
            Plugin.Clipboard.CrossClipboard.Current.SetText(lblCodigo.Text);
        }

        private async void OnSaveButtonClicked(object sender, EventArgs e)
        {
            // Blocks a second save while one is running; every exit after IsBusy is set clears it
            // again.
            if (IsBusy) { return; }

            try
            {
                aValidator.Validate();
                if (aValidator.HasErrors)
                {
                    aValidator.ShowErrors();
                    return;
                }

                IsBusy = true;
                aWaiting.Show();

                var vo = (ConfiguracionVO)this.BindingContext;

                vo.UrlRest = vo.UrlRest.Trim();
                // Valor is the field that gets persisted and that Fill reads back, so it must hold
                // the trimmed URL.
                vo.Valor = vo.UrlRest;

                // Messages thrown as TelvirexException reach the user through MensajeUsuario in
                // the first catch.
                if (!RedUtil.RedHabilitada()) { throw new TelvirexException("No tiene acceso a la red."); }

                var respPing = await RedUtil.CheckAccesoServicios(vo.UrlRest, true);

                if (!respPing) { throw new TelvirexException("No hay acceso a la nueva URL de los servicios, valide que sea la correcta."); }

                var configuracionBL = new BD.Facade.ConfiguracionFacade();
                configuracionBL.SaveConfiguracion(vo);

                IsBusy = false;
                aWaiting.Hide();
                await DisplayAlert("Aviso", "La URL se actualizó de forma exitosa.", "Aceptar");

                // Navigation happens only on success; failures leave the page open for correction.
                OnClose();

            }
            catch (TelvirexException ex)
            {
                IsBusy = false;
                aWaiting.Hide();
                await DisplayAlert("", ex.MensajeUsuario, "Aceptar");
            }
            catch (Exception ex)
            {
                IsBusy = false;
                aWaiting.Hide();
                await DisplayAlert("", ex.Message, "Aceptar");
            }
        }

        private async void Fill()
        {
            try
            {
                aWaiting.Show();

                ConfiguracionVO vo = (ConfiguracionVO)this.BindingContext;
                var confBL = new BD.Facade.ConfiguracionFacade();
                // If no configuration row comes back, reading Valor throws and the general catch
                // shows that message.
                var miVO = confBL.GetConfiguracionPorCodigo(vo.Codigo);
                vo.UrlRest = miVO.Valor;

                txtUrl.Text = vo.UrlRest;

                aWaiting.Hide();
            }
            catch (TelvirexException ex)
            {
                aWaiting.Hide();
                await DisplayAlert("", ex.MensajeUsuario, "Aceptar");
            }
            catch (Exception ex)
            {
                aWaiting.Hide();
                await DisplayAlert("", ex.Message, "Aceptar");
            }
        }

        private void addRules()
        {
            if (aValidator == null) { aValidator = new AValidator((ConfiguracionVO)this.BindingContext); }

            // Both rules report into the same errorUrlRest label.
            aValidator.AddValidationRule("UrlRest", AVRuleType.Required, null, "El campo es requerido.", this.errorUrlRest);
            aValidator.AddValidationRule("UrlRest", AVRuleType.Url, null, "El campo no cuenta con formato válido.", this.errorUrlRest);
        }

        private async void OnClose()
        {
            var mainPage = this.Navigation.NavigationStack.FirstOrDefault();

            // PopToRootAsync runs only when the navigation stack has at least one page.
            if (mainPage != null) { await this.Navigation.PopToRootAsync(); }
        }

    }
}
