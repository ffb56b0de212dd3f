// Stand-in for the .NET MAUI run-time XAML loader (Microsoft.Maui.Controls.Xaml): reads the XAML that the build step
// (Microsoft.Maui.Controls.targets) embedded for a class and builds its element tree on the headless stand-in.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Microsoft.Maui.Controls.Internals;

namespace Microsoft.Maui.Controls.Xaml
{
    // 生成された partial クラスに付く：埋め込み XAML のリソース名
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class XamlFilePathAttribute : Attribute
    {
        /// <summary>
        /// In this stub, the path is used directly as the manifest resource name when the XAML is
        /// read, whereas MAUI finds the embedded XAML for a type through XamlResourceIdAttribute.
        /// </summary>
        public XamlFilePathAttribute(string filePath) { FilePath = filePath; }
        public string FilePath { get; }
    }

    public class XamlParseException : Exception
    {
        /// <summary>
        /// In this stub, the source location is put into the message text as file(line,position),
        /// unlike MAUI's XamlParseException, which also carries it as an IXmlLineInfo.
        /// </summary>
        public XamlParseException(string message, Exception inner = null) : base(message, inner) { }
        internal bool Located;
    }

    public static class XamlLoader
    {
        internal const string X = "http://schemas.microsoft.com/winfx/2009/xaml", M = "http://schemas.microsoft.com/dotnet/2021/maui";
        static readonly ConcurrentDictionary<Type, XElement> _cache = new ConcurrentDictionary<Type, XElement>();

        public static void Load(object view, Type callingType)
        {
            var root = _cache.GetOrAdd(callingType, Read);
            var ctx = new XamlContext(view, callingType.Assembly, (string)root.Annotation<string>());
            if (view is BindableObject b) NameScope.SetNameScope(b, ctx.Scope);
            if (root.Attribute(XName.Get("Name", XamlLoader.X)) is XAttribute n) ctx.Scope.RegisterName(n.Value, view);
            ctx.Run(() => ctx.Fill(view, root));
        }

        static XElement Read(Type type)
        {
            var asm = type.Assembly;
            var name = type.GetCustomAttribute<XamlFilePathAttribute>()?.FilePath;
            using var s = name == null ? null : asm.GetManifestResourceStream(name);
            if (s == null) throw new XamlParseException($"No embedded XAML for {type.FullName}");
            var root = XDocument.Load(s, LoadOptions.SetLineInfo).Root;
            root.AddAnnotation(name);
            return root;
        }
    }

    // 1 回の読み込み（ページ 1 枚、または DataTemplate の中身 1 つ）の状態
    sealed partial class XamlContext
    {
        static readonly object NoValue = new object();
        readonly object _root;
        readonly Assembly _asm;
        readonly string _file;
        readonly XamlContext _outer;
        internal readonly INameScope Scope = new NameScope();
        readonly List<object> _parents;
        readonly List<Action> _deferred = new List<Action>();

        internal XamlContext(object root, Assembly asm, string file, XamlContext outer = null, List<object> parents = null)
        {
            _root = root; _asm = asm; _file = file; _outer = outer; _parents = parents ?? new List<object>();
        }

        internal void Run(Action a)
        {
            a();
            _final = true;
            foreach (var d in _deferred.ToList()) d();
        }

        XamlParseException Error(XObject at, string msg, Exception inner = null)
        {
            if (inner is XamlParseException { Located: true } located) return located;
            if (inner is TargetInvocationException tie && tie.InnerException != null) inner = tie.InnerException;
            var li = (IXmlLineInfo)at;
            return new XamlParseException($"{_file}({li?.LineNumber},{li?.LinePosition}): {msg}{(inner != null ? ": " + inner.Message : "")}", inner) { Located = true };
        }

        static bool Skip(XNamespace ns) => ns != XNamespace.None && ns != XamlLoader.M && ns != XamlLoader.X && !ns.NamespaceName.StartsWith("clr-namespace:");

