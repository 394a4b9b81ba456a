// Stand-in for the Silverlight 2 runtime's XAML loading (Application.LoadComponent): builds the
// tree of a .xaml embedded in the component's assembly, with the component as its root.
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Xml.Linq;

namespace System.Windows
{
    internal static class XamlReader
    {
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        private static readonly Dictionary<string, Type> known = typeof(XamlReader).Assembly.GetExportedTypes().ToDictionary(t => t.Name);

        // resourceLocator: /Assembly;component/Path.xaml, embedded as Assembly.Path.xaml
        internal static void Load(object component, Uri resourceLocator)
        {
            string uri = resourceLocator.OriginalString;
            int split = uri.IndexOf(";component/", StringComparison.Ordinal);
            string resource = uri.Substring(1, split - 1) + "." + uri.Substring(split + 11).Replace('/', '.');
            Assembly assembly = component.GetType().Assembly;
            using (Stream stream = assembly.GetManifestResourceStream(resource))
            {
                Fill(component, XElement.Load(stream), component);
            }
        }

        private static void Fill(object target, XElement element, object root)
        {
            foreach (XAttribute attribute in element.Attributes())
            {
                string name = attribute.Name.LocalName;
                if (attribute.IsNamespaceDeclaration || attribute.Name == X + "Class") continue;
                if (attribute.Name == X + "Name")
                {
                    ((FrameworkElement)root).names[attribute.Value] = target;
                    if (target is FrameworkElement) ((FrameworkElement)target).Name = attribute.Value;
                    continue;
                }
                // Owner.Property: Storyboard's targets are kept; what is not modelled (Canvas.Left) is skipped.
                int dot = name.IndexOf('.');
                if (dot > 0)
                {
                    Type owner;
                    MethodInfo set = known.TryGetValue(name.Substring(0, dot), out owner) ? owner.GetMethod("Set" + name.Substring(dot + 1)) : null;
                    if (set != null) set.Invoke(null, new object[] { target, attribute.Value });
                    continue;
                }
                EventInfo handler = target.GetType().GetEvent(name);
                if (handler != null)
                {
                    handler.AddEventHandler(target, Delegate.CreateDelegate(handler.EventHandlerType, root, attribute.Value));
                    continue;
                }
                PropertyInfo property = target.GetType().GetProperty(name);
                // An attribute matching no event or property is skipped silently here, whereas
                // Silverlight's parser fails with a XamlParseException.
                if (property != null)
                {
                    // A markup extension such as {StaticResource ...} is taken as plain text here,
                    // not resolved as Silverlight does.
                    property.SetValue(target, property.PropertyType.IsAssignableFrom(typeof(string))
                        ? attribute.Value
                        : TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(attribute.Value));
                }
            }
            foreach (XElement child in element.Elements())
            {
                // A property element (UserControl.Resources) only holds named resources.
                if (child.Name.LocalName.Contains('.'))
                {
                    foreach (XElement resource in child.Elements()) Create(resource, root);
                    continue;
                }
                object created = Create(child, root);
                if (target is Panel) ((Panel)target).Children.Add((UIElement)created);
                else if (target is Storyboard) ((Storyboard)target).Children.Add((DoubleAnimation)created);
                else ((UserControl)target).Content = (UIElement)created;
            }
        }

        private static object Create(XElement element, object root)
        {
            string ns = element.Name.NamespaceName;
            Type type = ns.StartsWith("clr-namespace:", StringComparison.Ordinal)
                ? root.GetType().Assembly.GetType(ns.Substring(14) + "." + element.Name.LocalName, true)
                : known[element.Name.LocalName];
            object created = Activator.CreateInstance(type);
            if (created is Storyboard) ((Storyboard)created).NameScope = (FrameworkElement)root;
            Fill(created, element, root);
            return created;
        }
    }
}
