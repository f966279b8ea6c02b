// Stand-in for Xamarin.Forms (not served here): the views and values that InviteGuard's XAML and code use.
using System;
using System.Collections;
using System.Globalization;

namespace Xamarin.Forms
{
    public class Label : View
    {
        /// <summary>
        /// These fields only name properties for styles and bindings; unlike Xamarin.Forms, no
        /// value is stored through them, and the plain properties below hold the values.
        /// </summary>
        public static readonly BindableProperty TextColorProperty = new BindableProperty(nameof(TextColor));
        public static readonly BindableProperty FontSizeProperty = new BindableProperty(nameof(FontSize));
        public static readonly BindableProperty FontAttributesProperty = new BindableProperty(nameof(FontAttributes));
        public static readonly BindableProperty FontFamilyProperty = new BindableProperty(nameof(FontFamily));

        public string Text { get; set; }
        public Color TextColor { get; set; }
        public double FontSize { get; set; }
        public FontAttributes FontAttributes { get; set; }
        public string FontFamily { get; set; }
        public TextAlignment HorizontalTextAlignment { get; set; }
        public TextAlignment VerticalTextAlignment { get; set; }
    }

    /// <summary>A text field; what the user types flows back to its binding.</summary>
    public class InputView : View
    {
        private string text;

        public string Text
        {
            get { return text; }
            set
            {
                var anterior = text;
                text = value;
                Devolver(nameof(Text), value);
                if (anterior != value) { TextChanged?.Invoke(this, new TextChangedEventArgs(anterior, value)); }
            }
        }

        public Keyboard Keyboard { get; set; }
        public string Placeholder { get; set; }
        public Color TextColor { get; set; }

        public event EventHandler<TextChangedEventArgs> TextChanged;
    }

    public class Entry : InputView
    {
        public bool IsPassword { get; set; }
    }

    public class Editor : InputView
    {
        public static readonly BindableProperty TextProperty = new BindableProperty(nameof(Text));
    }

    public class SearchBar : InputView
    {
    }

    public class Button : View
    {
        public string Text { get; set; }
        public Color TextColor { get; set; }
        public int BorderRadius { get; set; }
        public FileImageSource Image { get; set; }

        public event EventHandler Clicked;

        internal void Pulsar() => Clicked?.Invoke(this, EventArgs.Empty);
    }

    public class Image : View
    {
        public ImageSource Source { get; set; }
    }

    public class BoxView : View
    {
    }

    public class DatePicker : View
    {
        private DateTime date = DateTime.Today;

        public DateTime Date
        {
            get { return date; }
            // Xamarin.Forms also clamps Date between MinimumDate and MaximumDate; this stub only
            // drops the time of day, and MinimumDate is stored but never enforced.
            set { date = value.Date; Devolver(nameof(Date), date); }
        }

        public DateTime MinimumDate { get; set; }
        public string Format { get; set; } = "d";
        public double FontSize { get; set; }
        public Color TextColor { get; set; }
    }

    public class TimePicker : View
    {
        public TimeSpan Time { get; set; }
        public double FontSize { get; set; }
        public Color TextColor { get; set; }
    }

    /// <summary>Rows built from ItemTemplate for each item of ItemsSource.</summary>
    public class ListView : View
    {
        private object selectedItem;

        public IEnumerable ItemsSource { get; set; }
        public DataTemplate ItemTemplate { get; set; }
        public bool IsRefreshing { get; set; }
        public int RowHeight { get; set; }
        public bool HasUnevenRows { get; set; }
        public Color SeparatorColor { get; set; }
        public SeparatorVisibility SeparatorVisibility { get; set; }

        public object SelectedItem
        {
            get { return selectedItem; }
            set
            {
                if (Equals(selectedItem, value)) { return; }
                selectedItem = value;
                ItemSelected?.Invoke(this, new SelectedItemChangedEventArgs(value));
            }
        }

        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;

        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        public void BeginRefresh() => IsRefreshing = true;

