using System;
using System.Text;
using Xamarin.Forms.Platform.Consola;

namespace InviteGuard.Consola
{
    /// <summary>
    /// The platform head: the host's part of starting InviteGuard, on the console platform.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Console.OutputEncoding = Encoding.UTF8;
            ServiciosHost.Registrar();
            var plataforma = new PlataformaConsola();
            plataforma.LoadApplication(new App());
            plataforma.Correr(Console.In, Console.Out);
        }
    }
}
