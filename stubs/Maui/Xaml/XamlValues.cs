// Stand-in for the .NET MAUI run-time XAML loader: attribute values (type converters) and markup extensions
// ({Binding}, {StaticResource}, {x:Static}, {x:Reference}, {x:Type}, {OnPlatform}, {DataTemplate}, the app's own extensions).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.Maui.Graphics;

namespace Microsoft.Maui.Controls.Xaml
{
    sealed partial class XamlContext
    {
        bool _final;

        // 属性の文字列 → 値（マークアップ拡張なら評価、BindingBase はそのまま返す）
        object Value(string s, Type t, XElement e, Member m, object target = null)
        {
            if (m != null && m.Name == "Value" && t == typeof(object) && target != null
                && FindProperty(target.GetType(), "Property")?.GetValue(target) is BindableProperty bp) t = bp.ReturnType;
            if (s.StartsWith("{}")) return s.Substring(2);
            if (!s.StartsWith("{")) return ConvertString(s, t, e, m);
            var v = Evaluate(ParseMarkup(s), e, t);
            return v is BindingBase || v == NoValue ? v : Convert(v, t, e);
        }

        object Convert(object v, Type t, XObject at)
        {
            if (v == null || t == null || t.IsInstanceOfType(v)) return v;
            if (v is string s) return ConvertString(s, t, at as XElement ?? (at as XAttribute)?.Parent);
            return BindableObject.ConvertTo(v, t, true);
        }

        /// <summary>
        /// These named font sizes are fixed numbers here, while MAUI resolves them per platform, so
        /// they may differ from the sizes MAUI would give.
        /// </summary>
        static readonly Dictionary<string, double> NamedSizes = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase)
        {
            ["Default"] = 14, ["Micro"] = 10, ["Small"] = 14, ["Medium"] = 17, ["Large"] = 22,
            ["Body"] = 16, ["Header"] = 14, ["Title"] = 24, ["Subtitle"] = 16, ["Caption"] = 12,
        };

        internal object ConvertString(string s, Type t, XElement e, Member m = null)
        {
            if (t == null || t == typeof(string) || t == typeof(object)) return s;
            t = Nullable.GetUnderlyingType(t) ?? t;
            var text = s.Trim();
            var conv = m?.Property?.GetCustomAttribute<TypeConverterAttribute>();
            if (conv != null)
                return ((TypeConverter)Activator.CreateInstance(Type.GetType(conv.ConverterTypeName, true))).ConvertFrom(null, CultureInfo.InvariantCulture, text);
            if (t.IsEnum) return Enum.Parse(t, text.Replace('|', ','), true);
            if (t == typeof(bool)) return bool.Parse(text);
            if (t == typeof(double) && NamedSizes.TryGetValue(text, out var size)) return size;
            if (t.IsPrimitive || t == typeof(decimal)) return System.Convert.ChangeType(text, t, CultureInfo.InvariantCulture);
            if (t == typeof(Type)) return ResolveTypeName(text, e);
            if (t == typeof(BindableProperty)) return ResolveBindableProperty(text, e);
            if (t == typeof(Color)) return ParseColor(text);
            if (t == typeof(Rect))
            {
                var p = Numbers(text, true);
                return new Rect(p[0], p[1], p[2], p[3]);
            }
            if (t == typeof(Point)) { var p = Numbers(text, false); return new Point(p[0], p[1]); }
            if (t == typeof(Uri)) return new Uri(text, UriKind.RelativeOrAbsolute);
            if (t.IsAssignableFrom(typeof(List<string>))) return text.Split(',').Select(x => x.Trim()).ToList();
            if (t == typeof(RowDefinitionCollection) || t == typeof(ColumnDefinitionCollection))
            {
                var lengths = text.Split(',').Select(GridLength.Parse);
                if (t == typeof(RowDefinitionCollection)) { var rc = new RowDefinitionCollection(); rc.AddRange(lengths.Select(l => new RowDefinition { Height = l })); return rc; }
                var cc = new ColumnDefinitionCollection(); cc.AddRange(lengths.Select(l => new ColumnDefinition { Width = l })); return cc;
            }
            var tc = TypeDescriptor.GetConverter(t);
            if (tc.CanConvertFrom(typeof(string)) && tc.GetType() != typeof(TypeConverter)) return tc.ConvertFrom(null, CultureInfo.InvariantCulture, text);
            var op = t.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(x => x.Name == "op_Implicit" && x.ReturnType == t && x.GetParameters()[0].ParameterType == typeof(string));
            if (op != null) return op.Invoke(null, new object[] { s });
            var named = StaticMember(t, text);
            if (named != null && t.IsInstanceOfType(named)) return named;
            throw new XamlParseException($"Cannot convert \"{s}\" to {t.Name}");
        }

