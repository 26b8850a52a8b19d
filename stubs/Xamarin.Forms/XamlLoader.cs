// Stand-in for Xamarin.Forms.Xaml: the XamlCompilation attribute and the run-time XAML loader.
// Element -> type (default xmlns = Xamarin.Forms, clr-namespace: by namespace); attribute -> property,
// converted; Owner.Prop attributes; events -> the root's method of that name; property elements; content
// property; x:Arguments; {Binding Path[, StringFormat='...']}; DataTemplate content built per item.
// An unknown element, property or handler name is an error, as Xamarin's XAML compiler makes it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;

namespace Xamarin.Forms.Xaml
{
    public enum XamlCompilationOptions { Skip = 1, Compile = 2 }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly | AttributeTargets.Module)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationOptions XamlCompilationOptions { get; set; }
        public XamlCompilationAttribute(XamlCompilationOptions options) { XamlCompilationOptions = options; }
    }

    public class XamlParseException : Exception
    {
        public XamlParseException(string message) : base(message) { }
    }

    public static class Extensions
    {
        const string FormsNs = "http://xamarin.com/schemas/2014/forms";
        const string XNs = "http://schemas.microsoft.com/winfx/2009/xaml";
        static readonly Regex BindingExpr = new Regex(@"^\{Binding\s+([^,\s}]+)\s*(?:,\s*StringFormat\s*=\s*'(.*)')?\s*\}$");

        public static TXaml LoadFromXaml<TXaml>(this TXaml view, string xaml) where TXaml : Element
        {
            var doc = new XmlDocument();
            doc.LoadXml(xaml);
            view.NameScope = new Dictionary<string, object>();
            Fill(view, doc.DocumentElement, view, true);
            return view;
        }

        static Type Resolve(XmlElement e)
        {
            string full;
            if (e.NamespaceURI == FormsNs) full = "Xamarin.Forms." + e.LocalName;
            else if (e.NamespaceURI.StartsWith("clr-namespace:"))
                full = e.NamespaceURI.Substring(14).Split(';')[0] + "." + e.LocalName;
            else throw new XamlParseException("Unknown namespace " + e.NamespaceURI);
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            var referenced = typeof(Element).Assembly.GetReferencedAssemblies().Select(n => { try { return Assembly.Load(n); } catch { return null; } });
            foreach (var a in assemblies.Concat(referenced).Where(x => x != null))
            {
                var t = a.GetType(full);
                if (t != null) return t;
            }
            throw new XamlParseException("Type " + e.LocalName + " not found in " + e.NamespaceURI);
        }

        static object Create(XmlElement e, Element root, bool named)
        {
            var type = Resolve(e);
            var args = e.ChildNodes.OfType<XmlElement>().FirstOrDefault(c => c.NamespaceURI == XNs && c.LocalName == "Arguments");
            object obj;
            if (type.IsEnum) return Enum.Parse(type, e.InnerText.Trim());
            if (args != null)
            {
                var values = args.ChildNodes.OfType<XmlElement>().Select(a => Create(a, root, named)).ToArray();
                obj = Activator.CreateInstance(type, values);
            }
            else if (type == typeof(DataTemplate))
            {
                var content = e.ChildNodes.OfType<XmlElement>().Single();
                return new DataTemplate(() => Create(content, root, false));
            }
            else obj = Activator.CreateInstance(type);
            Fill(obj, e, root, named);
            return obj;
        }

        static void Fill(object obj, XmlElement e, Element root, bool named)
        {
            var type = obj.GetType();
            foreach (XmlAttribute a in e.Attributes)
            {
                if (a.Prefix == "xmlns" || a.Name == "xmlns") continue;
                if (a.NamespaceURI == XNs)
                {
                    if (a.LocalName == "Name")
                    {
                        if (obj is Element el) el.StyleId = a.Value;
                        if (named) root.NameScope[a.Value] = obj;
                    }
                    continue;
                }
                SetAttribute(obj, type, a.LocalName, a.Value, root);
            }
            foreach (var c in e.ChildNodes.OfType<XmlElement>())
            {
                if (c.NamespaceURI == XNs) continue;
                int dot = c.LocalName.IndexOf('.');
                if (dot > 0)
                {
                    var prop = Property(type, c.LocalName.Substring(dot + 1));
                    foreach (var v in c.ChildNodes.OfType<XmlElement>()) Assign(obj, prop, Create(v, root, named));
                }
                else
                {
                    var cp = type.GetCustomAttributes<ContentPropertyAttribute>(true).FirstOrDefault()
                        ?? throw new XamlParseException(type.Name + " has no content property");
                    Assign(obj, Property(type, cp.Name), Create(c, root, named));
                }
            }
        }

        static PropertyInfo Property(Type type, string name) =>
            type.GetProperty(name) ?? throw new XamlParseException($"No property \"{name}\" on {type.Name}");

        static void Assign(object obj, PropertyInfo prop, object value)
        {
            if (!prop.CanWrite && prop.GetValue(obj) is IList list) list.Add(value);
            else prop.SetValue(obj, value);
        }

        static void SetAttribute(object obj, Type type, string name, string value, Element root)
        {
            int dot = name.IndexOf('.');
            if (dot > 0)
            {
                string owner = name.Substring(0, dot), member = name.Substring(dot + 1);
                // The owner of an attached property is looked up only as a type in the
                // Xamarin.Forms namespace of this assembly, whatever prefix the attribute carries;
                // Xamarin.Forms resolves the owner through the attribute's XML namespace, so an
                // attached property declared on a clr-namespace type fails here but works there.
                var ownerType = typeof(Element).Assembly.GetType("Xamarin.Forms." + owner)
                    ?? throw new XamlParseException("Unknown type " + owner);
                if (ownerType.IsInstanceOfType(obj)) { SetAttribute(obj, type, member, value, root); return; }
                var setter = ownerType.GetMethod("Set" + member, BindingFlags.Public | BindingFlags.Static)
                    ?? throw new XamlParseException($"No attached property {name}");
                setter.Invoke(null, new[] { obj, ValueConverter.FromString(value, setter.GetParameters()[1].ParameterType) });
                return;
            }
            var ev = type.GetEvent(name);
            if (ev != null)
            {
                var handler = root.GetType().GetMethod(value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?? throw new XamlParseException($"No method {value} on {root.GetType().Name} for event {name}");
                ev.AddEventHandler(obj, Delegate.CreateDelegate(ev.EventHandlerType, root, handler));
                return;
            }
            var prop = Property(type, name);
            var m = BindingExpr.Match(value);
            if (m.Success)
            {
                ((BindableObject)obj).SetBinding(BindableProperty.Create(name),
                    new Binding(m.Groups[1].Value, m.Groups[2].Success ? m.Groups[2].Value : null));
                return;
            }
            // Any other markup extension, such as StaticResource or x:Static, or a Binding with
            // settings other than a path and StringFormat, is an error here, while Xamarin.Forms
            // resolves those.
            if (value.StartsWith("{") && !value.StartsWith("{}")) throw new XamlParseException("Unknown markup " + value);
            prop.SetValue(obj, ValueConverter.FromString(value, prop.PropertyType));
        }
    }
}
