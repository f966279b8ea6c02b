// Stand-in for ZXing.Net.Mobile.Forms (not served here): the camera scanner is a device, so this page hands on,
// as a ZXing.Result, the code that the platform gives it (on the console platform, a typed line).
using System.Collections.Generic;
using Xamarin.Forms;
using ZXing.Mobile;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingScannerPage : ContentPage
    {
        public ZXingScannerPage(MobileBarcodeScanningOptions options = null, View customOverlay = null)
        {
            Title = "Escanear código";
            Content = customOverlay;
        }

        public delegate void ScanResultDelegate(Result result);

        public event ScanResultDelegate OnScanResult;

        public bool IsScanning { get; set; } = true;

        public bool IsTorchOn { get; private set; }

        public void ToggleTorch() => IsTorchOn = !IsTorchOn;

        /// <summary>The camera read a code: it is handed on while the page scans.</summary>
        public void Leer(string codigo)
        {
            if (IsScanning)
            {
                OnScanResult?.Invoke(new Result(codigo, null, null, BarcodeFormat.QR_CODE));
            }
        }
    }
}

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
        public List<BarcodeFormat> PossibleFormats { get; set; }
    }
}
