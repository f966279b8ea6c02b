/*
 * Builds the whole invitation page in code: a grey header label on top and, below it, a scrolling
 * stack with the inviter's data, the visitor's data, three photo rows, an exit-capture section and
 * five action buttons. The controls are kept in fields so the page's other members can fill in
 * their text and switch them on, since the photo rows, exit section, photo button and all action
 * buttons start hidden. Small static helpers give every heading, field and two-column row the same
 * look. Several styles and sizes come from application resources that have to exist when the page
 * is built.
 */
using System;
using System.Net.Http;
using Xamarin.Forms;

namespace InviteGuard.Views.Visita
{
    public partial class InvitacionPage : ContentPage
    {
        /// <summary>
        /// These labels hold the values shown to the user. Their placeholder texts stay on screen
        /// until other code sets them.
        /// </summary>
        private Label lblConjunto, lblEncabezado, lblNombreInvita, lblUnidadHabitacional, lblComentarios, lblNombre, lblFecha, lblTipo;
        private Label lblHoraInicio, lblMasHora, lblHoraFin, lblTodoDia, lblRequiereCoche, lblFechaAcceso;
        /// <summary>
        /// The three photo rows begin hidden. layoutSalida wraps the exit-capture section and is
        /// also hidden at first.
        /// </summary>
        private StackLayout photo1, photo2, photo3, layoutSalida;
        /// <summary>
        /// Its MinimumDate is the time the page is built, so earlier days can't be picked.
        /// </summary>
        private DatePicker dtFechaSalida;
        private TimePicker tpHoraSalida;
        private Editor txtComentarios;
        private Button btnTomarFoto, btnAceptar, btnCancelar, btnRechazar, btnPermitir, btnSalidaVisita;

        /// <summary>
        /// Every control field above stays null until this method has run.
        /// </summary>
        private void InitializeComponent()
        {
            BackgroundColor = Color.White;
            Title = "Entradas";

            var checkOutItem = new ToolbarItem
            {
                Text = "Check Out",
                Order = ToolbarItemOrder.Secondary
            };
            checkOutItem.Clicked += OnCheckOutButtonClicked;
            ToolbarItems.Add(checkOutItem);

            var grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            lblConjunto = new Label
            {
                BackgroundColor = Color.FromHex("#DFDFDF"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 14,
                HeightRequest = 46,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.FromHex("#1C1C1C")
            };
            Grid.SetRow(lblConjunto, 0);
            grid.Children.Add(lblConjunto);

            var contenido = new StackLayout
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                Padding = new Thickness(5, 0, 5, 0)
            };

            lblEncabezado = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.Red,
                Text = "",
                FontAttributes = FontAttributes.Bold,
                FontSize = 20,
                IsVisible = false
            };
            contenido.Children.Add(lblEncabezado);

            // Datos de quien invita
            contenido.Children.Add(CrearTitulo("Datos de quién invita"));
            contenido.Children.Add(CrearEncabezado("Nombre"));
            lblNombreInvita = new Label { Text = "" };
            contenido.Children.Add(lblNombreInvita);
            contenido.Children.Add(CrearSeparador());
            contenido.Children.Add(CrearEncabezado("Unidad Habitacional"));
            lblUnidadHabitacional = new Label { Text = "" };
            contenido.Children.Add(lblUnidadHabitacional);
            contenido.Children.Add(CrearSeparador());
            contenido.Children.Add(CrearEncabezado("Comentarios"));
            lblComentarios = new Label { Text = "" };
            contenido.Children.Add(lblComentarios);
            contenido.Children.Add(CrearSeparador());
            contenido.Children.Add(new Label { Text = " " });

            // Datos del visitante
            contenido.Children.Add(CrearTitulo("Datos del Visitante"));
            contenido.Children.Add(CrearEncabezado("Nombre"));
            lblNombre = new Label { Text = "nombre" };
            contenido.Children.Add(lblNombre);
            contenido.Children.Add(CrearSeparador());

            lblFecha = new Label { Text = "00/00/0000" };
            lblTipo = new Label { Text = "tipo" };
            contenido.Children.Add(CrearGridDosColumnas(
                CrearCampo("Fecha invitación", lblFecha),
                CrearCampo("Tipo visita", lblTipo)));

