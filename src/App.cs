namespace InviteGuard
{
	using InviteGuard.Views.Login;
	using Xamarin.Forms;

	/// <summary>
	/// The app: its resources and the login page inside a navigation page.
	/// </summary>
	public class App : Application
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="T:InviteGuard.App"/> class.
		/// </summary>
		public App()
		{
			// Keys are resource names looked up by their exact string. Each key may appear only
			// once here, because adding a duplicate key to a ResourceDictionary throws.
			this.Resources = new ResourceDictionary
			{
				{ "AccentColor", Color.FromHex("#3498DB") },
				{ "BaseTextColor", Color.FromHex("#1C1C1C") },
				{ "BaseFontSize", 14d },
				{ "HeaderFieldStyle", Estilo(Label.FontAttributesProperty, FontAttributes.Bold, Label.FontSizeProperty, 14d) },
				{ "SubHeaderFieldStyle", Estilo(Label.FontAttributesProperty, FontAttributes.None, Label.FontSizeProperty, 13d) },
				{ "ValidationEntryErrorStyle", Estilo(Label.TextColorProperty, Color.Red, Label.FontSizeProperty, 12d) },
				{ "FontIcon", Estilo(Label.FontFamilyProperty, "FontAwesome", Label.FontSizeProperty, 20d) }
			};

			// The login page sits inside a NavigationPage so later pages can push, pop, and insert
			// pages before themselves.
			this.MainPage = new NavigationPage(new LoginPage());
		}

		/// <summary>
		/// Creates a label style with two setters.
		/// </summary>
		/// <returns>The style.</returns>
		private static Style Estilo(BindableProperty propiedad1, object valor1, BindableProperty propiedad2, object valor2)
		{
			// Both setters target Label properties, so this style applies only to Label and its
			// subclasses.
			var estilo = new Style(typeof(Label));
			estilo.Setters.Add(new Setter { Property = propiedad1, Value = valor1 });
			estilo.Setters.Add(new Setter { Property = propiedad2, Value = valor2 });
			return estilo;
		}
	}
}
