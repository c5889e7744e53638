// Stand-in for Xamarin.Forms.Xaml's run-time loader: builds the element tree of a page or view from its embedded .xaml.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    public static class Extensions
    {
        public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType)
        {
            var text = XamlLoader.ReadResource(callingType);
            new XamlLoader(view).Load(XDocument.Parse(text, LoadOptions.SetLineInfo).Root);
            return view;
        }

        public static TXaml LoadFromXaml<TXaml>(this TXaml view, string xaml)
        {
            new XamlLoader(view).Load(XDocument.Parse(xaml).Root);
            return view;
        }
    }

    internal sealed class XamlLoader
    {
        internal const string Forms = "http://xamarin.com/schemas/2014/forms";
        internal const string X = "http://schemas.microsoft.com/winfx/2009/xaml";
        const string X2006 = "http://schemas.microsoft.com/winfx/2006/xaml";
        static readonly string[] Ignored = { "http://xamarin.com/schemas/2014/forms/design", "http://schemas.openxmlformats.org/markup-compatibility/2006", "http://www.w3.org/2000/xmlns/" };

        readonly object root;
        XamlLoader outer;
        readonly List<Action> afterLoad = new List<Action>();
        readonly Stack<ResourceDictionary> resourceScopes = new Stack<ResourceDictionary>();
        INameScope scope = new NameScope();

        public XamlLoader(object root) { this.root = root; }

        internal static string ReadResource(Type type)
        {
            var attr = type.Assembly.GetCustomAttributes<XamlResourceIdAttribute>().FirstOrDefault(a => a.Type == type)
                ?? throw new XamlParseException("No XAML resource for " + type.FullName);
            using (var stream = type.Assembly.GetManifestResourceStream(attr.ResourceId) ?? throw new XamlParseException("Missing embedded XAML " + attr.ResourceId))
            using (var reader = new StreamReader(stream))
                return reader.ReadToEnd();
        }

        public void Load(XElement element)
        {
            if (root is BindableObject b) NameScope.SetNameScope(b, scope);
            Fill(root, element);
            foreach (var action in afterLoad) action();
        }

        // ---- types ----

        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

        internal static Type ResolveType(XNamespace ns, string name)
        {
            var key = ns.NamespaceName + "|" + name;
            lock (typeCache)
            {
                if (typeCache.TryGetValue(key, out var cached)) return cached;
                var type = FindType(ns.NamespaceName, name) ?? FindType(ns.NamespaceName, name + "Extension") ?? FindType(ns.NamespaceName, name + "`1");
                typeCache[key] = type;
                return type;
            }
        }

        static Type FindType(string uri, string name)
        {
            string clrNs;
            if (uri == Forms) clrNs = "Xamarin.Forms";
            else if (uri == X || uri == X2006) return XType(name);
            else if (uri == "http://xamarin.com/schemas/2020/toolkit") clrNs = "Xamarin.CommunityToolkit.UI.Views";
            else if (uri == "http://rotorgames.com") return FindInAssemblies("Rg.Plugins.Popup.Pages." + name) ?? FindInAssemblies("Rg.Plugins.Popup.Animations." + name);
            else if (uri.StartsWith("clr-namespace:")) clrNs = uri.Substring(14).Split(';')[0];
            else return null;
            return FindInAssemblies(clrNs + "." + name) ?? (clrNs == "Xamarin.Forms" ? FindInAssemblies("Xamarin.Forms.Xaml." + name) : null);
        }

        static Type XType(string name)
        {
            switch (name)
            {
                case "String": return typeof(string);
                case "Double": return typeof(double);
                case "Int32": return typeof(int);
                case "Boolean": return typeof(bool);
                case "Single": return typeof(float);
                case "Object": return typeof(object);
                default: return FindInAssemblies("Xamarin.Forms.Xaml." + name + "Extension");
            }
        }

        static Type FindInAssemblies(string fullName)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic) continue;
                var t = assembly.GetType(fullName);
                if (t != null) return t;
            }
            return null;
        }

        Type ResolvePrefixed(XElement context, string prefixed)
        {
            var parts = prefixed.Trim().Split(':');
            var ns = parts.Length == 2 ? context.GetNamespaceOfPrefix(parts[0]) : context.GetDefaultNamespace();
            var name = parts[parts.Length - 1];
            return ResolveType(ns, name) ?? throw new XamlParseException($"Type {prefixed} not found");
        }

        // ---- elements ----

        object Create(XElement element, Type targetType = null)
        {
            var ns = element.Name.Namespace;
            var name = element.Name.LocalName;
            if ((ns == X || ns == X2006) && name == "Null") return null;
            var type = ResolveType(ns, name) ?? throw new XamlParseException($"Type {element.Name} not found");
            var typeArgs = (string)element.Attribute(XName.Get("TypeArguments", X));
            if (type.IsGenericTypeDefinition || (typeArgs != null && !type.IsGenericType))
            {
                if (!type.IsGenericTypeDefinition) type = FindInAssemblies(type.FullName + "`1") ?? type;
                if (type.IsGenericTypeDefinition) type = type.MakeGenericType(typeArgs.Split(',').Select(a => ResolvePrefixed(element, a)).ToArray());
            }

            if (type == typeof(string) || type.IsPrimitive || type.IsValueType || TypeConversion.GetConverter(type) != null && !element.HasElements && !element.Attributes().Any(a => !a.IsNamespaceDeclaration && a.Name.Namespace != X))
            {
                if (type != typeof(string) && !type.IsValueType && string.IsNullOrWhiteSpace(element.Value) && type.GetConstructor(Type.EmptyTypes) != null) { }
                else return TypeConversion.ConvertTo(element.Value.Trim(), type);
            }

            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(OnPlatform<>)) return OnPlatformElement(element, type.GetGenericArguments()[0]);

            object instance;
            if (type == typeof(Style) || typeof(TriggerBase).IsAssignableFrom(type))
            {
                var tt = (string)element.Attribute("TargetType");
                instance = Activator.CreateInstance(type, tt == null ? typeof(BindableObject) : ResolvePrefixed(element, tt));
            }
            else if (typeof(DataTemplate).IsAssignableFrom(type) && type == typeof(DataTemplate))
            {
                var template = new DataTemplate();
                var content = element.Elements().FirstOrDefault();
                var outerScopes = resourceScopes.Reverse().ToList();
                if (content != null)
                    template.LoadTemplate = () =>
                    {
                        var loader = new XamlLoader(root) { outer = this };
                        foreach (var r in outerScopes) loader.resourceScopes.Push(r);
                        var made = loader.Create(content);
                        if (made is BindableObject mb) NameScope.SetNameScope(mb, loader.scope);
                        foreach (var action in loader.afterLoad) action();
                        return made;
                    };
                return template;
            }
            else
            {
                instance = Activator.CreateInstance(type);
            }
            Fill(instance, element);
            if (instance is IMarkupExtension ext && !(instance is BindableObject)) return ext.ProvideValue(new Provider(instance, null));
            if (instance is BindingBase) return instance;
            return instance;
        }

        object OnPlatformElement(XElement element, Type valueType)
        {
            object result = null, fallback = null;
            foreach (var on in element.Elements().Where(e => e.Name.LocalName == "On"))
            {
                var platforms = ((string)on.Attribute("Platform") ?? "").Split(',').Select(p => p.Trim());
                // Only the Value attribute of each On is read, so an On that gives its value as
                // element content adds nothing here; Xamarin.Forms also accepts that content form,
                // since Value is On's content property.
                var value = (string)on.Attribute("Value");
                if (platforms.Contains(Device.RuntimePlatform)) result = TypeConversion.ConvertTo(value, valueType);
            }
            var def = (string)element.Attribute("Default");
            if (def != null) fallback = TypeConversion.ConvertTo(def, valueType);
            return result ?? fallback ?? (valueType.IsValueType ? Activator.CreateInstance(valueType) : null);
        }

        void Fill(object instance, XElement element)
        {
            try
            {
                FillCore(instance, element);
            }
            catch (Exception e) when (!(e is XamlParseException))
            {
                var line = ((System.Xml.IXmlLineInfo)element).LineNumber;
                throw new XamlParseException($"line {line}: <{element.Name.LocalName}>: {e.Message}", e);
            }
        }

        void FillCore(object instance, XElement element)
        {
            var pushed = false;
            // resources first, so the element's own attributes can use them
            foreach (var child in element.Elements().Where(e => e.Name.LocalName.EndsWith(".Resources")).ToList())
            {
                var dict = (instance as VisualElement)?.Resources ?? (instance as Application)?.Resources ?? instance.GetType().GetProperty("Resources")?.GetValue(instance) as ResourceDictionary;
                if (dict == null) continue;
                if (!pushed) { resourceScopes.Push(dict); pushed = true; }
                AddToDictionary(dict, child.Elements());
            }
            if (instance is ResourceDictionary own && !pushed) { resourceScopes.Push(own); pushed = true; }

            try
            {
                var name = (string)element.Attribute(XName.Get("Name", X)) ?? (string)element.Attribute(XName.Get("Name", X2006));
                if (name != null)
                {
                    scope.RegisterName(name, instance);
                    if (instance is Element el && el.StyleId == null) el.StyleId = name;
                }

                foreach (var attr in element.Attributes())
                {
                    if (attr.IsNamespaceDeclaration || attr.Name.Namespace == X || attr.Name.Namespace == X2006 || Ignored.Contains(attr.Name.NamespaceName)) continue;
                    if ((instance is Style || instance is TriggerBase) && attr.Name.LocalName == "TargetType") continue;
                    SetMember(instance, element, attr.Name, attr.Value, null);
                }

                var contentChildren = new List<XElement>();
                foreach (var child in element.Elements())
                {
                    if (Ignored.Contains(child.Name.NamespaceName)) continue;
                    if (child.Name.LocalName.Contains("."))
                    {
                        if (child.Name.LocalName.EndsWith(".Resources")) continue;
                        var memberName = XName.Get(child.Name.LocalName, child.Name.NamespaceName);
                        SetPropertyElement(instance, element, child, memberName);
                    }
                    else contentChildren.Add(child);
                }
                if (contentChildren.Count > 0) SetContent(instance, element, contentChildren);
                else if (!element.HasElements && !string.IsNullOrWhiteSpace(element.Value) && ContentPropertyName(instance.GetType()) is string cp)
                    SetMember(instance, element, XName.Get(cp), element.Value.Trim(), null);
            }
            finally
            {
                if (pushed) resourceScopes.Pop();
            }
        }

        void AddToDictionary(ResourceDictionary dict, IEnumerable<XElement> children)
        {
            foreach (var item in children)
            {
                if (item.Name.LocalName == "ResourceDictionary" && item.Name.Namespace == Forms && item.Attribute(XName.Get("Key", X)) == null)
                {
                    // Source is read but not loaded, so only the inline children are merged into
                    // dict; Xamarin.Forms loads the dictionary that Source names.
                    var source = (string)item.Attribute("Source");
                    AddToDictionary(dict, item.Elements());
                    continue;
                }
                var key = (string)item.Attribute(XName.Get("Key", X));
                var value = Create(item);
                if (key != null) dict.Add(key, value);
                else if (value is Style style) dict.Add(style);
                else if (value is ResourceDictionary merged) dict.Add(merged);
            }
        }

        /// <summary>The most derived public property of that name (a `new` property hides its base's).</summary>
        internal static PropertyInfo FindProperty(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var p = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (p != null) return p;
            }
            return null;
        }

        static string ContentPropertyName(Type type)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var attr = t.GetCustomAttribute<ContentPropertyAttribute>(false);
                if (attr != null) return attr.Name;
            }
            return null;
        }

        void SetContent(object instance, XElement element, List<XElement> children)
        {
            if (instance is ResourceDictionary dict) { AddToDictionary(dict, children); return; }
            var cp = ContentPropertyName(instance.GetType());
            if (cp == null)
            {
                if (instance is IList list) { foreach (var c in children) list.Add(Create(c)); return; }
                throw new XamlParseException($"{instance.GetType().Name} has no content property");
            }
            var prop = FindProperty(instance.GetType(), cp);
            AssignChildren(instance, element, prop, children);
        }

        void AssignChildren(object instance, XElement element, PropertyInfo prop, List<XElement> children)
        {
            var targetType = (instance as Style)?.TargetType ?? (instance as TriggerBase)?.TargetType;
            var current = prop?.GetValue(instance);
            var isCollection = current is IList || current != null && current.GetType().GetInterfaces().Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ICollection<>));
            if (prop != null && isCollection && !(current is string) && (children.Count > 1 || prop.SetMethod == null || !prop.SetMethod.IsPublic || !IsAssignable(prop.PropertyType, children[0])))
            {
                foreach (var c in children) AddToCollection(current, CreateWithTarget(c, targetType));
                return;
            }
            if (children.Count == 1)
            {
                var value = CreateWithTarget(children[0], targetType);
                if (isCollection && !(value is IList) && !prop.PropertyType.IsInstanceOfType(value)) AddToCollection(current, value);
                else SetMemberValue(instance, prop.Name, value);
                return;
            }
            throw new XamlParseException($"{instance.GetType().Name}.{prop?.Name} cannot take {children.Count} children");
        }

        static bool IsAssignable(Type propertyType, XElement e)
        {
            var type = ResolveType(e.Name.Namespace, e.Name.LocalName);
            return type != null && propertyType.IsAssignableFrom(type);
        }

        static void AddToCollection(object collection, object value)
        {
            if (collection is IList list) { list.Add(value); return; }
            var iface = collection.GetType().GetInterfaces().First(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ICollection<>)
                && (value == null || i.GetGenericArguments()[0].IsInstanceOfType(value)));
            iface.GetMethod("Add").Invoke(collection, new[] { value });
        }

        object CreateWithTarget(XElement child, Type targetType)
        {
            if (targetType != null && (child.Name.LocalName == "Setter" || child.Name.LocalName == "Trigger") && child.Name.Namespace == Forms)
                return CreateSetterLike(child, targetType);
            return Create(child);
        }

        object CreateSetterLike(XElement element, Type targetType)
        {
            if (element.Name.LocalName == "Trigger")
            {
                var tt = (string)element.Attribute("TargetType");
                var trigger = new Trigger(tt == null ? targetType : ResolvePrefixed(element, tt));
                var bp = ResolveProperty(element, trigger.TargetType, (string)element.Attribute("Property"));
                trigger.Property = bp;
                trigger.Value = ConvertForProperty(bp, (string)element.Attribute("Value"), element);
                foreach (var s in element.Elements()) trigger.Setters.Add((Setter)CreateSetterLike(s, trigger.TargetType));
                return trigger;
            }
            var setter = new Setter();
            var property = ResolveProperty(element, targetType, (string)element.Attribute("Property"));
            setter.Property = property;
            var valueAttr = element.Attribute("Value");
            if (valueAttr != null) setter.Value = ConvertForProperty(property, valueAttr.Value, element);
            else
            {
                var valueElement = element.Elements().FirstOrDefault(e => e.Name.LocalName == "Setter.Value")?.Elements().FirstOrDefault() ?? element.Elements().FirstOrDefault();
                if (valueElement != null) setter.Value = TypeConversion.ConvertTo(Create(valueElement), property?.ReturnType);
            }
            return setter;
        }

        object ConvertForProperty(BindableProperty bp, string value, XElement context)
        {
            if (value == null) return null;
            if (IsMarkup(value))
            {
                var v = EvaluateMarkup(value, context, null, bp);
                return v is string s && bp != null ? ConvertString(s, bp.ReturnType, null) : v;
            }
            return bp == null ? value : ConvertString(value, bp.ReturnType, PropertyConverter(bp));
        }

        static TypeConverter PropertyConverter(BindableProperty bp)
        {
            var prop = bp.DeclaringType.GetProperty(bp.PropertyName);
            var attr = prop?.GetCustomAttribute<TypeConverterAttribute>();
            return attr == null ? null : (TypeConverter)Activator.CreateInstance(attr.ConverterType);
        }

        BindableProperty ResolveProperty(XElement context, Type targetType, string name)
        {
            if (name == null) return null;
            var dot = name.LastIndexOf('.');
            if (dot > 0) return BindableProperty.Find(ResolvePrefixed(context, name.Substring(0, dot)), name.Substring(dot + 1));
            return BindableProperty.Find(targetType, name) ?? throw new XamlParseException($"No bindable property {name} on {targetType?.Name}");
        }

        void SetPropertyElement(object instance, XElement element, XElement child, XName memberName)
        {
            var local = memberName.LocalName;
            var dot = local.IndexOf('.');
            var ownerName = local.Substring(0, dot);
            var propName = local.Substring(dot + 1);
            var ownerType = ResolveType(memberName.Namespace, ownerName);
            var items = child.Elements().Where(e => !Ignored.Contains(e.Name.NamespaceName)).ToList();
            var prop = FindProperty(instance.GetType(), propName);
            if (prop != null && ownerType != null && ownerType.IsAssignableFrom(instance.GetType()))
            {
                if (items.Count == 0) { if (!string.IsNullOrWhiteSpace(child.Value)) SetMember(instance, element, XName.Get(propName), child.Value.Trim(), null); return; }
                AssignChildren(instance, element, prop, items);
                return;
            }
            // attached property in element form (NavigationPage.TitleView, ...)
            var bp = ownerType == null ? null : BindableProperty.Find(ownerType, propName);
            if (bp != null && instance is BindableObject b)
            {
                var value = items.Count == 1 ? Create(items[0]) : TypeConversion.ConvertTo(child.Value.Trim(), bp.ReturnType);
                ApplyValue(b, bp, value);
                return;
            }
            if (prop != null) { AssignChildren(instance, element, prop, items); return; }
            throw new XamlParseException($"Unknown property element {local} on {instance.GetType().Name}");
        }

        // ---- attributes ----

        void SetMember(object instance, XElement element, XName attrName, string value, object unused)
        {
            var local = attrName.LocalName;
            if (local.Contains("."))
            {
                var dot = local.LastIndexOf('.');
                var ns = attrName.Namespace == XNamespace.None ? element.GetDefaultNamespace() : attrName.Namespace;
                var ownerType = ResolveType(ns, local.Substring(0, dot));
                var bp = ownerType == null ? null : BindableProperty.Find(ownerType, local.Substring(dot + 1));
                if (bp == null)
                {
                    if (ownerType != null && ownerType.IsInstanceOfType(instance)) { SetMember(instance, element, XName.Get(local.Substring(dot + 1)), value, null); return; }
                    // Attached properties from a PlatformConfiguration namespace are dropped
                    // without error in this stub, whereas Xamarin.Forms applies these
                    // platform-specific values.
                    if (attrName.NamespaceName.Contains("PlatformConfiguration")) return;
                    throw new XamlParseException($"Unknown attached property {local}");
                }
                ApplyValue((BindableObject)instance, bp, IsMarkup(value) ? EvaluateMarkup(value, element, instance, bp) : ConvertString(value, bp.ReturnType, PropertyConverter(bp)));
                return;
            }

            var type = instance.GetType();
            var ev = type.GetEvent(local, BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
            if (ev != null)
            {
                var method = root.GetType().GetMethod(value, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy)
                    ?? throw new XamlParseException($"Handler {value} for {type.Name}.{local} not found on {root.GetType().Name}");
                ev.AddEventHandler(instance, Delegate.CreateDelegate(ev.EventHandlerType, root, method));
                return;
            }

            var bindable = instance is BindableObject ? BindableProperty.Find(type, local) : null;
            var prop = FindProperty(type, local);
            if (bindable == null && prop == null) throw new XamlParseException($"No property {local} on {type.Name}");

            object result;
            // A value that starts with the {} escape is not markup here and is converted with
            // those two characters still in it; Xamarin.Forms strips the escape and uses only the
            // text after it.
            if (IsMarkup(value)) result = EvaluateMarkup(value, element, instance, bindable);
            else
            {
                var converterAttr = prop?.GetCustomAttribute<TypeConverterAttribute>();
                var conv = converterAttr == null ? null : (TypeConverter)Activator.CreateInstance(converterAttr.ConverterType);
                var targetType = bindable?.ReturnType ?? prop.PropertyType;
                if (targetType == typeof(Type)) result = ResolvePrefixed(element, value);
                else if (targetType == typeof(BindableProperty)) result = ResolveProperty(element, (instance as Trigger)?.TargetType ?? type, value);
                else result = ConvertString(value, targetType, conv);
            }
            if (bindable != null) ApplyValue((BindableObject)instance, bindable, result);
            else SetMemberValue(instance, prop.Name, result);
        }

        static void SetMemberValue(object instance, string name, object value)
        {
            var prop = FindProperty(instance.GetType(), name);
            if (instance is BindableObject b && BindableProperty.Find(instance.GetType(), name) is BindableProperty bp) { ApplyValue(b, bp, value); return; }
            if (value is BindingBase && prop.PropertyType != typeof(BindingBase) && !typeof(BindingBase).IsAssignableFrom(prop.PropertyType))
                throw new XamlParseException($"Cannot bind {instance.GetType().Name}.{name}: it is not a bindable property");
            prop.SetValue(instance, TypeConversion.ConvertTo(value, prop.PropertyType));
        }

        static void ApplyValue(BindableObject target, BindableProperty bp, object value)
        {
            if (value is BindingBase binding) target.SetBinding(bp, binding);
            else if (value is DynamicResourceMarker dyn)
            {
                if (target is Element e) e.SetDynamicResource(bp, dyn.Key);
            }
            else target.SetValue(bp, value);
        }

        static object ConvertString(string value, Type type, TypeConverter converter)
        {
            if (converter != null) return converter.ConvertFromInvariantString(value);
            return TypeConversion.ConvertTo(value, type);
        }

        // ---- markup extensions ----

        static bool IsMarkup(string value) => value != null && value.StartsWith("{") && !value.StartsWith("{}");

        sealed class DynamicResourceMarker
        {
            public string Key;
        }

        /// <summary>x:Reference: the name in this file's scope, else in the scope of the file a template came from.</summary>
        sealed class ReferenceSource : IDeferredSource
        {
            public XamlLoader Loader;
            public string Name;

            public object Resolve(BindableObject target)
            {
                for (var loader = Loader; loader != null; loader = loader.outer)
                    if (loader.scope.FindByName(Name) is object found) return found;
                return null;
            }
        }

        object EvaluateMarkup(string text, XElement context, object target, BindableProperty property)
        {
            var pos = 0;
            return ParseExtension(text, ref pos, context, target, property);
        }

        object ParseExtension(string text, ref int pos, XElement context, object target, BindableProperty property)
        {
            pos++; // {
            SkipSpaces(text, ref pos);
            var nameStart = pos;
            while (pos < text.Length && !char.IsWhiteSpace(text[pos]) && text[pos] != '}' && text[pos] != ',') pos++;
            var extName = text.Substring(nameStart, pos - nameStart);
            var positional = new List<object>();
            var named = new Dictionary<string, object>();
            while (pos < text.Length)
            {
                SkipSpaces(text, ref pos);
                if (text[pos] == '}') { pos++; break; }
                if (text[pos] == ',') { pos++; continue; }
                var token = ReadValue(text, ref pos, context, target, property, out var isNested);
                SkipSpaces(text, ref pos);
                if (!isNested && pos < text.Length && text[pos] == '=')
                {
                    pos++;
                    SkipSpaces(text, ref pos);
                    var value = ReadValue(text, ref pos, context, target, property, out _);
                    named[((string)token).Trim()] = value;
                }
                else positional.Add(token is string s ? s.Trim() : token);
            }
            return Apply(extName, positional, named, context, target, property);
        }

        object ReadValue(string text, ref int pos, XElement context, object target, BindableProperty property, out bool nested)
        {
            nested = false;
            if (text[pos] == '{') { nested = true; return ParseExtension(text, ref pos, context, target, property); }
            if (text[pos] == '\'')
            {
                var end = text.IndexOf('\'', pos + 1);
                var s = text.Substring(pos + 1, end - pos - 1);
                pos = end + 1;
                return s;
            }
            var start = pos;
            var depth = 0;
            while (pos < text.Length && (depth > 0 || (text[pos] != ',' && text[pos] != '}' && text[pos] != '=')))
            {
                if (text[pos] == '{') depth++;
                if (text[pos] == '}') depth--;
                pos++;
            }
            return text.Substring(start, pos - start).Trim();
        }

        static void SkipSpaces(string text, ref int pos) { while (pos < text.Length && char.IsWhiteSpace(text[pos])) pos++; }

        object Apply(string extName, List<object> positional, Dictionary<string, object> named, XElement context, object target, BindableProperty property)
        {
            var prefixSplit = extName.Split(':');
            var local = prefixSplit[prefixSplit.Length - 1];
            var isX = prefixSplit.Length == 2 && (context.GetNamespaceOfPrefix(prefixSplit[0])?.NamespaceName == X || context.GetNamespaceOfPrefix(prefixSplit[0])?.NamespaceName == X2006);
            object Arg(string name, int index = -1) => named.TryGetValue(name, out var v) ? v : index >= 0 && index < positional.Count ? positional[index] : null;

            if (isX)
            {
                switch (local)
                {
                    case "Null": return null;
                    case "Type": return ResolvePrefixed(context, (string)Arg("TypeName", 0));
                    case "Static":
                        {
                            var member = (string)Arg("Member", 0);
                            var dot = member.LastIndexOf('.');
                            var type = ResolvePrefixed(context, member.Substring(0, dot));
                            var name = member.Substring(dot + 1);
                            var flags = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;
                            var p = type.GetProperty(name, flags);
                            if (p != null) return p.GetValue(null);
                            var f = type.GetField(name, flags) ?? throw new XamlParseException($"x:Static {member} not found");
                            return f.GetValue(null);
                        }
                    case "Reference":
                        {
                            var name = (string)Arg("Name", 0);
                            // This stub returns a deferred ReferenceSource that looks the name up
                            // only when it is resolved and gives null if the name is absent; in
                            // Xamarin.Forms, x:Reference gives the named object itself and throws
                            // XamlParseException when no such name exists.
                            return new ReferenceSource { Loader = this, Name = name };
                        }
                }
                throw new XamlParseException("Unknown markup extension x:" + local);
            }

            switch (local)
            {
                case "StaticResource":
                    {
                        var key = (string)Arg("Key", 0);
                        return LookupResource(key, target) ?? throw new XamlParseException($"StaticResource not found for key {key}");
                    }
                case "DynamicResource":
                    return new DynamicResourceMarker { Key = (string)Arg("Key", 0) };
                case "Binding":
                    {
                        var binding = new Binding((string)Arg("Path", 0) ?? ".");
                        if (Arg("Mode") is string mode) binding.Mode = (BindingMode)Enum.Parse(typeof(BindingMode), mode);
                        if (Arg("Converter") is IValueConverter converter) binding.Converter = converter;
                        if (named.ContainsKey("ConverterParameter")) binding.ConverterParameter = Arg("ConverterParameter");
                        if (Arg("StringFormat") is string format) binding.StringFormat = format;
                        if (named.ContainsKey("TargetNullValue")) binding.TargetNullValue = ValueFor(Arg("TargetNullValue"), property);
                        if (named.ContainsKey("FallbackValue")) binding.FallbackValue = ValueFor(Arg("FallbackValue"), property);
                        if (named.ContainsKey("Source")) binding.Source = Arg("Source");
                        return binding;
                    }
                case "TemplateBinding":
                    // In this stub TemplateBinding binds to the element itself; Xamarin.Forms
                    // binds it to the templated parent of the ControlTemplate.
                    return new Binding((string)Arg("Path", 0) ?? ".") { Source = RelativeBindingSource.Self };
                case "RelativeSource":
                    {
                        var ext = new RelativeSourceExtension { AncestorType = Arg("AncestorType") as Type };
                        if (Arg("Mode", 0) is string mode) ext.Mode = (RelativeBindingSourceMode)Enum.Parse(typeof(RelativeBindingSourceMode), mode);
                        if (Arg("AncestorLevel") is string level) ext.AncestorLevel = int.Parse(level);
                        return ext.ProvideValue(null);
                    }
                case "AppThemeBinding":
                    {
                        var dark = Application.Current?.RequestedTheme == OSAppTheme.Dark;
                        // The theme is read once at load, so the chosen value stays fixed; the
                        // Xamarin.Forms AppThemeBinding updates the property whenever the
                        // requested theme changes.
                        return ValueFor(dark && named.ContainsKey("Dark") ? Arg("Dark") : named.ContainsKey("Light") ? Arg("Light") : Arg("Default"), property);
                    }
                case "OnPlatform":
                    return ValueFor(named.ContainsKey(Device.RuntimePlatform) ? Arg(Device.RuntimePlatform) : Arg("Default"), property);
                case "OnIdiom":
                    {
                        var idiom = Device.Idiom.ToString();
                        return ValueFor(named.ContainsKey(idiom) ? Arg(idiom) : named.ContainsKey("Default") ? Arg("Default") : Arg("Phone"), property);
                    }
                case "ConstraintExpression":
                    // Only Constant is read, and a missing Constant gives 0; the Type, Property,
                    // Factor and ElementName arguments, which Xamarin.Forms uses to build relative
                    // constraints, are ignored, so every expression becomes a constant.
                    return Constraint.Constant(Arg("Constant") is string c ? double.Parse(c, System.Globalization.CultureInfo.InvariantCulture) : 0);
            }

            var extType = ResolveType(prefixSplit.Length == 2 ? context.GetNamespaceOfPrefix(prefixSplit[0]) : context.GetDefaultNamespace(), local);
            if (extType != null && typeof(IMarkupExtension).IsAssignableFrom(extType))
            {
                var ext = (IMarkupExtension)Activator.CreateInstance(extType);
                foreach (var pair in named) extType.GetProperty(pair.Key)?.SetValue(ext, TypeConversion.ConvertTo(pair.Value, extType.GetProperty(pair.Key).PropertyType));
                return ext.ProvideValue(new Provider(target, property));
            }
            throw new XamlParseException("Unknown markup extension " + extName);
        }

        static object ValueFor(object value, BindableProperty property)
        {
            if (value is string s && property != null) return ConvertString(s, property.ReturnType, PropertyConverter(property));
            return value;
        }

        object LookupResource(string key, object target)
        {
            foreach (var dict in resourceScopes)
                if (dict.TryGetValue(key, out var v)) return v;
            if (target is Element e && e.TryGetResource(key, out var found)) return found;
            if (root is Element r && r.TryGetResource(key, out var fromRoot)) return fromRoot;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var app)) return app;
            return null;
        }

        sealed class Provider : IServiceProvider, IProvideValueTarget
        {
            public Provider(object target, object property) { TargetObject = target; TargetProperty = property; }
            public object TargetObject { get; }
            public object TargetProperty { get; }
            /// <summary>
            /// Only IProvideValueTarget is served and every other service type gives null, whereas
            /// Xamarin.Forms also gives markup extensions services such as IXamlTypeResolver and
            /// IRootObjectProvider.
            /// </summary>
            public object GetService(Type serviceType) => serviceType == typeof(IProvideValueTarget) ? this : null;
        }
    }
}