        // ---- 要素の生成 ----
        internal object Create(XElement e)
        {
            var ns = e.Name.NamespaceName;
            var local = e.Name.LocalName;
            try
            {
                if (ns == XamlLoader.X)
                    return ConvertString(e.Value, XType(local), e);
                if (ns == XamlLoader.M && local == "OnPlatform") return CreateOnPlatform(e);
                if (ns == XamlLoader.M && local == "DataTemplate") return CreateTemplate(e);
                var type = ResolveElementType(e);
                if (type == typeof(StyleSheets.StyleSheet)) return StyleSheets.StyleSheet.FromString(e.Value);
                object obj;
                if (!e.HasElements && !e.HasAttributesExceptDirectives() && e.Value.Trim().Length > 0 && type.GetCustomAttribute<ContentPropertyAttribute>(true) == null)
                    obj = ConvertString(e.Value.Trim(), type, e);
                else obj = Construct(type, e);
                var name = (string)e.Attribute(XName.Get("Name", XamlLoader.X));
                if (name != null) Scope.RegisterName(name, obj);
                Fill(obj, e);
                return obj;
            }
            catch (Exception ex) { throw Error(e, $"<{local}>", ex); }
        }

        /// <summary>
        /// Only these x: primitive names map to their own types here; other language primitives
        /// such as x:TimeSpan or x:Uri fall back to object in this stub, unlike MAUI, which maps
        /// them to their types.
        /// </summary>
        static Type XType(string local) => local switch
        {
            "String" => typeof(string), "Double" => typeof(double), "Int32" => typeof(int), "Boolean" => typeof(bool),
            "Single" => typeof(float), "Int64" => typeof(long), "Decimal" => typeof(decimal), "Char" => typeof(char), _ => typeof(object),
        };

        // 引数付きコンストラクター：属性名と引数名が合うもの (Style(TargetType), Trigger(TargetType), ListView(CachingStrategy))
        object Construct(Type type, XElement e)
        {
            var plain = e.Attributes().Where(a => a.Name.Namespace == XNamespace.None && !a.Name.LocalName.Contains('.')).ToDictionary(a => a.Name.LocalName, StringComparer.OrdinalIgnoreCase);
            var ctors = type.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (e.Element(XName.Get("Arguments", XamlLoader.X)) is XElement xa)
            {
                var given = xa.Elements().Select(Create).ToArray();
                var ctor = ctors.FirstOrDefault(c => c.GetParameters().Length == given.Length)
                    ?? throw new XamlParseException($"No constructor on {type.Name} for x:Arguments");
                return ctor.Invoke(ctor.GetParameters().Select((p, i) => Convert(given[i], p.ParameterType, xa)).ToArray());
            }
            var best = ctors.Where(c => c.GetParameters().Length > 0 && c.GetParameters().All(p => plain.ContainsKey(p.Name)))
                .OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
            var def = ctors.FirstOrDefault(c => c.GetParameters().Length == 0);
            if (best != null && (def == null || best.GetParameters().Any(p => !HasSetter(type, p.Name))))
            {
                _consumed[e] = new HashSet<string>(best.GetParameters().Select(p => p.Name), StringComparer.OrdinalIgnoreCase);
                return best.Invoke(best.GetParameters().Select(p => Value(plain[p.Name].Value, p.ParameterType, e, null)).ToArray());
            }
            if (def != null) return def.Invoke(null);
            if (type.IsValueType) return Activator.CreateInstance(type);
            throw new XamlParseException($"No usable constructor on {type.FullName}");
        }
        readonly Dictionary<XElement, HashSet<string>> _consumed = new Dictionary<XElement, HashSet<string>>();

        static bool HasSetter(Type t, string name)
            => t.GetProperties().Any(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase) && p.GetSetMethod(false) != null);

