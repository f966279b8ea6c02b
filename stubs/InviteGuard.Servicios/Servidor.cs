// Stand-in for the InviteGuard REST services (the backend at IRestService.RestUrl, not to be had here): a small
// working server on 127.0.0.1 that answers each RestService call from the data it loads, keeps its state in memory
// and writes one line per call. Start: dotnet run --project stubs/InviteGuard.Servicios [datos.json] [--puerto 5080]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using InviteGuard.Util;
using InviteGuard.VO.Base;
using InviteGuard.VO.Catalogos;
using InviteGuard.VO.Guardia;
using InviteGuard.VO.Invitacion;
using Newtonsoft.Json;

namespace InviteGuard.Servicios
{
    /// <summary>The data the server starts from (datos.json) and the state it keeps.</summary>
    public class Datos
    {
        public List<Conjunto> Conjuntos { get; set; } = new List<Conjunto>();
        public List<GuardiaVO> Guardias { get; set; } = new List<GuardiaVO>();
        public List<Caseta> Casetas { get; set; } = new List<Caseta>();
        public List<UnidadHabitacionalVO> Unidades { get; set; } = new List<UnidadHabitacionalVO>();
        public List<Invitacion> Invitaciones { get; set; } = new List<Invitacion>();
        public List<VisitaManual> VisitasManuales { get; set; } = new List<VisitaManual>();
        public List<string> EntradasCaseta { get; set; } = new List<string>();
    }

    public class Conjunto
    {
        public int Clave { get; set; }
        public string Descripcion { get; set; }
    }

    public class Caseta
    {
        public int Clave { get; set; }
        public int ConjuntoHabitacional { get; set; }
        public string Numero { get; set; }
        public string Telefono { get; set; }
        public List<int> Guardias { get; set; } = new List<int>();
    }

    /// <summary>An invitation; DiasFecha and HorasAutoriza give Fecha and FechaAutoriza relative to the start.</summary>
    public class Invitacion : InvitacionVO
    {
        public int? DiasFecha { get; set; }
        public double? HorasAutoriza { get; set; }
        public int? CasetaVisita { get; set; }
        public List<string> FotoList { get; set; }
        public DateTime? FechaSalida { get; set; }
        public string ComentarioSalida { get; set; }
    }

    public class VisitaManual : InvitacionManualVO
    {
        public int? ConjuntoHabitacional { get; set; }
        public DateTime? FechaSalida { get; set; }
        public string ComentarioSalida { get; set; }
    }

    public class Servidor
    {
        private readonly HttpListener escucha = new HttpListener();
        private readonly Dictionary<string, Func<string, GuardiaVO, ResponseVO>> rutas;

        public Servidor(Datos datos)
        {
            Datos = datos;
            foreach (var invitacion in datos.Invitaciones)
            {
                if (invitacion.DiasFecha != null) { invitacion.Fecha = DateTime.Today.AddDays(invitacion.DiasFecha.Value); }
                if (invitacion.HorasAutoriza != null) { invitacion.FechaAutoriza = DateTime.Now.AddHours(invitacion.HorasAutoriza.Value); }
            }
            rutas = new Dictionary<string, Func<string, GuardiaVO, ResponseVO>>
            {
                ["guardia/login"] = (json, guardia) => Login(guardia),
                ["guardia/casetas"] = (json, guardia) => Casetas(guardia),
                ["guardia/entrada"] = (json, guardia) => EntradaCaseta(Leer<GuardiaEntradaCasetaVO>(json), guardia),
                ["unidades"] = (json, guardia) => new UnidadHabitacionalResponseVO { UnidadHabitacionalList = Unidades(guardia).ToList() },
                ["invitacion/qr"] = (json, guardia) => new InvitacionResponseVO { Invitacion = PorQR(Leer<InvitacionVO>(json).CodigoQR, guardia) },
                ["invitacion/visitasdia"] = (json, guardia) => VisitasDia(guardia),
                ["invitacion/autorizar"] = (json, guardia) => Permitir(Leer<InvitacionPermitirVO>(json), guardia, EstatusInvitacion.Autorizada),
                ["invitacion/rechazar"] = (json, guardia) => Permitir(Leer<InvitacionPermitirVO>(json), guardia, EstatusInvitacion.Rechazada),
                ["invitacion/salida"] = (json, guardia) => Salida(Leer<InvitacionSalidaVO>(json), guardia, false),
                ["invitacion/salidamanual"] = (json, guardia) => Salida(Leer<InvitacionSalidaVO>(json), guardia, true),
                ["invitacion/salidaspendientes"] = (json, guardia) => SalidasPendientes(guardia),
                ["invitacionmanual/crear"] = (json, guardia) => CrearVisita(Leer<InvitacionManualVO>(json), guardia),
                ["invitacionmanual/salida"] = (json, guardia) => SalidaVisita(Leer<InvitacionSalidaVO>(json), guardia),
            };
        }

