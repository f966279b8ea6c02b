/*
 * Login screen that checks the user and password fields are filled, then sends them with the
 * device ID to a REST login check. The page's binding context is a fresh GuardiaVO that the
 * validator and the login handler both read. On success the booth list page, given a session
 * holding the returned guard record, takes this page's place in the navigation stack.
 */
using System;
using InviteGuard.ViewModel;
using InviteGuard.Views;
using InviteGuard.VO.Guardia;
using InviteGuard.Util;
using System.Threading.Tasks;
using Xamarin.Forms;
using InviteGuard.VO;
using InviteGuard.VO.Configuracion;
using Plugin.Clipboard;

using InviteGuard.Views.Caseta;

namespace InviteGuard.Views.Login
{
    public partial class LoginPage : ContentPage
	{
        AValidator aValidator;
        WaitViewModel aWaiting;
        public LoginPage()
        {
            init(null);
        }
        public LoginPage(GuardiaVO miVO)
        {
            init(miVO);
        }
        void init(GuardiaVO miVO)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            // addRules on the next line wraps this same object, so the context must be assigned
            // first.
            this.BindingContext = new GuardiaVO();
            this.addRules();
            lblDeviceId.Text = DeviceMovilInfo.getDeviceId();
            aWaiting = new WaitViewModel();
            // A passed-in GuardiaVO only pre-fills the two text boxes; with none, both start
            // empty.
            txtUsuario.Text = (miVO != null) ? miVO.Usuario : "";
            txtContrasenia.Text = (miVO != null) ? miVO.Contrasenia : "";
            lblVersion.Text = DeviceMovilInfo.getAppVersion();

        }
        private async void OnIniciarButtonClicked(object sender, EventArgs e)
        {
            try
            {
                aValidator.Validate();
                if (aValidator.HasErrors)
                {
                    aValidator.ShowErrors();
                    return;
                }
                aWaiting.Show();
                GuardiaVO miGuardiaVO = (GuardiaVO)this.BindingContext;
                // The device ID shown on screen is the value sent with the credentials.
                miGuardiaVO.ImeiSerie = lblDeviceId.Text;
                RestService aRestService = new RestService();
                GuardiaVO anUsuario = await aRestService.CheckLoginAsync(miGuardiaVO);
                // The returned record gets the password as typed, so the session carries it.
                anUsuario.Contrasenia = miGuardiaVO.Contrasenia;
                aWaiting.Hide();
                // Inserting the list page below this one and then popping leaves the list page on
                // top with no login page behind it.
                this.Navigation.InsertPageBefore(
                    new CasetaListPage(new SesionVO {Guardia = anUsuario}),
                    this
                );
                await this.Navigation.PopAsync();
                
            }
            catch (Exception e1)
            {
                // Any failure from the service call or navigation hides the waiting indicator and
                // shows the exception message.
                aWaiting.Hide();
                await DisplayAlert("Error", e1.Message, "Aceptar");
            }
        }
        async void OnCopiarTapped(object sender, EventArgs e)
        {
            await Task.Delay(500);
            CrossClipboard.Current.SetText(lblDeviceId.Text);   
        }
        async void OnVersionTapped(object sender, EventArgs e)
        {
            UrlBasePage miUrlBasePage = new UrlBasePage();
            await this.Navigation.PushAsync(miUrlBasePage);
        }
        void addRules()
        {
            if (this.aValidator == null)
            {
                this.aValidator = new AValidator(((GuardiaVO)this.BindingContext));
            }

            this.aValidator.AddValidationRule("Usuario", AVRuleType.Required, null, "El campo es requerido", this.errorUser);
            this.aValidator.AddValidationRule("Contrasenia", AVRuleType.Required, null, "El campo es requerido", this.errorPass);
        }
    }
}
