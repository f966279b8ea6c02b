namespace InviteGuard.Util
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Xamarin.Forms;

	/// <summary>
	/// Valida las propiedades de un VO y muestra los errores en sus etiquetas.
	/// </summary>
	public class AValidator
	{
		/// <summary>
		/// El VO que se valida.
		/// </summary>
		private readonly object vo;

		/// <summary>
		/// Las reglas agregadas.
		/// </summary>
		private readonly List<Regla> reglas = new List<Regla>();

		/// <summary>
		/// Initializes a new instance of the <see cref="T:InviteGuard.Util.AValidator"/> class.
		/// </summary>
		/// <param name="vo">VO a validar.</param>
		public AValidator(object vo)
		{
			this.vo = vo;
		}

		/// <summary>
		/// Gets a value indicating whether the last validation failed.
		/// </summary>
		/// <value><c>true</c> if some rule failed.</value>
		public bool HasErrors
		{
			// Reflects only the last Validate call. Before any call no rule has failed, so this is
			// false.
			get { return this.reglas.Any(r => r.Fallida); }
		}

		/// <summary>
		/// Adds the validation rule.
		/// </summary>
		/// <param name="propiedad">Propiedad del VO.</param>
		/// <param name="tipo">Tipo de regla.</param>
		/// <param name="parametro">Parametro de la regla (longitud máxima).</param>
		/// <param name="mensaje">Mensaje de error.</param>
		/// <param name="etiqueta">Etiqueta donde se muestra el error.</param>
		public void AddValidationRule(string propiedad, AVRuleType tipo, object parametro, string mensaje, Label etiqueta)
		{
			// Rules are kept in insertion order, and that order decides which message ShowErrors
			// picks for a shared label.
			this.reglas.Add(new Regla { Propiedad = propiedad, Tipo = tipo, Parametro = parametro, Mensaje = mensaje, Etiqueta = etiqueta });
		}

		/// <summary>
		/// Validates the rules against the VO's current values.
		/// </summary>
		public void Validate()
		{
			foreach (var regla in this.reglas)
			{
				// The name must match a public property of the VO. GetProperty returns null for an
				// unknown name, and GetValue then throws.
				var valor = this.vo.GetType().GetProperty(regla.Propiedad).GetValue(this.vo);
				var texto = valor as string;

				switch (regla.Tipo)
				{
					case AVRuleType.Required:
						// Null fails, and so does a string made only of whitespace. A non-string
						// value passes whenever it is non-null.
						regla.Fallida = valor == null || (texto != null && texto.Trim().Length == 0);
						break;
					case AVRuleType.MaxLength:
						// Parametro must convert to an int. Null text passes, so pair this with
						// Required. With limit 5, "abcdef" fails.
						regla.Fallida = texto != null && texto.Length > Convert.ToInt32(regla.Parametro);
						break;
					case AVRuleType.Url:
						regla.Fallida = !string.IsNullOrWhiteSpace(texto)
							&& !(Uri.TryCreate(texto.Trim(), UriKind.Absolute, out Uri uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps));
						break;
				}
			}
		}

		/// <summary>
		/// Shows the first failing rule's message in each label and hides the labels whose rules pass.
		/// </summary>
		public void ShowErrors()
		{
			// Rules sharing a label are grouped, so each label shows one message: the first
			// failing rule in insertion order.
			foreach (var etiqueta in this.reglas.GroupBy(r => r.Etiqueta))
			{
				var fallida = etiqueta.FirstOrDefault(r => r.Fallida);
				etiqueta.Key.Text = fallida?.Mensaje ?? string.Empty;
				etiqueta.Key.IsVisible = fallida != null;
			}
		}

		/// <summary>
		/// Regla de validación.
		/// </summary>
		private class Regla
		{
			public string Propiedad { get; set; }

			public AVRuleType Tipo { get; set; }

			public object Parametro { get; set; }

			public string Mensaje { get; set; }

			public Label Etiqueta { get; set; }

			public bool Fallida { get; set; }
		}
	}
}
