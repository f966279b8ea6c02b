namespace InviteGuard.Util
{
	using System;

	/// <summary>
	/// Error controlado con el mensaje que se muestra al usuario.
	/// </summary>
	public class TelvirexException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="T:InviteGuard.Util.TelvirexException"/> class.
		/// </summary>
		/// <param name="mensaje">Mensaje para el usuario.</param>
		public TelvirexException(string mensaje) : this(TelvirexExceptionResult.ErrorControlado, mensaje)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:InviteGuard.Util.TelvirexException"/> class.
		/// </summary>
		/// <param name="resultado">Resultado del error.</param>
		/// <param name="mensaje">Mensaje para el usuario.</param>
		public TelvirexException(TelvirexExceptionResult resultado, string mensaje) : base(mensaje)
		{
			// Both constructors end here, so MensajeUsuario always equals Message. The
			// one-argument form defaults Resultado to ErrorControlado.
			this.Resultado = resultado;
			this.MensajeUsuario = mensaje;
		}

		/// <summary>
		/// Gets the resultado.
		/// </summary>
		/// <value>El resultado del error.</value>
		public TelvirexExceptionResult Resultado { get; private set; }

		/// <summary>
		/// Gets the mensaje usuario.
		/// </summary>
		/// <value>El mensaje que se muestra al usuario.</value>
		public string MensajeUsuario { get; private set; }
	}
}