        // OnPlatform<T>: Android の値を使う。MAUI の実行時ローダーと同じく、どの On の中身も作って x:Name を登録する
        object CreateOnPlatform(XElement e)
        {
            var t = TypeArgs(e).FirstOrDefault() ?? typeof(object);
            object result = NoValue;
            foreach (var on in e.Elements(XName.Get("On", XamlLoader.M)))
            {
                var android = ((string)on.Attribute("Platform") ?? "").Split(',').Any(p => p.Trim() == Device.Android);
                var va = on.Attribute("Value");
                var child = on.Elements().FirstOrDefault();
                var v = child != null ? Convert(Create(child), t, child) : null;
                if (!android || result != NoValue) continue;
                result = va != null ? Value(va.Value, t, on, null) : child != null ? v : ConvertString(on.Value.Trim(), t, on);
            }
            var d = e.Attribute("Default");
            return result != NoValue || d == null ? result : Value(d.Value, t, e, null);
        }

        // DataTemplate の中身は使う時に毎回作る（名前空間は中身ごと、リソースは外側をたどる）
        object CreateTemplate(XElement e)
        {
            var content = e.Elements().FirstOrDefault(c => !c.Name.LocalName.Contains('.'));
            var parents = _parents.ToList();
            var tpl = content == null ? new DataTemplate() : new DataTemplate(() =>
            {
                var c = new XamlContext(_root, _asm, _file, this, parents.ToList());
                object o = null;
                c.Run(() =>
                {
                    o = c.Create(content);
                    if (o is BindableObject b && NameScope.GetNameScope(b) == null) NameScope.SetNameScope(b, c.Scope);
                });
                return o;
            });
            var name = (string)e.Attribute(XName.Get("Name", XamlLoader.X));
            if (name != null) Scope.RegisterName(name, tpl);
            return tpl;
        }

        // ---- 属性と子要素を obj に当てる ----
        internal void Fill(object obj, XElement e)
        {
            _parents.Add(obj);
            try
            {
                foreach (var pe in e.Elements().Where(c => c.Name.LocalName.EndsWith(".Resources"))) PropertyElement(obj, pe);
                _consumed.TryGetValue(e, out var used);
                // Setter / Trigger: Property を先に決めてから Value を変換する
                var attrs = e.Attributes().OrderBy(a => a.Name.LocalName == "Value" ? 1 : 0);
                foreach (var a in attrs)
                {
                    if (a.IsNamespaceDeclaration || a.Name.Namespace == XamlLoader.X || Skip(a.Name.Namespace)) continue;
                    if (used != null && a.Name.Namespace == XNamespace.None && used.Contains(a.Name.LocalName)) continue;
                    try { Attribute(obj, e, a); }
                    catch (Exception ex) { throw Error(a, $"{a.Name.LocalName}=\"{a.Value}\"", ex); }
                }
                bool content = false;
                foreach (var c in e.Elements())
                {
                    if (Skip(c.Name.Namespace) || c.Name == XName.Get("Arguments", XamlLoader.X)) continue;
                    if (c.Name.LocalName.Contains('.'))
                    {
                        if (!c.Name.LocalName.EndsWith(".Resources")) PropertyElement(obj, c);
                        continue;
                    }
                    content = true;
                    var child = Create(c);
                    if (child == NoValue) continue;
                    try { AddContent(obj, child, c); }
                    catch (Exception ex) { throw Error(c, $"adding <{c.Name.LocalName}> to {obj.GetType().Name}", ex); }
                }
                if (!content && !e.HasElements && e.Value.Trim().Length > 0 && ContentMember(obj) is Member m)
                    Assign(obj, m, e.Value.Trim(), e);
            }
            finally { _parents.RemoveAt(_parents.Count - 1); }
        }

        void Attribute(object obj, XElement e, XAttribute a)
        {
            var name = a.Name.LocalName;
            Type owner = null;
            int dot = name.LastIndexOf('.');
            if (dot > 0)
            {
                var ns = a.Name.Namespace == XNamespace.None ? e.GetDefaultNamespace() : a.Name.Namespace;
                owner = ResolveType(ns.NamespaceName, name.Substring(0, dot), e, false);
                // Platform-specific attached properties whose owner type cannot be resolved are
                // dropped without effect in this stub, where MAUI applies them on the matching
                // platform.
                if (owner == null && ns.NamespaceName.Contains("PlatformConfiguration")) return; // 未対応の platform-specific は無視
                if (owner == null) throw new XamlParseException($"Unknown type {name.Substring(0, dot)}");
                name = name.Substring(dot + 1);
            }
            var m = Resolve(obj, owner, name) ?? throw new XamlParseException($"No property {name} on {(owner ?? obj.GetType()).Name}");
            if (m.Event != null) { Hook(obj, m.Event, a.Value); return; }
            SetFromString(obj, m, a.Value, e);
        }