        public Datos Datos { get; }

        public static void Main(string[] args)
        {
            var puerto = Array.IndexOf(args, "--puerto") is var i && i >= 0 ? int.Parse(args[i + 1]) : 5080;
            var archivo = args.FirstOrDefault(a => a.EndsWith(".json")) ?? Path.Combine(AppContext.BaseDirectory, "datos.json");
            var servidor = new Servidor(JsonConvert.DeserializeObject<Datos>(File.ReadAllText(archivo)));
            servidor.Iniciar(puerto);
            Console.WriteLine("InviteGuard servicios en http://127.0.0.1:" + puerto + "/ con " + archivo);
            Task.Delay(-1).Wait();
        }

        /// <summary>Listens on 127.0.0.1 and answers each request on a worker thread.</summary>
        public void Iniciar(int puerto)
        {
            escucha.Prefixes.Add("http://127.0.0.1:" + puerto + "/");
            escucha.Start();
            Task.Run(async () =>
            {
                while (escucha.IsListening)
                {
                    var contexto = await escucha.GetContextAsync();
                    lock (Datos) { Atender(contexto); }
                }
            });
        }

        public void Detener() => escucha.Close();

        private void Atender(HttpListenerContext contexto)
        {
            var ruta = contexto.Request.Url.AbsolutePath.Trim('/');
            string respuesta;
            if (contexto.Request.HttpMethod == "GET")
            {
                respuesta = "InviteGuard servicios";
            }
            else
            {
                var json = new StreamReader(contexto.Request.InputStream).ReadToEnd();
                ResponseVO resultado;
                try
                {
                    if (!rutas.TryGetValue(ruta, out var accion)) { throw new TelvirexException("Servicio desconocido: " + ruta); }
                    var peticion = Leer<RequestVO>(json);
                    var guardia = Datos.Guardias.FirstOrDefault(g => g.Usuario == peticion.Usuario && g.Contrasenia == peticion.Contrasenia)
                        ?? throw new TelvirexException("Usuario o contraseña incorrectos.");
                    resultado = accion(json, guardia);
                    resultado.ResponseMessage = resultado.ResponseMessage ?? "Consulta exitosa.";
                }
                catch (Exception ex)
                {
                    var mensaje = ex is TelvirexException controlado ? controlado.MensajeUsuario : "Petición inválida: " + ex.Message;
                    resultado = new ResponseVO { ResponseCode = (int)TelvirexExceptionResult.ErrorControlado, ResponseMessage = mensaje };
                }
                Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + ruta + ": " + resultado.ResponseMessage);
                respuesta = JsonConvert.SerializeObject(resultado);
            }
            var bytes = Encoding.UTF8.GetBytes(respuesta);
            contexto.Response.ContentType = "application/json; charset=utf-8";
            contexto.Response.OutputStream.Write(bytes, 0, bytes.Length);
            contexto.Response.Close();
        }

        private static T Leer<T>(string json) => JsonConvert.DeserializeObject<T>(json);

