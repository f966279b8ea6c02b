/*
 * Displays one image, loaded from the path passed to the constructor.
 */
using Xamarin.Forms;

namespace InviteGuard.Views.Foto
{
    public partial class FotoPage : ContentPage
    {
        public FotoPage(string ruta)
        {
            InitializeComponent();

            // Runs after InitializeComponent creates foto; the string converts implicitly to an
            // ImageSource.
            foto.Source = ruta;
        }
    }
}