        void SetFromString(object obj, Member m, string s, XElement e)
        {
            object v;
            try { v = Value(s, m.Type, e, m, obj); }
            catch (PendingReference) { _deferred.Add(() => SetFromString(obj, m, s, e)); return; }
            if (v != NoValue) Assign(obj, m, v, e);
        }

        void PropertyElement(object obj, XElement pe)
        {
            var local = pe.Name.LocalName;
            int dot = local.LastIndexOf('.');
            var owner = ResolveType(pe.Name.NamespaceName, local.Substring(0, dot), pe, false);
            if (owner == null && pe.Name.NamespaceName.Contains("PlatformConfiguration")) return;
            if (owner == null) throw Error(pe, $"Unknown type {local.Substring(0, dot)}");
            var name = local.Substring(dot + 1);
            if (owner.IsInstanceOfType(obj)) owner = null;
            var m = Resolve(obj, owner, name) ?? throw Error(pe, $"No property {name} on {obj.GetType().Name}");
            var children = pe.Elements().Where(c => !Skip(c.Name.Namespace)).ToList();
            try
            {
                if (children.Count == 0)
                {
                    if (pe.Value.Trim().Length > 0) Assign(obj, m, ConvertString(pe.Value.Trim(), m.Type, pe, m), pe);
                    return;
                }
                var current = m.Property?.CanRead == true ? m.Property.GetValue(obj) : null;
                // リソースは 1 つずつ足す（後のリソースが前のものを StaticResource で参照する）
                if (current is ResourceDictionary rd && !(children.Count == 1 && children[0].Name.LocalName == "ResourceDictionary" && m.Property.CanWrite))
                {
                    foreach (var c in children) { var v = Create(c); if (v != NoValue) AddResource(rd, v, c); }
                    return;
                }
                var values = children.Select(Create).Where(v => v != NoValue).ToList();
                if (values.Count == 0) return;
                if (values.Count == 1 && (m.Type.IsInstanceOfType(values[0]) || current == null || !IsCollection(current)))
                {
                    Assign(obj, m, values[0], pe);
                    return;
                }
                if (current == null || !IsCollection(current)) throw new XamlParseException($"{name} takes one value");
                foreach (var v in values) AddTo(current, v);
            }
            catch (Exception ex) { throw Error(pe, local, ex); }
        }

        void AddContent(object obj, object child, XElement c)
        {
            if (obj is ResourceDictionary rd) { AddResource(rd, child, c); return; }
            var m = ContentMember(obj);
            if (m != null)
            {
                var current = m.Property?.CanRead == true ? m.Property.GetValue(obj) : null;
                if (current != null && IsCollection(current) && !m.Type.IsInstanceOfType(child)) AddTo(current, child);
                else Assign(obj, m, child, c);
                return;
            }
            if (IsCollection(obj)) { AddTo(obj, child); return; }
            throw new XamlParseException($"{obj.GetType().Name} has no content property");
        }

        void AddResource(ResourceDictionary rd, object value, XElement at)
        {
            var key = (string)at.Attribute(XName.Get("Key", XamlLoader.X));
            if (key != null) rd[key] = value;
            else if (value is Style s) rd.Add(s);
            else if (value is ResourceDictionary merged) rd.Add(merged);
            else if (value is StyleSheets.StyleSheet sheet) rd.Add(sheet);
            else throw Error(at, "Resource without x:Key");
        }

