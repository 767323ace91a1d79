using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace Symenex.Ribbon.Common
{
    /// <summary>
    /// Reflection helpers for the pane: they work on type names, so that this assembly needs no
    /// reference to WPF, Windows Forms or the host's types.
    /// </summary>
    public static class Helpers
    {
        public enum ControlType
        {
            None,
            Form,
            UserControl
        }

        /// <summary>
        /// The value of the first of the names that the node has as an attribute; "" when it has none.
        /// </summary>
        public static string GetAttributeValueByNames(XmlNode node, params string[] names)
        {
            foreach (var name in names)
            {
                var xmlAttribute = node.Attributes?[name];
                if (xmlAttribute != null)
                {
                    return xmlAttribute.Value;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// The full path of an image: %VARIABLES% expanded, a relative path taken from the base folder.
        /// </summary>
        public static string ResolveImagePathParameter(string value)
        {
            var path = Environment.ExpandEnvironmentVariables(value);
            return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path));
        }

        /// <summary>
        /// Loads the assembly by its display name, or from the .dll file that it names (relative to
        /// the base folder), and returns a new instance of the type.
        /// </summary>
        public static object LoadType(AppDomain domain, string assembly, string type)
        {
            var loadedAssembly = assembly.EndsWith(".dll", StringComparison.OrdinalIgnoreCase)
                ? Assembly.LoadFrom(Path.Combine(domain.BaseDirectory, assembly))
                : domain.Load(assembly);
            return Activator.CreateInstance(loadedAssembly.GetType(type, true));
        }

        /// <summary>
        /// Form for a Windows Forms control, UserControl for a WPF element, else None.
        /// </summary>
        public static ControlType CheckControlType(object control)
        {
            for (var type = control?.GetType(); type != null; type = type.BaseType)
            {
                if (type.FullName == "System.Windows.Forms.Control")
                {
                    return ControlType.Form;
                }
                if (type.FullName == "System.Windows.UIElement")
                {
                    return ControlType.UserControl;
                }
            }
            return ControlType.None;
        }

        /// <summary>
        /// Sets the public writable property when its type, as Type.ToString() writes it, is typeName.
        /// </summary>
        public static void SetObjectProperty(object target, string name, string typeName, object value)
        {
            var propertyInfo = target?.GetType().GetProperty(name);
            if (propertyInfo?.GetSetMethod() != null && propertyInfo.PropertyType.ToString() == typeName)
            {
                propertyInfo.SetValue(target, value, null);
            }
        }

        /// <summary>
        /// Each attribute of the settings element sets the public writable property of the same
        /// name, its text converted to the property's type; other attributes are skipped.
        /// </summary>
        public static void SetObjectProperties(object target, XmlNode settings)
        {
            foreach (XmlAttribute xmlAttribute in settings.Attributes)
            {
                var propertyInfo = target.GetType().GetProperty(xmlAttribute.Name);
                if (propertyInfo?.GetSetMethod() == null)
                {
                    continue;
                }
                var converter = TypeDescriptor.GetConverter(propertyInfo.PropertyType);
                if (converter.CanConvertFrom(typeof(string)))
                {
                    propertyInfo.SetValue(target, converter.ConvertFromInvariantString(xmlAttribute.Value), null);
                }
            }
        }

        /// <summary>
        /// The property's value when its type is typeName or derives from or implements it (every
        /// type counts as System.Object); else null.
        /// </summary>
        public static object GetObjectProperty(object target, string name, string typeName)
        {
            var propertyInfo = target?.GetType().GetProperty(name);
            if (propertyInfo?.GetGetMethod() == null)
            {
                return null;
            }
            var propertyType = propertyInfo.PropertyType;
            var matches = typeName == "System.Object" || propertyType.GetInterfaces().Any(i => i.ToString() == typeName);
            for (var type = propertyType; !matches && type != null; type = type.BaseType)
            {
                matches = type.ToString() == typeName;
            }
            return matches ? propertyInfo.GetValue(target, null) : null;
        }

        /// <summary>
        /// Invokes the public method whose parameter types' full names are parameterTypes and
        /// returns its result; null when target is null or no method fits.
        /// </summary>
        public static object RunMethod(object target, string name, string[] parameterTypes, params object[] args)
        {
            var methodInfo = target?.GetType().GetMethods().FirstOrDefault(m => m.Name == name &&
                m.GetParameters().Select(p => p.ParameterType.FullName).SequenceEqual(parameterTypes));
            return methodInfo?.Invoke(target, args);
        }
    }
}
