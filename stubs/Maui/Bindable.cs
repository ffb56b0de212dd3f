// Stand-in for .NET MAUI (bindable properties, bindings, commands): headless, keeps values and bindings, draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Microsoft.Maui.Dispatching;

namespace Microsoft.Maui.Controls
{
    public enum BindingMode { Default, TwoWay, OneWay, OneWayToSource, OneTime }

    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    public sealed class BindableProperty
    {
        public delegate bool ValidateValueDelegate(BindableObject bindable, object value);
        public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate void BindingPropertyChangingDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate object CoerceValueDelegate(BindableObject bindable, object value);
        public delegate object CreateDefaultValueDelegate(BindableObject bindable);

        public static readonly object UnsetValue = new object();
        public string PropertyName { get; private set; }
        public Type ReturnType { get; private set; }
        public Type DeclaringType { get; private set; }
        public object DefaultValue { get; private set; }
        public BindingMode DefaultBindingMode { get; private set; }
        public bool IsReadOnly { get; private set; }
        internal ValidateValueDelegate Validate;
        internal BindingPropertyChangedDelegate Changed;
        internal BindingPropertyChangingDelegate Changing;
        internal CoerceValueDelegate Coerce;
        internal CreateDefaultValueDelegate DefaultCreator;

        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
        {
            // A default that cannot be converted to returnType quietly becomes null, because
            // ConvertTo runs here without throwOnFail. MAUI rejects such a mismatched default with
            // an ArgumentException.
            if (defaultValue == null && returnType.IsValueType) defaultValue = Activator.CreateInstance(returnType);
            else if (defaultValue != null && !returnType.IsInstanceOfType(defaultValue)) defaultValue = BindableObject.ConvertTo(defaultValue, returnType);
            return new BindableProperty
            {
                PropertyName = propertyName, ReturnType = returnType, DeclaringType = declaringType, DefaultValue = defaultValue,
                DefaultBindingMode = defaultBindingMode == BindingMode.Default ? BindingMode.OneWay : defaultBindingMode,
                Validate = validateValue, Changed = propertyChanged, Changing = propertyChanging, Coerce = coerceValue, DefaultCreator = defaultValueCreator,
            };
        }

        public static BindableProperty CreateAttached(string propertyName, Type returnType, Type declaringType, object defaultValue,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
            => Create(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue, propertyChanged, propertyChanging, coerceValue, defaultValueCreator);

        public override string ToString() => DeclaringType?.Name + "." + PropertyName;
    }

    public abstract class BindableObject : INotifyPropertyChanged
    {
        class Slot { public object Value; public bool IsSet; public bool FromStyle; public BindingExpression Binding; }
        readonly Dictionary<BindableProperty, Slot> _slots = new Dictionary<BindableProperty, Slot>();
        object _inheritedContext;

        public static readonly BindableProperty BindingContextProperty = BindableProperty.Create(nameof(BindingContext), typeof(object), typeof(BindableObject),
            propertyChanged: (b, o, n) => b.BindingContextChangedCore());

        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangingEventHandler PropertyChanging;
        public event EventHandler BindingContextChanged;

        public object BindingContext { get => GetValue(BindingContextProperty); set => SetValue(BindingContextProperty, value); }
        public IDispatcher Dispatcher => Microsoft.Maui.Dispatching.Dispatcher.GetForCurrentThread();

        Slot GetSlot(BindableProperty p, bool create)
        {
            if (!_slots.TryGetValue(p, out var s) && create) _slots[p] = s = new Slot();
            return s;
        }

        public object GetValue(BindableProperty property)
        {
            var s = GetSlot(property, false);
            if (s != null && s.IsSet) return s.Value;
            // A value from DefaultCreator is stored and marked as set. As a result, IsSet reports
            // true after the first read, and a later ClearValue discards the created value. In
            // MAUI, a value made by defaultValueCreator does not count as set.
            if (property.DefaultCreator != null)
            {
                s = GetSlot(property, true);
                s.Value = property.DefaultCreator(this); s.IsSet = true;
                return s.Value;
            }
            return property.DefaultValue;
        }

        public bool IsSet(BindableProperty property) => GetSlot(property, false)?.IsSet == true;

        public void SetValue(BindableProperty property, object value)
        {
            var s = GetSlot(property, false);
            if (s?.Binding != null && s.Binding.Mode is BindingMode.OneWay or BindingMode.OneTime && property != BindingContextProperty) RemoveBinding(property);
            SetValueCore(property, value, false, true);
        }

        public void ClearValue(BindableProperty property)
        {
            var s = GetSlot(property, false);
            if (s == null || !s.IsSet) return;
            var old = s.Value;
            s.IsSet = false; s.FromStyle = false; s.Value = null;
            var now = GetValue(property);
            // Clearing raises only the propertyChanged delegate and PropertyChanged, and only when
            // the visible value changes. MAUI also raises PropertyChanging and the
            // propertyChanging delegate before the change. A binding on the property is left in
            // place.
            if (!Equals(old, now)) RaiseChanged(property, old, now);
        }

        internal void SetValueFromStyle(BindableProperty property, object value)
        {
            var s = GetSlot(property, false);
            if (s != null && s.IsSet && !s.FromStyle) return;
            SetValueCore(property, value, true, false);
        }

        internal void SetValueCore(BindableProperty property, object value, bool fromStyle, bool pushToSource)
        {
            value = value == BindableProperty.UnsetValue ? property.DefaultValue : ConvertTo(value, property.ReturnType, true);
            if (property.Validate != null && !property.Validate(this, value))
                throw new ArgumentException($"Value is an invalid value for {property.PropertyName}", nameof(value));
            if (property.Coerce != null) value = property.Coerce(this, value);
            var s = GetSlot(property, true);
            var old = GetValue(property);
            s.FromStyle = fromStyle;
            if (s.IsSet && Equals(old, value)) return;
            property.Changing?.Invoke(this, old, value);
            OnPropertyChanging(property.PropertyName);
            s.Value = value; s.IsSet = true;
            if (property == BindingContextProperty && s.Binding == null) _explicitContext = true;
            if (!Equals(old, value)) RaiseChanged(property, old, value);
            if (pushToSource && s.Binding != null) s.Binding.PushToSource(value);
        }

        void RaiseChanged(BindableProperty property, object old, object value)
        {
            property.Changed?.Invoke(this, old, value);
            OnPropertyChanged(property.PropertyName);
        }

        bool _explicitContext;
        internal void SetInheritedBindingContext(object context)
        {
            _inheritedContext = context;
            var s = GetSlot(BindingContextProperty, false);
            if (s?.Binding != null) { s.Binding.Apply(); return; }
            if (_explicitContext) return;
            SetValueCore(BindingContextProperty, context, false, false);
            _explicitContext = false;
        }

        public static void SetInheritedBindingContext(BindableObject bindable, object value) => bindable.SetInheritedBindingContext(value);

        void BindingContextChangedCore()
        {
            foreach (var kv in _slots.ToList())
                if (kv.Key != BindingContextProperty && kv.Value.Binding != null && kv.Value.Binding.Binding.Source == null) kv.Value.Binding.Apply();
            PropagateBindingContext(BindingContext);
            OnBindingContextChanged();
        }

        internal virtual void PropagateBindingContext(object context) { }

        protected virtual void OnBindingContextChanged() => BindingContextChanged?.Invoke(this, EventArgs.Empty);

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        protected virtual void OnPropertyChanging([CallerMemberName] string propertyName = null)
            => PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));

