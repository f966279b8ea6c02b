/*
 * Serves as the guard-booth menu, where each button opens another page, scans a QR code, or calls
 * RestService with the guard's stored credentials. The entry and exit scan flows share
 * CreateScanPage and the camera-permission check. Each pops the scanner, looks up the invitation
 * by its code, and picks how InvitacionPage opens from the invitation's statuses and date. Remote
 * calls are bracketed by the shared WaitViewModel indicator, so it has to be hidden on both the
 * success path and the exception path. The session and booth given to the constructor are kept for
 * the page's lifetime and forwarded to the child pages.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;

using ZXing.Net.Mobile.Forms;
using ZXing.Mobile;

using InviteGuard.Util;
using InviteGuard.ViewModel;
using InviteGuard.VO;
using InviteGuard.VO.Guardia;
using InviteGuard.VO.Invitacion;
using InviteGuard.VO.Base;
using InviteGuard.Views.Visita;
using InviteGuard.Views.Login;

namespace InviteGuard.Views.Caseta
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage : ContentPage
    {
        /// <summary>
        /// Holds the guard's user, password and housing complex, which are copied into every
        /// request this page sends.
        /// </summary>
        private SesionVO sesion;
        /// <summary>
        /// Booth the guard is working at. Its Caseta goes into the check-out record, and the object
        /// is passed to each child page.
        /// </summary>
        private GuardiaCasetaVO guardiacaseta;
        private WaitViewModel aWaiting;

        public MenuPage(SesionVO sesion, GuardiaCasetaVO guardiacaseta)
        {
            InitializeComponent();

            this.sesion = sesion;
            this.guardiacaseta = guardiacaseta;

            lblConjunto.Text = sesion.Guardia.ConjuntoHabitacionalDesc;
            aWaiting = new WaitViewModel();
        }

        async void OnQRInvitacionButtonClicked(object sender, EventArgs e)
        {
            // Stops before any scanner is created when the permission check returns false.
            if (await validarPermisoCamara() == false)
                return;

            ZXingScannerPage scanPage = CreateScanPage();
            scanPage.OnScanResult += (result) =>
            {
                // Turning scanning off here stops the scanner from reporting the same code again
                // while the page closes. Navigation is marshalled to the main thread before the
                // stack is touched.
                scanPage.IsScanning = false;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // The scanner is popped first so the invitation page lands on top of the menu,
                    // not on the scanner. PosScanResult is not awaited, so its errors are handled
                    // inside it.
                    await Navigation.PopAsync();
                    string qrResult = result.Text;
                    PosScanResult(qrResult);
                });
            };

            await Navigation.PushAsync(scanPage);
        }
        /// <summary>
        /// Generada invitations dated today or later open in entry mode. Earlier Generada ones, and
        /// Autorizada, Rechazada or Cancelada ones, open read-only. A missing invitation or any
        /// other status only shows an alert.
        /// </summary>
        private async void PosScanResult(string codigoQR)
        {
            try
            {
                InvitacionVO oInvitacionVO = new InvitacionVO();
                oInvitacionVO.Usuario = sesion.Guardia.Usuario;
                oInvitacionVO.Contrasenia = sesion.Guardia.Contrasenia;
                oInvitacionVO.CodigoQR = codigoQR;
                oInvitacionVO.ConjuntoHabitacional = sesion.Guardia.ConjuntoHabitacional;

                aWaiting.Show();

                RestService oRestService = new RestService();
                InvitacionVO invitacionVO = await oRestService.ObtenerInvitacionPorQRAsync(oInvitacionVO);

                // Hidden before the checks so their alerts appear without the indicator. The catch
                // hides it again when the request throws, because the exception skips this line.
                aWaiting.Hide();

                if (invitacionVO == null)
                {
                    await DisplayAlert("Error", "No se encuentra la Invitación.", "Aceptar");
                    return;
                }

                // Any status outside these four stops here with an alert.
                if (invitacionVO.Estatus != EstatusInvitacion.Generada
                    && invitacionVO.Estatus != EstatusInvitacion.Autorizada
                    && invitacionVO.Estatus != EstatusInvitacion.Rechazada
                    && invitacionVO.Estatus != EstatusInvitacion.Cancelada)
                {
                    await DisplayAlert("Error", "La Invitación no tiene un Estatus válido.", "Aceptar");
                    return;
                }

                InvitacionPage invitacionPage = null;

                if (invitacionVO.Estatus == EstatusInvitacion.Generada)
                {
                    if (invitacionVO.Fecha == null)
                    {
                        await DisplayAlert("Error", "La Invitación no tiene Fecha válida.", "Aceptar");
                        return;
                    }

                    // Fecha was checked for null just above, so these casts from nullable cannot
                    // fail. Only the calendar day is kept, and the time of day is dropped.
                    DateTime fechaInvitacion = new DateTime((int)invitacionVO.Fecha?.Year, (int)invitacionVO.Fecha?.Month, (int)invitacionVO.Fecha?.Day);
                    DateTime fechaActual = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);

                    invitacionPage = new InvitacionPage(sesion, guardiacaseta, invitacionVO);

                    // The comparison is by day only: an invitation for today stays valid for the
                    // whole day, while one dated yesterday opens read-only as Vencida.
                    if (fechaInvitacion < fechaActual)
                        invitacionPage.ActivaModoLectura("Vencida", "Entradas");
                    else
                        invitacionPage.ActivaModoEntrada("Entradas");
                }
                else
                {
                    invitacionPage = new InvitacionPage(sesion, guardiacaseta, invitacionVO);
                    // Cancelada shows Invitación Cancelada, while Autorizada and Rechazada both
                    // show Ya fué usada.
                    invitacionPage.ActivaModoLectura(invitacionVO.Estatus == EstatusInvitacion.Cancelada ? "Invitación Cancelada" : "Ya fué usada","Entradas");
                }

                await Navigation.PushAsync(invitacionPage);
            }
            catch (Exception ex)
            {
                aWaiting.Hide();
                await DisplayAlert("Error", ex.Message, "Aceptar");
            }            
        }

        async void OnVisitaButtonClicked(object sender, EventArgs e)
        {
            // Manual entry opens directly, with no scan or server call first.
            InvitacionManualPage invitacionPage = new InvitacionManualPage(sesion, guardiacaseta);
            invitacionPage.ActivaModoEntrada();

            await Navigation.PushAsync(invitacionPage);
        }

        async void OnCheckOutButtonClicked(object sender, EventArgs e)
        {
            try
            {
                // Nothing is sent when the guard picks Cancelar.
                bool response = await DisplayAlert("Confirmación", "¿Confirma que desea terminar su sesión de trabajo?", "Aceptar", "Cancelar");

                if (!response)
                    return;

                GuardiaEntradaCasetaVO guardiaEntradaVO = new GuardiaEntradaCasetaVO();
                guardiaEntradaVO.Usuario = sesion.Guardia.Usuario;
                guardiaEntradaVO.Contrasenia = sesion.Guardia.Contrasenia;
                // Records a Salida for this booth on the server before the session screen is left.
                guardiaEntradaVO.Tipo = GuardiaTipoEntrada.Salida;
                guardiaEntradaVO.Caseta = guardiacaseta.Caseta;

                aWaiting.Show();

                RestService oRestService = new RestService();
                await oRestService.CreateEntradaCasetaAsync(guardiaEntradaVO);

                aWaiting.Hide();

                // Inserting the login page beneath this one and then popping leaves LoginPage
                // where the menu was, so Back cannot return to the menu: [..., MenuPage] becomes
                // [..., LoginPage, MenuPage], then [..., LoginPage].
                Navigation.InsertPageBefore(new LoginPage(), this);
                await Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                aWaiting.Hide();
                await DisplayAlert("Error", ex.Message, "Aceptar");
            }
        }

        async void OnVisitasButtonClicked(object sender, EventArgs e)
        {
            try
            {
                RequestVO oRequestVO = new RequestVO();
                oRequestVO.Usuario = sesion.Guardia.Usuario;
                oRequestVO.Contrasenia = sesion.Guardia.Contrasenia;

                aWaiting.Show();

                RestService oRestService = new RestService();
                // Pending and attended counts come back in one response. A null response would
                // throw on the next line and land in the catch.
                InvitacionResponseVO invitacionResponseVO = await oRestService.ObtenerInvitacionVisitasDiaAsync(oRequestVO);

                await DisplayAlert("Visitas", "Pendientes: " + invitacionResponseVO.Pendientes.ToString() + "\nAtendidas: " + invitacionResponseVO.Atendidas.ToString(), "Aceptar");
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "Aceptar");
            }
            finally
            {
                // Runs on both paths, but only after the alert closes, since DisplayAlert is
                // awaited inside the try.
                aWaiting.Hide();
            }
        }

        async void OnSalidaQRButtonClicked(object sender, EventArgs e)
        {
            if (await validarPermisoCamara() == false)
                return;

            ZXingScannerPage scanPage = CreateScanPage();
            scanPage.OnScanResult += (result) =>
            {
                scanPage.IsScanning = false;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Navigation.PopAsync();
                    string qrResult = result.Text;
                    // Same scanner handling as the entry button, but the code goes to the exit
                    // lookup instead.
                    SalidaPosScanResult(qrResult);
                });
            };

            await Navigation.PushAsync(scanPage);
        }
        /// <summary>
        /// Only an Autorizada invitation with a non-null EstatusSalida passes. Pendiente opens exit
        /// mode, and any other exit status opens read-only.
        /// </summary>
        private async void SalidaPosScanResult(string codigoQR)
        {
            try
            {
                InvitacionVO oInvitacionVO = new InvitacionVO();
                oInvitacionVO.Usuario = sesion.Guardia.Usuario;
                oInvitacionVO.Contrasenia = sesion.Guardia.Contrasenia;
                oInvitacionVO.CodigoQR = codigoQR;
                oInvitacionVO.ConjuntoHabitacional = sesion.Guardia.ConjuntoHabitacional;

                aWaiting.Show();

                RestService oRestService = new RestService();
                InvitacionVO invitacionVO = await oRestService.ObtenerInvitacionPorQRAsync(oInvitacionVO);

                aWaiting.Hide();

                if (invitacionVO == null)
                {
                    await DisplayAlert("Error", "No se encuentra la Invitación.", "Aceptar");
                    return;
                }

                if (invitacionVO.Estatus != EstatusInvitacion.Autorizada || invitacionVO.EstatusSalida == null)
                {
                    await DisplayAlert("Error", "La Invitación no tiene un Estatus válido.", "Aceptar");
                    return;
                }

                // The date is only checked for presence here; unlike the entry flow, no expiry
                // comparison is made.
                if (invitacionVO.Fecha == null)
                {
                    await DisplayAlert("Error", "La Invitación no tiene Fecha válida.", "Aceptar");
                    return;
                }

                InvitacionPage invitacionPage = new InvitacionPage(sesion, guardiacaseta, invitacionVO);

                if (invitacionVO.EstatusSalida == EstatusSalidaInvitacion.Pendiente)
                    invitacionPage.ActivaModoSalida("Salidas", true);
                else
                    invitacionPage.ActivaModoLectura("Ya fué usada", "Salidas");

                await Navigation.PushAsync(invitacionPage);
            }
            catch (Exception ex)
            {
                aWaiting.Hide();
                await DisplayAlert("Error", ex.Message, "Aceptar");
            }
        }

        async void OnSalidaInvitacionButtonClicked(object sender, EventArgs e)
        {
            // Opens the exit list with the same session and booth; no server call is made from
            // this page.
            InvitacionSalidaListPage invitacionSalidaListPage = new InvitacionSalidaListPage(sesion, guardiacaseta);

            await Navigation.PushAsync(invitacionSalidaListPage);
        }

        ZXingScannerPage CreateScanPage()
        {
            // Declared before the torch handler so the lambda captures the variable. It is
            // assigned below, before the page can be shown, so a click always finds the page.
            ZXingScannerPage scanPage = null;

            var overlay = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(5)
            };

            // Passed as the scanner page's custom overlay, holding only this torch toggle.
            var torchButton = new Button { Text = "Prender lampara" };
            torchButton.Clicked += (object sender, EventArgs e) =>
            {
                scanPage.ToggleTorch();
            };

            overlay.Children.Add(torchButton);

            var opciones = new MobileBarcodeScanningOptions();
            // Limiting decoding to QR_CODE keeps other barcode types from raising OnScanResult.
            opciones.PossibleFormats = new List<ZXing.BarcodeFormat> { ZXing.BarcodeFormat.QR_CODE };

            scanPage = new ZXingScannerPage(opciones, overlay);

            return scanPage;
        }

        /// <summary>
        /// Both scan buttons await this before building the scanner, and a false result ends their
        /// handler.
        /// </summary>
        private async Task<Boolean> validarPermisoCamara()
        {
            return await Permisos.TienePermisoCamara();
        }
    }
}
