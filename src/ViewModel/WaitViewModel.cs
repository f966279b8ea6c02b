/*
 * Forwards Show, Show with a message, and Hide to the IWaiting implementation that
 * DependencyService resolves once, when the object is constructed.
 */
using Xamarin.Forms;


using InviteGuard.Interfaces;

namespace InviteGuard.ViewModel
{
    public class WaitViewModel
    {
        private readonly IWaiting _service;

        public WaitViewModel()
        {
            _service = DependencyService.Get<IWaiting>();
        }

        public void Show()
        {
            _service.Show();
        }

        public void Show(string msg)
        {
            _service.Show(msg);
        }

        public void Hide()
        {
            _service.Hide();
        }
    }
}
