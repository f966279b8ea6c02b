namespace InviteGuard.BD.Model
{
	using System.Linq;
	using InviteGuard.BD.Entity;
	using InviteGuard.BD.Model.Base;
	using InviteGuard.Util;
	using InviteGuard.VO.Configuracion;
	using SQLite;

	/// <summary>
	/// Configuracion model.
	/// </summary>
	internal class ConfiguracionModel : BaseModel
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="T:InviteGuard.BD.Model.ConfiguracionModel"/> class.
		/// </summary>
		/// <param name="context">Context.</param>
		public ConfiguracionModel(SQLiteConnection context) : base(context)
		{
		}

		/// <summary>
		/// Gets the configuracion por codigo.
		/// </summary>
		/// <returns>The configuracion por codigo.</returns>
		/// <param name="codigo">Codigo.</param>
		public ConfiguracionVO GetConfiguracionPorCodigo(string codigo)
		{
			// Stays null when no row matches, and callers read null as "insert".
			ConfiguracionVO miVO = null;

			// If codigo repeats, the first matching row is used.
			Configuracion miEntity = this.Context.Table<Configuracion>().FirstOrDefault(m => m.codigo == codigo);

			if (miEntity != null)
			{
				miVO = new ConfiguracionVO();
				miVO.Clave = miEntity.clave;
				miVO.Codigo = miEntity.codigo;
				miVO.Valor = miEntity.valor;
			}

			return miVO;
		}

		/// <summary>
		/// Creates the configuracion.
		/// </summary>
		/// <returns>The configuracion.</returns>
		/// <param name="miVO">Mi vo.</param>
		public int CreateConfiguracion(ConfiguracionVO miVO)
		{
			Configuracion miEntity = new Configuracion();
			miEntity.codigo = miVO.Codigo;
			miEntity.valor = miVO.Valor;
			// Insert fills miEntity.clave with the new id, which is returned below.
			this.Context.Insert(miEntity);
			return miEntity.clave;
		}

		/// <summary>
		/// Updates the configuracion.
		/// </summary>
		/// <returns>The configuracion.</returns>
		/// <param name="miVO">Mi vo.</param>
		public int UpdateConfiguracion(ConfiguracionVO miVO)
		{
			// Matched by codigo, not by miVO.Clave, and only valor is changed.
			Configuracion miEntity = this.Context.Table<Configuracion>().FirstOrDefault(m => m.codigo == miVO.Codigo);

			if (miEntity == null)
			{
				// A missing row is an error here, never a silent insert.
				throw new TelvirexException("No se encuentra la configuración a editar.");
			}

			miEntity.valor = miVO.Valor;

			this.Context.Update(miEntity);

			return miEntity.clave;
		}
	}
}