        // AbsoluteLayout.LayoutBounds の AutoSize は -1
        static double[] Numbers(string s, bool autoSize) => s.Split(',').Select(x => x.Trim())
            .Select(x => autoSize && x == "AutoSize" ? -1 : double.Parse(x, CultureInfo.InvariantCulture)).ToArray();

        static Color ParseColor(string s)
        {
            if (!s.StartsWith("#") && typeof(Colors).GetField(s, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase) is FieldInfo f)
                return (Color)f.GetValue(null);
            return Color.Parse(s);
        }

        static object StaticMember(Type t, string name)
        {
            const BindingFlags F = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.FlattenHierarchy;
            var f = t.GetField(name, F);
            if (f != null) return f.GetValue(null);
            var p = t.GetProperty(name, F);
            return p?.GetValue(null);
        }

        // "IsEnabled" は Style / Trigger の TargetType 上で、"Shell.TitleColor" はその型の上で探す
        BindableProperty ResolveBindableProperty(string s, XElement e)
        {
            int dot = s.LastIndexOf('.');
            Type owner = dot > 0 ? ResolveTypeName(s.Substring(0, dot), e)
                : _parents.AsEnumerable().Reverse().Select(p => p is Style st ? st.TargetType : p is TriggerBase tb ? tb.TargetType : null).FirstOrDefault(x => x != null);
            var name = s.Substring(dot + 1);
            var f = owner?.GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
            return f?.GetValue(null) as BindableProperty ?? throw new XamlParseException($"No bindable property {s} on {owner?.Name}");
        }

        // ---- マークアップ拡張 ----
        internal sealed class Markup
        {
            public string Name;
            public List<string> Positional = new List<string>();
            public List<KeyValuePair<string, string>> Named = new List<KeyValuePair<string, string>>();
            public string Arg(string name, int pos = -1)
                => Named.Where(kv => kv.Key == name).Select(kv => kv.Value).FirstOrDefault() ?? (pos >= 0 && pos < Positional.Count ? Positional[pos] : null);
        }

        internal static Markup ParseMarkup(string s)
        {
            s = s.Trim();
            if (!s.StartsWith("{") || !s.EndsWith("}")) throw new XamlParseException($"Bad markup extension {s}");
            var body = s.Substring(1, s.Length - 2).Trim();
            int i = 0;
            while (i < body.Length && !char.IsWhiteSpace(body[i]) && body[i] != ',') i++;
            var m = new Markup { Name = body.Substring(0, i) };
            foreach (var part in Split(body.Substring(i), ','))
            {
                var p = part.Trim();
                if (p.Length == 0) continue;
                int eq = IndexAtTop(p, '=');
                if (eq > 0 && p.Substring(0, eq).Trim().All(c => char.IsLetterOrDigit(c) || c == '_' || c == '.' || c == ':'))
                    m.Named.Add(new KeyValuePair<string, string>(p.Substring(0, eq).Trim(), Unquote(p.Substring(eq + 1).Trim())));
                else m.Positional.Add(Unquote(p));
            }
            return m;
        }

        static IEnumerable<string> Split(string s, char sep)
        {
            int start = 0, depth = 0; char q = '\0';
            for (int i = 0; i < s.Length; i++)
            {
                var c = s[i];
                if (q != '\0') { if (c == q) q = '\0'; continue; }
                if (c == '\'' || c == '"') q = c;
                else if (c == '{') depth++;
                else if (c == '}') depth--;
                else if (c == sep && depth == 0) { yield return s.Substring(start, i - start); start = i + 1; }
            }
            yield return s.Substring(start);
        }

        static int IndexAtTop(string s, char ch)
        {
            int depth = 0; char q = '\0';
            for (int i = 0; i < s.Length; i++)
            {
                var c = s[i];
                if (q != '\0') { if (c == q) q = '\0'; continue; }
                if (c == '\'' || c == '"') q = c;
                else if (c == '{') depth++;
                else if (c == '}') depth--;
                else if (c == ch && depth == 0) return i;
            }
            return -1;
        }

        static string Unquote(string s) => s.Length >= 2 && (s[0] == '\'' || s[0] == '"') && s[^1] == s[0] ? s.Substring(1, s.Length - 2) : s;

        object Arg(string raw, Type t, XElement e)
        {
            if (raw == null) return null;
            if (raw.StartsWith("{") && !raw.StartsWith("{}")) { var v = Evaluate(ParseMarkup(raw), e, t); return v is BindingBase ? v : Convert(v, t, e); }
            return ConvertString(raw, t, e);
        }

