namespace InviteGuard.BD.BS
{
	using System.Collections.Generic;
	using System.Linq;
	using InviteGuard.BD.BS.Base;
	using InviteGuard.BD.Model;
	using InviteGuard.Interfaces;
	using InviteGuard.VO.Configuracion;

	/// <summary>
	/// Configuracion.
	/// </summary>
	internal class ConfiguracionBS : BaseBS
	{
		/// <summary>
		/// Modelo de la entidad.
		/// </summary>
		private ConfiguracionModel Model;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:InviteGuard.BD.BS.ConfiguracionBS"/> class.
		/// </summary>
		public ConfiguracionBS() : base()
		{
			// Uses the base connection, so facade transactions cover this model's writes.
			this.Model = new ConfiguracionModel(DBModel.GetContext());
		}

		/// <summary>
		/// Gets the configuracion list.
		/// </summary>
		/// <returns>The configuracion list.</returns>
		public List<ConfiguracionVO> GetConfiguracionList()
		{
			List<ConfiguracionVO> miLista = new List<ConfiguracionVO>();

			// Falls back to an unsaved default from IRestService.RestUrl when no row exists, so
			// the list always holds exactly one entry.
			miLista.Add(this.Model.GetConfiguracionPorCodigo(IConfiguracion.URL_REST) ?? new ConfiguracionVO
			{
				Codigo = IConfiguracion.URL_REST,
				Valor = IRestService.RestUrl
			}
			);
			return miLista;
		}

		/// <summary>
		/// Gets the configuracion por codigo.
		/// </summary>
		/// <returns>The configuracion por codigo.</returns>
		/// <param name="codigo">Codigo.</param>
		public ConfiguracionVO GetConfiguracionPorCodigo(string codigo)
		{
			// Only codes in GetConfiguracionList can be found; any other code returns null even
			// when a row exists.
			return this.GetConfiguracionList().FirstOrDefault(m => m.Codigo == codigo);
		}

		/// <summary>
		/// Saves the configuracion.
		/// </summary>
		/// <returns>The configuracion.</returns>
		/// <param name="miVO">Mi vo.</param>
		public int SaveConfiguracion(ConfiguracionVO miVO)
		{
			// Lookup by code picks insert or update, and both return the row's clave.
			if (this.Model.GetConfiguracionPorCodigo(miVO.Codigo) == null)
			{
				return this.Model.CreateConfiguracion(miVO);
			}
			else
			{
				return this.Model.UpdateConfiguracion(miVO);
			}
		}
	}
}
