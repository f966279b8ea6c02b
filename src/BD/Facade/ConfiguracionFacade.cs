namespace InviteGuard.BD.Facade
{
    using System;
    using System.Collections.Generic;
    using InviteGuard.BD.BS;
    using InviteGuard.BD.Facade.Base;
    using InviteGuard.Util;
    using InviteGuard.VO.Configuracion;

    /// <summary>
    /// Configuración Facade
    /// </summary>
    public class ConfiguracionFacade : BaseFacade
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:InviteGuard.BD.Facade.ConfiguracionFacade"/> class.
        /// </summary>
        public ConfiguracionFacade()
        {
            // The casts below assume bussines is an instance of this type.
            this.bussinesType = typeof(ConfiguracionBS);
        }

        /// <summary>
        /// Gets the lista configuracion.
        /// </summary>
        /// <returns>The lista configuracion.</returns>
		public List<ConfiguracionVO> GetConfiguracionList()
        {
			try
			{
				this.OpenConnection();
				return ((ConfiguracionBS)this.bussines).GetConfiguracionList();
			}

			catch (Exception)
			{
				// A bare throw keeps the original stack trace.
				throw;
			}
			finally
			{
				// Runs whether the call returns or throws; reads open no transaction.
				this.CloseConnection();
			}
        }

		/// <summary>
		/// Gets the configuracion por codigo.
		/// </summary>
		/// <returns>The configuracion por codigo.</returns>
		/// <param name="codigo">Codigo.</param>
		public ConfiguracionVO GetConfiguracionPorCodigo(string codigo)
		{
			try
			{
				this.OpenConnection();
				return ((ConfiguracionBS)this.bussines).GetConfiguracionPorCodigo(codigo);
			}

			catch (Exception)
			{
				throw;
			}
			finally
			{
				this.CloseConnection();
			}
		}

		/// <summary>
		/// Saves the configuracion.
		/// </summary>
		/// <returns>The configuracion.</returns>
		/// <param name="miVO">Mi vo.</param>
		public int SaveConfiguracion(ConfiguracionVO miVO)
		{
			try
			{
				this.OpenConnection();
				// The existence check and the write run inside one transaction.
				this.Begin();

				int resultado = ((ConfiguracionBS)this.bussines).SaveConfiguracion(miVO);

				this.Commit();
				return resultado;
			}

			catch (Exception)
			{
				// Undo any partial write before the exception propagates; finally still closes.
				this.RollBack();
				throw;
			}
			finally
			{
				this.CloseConnection();
			}
		}
    }
}