        public void SetBinding(BindableProperty targetProperty, BindingBase binding)
        {
            RemoveBinding(targetProperty);
            // Only Binding is accepted. Any other BindingBase, such as a MultiBinding or a typed
            // binding, throws NotSupportedException here, whereas MAUI applies it.
            var b = binding as Binding ?? throw new NotSupportedException(binding?.GetType().Name);
            var expr = new BindingExpression(this, targetProperty, b);
            GetSlot(targetProperty, true).Binding = expr;
            expr.Apply();
        }

        public void RemoveBinding(BindableProperty property)
        {
            var s = GetSlot(property, false);
            if (s?.Binding == null) return;
            s.Binding.Detach();
            s.Binding = null;
        }

        internal BindingBase GetBinding(BindableProperty property) => GetSlot(property, false)?.Binding?.Binding;

        internal object BindingSourceFor(BindableProperty property) => property == BindingContextProperty ? _inheritedContext : BindingContext;

        public void ApplyBindings() { foreach (var s in _slots.Values.ToList()) s.Binding?.Apply(); }

        // 値の型変換（string→double、int→double、enum、暗黙変換、TypeConverter）
        public static object ConvertTo(object value, Type type, bool throwOnFail = false)
        {
            if (type == null || type == typeof(object)) return value;
            var nt = Nullable.GetUnderlyingType(type);
            if (value == null) return type.IsValueType && nt == null ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value)) return value;
            type = nt ?? type;
            try
            {
                if (type.IsEnum)
                    return value is string es ? Enum.Parse(type, es.Trim(), true) : Enum.ToObject(type, value);
                if (type == typeof(string)) return string.Format(CultureInfo.InvariantCulture, "{0}", value);
                var op = FindImplicit(type, value.GetType());
                if (op != null) return op.Invoke(null, new[] { value });
                var tc = TypeDescriptor.GetConverter(type);
                if (tc.CanConvertFrom(value.GetType())) return tc.ConvertFrom(null, CultureInfo.InvariantCulture, value);
                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
                    return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
                if (value is string str && type == typeof(Type)) return Type.GetType(str);
            }
            catch (Exception) when (!throwOnFail) { return null; }
            catch (Exception e) { throw new ArgumentException($"Cannot convert {value} to {type}", e); }
            if (throwOnFail) throw new ArgumentException($"Cannot convert {value.GetType()} to {type}");
            return null;
        }

        static MethodInfo FindImplicit(Type to, Type from)
        {
            foreach (var t in new[] { to, from })
                foreach (var m in t.GetMethods(BindingFlags.Public | BindingFlags.Static))
                    if (m.Name == "op_Implicit" && m.ReturnType == to && m.GetParameters()[0].ParameterType.IsAssignableFrom(from)) return m;
            return null;
        }
    }

    public static class BindableObjectExtensions
    {
        public static void SetBinding(this BindableObject self, BindableProperty targetProperty, string path, BindingMode mode = BindingMode.Default,
            IValueConverter converter = null, string stringFormat = null)
            => self.SetBinding(targetProperty, new Binding(path, mode, converter, stringFormat: stringFormat));
    }

    public abstract class BindingBase
    {
        public BindingMode Mode { get; set; }
        public string StringFormat { get; set; }
        public object FallbackValue { get; set; }
        public object TargetNullValue { get; set; }
    }

    public sealed class Binding : BindingBase
    {
        public const string SelfPath = ".";
        public Binding() { }
        public Binding(string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null, object converterParameter = null,
            string stringFormat = null, object source = null)
        { Path = path; Mode = mode; Converter = converter; ConverterParameter = converterParameter; StringFormat = stringFormat; Source = source; }
        public string Path { get; set; } = SelfPath;
        public object Source { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
    }

    // バインディングの実体：パスをたどり、途中の INotifyPropertyChanged を購読する
    sealed class BindingExpression
    {
        readonly BindableObject _target;
        readonly BindableProperty _property;
        internal readonly Binding Binding;
        readonly List<(INotifyPropertyChanged src, PropertyChangedEventHandler h)> _subs = new();
        readonly (string name, string index)[] _parts;
        bool _applying;

        public BindingExpression(BindableObject target, BindableProperty property, Binding binding)
        {
            _target = target; _property = property; Binding = binding;
            _parts = Parse(binding.Path);
        }

        public BindingMode Mode => Binding.Mode == BindingMode.Default ? _property.DefaultBindingMode : Binding.Mode;

        static (string, string)[] Parse(string path)
        {
            var list = new List<(string, string)>();
            foreach (var raw in (path ?? Binding.SelfPath).Trim().Split('.'))
            {
                var p = raw.Trim();
                if (p.Length == 0) continue;
                int i = p.IndexOf('[');
                if (i < 0) { list.Add((p, null)); continue; }
                if (i > 0) list.Add((p.Substring(0, i), null));
                list.Add((null, p.Substring(i + 1, p.LastIndexOf(']') - i - 1)));
            }
            return list.ToArray();
        }

        public void Detach()
        {
            foreach (var (src, h) in _subs) src.PropertyChanged -= h;
            _subs.Clear();
        }

        object Source => Binding.Source ?? _target.BindingSourceFor(_property);

        public void Apply()
        {
            Detach();
            var mode = Mode;
            var obj = Source;
            if (obj == null) return;
            bool ok = true;
            for (int i = 0; i < _parts.Length; i++)
            {
                if (obj == null) { ok = false; break; }
                if (mode != BindingMode.OneTime) Subscribe(obj, _parts[i]);
                if (!TryGet(obj, _parts[i], out obj)) { ok = false; break; }
            }
            if (mode == BindingMode.OneWayToSource) { if (ok || _parts.Length > 0) PushToSource(_target.GetValue(_property)); return; }
            object value = ok ? obj : Binding.FallbackValue ?? _property.DefaultValue;
            if (ok)
            {
                if (value == null && Binding.TargetNullValue != null) value = Binding.TargetNullValue;
                if (Binding.Converter != null) value = Binding.Converter.Convert(value, _property.ReturnType, Binding.ConverterParameter, CultureInfo.CurrentUICulture);
                if (Binding.StringFormat != null) value = string.Format(Binding.StringFormat, value);
            }
            if (value == BindableProperty.UnsetValue) value = _property.DefaultValue;
            var conv = BindableObject.ConvertTo(value, _property.ReturnType);
            if (value != null && conv == null) return;
            _applying = true;
            try { _target.SetValueCore(_property, conv, false, false); }
            finally { _applying = false; }
        }

        void Subscribe(object obj, (string name, string index) part)
        {
            if (obj is not INotifyPropertyChanged npc) return;
            PropertyChangedEventHandler h = (s, e) =>
            {
                var n = e.PropertyName;
                bool hit = string.IsNullOrEmpty(n) || (part.name != null ? n == part.name
                    : n == "Item[]" || n == "Item" || n == "Item[" + part.index + "]" || n == part.index);
                if (hit) Apply();
            };
            npc.PropertyChanged += h;
            _subs.Add((npc, h));
        }

        static bool TryGet(object obj, (string name, string index) part, out object value)
        {
            value = null;
            var t = obj.GetType();
            if (part.name != null)
            {
                var pi = FindProperty(t, part.name);
                if (pi != null) { value = pi.GetValue(obj); return true; }
                var fi = t.GetField(part.name, BindingFlags.Public | BindingFlags.Instance);
                if (fi != null) { value = fi.GetValue(obj); return true; }
                return false;
            }
            var idx = FindIndexer(t, part.index, out var key);
            if (idx != null)
            {
                try { value = idx.GetValue(obj, new[] { key }); return true; } catch (TargetInvocationException) { return false; }
            }
            if (obj is IList list && int.TryParse(part.index, out var n)) { if (n < list.Count) { value = list[n]; return true; } return false; }
            if (obj is IDictionary d) { value = d.Contains(part.index) ? d[part.index] : null; return true; }
            return false;
        }

        internal static PropertyInfo FindProperty(Type t, string name)
        {
            for (; t != null; t = t.BaseType)
            {
                var pi = t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(p => p.Name == name && p.GetIndexParameters().Length == 0);
                if (pi != null) return pi;
            }
            return null;
        }

        static PropertyInfo FindIndexer(Type t, string index, out object key)
        {
            key = index;
            foreach (var pi in t.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var ps = pi.GetIndexParameters();
                if (ps.Length != 1) continue;
                if (ps[0].ParameterType == typeof(string)) { key = index; return pi; }
                if (ps[0].ParameterType == typeof(int) && int.TryParse(index, out var n)) { key = n; return pi; }
            }
            return null;
        }

        public void PushToSource(object value)
        {
            var mode = Mode;
            if (_applying || !(mode == BindingMode.TwoWay || mode == BindingMode.OneWayToSource) || _parts.Length == 0) return;
            var obj = Source;
            for (int i = 0; i < _parts.Length - 1 && obj != null; i++)
                if (!TryGet(obj, _parts[i], out obj)) return;
            if (obj == null) return;
            var last = _parts[^1];
            if (last.name == null) return;
            var pi = FindProperty(obj.GetType(), last.name);
            if (pi == null || !pi.CanWrite) return;
            if (Binding.Converter != null) value = Binding.Converter.ConvertBack(value, pi.PropertyType, Binding.ConverterParameter, CultureInfo.CurrentUICulture);
            var conv = BindableObject.ConvertTo(value, pi.PropertyType);
            if (value != null && conv == null) return;
            if (!Equals(pi.GetValue(obj), conv)) pi.SetValue(obj, conv);
        }
    }

    public class Command : ICommand
    {
        readonly Action<object> _execute;
        readonly Func<object, bool> _canExecute;
        public Command(Action execute) : this(o => execute()) { }
        public Command(Action execute, Func<bool> canExecute) : this(o => execute(), o => canExecute()) { }
        /// <summary>
        /// No argument check is made, so a null execute is stored and fails only when Execute runs.
        /// MAUI throws ArgumentNullException in the constructor instead.
        /// </summary>
        public Command(Action<object> execute, Func<object, bool> canExecute = null) { _execute = execute; _canExecute = canExecute; }
        public event EventHandler CanExecuteChanged;
        public bool CanExecute(object parameter) => _canExecute?.Invoke(parameter) ?? true;
        public void Execute(object parameter) => _execute(parameter);
        public void ChangeCanExecute() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    public sealed class Command<T> : Command
    {
        public Command(Action<T> execute) : base(o => execute(Cast(o))) { }
        public Command(Action<T> execute, Func<T, bool> canExecute) : base(o => execute(Cast(o)), o => canExecute(Cast(o))) { }
        /// <summary>
        /// The parameter is passed through ConvertTo, so the string "5" reaches a
        /// Command&lt;int&gt; as 5. MAUI converts nothing: it runs execute only when the parameter
        /// already is a T, and CanExecute returns false for any other parameter.
        /// </summary>
        static T Cast(object o) => (T)BindableObject.ConvertTo(o, typeof(T));
    }
}

namespace Microsoft.Maui.Controls.Xaml
{
    public interface IMarkupExtension { object ProvideValue(IServiceProvider serviceProvider); }
    public interface IMarkupExtension<out T> : IMarkupExtension { new T ProvideValue(IServiceProvider serviceProvider); }
    public enum XamlCompilationOptions { Skip = 1, Compile = 2 }
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions) { XamlCompilationOptions = xamlCompilationOptions; }
        public XamlCompilationOptions XamlCompilationOptions { get; set; }
    }
}