        private ResponseVO Login(GuardiaVO guardia)
        {
            var respuesta = JsonConvert.DeserializeObject<GuardiaVO>(JsonConvert.SerializeObject(guardia));
            respuesta.Contrasenia = null;
            respuesta.ConjuntoHabitacionalDesc = Datos.Conjuntos.FirstOrDefault(c => c.Clave == guardia.ConjuntoHabitacional)?.Descripcion;
            return new GuardiaResponseVO { Guardia = respuesta, ResponseMessage = "Bienvenido " + guardia.Nombre + "." };
        }

        private ResponseVO Casetas(GuardiaVO guardia)
        {
            return new GuardiaCasetaResponseVO
            {
                GuardiaCasetaList = Datos.Casetas.Where(c => c.ConjuntoHabitacional == guardia.ConjuntoHabitacional && c.Guardias.Contains(guardia.Clave))
                    .Select(c => new GuardiaCasetaVO { Clave = c.Clave, Caseta = c.Clave, Numero = c.Numero, Telefono = c.Telefono, Tipo = GuardiaCasetaTipo.Entrada })
                    .ToList()
            };
        }

        private ResponseVO EntradaCaseta(GuardiaEntradaCasetaVO vo, GuardiaVO guardia)
        {
            if (vo.Tipo == GuardiaTipoEntrada.Entrada && !Datos.Casetas.Any(c => c.Clave == vo.Caseta && c.ConjuntoHabitacional == guardia.ConjuntoHabitacional))
            {
                throw new TelvirexException("La caseta no pertenece al conjunto del guardia.");
            }
            var registro = vo.Tipo + " " + guardia.Usuario + " caseta " + (vo.Caseta?.ToString() ?? "-") + " " + DateTime.Now.ToString("s");
            Datos.EntradasCaseta.Add(registro);
            return new ResponseVO { ResponseMessage = "Registrada: " + registro };
        }

        private IEnumerable<UnidadHabitacionalVO> Unidades(GuardiaVO guardia) =>
            Datos.Unidades.Where(u => u.ConjuntoHabitacional == guardia.ConjuntoHabitacional);

        private Invitacion PorQR(string codigoQR, GuardiaVO guardia) =>
            Datos.Invitaciones.FirstOrDefault(i => i.CodigoQR == codigoQR && i.ConjuntoHabitacional == guardia.ConjuntoHabitacional);

        private ResponseVO VisitasDia(GuardiaVO guardia)
        {
            var hoy = Datos.Invitaciones.Where(i => i.ConjuntoHabitacional == guardia.ConjuntoHabitacional && i.Fecha?.Date == DateTime.Today).ToList();
            return new InvitacionResponseVO
            {
                Pendientes = hoy.Count(i => i.Estatus == EstatusInvitacion.Generada),
                Atendidas = hoy.Count(i => i.Estatus == EstatusInvitacion.Autorizada || i.Estatus == EstatusInvitacion.Rechazada)
                    + Datos.VisitasManuales.Count(v => v.ConjuntoHabitacional == guardia.ConjuntoHabitacional && v.FechaAutoriza?.Date == DateTime.Today)
            };
        }

        private ResponseVO Permitir(InvitacionPermitirVO vo, GuardiaVO guardia, EstatusInvitacion estatus)
        {
            var invitacion = PorQR(vo.CodigoQR, guardia) ?? throw new TelvirexException("No se encuentra la invitación.");
            if (invitacion.Estatus != EstatusInvitacion.Generada) { throw new TelvirexException("La invitación ya fue atendida."); }
            invitacion.Estatus = estatus;
            invitacion.CasetaVisita = vo.CasetaVisita;
            invitacion.FechaAutoriza = DateTime.Now;
            invitacion.FotoList = vo.FotoList;
            invitacion.EstatusSalida = estatus == EstatusInvitacion.Autorizada ? EstatusSalidaInvitacion.Pendiente : (EstatusSalidaInvitacion?)null;
            return new ResponseVO { ResponseMessage = "Invitación " + invitacion.CodigoQR + " " + estatus + " con " + (vo.FotoList?.Count ?? 0) + " foto(s)." };
        }