        object Evaluate(Markup m, XElement e, Type target)
        {
            int c = m.Name.IndexOf(':');
            var ns = c < 0 ? e.GetDefaultNamespace() : e.GetNamespaceOfPrefix(m.Name.Substring(0, c));
            var local = m.Name.Substring(c + 1);
            if (ns == XamlLoader.X)
                switch (local)
                {
                    case "Static":
                        var member = m.Arg("Member", 0);
                        int dot = member.LastIndexOf('.');
                        var owner = ResolveTypeName(member.Substring(0, dot), e);
                        var name = member.Substring(dot + 1);
                        return StaticMember(owner, name) ?? (owner.GetField(name) != null || owner.GetProperty(name) != null ? null
                            : throw new XamlParseException($"No static member {member}"));
                    case "Reference": return FindName(m.Arg("Name", 0));
                    case "Type": return ResolveTypeName(m.Arg("TypeName", 0), e);
                    case "Null": return null;
                }
            if (ns == XamlLoader.M)
                switch (local)
                {
                    case "Binding":
                        var b = new Binding(m.Arg("Path", 0) ?? Binding.SelfPath);
                        foreach (var kv in m.Named)
                            switch (kv.Key)
                            {
                                case "Path": break;
                                case "Mode": b.Mode = (BindingMode)Arg(kv.Value, typeof(BindingMode), e); break;
                                case "Source": b.Source = Arg(kv.Value, typeof(object), e); break;
                                case "Converter": b.Converter = (IValueConverter)Arg(kv.Value, typeof(IValueConverter), e); break;
                                case "ConverterParameter": b.ConverterParameter = Arg(kv.Value, typeof(object), e); break;
                                case "StringFormat": b.StringFormat = kv.Value; break;
                                case "FallbackValue": b.FallbackValue = Arg(kv.Value, target, e); break;
                                case "TargetNullValue": b.TargetNullValue = Arg(kv.Value, target, e); break;
                                // Any Binding property not listed above throws here, for example
                                // UpdateSourceEventName, which MAUI's Binding extension accepts.
                                default: throw new XamlParseException($"Binding.{kv.Key} is not supported");
                            }
                        return b;
                    case "StaticResource":
                    // DynamicResource is looked up once here, just like StaticResource, so the
                    // value never follows later changes to the dictionary, unlike MAUI, which
                    // keeps it linked to the resource key.
                    case "DynamicResource":
                        return Lookup(m.Arg("Key", 0));
                    case "OnPlatform":
                        // OnPlatform always takes the Android value, falling back to Default,
                        // whatever the running platform; MAUI picks the value for the current
                        // platform.
                        var pv = m.Arg("Android") ?? m.Arg("Default");
                        return pv == null ? NoValue : Arg(pv, target, e);
                    case "OnIdiom":
                        // OnIdiom always takes the Phone value, falling back to Default; MAUI
                        // picks the value for the current device idiom.
                        var iv = m.Arg("Phone") ?? m.Arg("Default");
                        return iv == null ? NoValue : Arg(iv, target, e);
                    case "DataTemplate":
                        return new DataTemplate(ResolveTypeName(m.Arg("TypeName", 0), e));
                }
            // アプリ側の拡張（例 {i18n:Translate KEY} → TranslateExtension(string)）
            var type = ResolveTypeName(m.Name, e, true) ?? throw new XamlParseException($"Unknown markup extension {m.Name}");
            var ctor = type.GetConstructors().FirstOrDefault(x => x.GetParameters().Length == m.Positional.Count)
                ?? throw new XamlParseException($"{type.Name} has no constructor with {m.Positional.Count} arguments");
            var obj = ctor.Invoke(ctor.GetParameters().Select((p, i) => Arg(m.Positional[i], p.ParameterType, e)).ToArray());
            foreach (var kv in m.Named)
            {
                var pi = FindProperty(type, kv.Key) ?? throw new XamlParseException($"No property {kv.Key} on {type.Name}");
                pi.SetValue(obj, Arg(kv.Value, pi.PropertyType, e));
            }
            return obj is IMarkupExtension me ? me.ProvideValue(Services.Instance) : obj;
        }

        object FindName(string name)
        {
            for (var c = this; c != null; c = c._outer)
                if (c.Scope.FindByName(name) is object o) return o;
            if (_final) throw new XamlParseException($"x:Reference {name} not found");
            throw new PendingReference();
        }

        object Lookup(string key)
        {
            for (int i = _parents.Count - 1; i >= 0; i--)
            {
                var p = _parents[i];
                var rd = p as ResourceDictionary ?? (p is VisualElement ve ? ve.ResourcesOrNull : p is Application a ? a.ResourcesOrNull : null);
                if (rd != null && rd.TryGetValue(key, out var v)) return v;
            }
            if (Application.Current?.ResourcesOrNull is ResourceDictionary app && app.TryGetValue(key, out var av)) return av;
            throw new XamlParseException($"StaticResource not found for key {key}");
        }

        sealed class Services : IServiceProvider
        {
            public static readonly Services Instance = new Services();
            /// <summary>
            /// This provider returns null for every service, so an app extension's ProvideValue
            /// gets no target object, target property or type resolver. MAUI hands markup
            /// extensions a provider that offers such services.
            /// </summary>
            public object GetService(Type serviceType) => null;
        }
    }
}