        static Member ContentMember(object obj)
        {
            var cp = obj.GetType().GetCustomAttribute<ContentPropertyAttribute>(true);
            return cp == null ? null : Resolve(obj, null, cp.Name);
        }

        static bool IsCollection(object o) => o is not string && (o is IList || CollectionType(o.GetType()) != null);

        static Type CollectionType(Type t) => t.GetInterfaces().Concat(new[] { t })
            .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ICollection<>))?.GetGenericArguments()[0];

        void AddTo(object coll, object item)
        {
            var et = CollectionType(coll.GetType());
            if (et != null)
            {
                var v = Convert(item, et, null);
                typeof(ICollection<>).MakeGenericType(et).GetMethod("Add").Invoke(coll, new[] { v });
            }
            else ((IList)coll).Add(item);
        }

        // ---- メンバー ----
        internal sealed class Member
        {
            public BindableProperty Bindable;
            public PropertyInfo Property;
            public EventInfo Event;
            public MethodInfo AttachedSetter;
            public Type Type;
            public string Name;
        }

        static Member Resolve(object obj, Type owner, string name)
        {
            var type = owner ?? obj.GetType();
            var m = new Member { Name = name };
            var f = type.GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
            if (f?.FieldType == typeof(BindableProperty) && obj is BindableObject) m.Bindable = (BindableProperty)f.GetValue(null);
            if (owner == null || owner.IsInstanceOfType(obj))
            {
                m.Property = FindProperty(obj.GetType(), name);
                for (var t = obj.GetType(); t != null && m.Event == null && m.Property == null; t = t.BaseType)
                    m.Event = t.GetEvent(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            }
            if (owner != null && m.Bindable == null && m.Property == null)
                m.AttachedSetter = owner.GetMethod("Set" + name, BindingFlags.Public | BindingFlags.Static);
            m.Type = m.Property?.PropertyType ?? m.Bindable?.ReturnType ?? m.AttachedSetter?.GetParameters()[1].ParameterType;
            return m.Type == null && m.Event == null ? null : m;
        }

        static PropertyInfo FindProperty(Type t, string name)
        {
            for (; t != null; t = t.BaseType)
            {
                var p = t.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetIndexParameters().Length == 0);
                if (p != null) return p;
            }
            return null;
        }

        void Assign(object obj, Member m, object value, XObject at)
        {
            if (value is BindingBase binding && !typeof(BindingBase).IsAssignableFrom(m.Type))
            {
                if (m.Bindable == null || obj is not BindableObject bo) throw new XamlParseException($"{m.Name} is not bindable");
                bo.SetBinding(m.Bindable, binding);
                return;
            }
            if (value is string s && m.Type != typeof(string) && m.Type != typeof(object)) value = ConvertString(s, m.Type, at as XElement ?? (at as XAttribute)?.Parent, m);
            else value = Convert(value, m.Type, at);
            if (m.Bindable != null) { ((BindableObject)obj).SetValue(m.Bindable, value); return; }
            var set = m.Property?.GetSetMethod(true);
            if (set != null) { set.Invoke(obj, new[] { value }); return; }
            if (m.AttachedSetter != null) { m.AttachedSetter.Invoke(null, new[] { obj, value }); return; }
            var current = m.Property?.GetValue(obj);
            if (current != null && IsCollection(current) && value is IEnumerable items && value is not string)
            {
                foreach (var i in items) AddTo(current, i);
                return;
            }
            throw new XamlParseException($"{m.Name} is read-only");
        }

        // XAML の名前 (Clicked="OnX") → ルート（コードビハインド）のメソッド
        void Hook(object obj, EventInfo ev, string handler)
        {
            Delegate d = null;
            for (var t = _root.GetType(); t != null && d == null; t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly).Where(x => x.Name == handler))
                    if ((d = Delegate.CreateDelegate(ev.EventHandlerType, _root, mi, false)) != null) break;
            if (d == null) throw new XamlParseException($"No method {handler} on {_root.GetType().Name} for event {ev.Name}");
            ev.GetAddMethod(true).Invoke(obj, new object[] { d });
        }

        // ---- 型 ----
        Type ResolveElementType(XElement e)
        {
            var args = TypeArgs(e).ToArray();
            var t = ResolveType(e.Name.NamespaceName, e.Name.LocalName + (args.Length > 0 ? "`" + args.Length : ""), e, false)
                ?? throw new XamlParseException($"Unknown element {e.Name.LocalName} ({e.Name.NamespaceName})");
            return args.Length > 0 ? t.MakeGenericType(args) : t;
        }

        IEnumerable<Type> TypeArgs(XElement e)
        {
            var ta = (string)e.Attribute(XName.Get("TypeArguments", XamlLoader.X));
            return ta == null ? Enumerable.Empty<Type>() : ta.Split(',').Select(s => ResolveTypeName(s.Trim(), e));
        }

        // "prefix:Name" / "Name" → Type
        internal Type ResolveTypeName(string qname, XElement scope, bool extension = false)
        {
            int i = qname.IndexOf(':');
            var ns = i < 0 ? scope.GetDefaultNamespace() : scope.GetNamespaceOfPrefix(qname.Substring(0, i));
            if (ns == null) throw new XamlParseException($"Unknown prefix in {qname}");
            var name = qname.Substring(i + 1);
            if (ns == XamlLoader.X) return XType(name);
            return (extension ? ResolveType(ns.NamespaceName, name + "Extension", scope, false) : null)
                ?? ResolveType(ns.NamespaceName, name, scope, !extension)
                ?? (extension ? null : throw new XamlParseException($"Unknown type {qname}"));
        }

        /// <summary>
        /// The MAUI XML namespace resolves only against this fixed list of CLR namespaces in this
        /// stub, whereas MAUI builds that mapping from XmlnsDefinition attributes on its
        /// assemblies, so a type outside the list is not found here.
        /// </summary>
        static readonly string[] MauiNamespaces = { "Microsoft.Maui.Controls", "Microsoft.Maui.Controls.Shapes", "Microsoft.Maui", "Microsoft.Maui.Graphics", "Microsoft.Maui.Controls.StyleSheets", "Microsoft.Maui.Layouts" };
        static readonly ConcurrentDictionary<string, Type> _types = new ConcurrentDictionary<string, Type>();

        Type ResolveType(string xmlns, string name, XElement at, bool throwIfMissing)
        {
            var key = xmlns + "|" + name;
            if (_types.TryGetValue(key, out var hit)) return hit;
            string[] namespaces; string asmName = null;
            if (xmlns == XamlLoader.M) namespaces = MauiNamespaces;
            else if (xmlns.StartsWith("clr-namespace:"))
            {
                var parts = xmlns.Substring(14).Split(';');
                namespaces = new[] { parts[0].Trim() };
                asmName = parts.Skip(1).Select(p => p.Trim()).FirstOrDefault(p => p.StartsWith("assembly="))?.Substring(9);
            }
            else return throwIfMissing ? throw new XamlParseException($"Unknown xmlns {xmlns}") : null;
            var asms = new List<Assembly> { _asm, typeof(XamlLoader).Assembly, typeof(Microsoft.Maui.Graphics.Color).Assembly };
            if (asmName != null) try { asms.Insert(0, Assembly.Load(asmName)); } catch (Exception) { }
            asms.AddRange(AppDomain.CurrentDomain.GetAssemblies());
            // 入れ子の型 (Type.Nested) は '+' で
            var clrName = name.Replace('.', '+');
            var t = namespaces.SelectMany(ns => asms.Select(a => a.GetType(ns + "." + clrName))).FirstOrDefault(x => x != null);
            _types[key] = t;
            if (t == null && throwIfMissing) throw new XamlParseException($"Unknown type {name} in {xmlns}");
            return t;
        }

        internal sealed class PendingReference : Exception { }
    }

    static class XElementExtensions
    {
        internal static bool HasAttributesExceptDirectives(this XElement e)
            => e.Attributes().Any(a => !a.IsNamespaceDeclaration && a.Name.Namespace != XamlLoader.X);
    }
}
