namespace InviteGuard.Util
{
	/// <summary>
	/// Renglón de una lista con la entidad que muestra.
	/// </summary>
	public class ListViewItem
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="T:InviteGuard.Util.ListViewItem"/> class.
		/// </summary>
		/// <param name="entidad">Entidad del renglón.</param>
		public ListViewItem(object entidad)
		{
			// Entidad keeps the source object so a tapped row can be cast back to it. The other
			// properties are display values set by the caller.
			this.Entidad = entidad;
		}

		/// <summary>
		/// Gets the entidad.
		/// </summary>
		/// <value>La entidad del renglón.</value>
		public object Entidad { get; private set; }

		/// <summary>
		/// Gets or sets the clave.
		/// </summary>
		/// <value>La clave de la entidad.</value>
		public int Clave { get; set; }

		/// <summary>
		/// Gets or sets the encabezado.
		/// </summary>
		/// <value>El encabezado.</value>
		public string Encabezado { get; set; }

		/// <summary>
		/// Gets or sets the detalle.
		/// </summary>
		/// <value>El detalle.</value>
		public string Detalle { get; set; }

		/// <summary>
		/// Gets or sets the icon.
		/// </summary>
		/// <value>El icono (FontAwesome).</value>
		public char Icon { get; set; }

		/// <summary>
		/// Gets or sets the icon text.
		/// </summary>
		/// <value>El texto junto al icono.</value>
		public string IconText { get; set; }
	}
}
