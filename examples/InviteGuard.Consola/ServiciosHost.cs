// The host's services that a phone's platform project registers; the busy indicator, the image resize and the
// camera are stand-ins of the device's (each class says so).
using System;
using System.IO;
using System.Threading.Tasks;
using InviteGuard.BD.Model.Base;
using InviteGuard.Interfaces;
using InviteGuard.TakePicture;
using Xamarin.Forms;

namespace InviteGuard.Consola
{
    /// <summary>
    /// The services a phone's platform project registers for the shared code.
    /// </summary>
    public static class ServiciosHost
    {
        public static void Registrar()
        {
            DependencyService.Register<IConfig, ConfigHost>();
            DependencyService.Register<IWaiting, EsperaHost>();
            DependencyService.Register<IImageService, ImagenHost>();
            DependencyService.Register<ICameraProvider, CamaraHost>();
        }
    }

    /// <summary>
    /// The app's data folder for the SQLite file: INVITEGUARD_DATOS, else the user's local application data.
    /// </summary>
    public class ConfigHost : IConfig
    {
        public string DirectorioDB
        {
            get
            {
                var carpeta = Environment.GetEnvironmentVariable("INVITEGUARD_DATOS")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "InviteGuard");
                Directory.CreateDirectory(carpeta);
                return carpeta;
            }
        }
    }

    /// <summary>
    /// Stand-in for the platform's busy indicator: shows its message as a line and clears it.
    /// </summary>
    public class EsperaHost : IWaiting
    {
        public void Show() => Show("Espere...");

        public void Show(string msg) => Console.WriteLine("    (" + msg + ")");

        public void Hide()
        {
        }
    }

    /// <summary>
    /// Stand-in for the platform's image resize: the camera stand-in's pictures are already small, so it only checks the file.
    /// </summary>
    public class ImagenHost : IImageService
    {
        public void ResizeImage(string ruta)
        {
            if (!File.Exists(ruta)) { throw new FileNotFoundException("No existe la imagen.", ruta); }
        }
    }

    /// <summary>
    /// Stand-in for the device camera: each picture is a new small blank image file.
    /// </summary>
    public class CamaraHost : ICameraProvider
    {
        private static readonly byte[] Blanco = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC");

        public Task<CameraResult> TakePictureAsync()
        {
            var ruta = Path.Combine(Path.GetTempPath(), "InviteGuard-" + Guid.NewGuid().ToString("N") + ".png");
            File.WriteAllBytes(ruta, Blanco);
            return Task.FromResult(new CameraResult { FilePath = ruta, Picture = ImageSource.FromFile(ruta) });
        }
    }
}