            lblHoraInicio = new Label { Text = "00:00" };
            lblMasHora = new Label
            {
                Text = "+1",
                TextColor = Color.Red,
                IsVisible = false,
                FontAttributes = FontAttributes.Bold
            };
            var encabezadoHoraFin = new StackLayout { Orientation = StackOrientation.Horizontal };
            encabezadoHoraFin.Children.Add(CrearEncabezado("Hora fin visita"));
            encabezadoHoraFin.Children.Add(lblMasHora);
            lblHoraFin = new Label { Text = "00:00" };
            var campoHoraFin = new StackLayout();
            campoHoraFin.Children.Add(encabezadoHoraFin);
            campoHoraFin.Children.Add(lblHoraFin);
            campoHoraFin.Children.Add(CrearSeparador());
            contenido.Children.Add(CrearGridDosColumnas(
                CrearCampo("Hora inicio visita", lblHoraInicio),
                campoHoraFin));

            lblTodoDia = new Label { Text = "X" };
            lblRequiereCoche = new Label { Text = "X" };
            contenido.Children.Add(CrearGridDosColumnas(
                CrearCampo("Visita todo el día?", lblTodoDia),
                CrearCampo("Acceso con coche?", lblRequiereCoche)));

            // Foto del visitante
            var layoutFoto = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 20)
            };
            photo1 = CrearFilaFoto();
            layoutFoto.Children.Add(photo1);
            photo2 = CrearFilaFoto();
            layoutFoto.Children.Add(photo2);
            photo3 = CrearFilaFoto();
            layoutFoto.Children.Add(photo3);
            btnTomarFoto = new Button
            {
                Text = "Tomar Foto",
                BackgroundColor = Color.Gray,
                BorderRadius = 3,
                TextColor = Color.White,
                IsVisible = false
            };
            btnTomarFoto.Clicked += OnTomarFotoButtonClicked;
            layoutFoto.Children.Add(btnTomarFoto);
            contenido.Children.Add(layoutFoto);

            // Captura de salida
            layoutSalida = new StackLayout { IsVisible = false };
            layoutSalida.Children.Add(CrearTitulo("Captura Salida"));
            layoutSalida.Children.Add(CrearEncabezado("Fecha/Hora Acceso"));
            lblFechaAcceso = new Label();
            layoutSalida.Children.Add(lblFechaAcceso);
            layoutSalida.Children.Add(CrearSeparador());

            var campoSalida = new StackLayout { Spacing = 0 };
            campoSalida.Children.Add(CrearEncabezado("Fecha/Hora Salida"));
            var selectoresSalida = new StackLayout { Orientation = StackOrientation.Horizontal };
            dtFechaSalida = new DatePicker
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Date = DateTime.Now,
                MinimumDate = DateTime.Now,
                FontSize = ObtenerRecurso<double>("BaseFontSize"),
                TextColor = ObtenerRecurso<Color>("BaseTextColor"),
                Format = "dd/MM/yyyy"
            };
            selectoresSalida.Children.Add(dtFechaSalida);
            tpHoraSalida = new TimePicker
            {
                FontSize = ObtenerRecurso<double>("BaseFontSize"),
                TextColor = ObtenerRecurso<Color>("BaseTextColor")
            };
            selectoresSalida.Children.Add(tpHoraSalida);
            campoSalida.Children.Add(selectoresSalida);
            campoSalida.Children.Add(CrearSeparador());
            layoutSalida.Children.Add(campoSalida);

            layoutSalida.Children.Add(CrearEncabezado("Comentarios"));
            txtComentarios = new Editor
            {
                HeightRequest = 100,
                BackgroundColor = Color.Transparent
            };
            txtComentarios.SetBinding(Editor.TextProperty, "Comentario");
            layoutSalida.Children.Add(txtComentarios);
            layoutSalida.Children.Add(CrearSeparador());
            contenido.Children.Add(layoutSalida);

            contenido.Children.Add(new Label { Text = " " });

            // Botones
            var botones = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Padding = new Thickness(0, 0, 0, 5)
            };
            btnAceptar = CrearBoton("Aceptar", Color.Red, OnSalirButtonClicked);
            botones.Children.Add(btnAceptar);
            btnCancelar = CrearBoton("Cancelar Captura", Color.Red, OnCancelarButtonClicked);
            botones.Children.Add(btnCancelar);
            btnRechazar = CrearBoton("No Permitir Visita", Color.Red, OnNoPermitirButtonClicked);
            botones.Children.Add(btnRechazar);
            btnPermitir = CrearBoton("Si Permitir Visita", Color.FromHex("#3498DB"), OnSiPermitirButtonClicked);
            botones.Children.Add(btnPermitir);
            btnSalidaVisita = CrearBoton("Permitir Salida", Color.FromHex("#3498DB"), OnPermitirSalidaButtonClicked);
            botones.Children.Add(btnSalidaVisita);
            contenido.Children.Add(botones);

            var scroll = new ScrollView { Content = contenido };
            Grid.SetRow(scroll, 1);
            grid.Children.Add(scroll);

            Content = grid;
        }

        /// <summary>
        /// Reads a value from the application's resource dictionary and casts it to T. Both the key
        /// and the stored type have to match what the caller expects.
        /// </summary>
        static T ObtenerRecurso<T>(string clave)
        {
            return (T)Application.Current.Resources[clave];
        }

        static Label CrearTitulo(string texto)
        {
            return new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.FromHex("#1C1C1C"),
                Text = texto,
                FontAttributes = FontAttributes.Bold
            };
        }

        static Label CrearEncabezado(string texto)
        {
            return new Label
            {
                Style = ObtenerRecurso<Style>("HeaderFieldStyle"),
                Text = texto
            };
        }

        static BoxView CrearSeparador()
        {
            return new BoxView { HeightRequest = 1 };
        }

        /// <summary>
        /// Stacks a heading, the given value label and a separator. The caller keeps the label in a
        /// field so it can be updated later.
        /// </summary>
        static StackLayout CrearCampo(string encabezado, Label valor)
        {
            var campo = new StackLayout();
            campo.Children.Add(CrearEncabezado(encabezado));
            campo.Children.Add(valor);
            campo.Children.Add(CrearSeparador());
            return campo;
        }

        /// <summary>
        /// Two star columns of weight 1 split the width evenly, so each view gets half.
        /// </summary>
        static Grid CrearGridDosColumnas(View izquierda, View derecha)
        {
            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            Grid.SetColumn(izquierda, 0);
            grid.Children.Add(izquierda);
            Grid.SetColumn(derecha, 1);
            grid.Children.Add(derecha);
            return grid;
        }

        /// <summary>
        /// An instance method because it attaches the page's own tap handlers. All three rows share
        /// those handlers, so the sender, either the inner green or red stack, is all that tells
        /// them apart.
        /// </summary>
        StackLayout CrearFilaFoto()
        {
            var mostrar = new StackLayout
            {
                BackgroundColor = Color.Green,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            var tapMostrar = new TapGestureRecognizer();
            tapMostrar.Tapped += OnMostrarFotoButtonTapped;
            mostrar.GestureRecognizers.Add(tapMostrar);
            mostrar.Children.Add(new Label
            {
                Text = " \uF030",
                FontSize = 28,
                FontFamily = "FontAwesome",
                HorizontalTextAlignment = TextAlignment.Center,
                Opacity = 1,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.CenterAndExpand
            });
            mostrar.Children.Add(new Label
            {
                Text = "Ver Foto",
                FontSize = 18,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.CenterAndExpand
            });

            var eliminar = new StackLayout { BackgroundColor = Color.Red };
            var tapEliminar = new TapGestureRecognizer();
            tapEliminar.Tapped += OnEliminarFotoButtonTapped;
            eliminar.GestureRecognizers.Add(tapEliminar);
            eliminar.Children.Add(new Label
            {
                Text = "  \uF014  ",
                FontSize = 28,
                FontFamily = "FontAwesome",
                HorizontalTextAlignment = TextAlignment.Center,
                Opacity = 1,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            });

            // The row is 46 units high, the same as the header label, and starts hidden.
            var fila = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 46,
                IsVisible = false
            };
            fila.Children.Add(mostrar);
            fila.Children.Add(eliminar);
            return fila;
        }

        /// <summary>
        /// Buttons are built hidden; other code decides which of them to show.
        /// </summary>
        static Button CrearBoton(string texto, Color fondo, EventHandler alPulsar)
        {
            var boton = new Button
            {
                Text = texto,
                BackgroundColor = fondo,
                BorderRadius = 3,
                TextColor = Color.White,
                IsVisible = false
            };
            boton.Clicked += alPulsar;
            return boton;
        }
    }

}
