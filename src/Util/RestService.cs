namespace InviteGuard.Util
{
	using System.Collections.Generic;
	using System.Net.Http;
	using System.Text;
	using System.Threading.Tasks;
	using InviteGuard.BD;
	using InviteGuard.BD.Facade;
	using InviteGuard.VO.Base;
	using InviteGuard.VO.Catalogos;
	using InviteGuard.VO.Guardia;
	using InviteGuard.VO.Invitacion;
	using Newtonsoft.Json;

	/// <summary>
	/// Cliente de los servicios REST de InviteGuard.
	/// </summary>
	public class RestService
	{
		/// <summary>
		/// The HTTP client.
		/// </summary>
		private static readonly HttpClient cliente = new HttpClient();

		/// <summary>
		/// Checks the login.
		/// </summary>
		/// <returns>El guardia.</returns>
		/// <param name="miVO">Usuario y contraseña.</param>
		public async Task<GuardiaVO> CheckLoginAsync(GuardiaVO miVO)
		{
			// PostAsync throws on an HTTP failure or a non-success ResponseCode, so a returned
			// guard comes from an accepted login.
			return (await this.PostAsync<GuardiaResponseVO>("guardia/login", miVO)).Guardia;
		}

		/// <summary>
		/// Gets the guard's casetas.
		/// </summary>
		/// <returns>Las casetas.</returns>
		/// <param name="miVO">El guardia.</param>
		public async Task<List<GuardiaCasetaVO>> ObtenerCasetaListAsync(GuardiaVO miVO)
		{
			// The list is returned as deserialized. If the response omits it, this is null.
			return (await this.PostAsync<GuardiaCasetaResponseVO>("guardia/casetas", miVO)).GuardiaCasetaList;
		}

		/// <summary>
		/// Records the check-in or check-out at a caseta.
		/// </summary>
		/// <returns>La respuesta.</returns>
		/// <param name="miVO">Entrada o salida.</param>
		public Task<ResponseVO> CreateEntradaCasetaAsync(GuardiaEntradaCasetaVO miVO)
		{
			// One endpoint records both check-in and check-out. GuardiaEntradaCasetaVO.Tipo tells
			// them apart.
			return this.PostAsync<ResponseVO>("guardia/entrada", miVO);
		}

		/// <summary>
		/// Gets the conjunto's unidades habitacionales.
		/// </summary>
		/// <returns>Las unidades.</returns>
		/// <param name="miVO">El guardia.</param>
		public async Task<List<UnidadHabitacionalVO>> ObtenerUnidadHabitacionalListAsync(GuardiaVO miVO)
		{
			return (await this.PostAsync<UnidadHabitacionalResponseVO>("unidades", miVO)).UnidadHabitacionalList;
		}

		/// <summary>
		/// Gets the invitation by its QR code.
		/// </summary>
		/// <returns>La invitación, null si no se encuentra.</returns>
		/// <param name="miVO">Código QR y conjunto.</param>
		public async Task<InvitacionVO> ObtenerInvitacionPorQRAsync(InvitacionVO miVO)
		{
			return (await this.PostAsync<InvitacionResponseVO>("invitacion/qr", miVO)).Invitacion;
		}

		/// <summary>
		/// Gets the day's pending and attended counts.
		/// </summary>
		/// <returns>Pendientes y atendidas.</returns>
		/// <param name="miVO">El usuario.</param>
		public Task<InvitacionResponseVO> ObtenerInvitacionVisitasDiaAsync(RequestVO miVO)
		{
			// The whole response is returned because both counts live on it, not in a single
			// field.
			return this.PostAsync<InvitacionResponseVO>("invitacion/visitasdia", miVO);
		}

		/// <summary>
		/// Authorizes the invitation.
		/// </summary>
		/// <returns>La respuesta.</returns>
		/// <param name="miVO">Invitación, caseta y fotos.</param>
		public Task<ResponseVO> AutorizarInvitacionAsync(InvitacionPermitirVO miVO)
		{
			return this.PostAsync<ResponseVO>("invitacion/autorizar", miVO);
		}

		/// <summary>
		/// Rejects the invitation.
		/// </summary>
		/// <returns>La respuesta.</returns>
		/// <param name="miVO">Invitación, caseta y fotos.</param>
		public Task<ResponseVO> RechazarInvitacionAsync(InvitacionPermitirVO miVO)
		{
			return this.PostAsync<ResponseVO>("invitacion/rechazar", miVO);
		}

		/// <summary>
		/// Records the QR exit of the invitation.
		/// </summary>
		/// <returns>La respuesta.</returns>
		/// <param name="miVO">La salida.</param>
		public Task<ResponseVO> SalidaInvitacionAsync(InvitacionSalidaVO miVO)
		{
			// There are three exit routes: QR exit here, hand-captured exit below, and
			// manual-visit exit. Their paths differ only in segment order.
			return this.PostAsync<ResponseVO>("invitacion/salida", miVO);
		}

		/// <summary>
		/// Records the exit of the invitation captured by hand.
		/// </summary>
		/// <returns>La respuesta.</returns>
		/// <param name="miVO">La salida con fecha y comentario.</param>
		public Task<ResponseVO> SalidaManualInvitacionAsync(InvitacionSalidaVO miVO)
		{
			// This posts to "invitacion/salidamanual". Don't confuse it with
			// SalidaInvitacionManualAsync, which posts to "invitacionmanual/salida".
			return this.PostAsync<ResponseVO>("invitacion/salidamanual", miVO);
		}

		/// <summary>
		/// Records the exit of a manual visit.
		/// </summary>
		/// <returns>La respuesta.</returns>
		/// <param name="miVO">La salida de la visita.</param>
		public Task<ResponseVO> SalidaInvitacionManualAsync(InvitacionSalidaVO miVO)
		{
			// This is for visits created with CreateInvitacionManualAsync, not for invitations.
			return this.PostAsync<ResponseVO>("invitacionmanual/salida", miVO);
		}

		/// <summary>
		/// Gets the day's pending exits.
		/// </summary>
		/// <returns>Invitaciones y visitas sin salida.</returns>
		/// <param name="miVO">El usuario.</param>
		public async Task<InvitacionesVO> ObtenerInvitacionSalidaPendienteDiaListAsync(RequestVO miVO)
		{
			var respuesta = await this.PostAsync<InvitacionResponseVO>("invitacion/salidaspendientes", miVO);
			// Only the two lists are copied. The code and message are dropped because a failure
			// has already thrown in PostAsync.
			return new InvitacionesVO { InvitacionList = respuesta.InvitacionList, InvitacionManualList = respuesta.InvitacionManualList };
		}

		/// <summary>
		/// Creates the manual visit.
		/// </summary>
		/// <returns>La respuesta.</returns>
		/// <param name="miVO">La visita.</param>
		public Task<ResponseVO> CreateInvitacionManualAsync(InvitacionManualVO miVO)
		{
			return this.PostAsync<ResponseVO>("invitacionmanual/crear", miVO);
		}

		/// <summary>
		/// Posts the VO as JSON to the stored services URL and reads the answer.
		/// </summary>
		/// <returns>La respuesta.</returns>
		/// <param name="ruta">Ruta del servicio.</param>
		/// <param name="miVO">VO de la petición.</param>
		/// <typeparam name="T">Tipo de la respuesta.</typeparam>
		private async Task<T> PostAsync<T>(string ruta, object miVO) where T : ResponseVO
		{
			var url = new ConfiguracionFacade().GetConfiguracionPorCodigo(IConfiguracion.URL_REST).Valor.TrimEnd('/') + "/" + ruta;
			// The VO is serialized by Json.NET and sent as a UTF-8 JSON body.
			var contenido = new StringContent(JsonConvert.SerializeObject(miVO), Encoding.UTF8, "application/json");

			// One static HttpClient is shared by every RestService instance, so creating a new
			// RestService per call still reuses the same client.
			using (var respuesta = await cliente.PostAsync(url, contenido))
			{
				if (!respuesta.IsSuccessStatusCode)
				{
					// A non-2xx status throws before the body is read. The message carries the
					// numeric code, e.g. "El servicio respondió 500.".
					throw new TelvirexException("El servicio respondió " + (int)respuesta.StatusCode + ".");
				}

				var miRespuesta = JsonConvert.DeserializeObject<T>(await respuesta.Content.ReadAsStringAsync());

				// Any code other than Exito becomes a TelvirexException with the service's own
				// code and message. Callers therefore only receive successful responses.
				if (miRespuesta.ResponseCode != (int)TelvirexExceptionResult.Exito)
				{
					throw new TelvirexException((TelvirexExceptionResult)miRespuesta.ResponseCode, miRespuesta.ResponseMessage);
				}

				return miRespuesta;
			}
		}
	}
}