        private ResponseVO Salida(InvitacionSalidaVO vo, GuardiaVO guardia, bool manual)
        {
            var invitacion = PorQR(vo.CodigoQR, guardia) ?? throw new TelvirexException("No se encuentra la invitación.");
            if (invitacion.Estatus != EstatusInvitacion.Autorizada || invitacion.EstatusSalida != EstatusSalidaInvitacion.Pendiente)
            {
                throw new TelvirexException("La invitación no tiene una salida pendiente.");
            }
            if (manual && (vo.FechaSalida == null || vo.FechaSalida < invitacion.FechaAutoriza))
            {
                throw new TelvirexException("La fecha de salida debe ser mayor a la fecha de acceso.");
            }
            invitacion.FechaSalida = manual ? vo.FechaSalida : DateTime.Now;
            invitacion.EstatusSalida = manual ? EstatusSalidaInvitacion.AutorizadaManual : EstatusSalidaInvitacion.Autorizada;
            invitacion.ComentarioSalida = vo.ComentarioSalida;
            return new ResponseVO { ResponseMessage = "Salida de la invitación " + invitacion.CodigoQR + " registrada." };
        }

        private ResponseVO SalidasPendientes(GuardiaVO guardia)
        {
            return new InvitacionResponseVO
            {
                InvitacionList = Datos.Invitaciones.Where(i => i.ConjuntoHabitacional == guardia.ConjuntoHabitacional
                    && i.Estatus == EstatusInvitacion.Autorizada && i.EstatusSalida == EstatusSalidaInvitacion.Pendiente).Cast<InvitacionVO>().ToList(),
                InvitacionManualList = Datos.VisitasManuales.Where(v => v.ConjuntoHabitacional == guardia.ConjuntoHabitacional && v.FechaSalida == null)
                    .Cast<InvitacionManualVO>().ToList()
            };
        }

        private ResponseVO CrearVisita(InvitacionManualVO vo, GuardiaVO guardia)
        {
            if (string.IsNullOrWhiteSpace(vo.Nombre)) { throw new TelvirexException("El nombre es requerido."); }
            var unidad = Unidades(guardia).FirstOrDefault(u => u.Clave == vo.UnidadHabitacional)
                ?? throw new TelvirexException("La unidad habitacional no pertenece al conjunto.");
            var visita = new VisitaManual
            {
                Clave = Datos.VisitasManuales.Count + 1,
                ConjuntoHabitacional = guardia.ConjuntoHabitacional,
                UnidadHabitacional = unidad.Clave,
                UnidadHabitacionalDesc = unidad.CalleNumeroEdificio,
                GuardiaAutoriza = guardia.Clave,
                CasetaVisita = vo.CasetaVisita,
                FechaAutoriza = DateTime.Now,
                Nombre = vo.Nombre,
                Comentario = vo.Comentario,
                FotoList = vo.FotoList
            };
            Datos.VisitasManuales.Add(visita);
            return new ResponseVO { ResponseMessage = "Visita " + visita.Clave + " de " + visita.Nombre + " registrada con " + (vo.FotoList?.Count ?? 0) + " foto(s)." };
        }

        private ResponseVO SalidaVisita(InvitacionSalidaVO vo, GuardiaVO guardia)
        {
            var visita = Datos.VisitasManuales.FirstOrDefault(v => v.Clave == vo.Clave && v.ConjuntoHabitacional == guardia.ConjuntoHabitacional && v.FechaSalida == null)
                ?? throw new TelvirexException("La visita no tiene una salida pendiente.");
            if (vo.FechaSalida == null || vo.FechaSalida < visita.FechaAutoriza)
            {
                throw new TelvirexException("La fecha de salida debe ser mayor a la fecha de acceso.");
            }
            visita.FechaSalida = vo.FechaSalida;
            visita.ComentarioSalida = vo.ComentarioSalida;
            return new ResponseVO { ResponseMessage = "Salida de la visita " + visita.Clave + " registrada." };
        }
    }
}
