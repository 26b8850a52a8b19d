// Stand-in for Xamarin.Forms (core): bindable objects, bindings, elements and the value types the app uses.
// Plain behaviour: properties keep their values, BindingContext flows from parent to children, bindings
// re-apply on INotifyPropertyChanged and convert to the target property's type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms
{
    public sealed class BindableProperty
    {
        public string PropertyName { get; private set; }
        public static BindableProperty Create(string name) => new BindableProperty { PropertyName = name };
    }

    public class BindingBase { }

    public class Binding : BindingBase
    {
        public string Path { get; set; }
        public string StringFormat { get; set; }
        public Binding(string path, string stringFormat = null) { Path = path; StringFormat = stringFormat; }
    }

    public abstract class BindableObject
    {
        object context;
        bool contextSet;
        readonly List<(PropertyInfo Target, Binding Binding)> bindings = new List<(PropertyInfo, Binding)>();
        INotifyPropertyChanged watched;

        public object BindingContext
        {
            get => context;
            set { contextSet = true; ApplyContext(value); }
        }

        internal void InheritContext(object value) { if (!contextSet) ApplyContext(value); }

        void ApplyContext(object value)
        {
            context = value;
            if (watched != null) watched.PropertyChanged -= SourceChanged;
            watched = bindings.Count > 0 ? value as INotifyPropertyChanged : null;
            if (watched != null) watched.PropertyChanged += SourceChanged;
            foreach (var b in bindings) Apply(b.Target, b.Binding);
            foreach (var child in ContextChildren()) child.InheritContext(value);
        }

        void SourceChanged(object sender, PropertyChangedEventArgs e)
        {
            foreach (var b in bindings)
                if (string.IsNullOrEmpty(e.PropertyName) || b.Binding.Path == e.PropertyName) Apply(b.Target, b.Binding);
        }

        protected virtual IEnumerable<BindableObject> ContextChildren() => Enumerable.Empty<BindableObject>();

        public void SetBinding(BindableProperty property, string path) => SetBinding(property, new Binding(path));

        public void SetBinding(BindableProperty property, BindingBase binding)
        {
            // The target is found by reflection as a public CLR property named like the
            // BindableProperty, and a binding writes that property directly. Xamarin.Forms keeps
            // the value under the BindableProperty itself. Only Binding is accepted here; any
            // other BindingBase fails the cast.
            var target = GetType().GetProperty(property.PropertyName);
            bindings.Add((target, (Binding)binding));
            ApplyContext(context);
        }

        /// <summary>
        /// Bindings here only run from source to target. A change made to the target property is
        /// never written back, unlike a TwoWay binding in Xamarin.Forms.
        /// </summary>
        void Apply(PropertyInfo target, Binding binding)
        {
            if (context == null) return;
            object value = context;
            if (binding.Path != ".")
            {
                // The path is looked up as one property name on the context. A dotted path such as
                // A.B, or an indexer, finds nothing and so binds nothing, while Xamarin.Forms
                // follows each part of the path.
                var p = context.GetType().GetProperty(binding.Path);
                if (p == null) return; // as Xamarin.Forms: a missing path binds nothing
                value = p.GetValue(context);
            }
            if (binding.StringFormat != null) value = string.Format(binding.StringFormat, value);
            target.SetValue(this, Convert(value, target.PropertyType));
        }

        internal static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            if (type == typeof(string)) return value.ToString();
            if (value is string s) return ValueConverter.FromString(s, type);
            return System.Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture);
        }
    }

    public class Element : BindableObject
    {
        public Element Parent { get; set; }
        public string StyleId { get; set; }
        internal Dictionary<string, object> NameScope;

        public virtual IEnumerable<Element> LogicalChildren => Enumerable.Empty<Element>();
        protected override IEnumerable<BindableObject> ContextChildren() => LogicalChildren;

        internal void Adopt(Element child)
        {
            if (child == null) return;
            child.Parent = this;
            child.InheritContext(BindingContext);
        }
    }

    public static class NameScopeExtensions
    {
        public static T FindByName<T>(this Element element, string name)
        {
            return element.NameScope != null && element.NameScope.TryGetValue(name, out var v) ? (T)v : default(T);
        }
    }

    public interface IVisual { }

    public static class VisualMarker
    {
        sealed class Marker : IVisual { public string Name; public override string ToString() => Name; }
        public static IVisual Material { get; } = new Marker { Name = "Material" };
        public static IVisual Default { get; } = new Marker { Name = "Default" };
    }

    public class VisualElement : Element
    {
        public bool IsVisible { get; set; } = true;
        public bool IsEnabled { get; set; } = true;
        public Color BackgroundColor { get; set; }
        public double HeightRequest { get; set; } = -1;
        public double WidthRequest { get; set; } = -1;
        public double Opacity { get; set; } = 1;
        public double TranslationY { get; set; }
        public IVisual Visual { get; set; }
    }

    public class View : VisualElement
    {
        public Thickness Margin { get; set; }
        public LayoutOptions HorizontalOptions { get; set; }
        public LayoutOptions VerticalOptions { get; set; }
    }

    public struct Color
    {
        public double R, G, B, A;
        public Color(double r, double g, double b, double a = 1) { R = r; G = g; B = b; A = a; }
        public static Color FromRgb(int r, int g, int b) => new Color(r / 255.0, g / 255.0, b / 255.0);
        /// <summary>
        /// Only the three-digit #RGB form is expanded. A four-digit #ARGB string is parsed as one
        /// number instead of being expanded as Xamarin.Forms does. Text that is not hex throws
        /// here, where Xamarin.Forms returns Color.Default for a length it does not recognise.
        /// </summary>
        public static Color FromHex(string hex)
        {
            string h = hex.TrimStart('#');
            if (h.Length == 3) h = string.Concat(h.Select(c => new string(c, 2)));
            uint v = uint.Parse(h, NumberStyles.HexNumber);
            if (h.Length == 6) v |= 0xFF000000;
            return new Color(((v >> 16) & 255) / 255.0, ((v >> 8) & 255) / 255.0, (v & 255) / 255.0, (v >> 24) / 255.0);
        }
        /// <summary>
        /// Here Default is all zeros, which is transparent black. In Xamarin.Forms, Default is a
        /// special value with every component at -1; IsDefault detects it, and renderers read it as
        /// "use the platform's colour".
        /// </summary>
        public static Color Default => default(Color);
        public static Color White => new Color(1, 1, 1);
        public static Color Black => new Color(0, 0, 0);
        public static Color Transparent => new Color(1, 1, 1, 0);
        public static Color Red => new Color(1, 0, 0);
        public static Color Green => FromHex("#008000");
        public static Color Silver => FromHex("#C0C0C0");
        public static Color Gray => FromHex("#808080");
        public static Color OrangeRed => FromHex("#FF4500");
        /// <summary>
        /// Prints #AARRGGBB. The Color.ToString of Xamarin.Forms gives a bracketed list of A, R, G,
        /// B, hue, saturation and luminosity instead.
        /// </summary>
        public override string ToString() => $"#{(int)(A * 255):X2}{(int)(R * 255):X2}{(int)(G * 255):X2}{(int)(B * 255):X2}";
    }

    public struct Thickness
    {
        public double Left, Top, Right, Bottom;
        public Thickness(double uniform) : this(uniform, uniform, uniform, uniform) { }
        public Thickness(double horizontal, double vertical) : this(horizontal, vertical, horizontal, vertical) { }
        public Thickness(double left, double top, double right, double bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public static implicit operator Thickness(double uniform) => new Thickness(uniform);
    }

    public struct LayoutOptions
    {
        public string Name;
        public static readonly LayoutOptions Start = new LayoutOptions { Name = "Start" };
        public static readonly LayoutOptions Center = new LayoutOptions { Name = "Center" };
        public static readonly LayoutOptions End = new LayoutOptions { Name = "End" };
        public static readonly LayoutOptions Fill = new LayoutOptions { Name = "Fill" };
        public static readonly LayoutOptions StartAndExpand = new LayoutOptions { Name = "StartAndExpand" };
        public static readonly LayoutOptions CenterAndExpand = new LayoutOptions { Name = "CenterAndExpand" };
        public static readonly LayoutOptions EndAndExpand = new LayoutOptions { Name = "EndAndExpand" };
        public static readonly LayoutOptions FillAndExpand = new LayoutOptions { Name = "FillAndExpand" };
    }

    public enum GridUnitType { Absolute, Star, Auto }

    public struct GridLength
    {
        public double Value; public GridUnitType GridUnitType;
        public GridLength(double value, GridUnitType type = GridUnitType.Absolute) { Value = value; GridUnitType = type; }
        public static GridLength Star => new GridLength(1, GridUnitType.Star);
        public static GridLength Auto => new GridLength(1, GridUnitType.Auto);
        internal static GridLength Parse(string s)
        {
            s = s.Trim();
            if (s.Equals("Auto", StringComparison.OrdinalIgnoreCase)) return Auto;
            if (s.EndsWith("*")) return new GridLength(s.Length == 1 ? 1 : double.Parse(s.TrimEnd('*'), CultureInfo.InvariantCulture), GridUnitType.Star);
            return new GridLength(double.Parse(s, CultureInfo.InvariantCulture));
        }
    }

    public class ColumnDefinition { public GridLength Width { get; set; } = GridLength.Star; }
    public class RowDefinition { public GridLength Height { get; set; } = GridLength.Star; }
    public class ColumnDefinitionCollection : List<ColumnDefinition> { }
    public class RowDefinitionCollection : List<RowDefinition> { }

    public enum FontAttributes { None = 0, Bold = 1, Italic = 2 }
    public enum LineBreakMode { NoWrap, WordWrap, CharacterWrap, HeadTruncation, TailTruncation, MiddleTruncation }
    public enum TextAlignment { Start, Center, End }
    [Flags] public enum TextDecorations { None = 0, Underline = 1, Strikethrough = 2 }
    public enum TextTransform { None, Default, Lowercase, Uppercase }
    public enum Aspect { AspectFit, AspectFill, Fill }
    public enum StackOrientation { Vertical, Horizontal }
    public enum ScrollOrientation { Vertical, Horizontal, Both, Neither }
    public enum SelectionMode { None, Single, Multiple }
    public enum ItemsLayoutOrientation { Vertical, Horizontal }
    public enum EditorAutoSizeOption { Disabled, TextChanges }

    public class Keyboard
    {
        public static Keyboard Default { get; } = new Keyboard();
        public static Keyboard Text { get; } = new Keyboard();
        public static Keyboard Numeric { get; } = new Keyboard();
        public static Keyboard Email { get; } = new Keyboard();
    }

    /// <summary>Text to value, as the XAML type converters do.</summary>
    public static class ValueConverter
    {
        public static object FromString(string s, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(string) || type == typeof(object)) return s;
            if (type.IsEnum) return Enum.Parse(type, s.Replace('|', ','), true);
            if (type == typeof(bool)) return bool.Parse(s);
            if (type == typeof(int)) return int.Parse(s, CultureInfo.InvariantCulture);
            if (type == typeof(double)) return double.Parse(s, CultureInfo.InvariantCulture);
            if (type == typeof(float)) return float.Parse(s, CultureInfo.InvariantCulture);
            if (type == typeof(DateTime)) return DateTime.Parse(s, CultureInfo.InvariantCulture);
            if (type == typeof(TimeSpan)) return TimeSpan.Parse(s, CultureInfo.InvariantCulture);
            if (type == typeof(IVisual)) return typeof(VisualMarker).GetProperty(s).GetValue(null);
            if (type == typeof(Color))
                return s.StartsWith("#") ? Color.FromHex(s) : typeof(Color).GetProperty(s).GetValue(null);
            if (type == typeof(Thickness))
            {
                var n = s.Split(',').Select(x => double.Parse(x, CultureInfo.InvariantCulture)).ToArray();
                return n.Length == 1 ? new Thickness(n[0]) : n.Length == 2 ? new Thickness(n[0], n[1]) : new Thickness(n[0], n[1], n[2], n[3]);
            }
            if (type == typeof(ColumnDefinitionCollection))
            {
                var c = new ColumnDefinitionCollection();
                c.AddRange(s.Split(',').Select(x => new ColumnDefinition { Width = GridLength.Parse(x) }));
                return c;
            }
            if (type == typeof(RowDefinitionCollection))
            {
                var c = new RowDefinitionCollection();
                c.AddRange(s.Split(',').Select(x => new RowDefinition { Height = GridLength.Parse(x) }));
                return c;
            }
            var implicitOp = type.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == type && m.GetParameters()[0].ParameterType == typeof(string));
            if (implicitOp != null) return implicitOp.Invoke(null, new object[] { s });
            var member = type.GetField(s, BindingFlags.Public | BindingFlags.Static)?.GetValue(null)
                ?? type.GetProperty(s, BindingFlags.Public | BindingFlags.Static)?.GetValue(null);
            if (member != null && type.IsInstanceOfType(member)) return member;
            throw new Xaml.XamlParseException($"Cannot convert \"{s}\" to {type.Name}");
        }
    }
}

namespace Xamarin.Forms.Internals
{
    public sealed class PreserveAttribute : Attribute { }
}

namespace Xamarin.Forms.PlatformConfiguration.AndroidSpecific
{
    public static class Application { }
}