        public void EndRefresh() => IsRefreshing = false;

        /// <summary>The user taps a row: it is selected, then tapped.</summary>
        internal void Tocar(object item)
        {
            SelectedItem = item;
            ItemTapped?.Invoke(this, new ItemTappedEventArgs(null, item));
        }
    }

    /// <summary>
    /// Unlike Xamarin.Forms, whose Color holds red, green, blue and alpha values, this stub keeps
    /// only a name or the hex text: FromHex parses nothing, ToString returns that text, and
    /// default(Color) has a null name.
    /// </summary>
    public struct Color
    {
        private readonly string nombre;

        private Color(string nombre) { this.nombre = nombre; }

        public static readonly Color White = new Color("White");
        public static readonly Color Black = new Color("Black");
        public static readonly Color Red = new Color("Red");
        public static readonly Color Green = new Color("Green");
        public static readonly Color Gray = new Color("Gray");
        public static readonly Color Transparent = new Color("Transparent");

        public static Color FromHex(string hex) => new Color(hex);

        public override string ToString() => nombre;
    }

    public struct Thickness
    {
        public Thickness(double uniformSize) : this(uniformSize, uniformSize) { }

        public Thickness(double horizontalSize, double verticalSize) : this(horizontalSize, verticalSize, horizontalSize, verticalSize) { }

        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; }
        public double Top { get; }
        public double Right { get; }
        public double Bottom { get; }
    }

    /// <summary>
    /// Unlike Xamarin.Forms, whose LayoutOptions carry an alignment and an expand flag, this stub
    /// keeps only the option's name.
    /// </summary>
    public struct LayoutOptions
    {
        private readonly string nombre;

        private LayoutOptions(string nombre) { this.nombre = nombre; }

        public static readonly LayoutOptions Start = new LayoutOptions("Start");
        public static readonly LayoutOptions Center = new LayoutOptions("Center");
        public static readonly LayoutOptions End = new LayoutOptions("End");
        public static readonly LayoutOptions Fill = new LayoutOptions("Fill");
        public static readonly LayoutOptions StartAndExpand = new LayoutOptions("StartAndExpand");
        public static readonly LayoutOptions CenterAndExpand = new LayoutOptions("CenterAndExpand");
        public static readonly LayoutOptions EndAndExpand = new LayoutOptions("EndAndExpand");
        public static readonly LayoutOptions FillAndExpand = new LayoutOptions("FillAndExpand");

        public override string ToString() => nombre;
    }

    public enum GridUnitType
    {
        Absolute,
        Star,
        Auto
    }

    public struct GridLength
    {
        public GridLength(double value, GridUnitType type)
        {
            Value = value;
            GridUnitType = type;
        }

        public static readonly GridLength Auto = new GridLength(1, GridUnitType.Auto);
        public static readonly GridLength Star = new GridLength(1, GridUnitType.Star);

        public double Value { get; }
        public GridUnitType GridUnitType { get; }

        /// <summary>Reads "Auto", "*", "2*" or an absolute size.</summary>
        public static GridLength Parse(string texto)
        {
            if (texto == "Auto") { return Auto; }
            if (texto.EndsWith("*")) { return new GridLength(texto == "*" ? 1 : double.Parse(texto.TrimEnd('*'), CultureInfo.InvariantCulture), GridUnitType.Star); }
            return new GridLength(double.Parse(texto, CultureInfo.InvariantCulture), GridUnitType.Absolute);
        }
    }

    public class Keyboard
    {
        public static Keyboard Url { get; } = new Keyboard();
    }

    public enum TextAlignment
    {
        Start,
        Center,
        End
    }

    [Flags]
    public enum FontAttributes
    {
        None = 0,
        Bold = 1,
        Italic = 2
    }

    public enum StackOrientation
    {
        Vertical,
        Horizontal
    }

    public enum ToolbarItemOrder
    {
        Default,
        Primary,
        Secondary
    }

    public enum SeparatorVisibility
    {
        Default,
        None
    }
}
