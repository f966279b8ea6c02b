// Stand-in for Xamarin.Forms (the UI framework, not served here): the elements, pages, navigation, bindings and
// services that InviteGuard calls, written from its callers. The console platform (Platform/Consola.cs) shows them.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.Forms
{
    /// <summary>Names a property that can be bound or styled.</summary>
    public sealed class BindableProperty
    {
        public BindableProperty(string propertyName) { PropertyName = propertyName; }

        public string PropertyName { get; }
    }

    /// <summary>An object with a binding context and {Binding} paths read from it by reflection.</summary>
    public class BindableObject
    {
        private object contexto;
        private bool contextoPropio;
        private bool aplicando;
        private readonly List<KeyValuePair<string, string>> enlaces = new List<KeyValuePair<string, string>>();

        public object BindingContext
        {
            get { return contextoPropio ? contexto : ContextoHeredado(); }
            set { contexto = value; contextoPropio = true; AlCambiarContexto(); }
        }

        internal virtual object ContextoHeredado() => null;

        internal virtual void AlCambiarContexto() => AplicarEnlaces();

        public void SetBinding(BindableProperty targetProperty, string path)
        {
            enlaces.Add(new KeyValuePair<string, string>(targetProperty.PropertyName, path));
            AplicarEnlaces();
        }

        /// <summary>
        /// Unlike Xamarin.Forms, which follows dotted paths and updates targets on PropertyChanged,
        /// this stub copies values once, when a binding is added or the context changes; a path is
        /// one property name or ".", and an unknown source property gives null.
        /// </summary>
        private void AplicarEnlaces()
        {
            var fuente = BindingContext;
            if (fuente == null) { return; }
            aplicando = true;
            try
            {
                foreach (var enlace in enlaces)
                {
                    var destino = GetType().GetProperty(enlace.Key);
                    var valor = enlace.Value == "." ? fuente : fuente.GetType().GetProperty(enlace.Value)?.GetValue(fuente);
                    destino.SetValue(this, destino.PropertyType == typeof(string) ? valor?.ToString() : valor);
                }
            }
            finally { aplicando = false; }
        }

        /// <summary>Writes a value the user changed back to the bound source (two-way bindings).</summary>
        protected void Devolver(string propiedad, object valor)
        {
            var fuente = BindingContext;
            if (aplicando || fuente == null) { return; }
            foreach (var enlace in enlaces.Where(e => e.Key == propiedad))
            {
                var origen = fuente.GetType().GetProperty(enlace.Value);
                if (origen != null && origen.CanWrite) { origen.SetValue(fuente, valor); }
            }
        }
    }

    /// <summary>An element of the tree: parent, children and the names its XAML gave.</summary>
    public class Element : BindableObject
    {
        internal readonly Dictionary<string, object> Nombres = new Dictionary<string, object>();

        public Element Parent { get; internal set; }

        internal virtual IEnumerable<Element> Hijos => Enumerable.Empty<Element>();

        internal override object ContextoHeredado() => Parent?.BindingContext;

        internal override void AlCambiarContexto()
        {
            base.AlCambiarContexto();
            foreach (var hijo in Hijos.ToList()) { hijo.AlCambiarContexto(); }
        }

        internal void Adoptar(Element hijo)
        {
            if (hijo == null) { return; }
            hijo.Parent = this;
            hijo.AlCambiarContexto();
        }

        public T FindByName<T>(string name)
        {
            for (Element e = this; e != null; e = e.Parent)
            {
                if (e.Nombres.TryGetValue(name, out var encontrado)) { return (T)encontrado; }
            }
            return default(T);
        }
    }

    /// <summary>A list whose items become children of their owner.</summary>
    public class ElementCollection<T> : Collection<T>
    {
        private readonly Element duenio;

        internal ElementCollection(Element duenio) { this.duenio = duenio; }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            duenio.Adoptar(item as Element);
        }
    }

    public class VisualElement : Element
    {
        private Style style;

        public bool IsVisible { get; set; } = true;
        public Color BackgroundColor { get; set; }
        public double HeightRequest { get; set; } = -1;
        public double WidthRequest { get; set; } = -1;
        public double Opacity { get; set; } = 1;

        /// <summary>Applies the style's setters to this element.</summary>
        public Style Style
        {
            get { return style; }
            // Unlike Xamarin.Forms, this stub ignores TargetType and copies each setter once into
            // the property of the same name; replacing or clearing the style leaves the copied
            // values in place.
            set
            {
                style = value;
                foreach (var setter in value?.Setters ?? Enumerable.Empty<Setter>())
                {
                    GetType().GetProperty(setter.Property.PropertyName).SetValue(this, setter.Value);
                }
            }
        }
    }

    public interface IGestureRecognizer
    {
    }

    public class View : VisualElement
    {
        internal int Fila;
        internal int Columna;

        public View() { GestureRecognizers = new ElementCollection<IGestureRecognizer>(this); }

        public LayoutOptions HorizontalOptions { get; set; }
        public LayoutOptions VerticalOptions { get; set; }
        public IList<IGestureRecognizer> GestureRecognizers { get; }
    }

    [ContentProperty("Children")]
    public class Layout : View
    {
        public Layout() { Children = new ElementCollection<View>(this); }

        public Thickness Padding { get; set; }
        public IList<View> Children { get; }

        internal override IEnumerable<Element> Hijos => Children;
    }

    public class StackLayout : Layout
    {
        public StackOrientation Orientation { get; set; }
        public double Spacing { get; set; } = 6;
    }

    public class Grid : Layout
    {
        public IList<RowDefinition> RowDefinitions { get; } = new List<RowDefinition>();
        public IList<ColumnDefinition> ColumnDefinitions { get; } = new List<ColumnDefinition>();

        public static void SetRow(BindableObject bindable, int value) { ((View)bindable).Fila = value; }

        public static void SetColumn(BindableObject bindable, int value) { ((View)bindable).Columna = value; }
    }

    [ContentProperty("Content")]
    public class ScrollView : View
    {
        private View content;

        public View Content
        {
            get { return content; }
            set { content = value; Adoptar(value); }
        }

        internal override IEnumerable<Element> Hijos => content == null ? Enumerable.Empty<Element>() : new[] { content };
    }

    public sealed class RowDefinition
    {
        public GridLength Height { get; set; } = GridLength.Star;
    }

    public sealed class ColumnDefinition
    {
        public GridLength Width { get; set; } = GridLength.Star;
    }

    public class TapGestureRecognizer : Element, IGestureRecognizer
    {
        public event EventHandler Tapped;

        /// <summary>Raises Tapped with the view the recognizer sits on as sender.</summary>
        internal void Tocar(View vista) => Tapped?.Invoke(vista, EventArgs.Empty);
    }

    public class ToolbarItem : Element
    {
        public string Text { get; set; }
        public ToolbarItemOrder Order { get; set; }
        public FileImageSource Icon { get; set; }

        public event EventHandler Clicked;

        internal void Activar() => Clicked?.Invoke(this, EventArgs.Empty);
    }

    public interface INavigation
    {
        IReadOnlyList<Page> NavigationStack { get; }

        Task PushAsync(Page page);

        Task<Page> PopAsync();

        Task PopToRootAsync();

        void InsertPageBefore(Page page, Page before);
    }

    public class Page : VisualElement
    {
        public Page() { ToolbarItems = new ElementCollection<ToolbarItem>(this); }

        /// <summary>The platform's answer to DisplayAlert: title, message, accept (or null), cancel.</summary>
        public static Func<Page, string, string, string, string, Task<bool>> AlertHandler { get; set; }

        public string Title { get; set; }
        public bool IsBusy { get; set; }
        public IList<ToolbarItem> ToolbarItems { get; }

        /// <summary>
        /// In Xamarin.Forms every page has a Navigation object; here reading it throws for any page
        /// whose direct parent is not a NavigationPage.
        /// </summary>
        public INavigation Navigation => Parent as NavigationPage ?? throw new InvalidOperationException("La página no está en una NavigationPage.");

        public Task DisplayAlert(string title, string message, string cancel) => DisplayAlert(title, message, null, cancel);

        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            if (AlertHandler == null) { throw new InvalidOperationException("Ninguna plataforma muestra alertas."); }
            return AlertHandler(this, title, message, accept, cancel);
        }
    }

    [ContentProperty("Content")]
    public class ContentPage : Page
    {
        private View content;

        public View Content
        {
            get { return content; }
            set { content = value; Adoptar(value); }
        }

        internal override IEnumerable<Element> Hijos => content == null ? Enumerable.Empty<Element>() : new[] { content };
    }

    /// <summary>A stack of pages; its top page is the one shown.</summary>
    public class NavigationPage : Page, INavigation
    {
        private readonly List<Page> pila = new List<Page>();

        public NavigationPage(Page root) { Agregar(pila.Count, root); }

        public IReadOnlyList<Page> NavigationStack => pila.AsReadOnly();

        public Page CurrentPage => pila.LastOrDefault();

        /// <summary>
        /// Empty in this stub; Xamarin.Forms uses this value to show or hide the page's navigation
        /// bar.
        /// </summary>
        public static void SetHasNavigationBar(BindableObject page, bool value)
        {
        }

        public Task PushAsync(Page page)
        {
            Agregar(pila.Count, page);
            return Task.CompletedTask;
        }

        public Task<Page> PopAsync()
        {
            if (pila.Count < 2) { return Task.FromResult<Page>(null); }
            var arriba = CurrentPage;
            pila.Remove(arriba);
            return Task.FromResult(arriba);
        }

        public Task PopToRootAsync()
        {
            pila.RemoveRange(1, pila.Count - 1);
            return Task.CompletedTask;
        }

        public void InsertPageBefore(Page page, Page before) => Agregar(pila.IndexOf(before), page);

        private void Agregar(int indice, Page page)
        {
            pila.Insert(indice, page);
            page.Parent = this;
        }
    }

    public class Application : Element
    {
        private Page mainPage;

        public Application() { Current = this; }

        public static Application Current { get; set; }

        public ResourceDictionary Resources { get; set; } = new ResourceDictionary();

        public Page MainPage
        {
            get { return mainPage; }
            set { mainPage = value; value.Parent = this; }
        }
    }

    public class ResourceDictionary : Dictionary<string, object>
    {
    }

    public class Style
    {
        public Style(Type targetType) { TargetType = targetType; }

        public Type TargetType { get; }
        public IList<Setter> Setters { get; } = new List<Setter>();
    }

    public class Setter
    {
        public BindableProperty Property { get; set; }
        public object Value { get; set; }
    }

    /// <summary>Builds the content of a list row.</summary>
    public class DataTemplate
    {
        private readonly Func<object> crear;

        public DataTemplate(Func<object> loadTemplate) { crear = loadTemplate; }

        public object CreateContent() => crear();
    }

    [ContentProperty("View")]
    public class ViewCell : Element
    {
        private View view;

        public View View
        {
            get { return view; }
            set { view = value; Adoptar(value); }
        }

        internal override IEnumerable<Element> Hijos => view == null ? Enumerable.Empty<Element>() : new[] { view };
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name) { Name = name; }

        public string Name { get; }
    }

    /// <summary>The host's services, registered by the platform head.</summary>
    public static class DependencyService
    {
        private static readonly Dictionary<Type, Func<object>> servicios = new Dictionary<Type, Func<object>>();

        public static void Register<T, TImpl>() where T : class where TImpl : class, T, new()
        {
            var instancia = new Lazy<object>(() => new TImpl());
            servicios[typeof(T)] = () => instancia.Value;
        }

        public static void RegisterSingleton<T>(T instance) where T : class => servicios[typeof(T)] = () => instance;

        /// <summary>
        /// Only types given to Register or RegisterSingleton are found, and anything else gives
        /// null; Xamarin.Forms also finds implementations marked with the Dependency assembly
        /// attribute.
        /// </summary>
        public static T Get<T>() where T : class => servicios.TryGetValue(typeof(T), out var crear) ? (T)crear() : null;
    }

    public static class Device
    {
        public const string UWP = "UWP";

        /// <summary>The platform the app runs on; the platform's start sets it.</summary>
        public static string RuntimePlatform { get; set; }

        internal static SynchronizationContext HiloPrincipal { get; set; }

        public static void BeginInvokeOnMainThread(Action action)
        {
            // With no main-thread context set, the action runs at once on the caller's thread;
            // Xamarin.Forms always queues it to the UI thread.
            if (HiloPrincipal == null) { action(); }
            else { HiloPrincipal.Post(_ => action(), null); }
        }
    }

    public sealed class Command : ICommand
    {
        private readonly Action execute;

        public Command(Action execute) { this.execute = execute; }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// This stub has no canExecute delegate: CanExecute is always true, CanExecuteChanged is
        /// never raised, and Execute ignores its parameter.
        /// </summary>
        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => execute();
    }

    public abstract class ImageSource
    {
        public static ImageSource FromFile(string file) => new FileImageSource { File = file };

        /// <summary>
        /// Xamarin.Forms turns an absolute non-file URI into a UriImageSource; this stub makes
        /// every string a FileImageSource.
        /// </summary>
        public static implicit operator ImageSource(string source) => FromFile(source);
    }

    public sealed class FileImageSource : ImageSource
    {
        public string File { get; set; }

        public override string ToString() => File;

        public static implicit operator FileImageSource(string file) => new FileImageSource { File = file };
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object group, object item) { Group = group; Item = item; }

        public object Group { get; }
        public object Item { get; }
    }

    public class SelectedItemChangedEventArgs : EventArgs
    {
        public SelectedItemChangedEventArgs(object selectedItem) { SelectedItem = selectedItem; }

        public object SelectedItem { get; }
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string oldTextValue, string newTextValue) { OldTextValue = oldTextValue; NewTextValue = newTextValue; }

        public string OldTextValue { get; }
        public string NewTextValue { get; }
    }
}

namespace Xamarin.Forms.Xaml
{
    public enum XamlCompilationOptions
    {
        Skip = 1,
        Compile = 2
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly | AttributeTargets.Module)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions) { XamlCompilationOptions = xamlCompilationOptions; }

        public XamlCompilationOptions XamlCompilationOptions { get; }
    }
}
