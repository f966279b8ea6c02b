// Stand-in for Xamarin.Forms.Xaml (not served here): builds a page's element tree from its XAML at run time.
// The build-time part (x:Name fields and InitializeComponent) comes from Xamarin.Forms.targets beside this file.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    public class XamlParseException : Exception
    {
        public XamlParseException(string message) : base(message) { }
    }

    public static class Extensions
    {
        private const string EspacioX = "http://schemas.microsoft.com/winfx/2009/xaml";

        /// <summary>Fills the view from its XAML: attributes, property elements, content, events and markup.</summary>
        public static TXaml LoadFromXaml<TXaml>(this TXaml view, string xaml)
        {
            Llenar(view, XDocument.Parse(xaml).Root, view as Element);
            return view;
        }

        private static object Crear(XElement elemento, Element raiz)
        {
            if (elemento.Name.LocalName == nameof(DataTemplate))
            {
                return new DataTemplate(() => Crear(elemento.Elements().Single(), null));
            }
            // Only types in the Xamarin.Forms namespace of this assembly are found, whatever the
            // element's XML namespace; Xamarin.Forms also resolves types through clr-namespace
            // prefixes.
            var tipo = typeof(Element).Assembly.GetType("Xamarin.Forms." + elemento.Name.LocalName)
                ?? throw new XamlParseException("Tipo desconocido: " + elemento.Name.LocalName);
            var objeto = Activator.CreateInstance(tipo);
            Llenar(objeto, elemento, raiz);
            return objeto;
        }

        private static void Llenar(object objeto, XElement elemento, Element raiz)
        {
            var tipo = objeto.GetType();
            foreach (var atributo in elemento.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                var nombre = atributo.Name.LocalName;
                if (atributo.Name.Namespace == EspacioX)
                {
                    if (nombre == "Name") { raiz.Nombres[atributo.Value] = objeto; }
                }
                else if (atributo.Name.Namespace != XNamespace.None) { }
                else if (nombre.Contains("."))
                {
                    var partes = nombre.Split('.');
                    var metodo = typeof(Element).Assembly.GetType("Xamarin.Forms." + partes[0]).GetMethod("Set" + partes[1]);
                    metodo.Invoke(null, new[] { objeto, Convertir(atributo.Value, metodo.GetParameters()[1].ParameterType) });
                }
                else if (tipo.GetEvent(nombre) is EventInfo evento)
                {
                    var manejador = raiz.GetType().GetMethod(atributo.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        ?? throw new XamlParseException("No existe el manejador " + atributo.Value);
                    evento.AddEventHandler(objeto, Delegate.CreateDelegate(evento.EventHandlerType, raiz, manejador));
                }
                else
                {
                    Asignar(objeto, tipo.GetProperty(nombre) ?? throw new XamlParseException(tipo.Name + " no tiene " + nombre), atributo.Value, elemento);
                }
            }

            foreach (var hijo in elemento.Elements())
            {
                var propiedad = hijo.Name.LocalName.Contains(".")
                    ? tipo.GetProperty(hijo.Name.LocalName.Split('.')[1])
                    : tipo.GetProperty(tipo.GetCustomAttribute<ContentPropertyAttribute>(true).Name);
                var valores = hijo.Name.LocalName.Contains(".") ? hijo.Elements() : new[] { hijo };
                foreach (var valor in valores)
                {
                    if (!propiedad.CanWrite)
                    {
                        ((IList)propiedad.GetValue(objeto)).Add(Crear(valor, raiz));
                    }
                    else
                    {
                        propiedad.SetValue(objeto, Crear(valor, raiz));
                    }
                }
            }
        }

        private static void Asignar(object objeto, PropertyInfo propiedad, string texto, XElement elemento)
        {
            if (!texto.StartsWith("{"))
            {
                propiedad.SetValue(objeto, Convertir(texto, propiedad.PropertyType));
                return;
            }
            var partes = texto.Trim('{', '}').Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            var argumento = partes.Length > 1 ? partes[1].Trim() : ".";
            switch (partes[0])
            {
                // Only a path is taken: options such as Mode or Converter, which Xamarin.Forms
                // parses, stay in the text given to SetBinding and become part of the path.
                case "Binding":
                    ((BindableObject)objeto).SetBinding(new BindableProperty(propiedad.Name), argumento.Replace("Path=", ""));
                    break;
                case "StaticResource":
                case "DynamicResource":
                    // Both kinds look only in the application's resources, not in the page's, and
                    // a DynamicResource is read once and never updated as it is in Xamarin.Forms.
                    propiedad.SetValue(objeto, Application.Current.Resources[argumento]);
                    break;
                case "x:Static":
                    var prefijo = argumento.Split(':');
                    var espacio = elemento.GetNamespaceOfPrefix(prefijo[0]).NamespaceName.Split(';')[0].Replace("clr-namespace:", "");
                    var miembro = prefijo[1].Split('.');
                    var tipo = Type.GetType(espacio + "." + miembro[0], true);
                    var estatico = (MemberInfo)tipo.GetProperty(miembro[1]) ?? tipo.GetField(miembro[1]);
                    propiedad.SetValue(objeto, estatico is PropertyInfo p ? p.GetValue(null) : ((FieldInfo)estatico).GetValue(null));
                    break;
                default:
                    // Other extensions that Xamarin.Forms understands, such as x:Type or
                    // OnPlatform, throw here.
                    throw new XamlParseException("Extensión desconocida: " + texto);
            }
        }

        /// <summary>Converts an attribute's text to the property's type.</summary>
        private static object Convertir(string texto, Type tipo)
        {
            tipo = Nullable.GetUnderlyingType(tipo) ?? tipo;
            if (tipo == typeof(string)) { return texto; }
            if (tipo == typeof(bool)) { return bool.Parse(texto); }
            if (tipo.IsEnum) { return Enum.Parse(tipo, texto, true); }
            if (tipo.IsPrimitive || tipo == typeof(DateTime)) { return Convert.ChangeType(texto, tipo, CultureInfo.InvariantCulture); }
            if (tipo == typeof(Color) && texto.StartsWith("#")) { return Color.FromHex(texto); }
            if (tipo == typeof(GridLength)) { return GridLength.Parse(texto); }
            if (tipo == typeof(Thickness))
            {
                var n = texto.Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                return n.Length == 1 ? new Thickness(n[0]) : n.Length == 2 ? new Thickness(n[0], n[1]) : new Thickness(n[0], n[1], n[2], n[3]);
            }
            var miembro = (MemberInfo)tipo.GetField(texto, BindingFlags.Public | BindingFlags.Static) ?? tipo.GetProperty(texto, BindingFlags.Public | BindingFlags.Static);
            if (miembro != null) { return miembro is FieldInfo f ? f.GetValue(null) : ((PropertyInfo)miembro).GetValue(null); }
            var implicito = tipo.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == tipo && m.GetParameters()[0].ParameterType == typeof(string));
            return implicito?.Invoke(null, new object[] { texto }) ?? throw new XamlParseException("No se convierte '" + texto + "' a " + tipo.Name);
        }
    }
}
