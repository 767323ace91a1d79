/*
 * Checks the reflection helpers of Ribbon.Common.Helpers against Target, whose properties and Name
 * overloads give each helper a case to match or skip. Inputs are strings, as the pane's XML gives
 * them, so a failure shows where a type name or attribute text no longer matches what a helper
 * compares.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Input;
using System.Xml;
using Symenex.Ribbon.Common;
using Xunit;

namespace Tests
{
    public class HelpersTests
    {
        public enum Mode { Off, On }

        /// <summary>
        /// Each property shape takes a different branch in the helpers: value types go through
        /// converters, ReadOnly has no setter, Word is typed object, and SettingsClick is typed
        /// Command.
        /// </summary>
        public class Target
        {
            public int Count { get; set; }
            public bool Enabled { get; set; }
            public Mode Mode { get; set; }
            public string Text { get; set; }
            public string ReadOnly { get; } = "fixed";
            public SortedList<string, object> SharedObjects { get; set; }
            public object Word { get; set; }
            public Command SettingsClick { get; } = new Command();

            public string Name() => "none";
            public string Name(string value) => "string " + value;
            public string Name(int value) => "int " + value;
        }

        /// <summary>
        /// Implements ICommand so that GetObjectProperty can match through an interface rather than
        /// the type's base chain.
        /// </summary>
        public class Command : ICommand
        {
            public event EventHandler CanExecuteChanged;
            public bool CanExecute(object parameter) => CanExecuteChanged == null;
            public void Execute(object parameter) { }
        }

        private static XmlElement Element(string xml)
        {
            var document = new XmlDocument();
            document.LoadXml(xml);
            return document.DocumentElement;
        }

        [Fact]
        public void LoadTypeCreatesTheTypeByDisplayNameOrDllFile()
        {
            Assert.IsType<StringBuilder>(Helpers.LoadType(AppDomain.CurrentDomain, typeof(StringBuilder).Assembly.FullName, "System.Text.StringBuilder"));
            // A name ending in .dll goes to Assembly.LoadFrom relative to the base folder, so
            // Symenex.Common.dll must sit beside the test output.
            Assert.Equal("Symenex.ContextualHelp.ContextualHelp",
                         Helpers.LoadType(AppDomain.CurrentDomain, "Symenex.Common.dll", "Symenex.ContextualHelp.ContextualHelp").GetType().FullName);
        }

        [Fact]
        public void LoadTypeErrorsNameWhatIsMissing()
        {
            Assert.Contains("No.Such.Assembly", Assert.ThrowsAny<Exception>(() => Helpers.LoadType(AppDomain.CurrentDomain, "No.Such.Assembly", "T")).Message);
            Assert.Contains("Missing.dll", Assert.ThrowsAny<Exception>(() => Helpers.LoadType(AppDomain.CurrentDomain, "Missing.dll", "T")).Message);
            // The assembly loads here, but GetType is called with throwOnError true, so the
            // missing type throws instead of returning null.
            Assert.Contains("No.Such.Type", Assert.ThrowsAny<Exception>(() => Helpers.LoadType(AppDomain.CurrentDomain, "Symenex.Common.dll", "No.Such.Type")).Message);
        }

        [Fact]
        public void CheckControlTypeLooksAtTheBaseTypes()
        {
            // FormsControl and WpfElement derive from the matched types, so these cases pass only
            // through the walk up BaseType.
            Assert.Equal(Helpers.ControlType.Form, Helpers.CheckControlType(new FormsControl()));
            Assert.Equal(Helpers.ControlType.UserControl, Helpers.CheckControlType(new WpfElement()));
            Assert.Equal(Helpers.ControlType.None, Helpers.CheckControlType(new Target()));
        }

        [Fact]
        public void SetObjectPropertyNeedsTheTypeNameThatTypeToStringWrites()
        {
            var target = new Target();
            var shared = new SortedList<string, object>();
            // Type.ToString writes a generic type with its arity after a backtick and its
            // arguments in brackets, not in C# syntax.
            Helpers.SetObjectProperty(target, "SharedObjects", "System.Collections.Generic.SortedList`2[System.String,System.Object]", shared);
            // Word is typed object and the check is an exact string compare, so passing a String
            // type name leaves Word null.
            Helpers.SetObjectProperty(target, "Word", "System.String", "word");
            Helpers.SetObjectProperty(target, "ReadOnly", "System.String", "changed");
            Helpers.SetObjectProperty(null, "Word", "System.Object", "word");

            Assert.Same(shared, target.SharedObjects);
            Assert.Null(target.Word);
            Assert.Equal("fixed", target.ReadOnly);
        }

        [Fact]
        public void SetObjectPropertiesConvertsEachKnownAttribute()
        {
            var target = new Target();
            // Unknown has no property and ReadOnly has no setter, so both are skipped. The rest go
            // through TypeDescriptor converters with the invariant culture; for example, Mode='On'
            // goes through the enum converter to Mode.On.
            Helpers.SetObjectProperties(target, Element("<Settings Count='3' Enabled='True' Mode='On' Text='a b' Unknown='x' ReadOnly='y' />"));

            Assert.Equal(3, target.Count);
            Assert.True(target.Enabled);
            Assert.Equal(Mode.On, target.Mode);
            Assert.Equal("a b", target.Text);
            Assert.Equal("fixed", target.ReadOnly);
        }

        [Fact]
        public void GetObjectPropertyMatchesBaseTypesInterfacesAndObject()
        {
            var target = new Target();
            Assert.Same(target.SettingsClick, Helpers.GetObjectProperty(target, "SettingsClick", "System.Object"));
            Assert.Same(target.SettingsClick, Helpers.GetObjectProperty(target, "SettingsClick", "System.Windows.Input.ICommand"));
            // String is neither in Command's base chain nor among its interfaces, so the getter is
            // not called and null comes back.
            Assert.Null(Helpers.GetObjectProperty(target, "SettingsClick", "System.String"));
            Assert.Null(Helpers.GetObjectProperty(target, "Missing", "System.Object"));
        }

        [Fact]
        public void RunMethodChoosesTheOverloadByParameterTypes()
        {
            var target = new Target();
            Assert.Equal("none", Helpers.RunMethod(target, "Name", new string[0]));
            Assert.Equal("string a", Helpers.RunMethod(target, "Name", new[] { "System.String" }, "a"));
            Assert.Equal("int 2", Helpers.RunMethod(target, "Name", new[] { "System.Int32" }, 2));
            // No overload takes System.Double and arguments are not converted, so the result is
            // null rather than a call to the int overload.
            Assert.Null(Helpers.RunMethod(target, "Name", new[] { "System.Double" }, 2.0));
            Assert.Null(Helpers.RunMethod(null, "Name", new string[0]));
        }

        [Fact]
        public void GetAttributeValueByNamesTakesTheFirstNamePresent()
        {
            // Names are tried in the order given, not document order, and XML names are
            // case-sensitive, so Id and ID are separate attributes.
            var node = Element("<Pane Id='lower' ID='upper' />");
            Assert.Equal("upper", Helpers.GetAttributeValueByNames(node, "ID", "Id"));
            Assert.Equal("lower", Helpers.GetAttributeValueByNames(node, "Key", "Id"));
            Assert.Equal("", Helpers.GetAttributeValueByNames(node, "Key"));
        }

        [Fact]
        public void ResolveImagePathParameterExpandsVariablesAndTheBaseFolder()
        {
            Environment.SetEnvironmentVariable("SYMENEX_ICONS", "Icons");
            Assert.Equal(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Icons", "a.png"),
                         Helpers.ResolveImagePathParameter(Path.Combine("%SYMENEX_ICONS%", "a.png")));
            // Path.Combine drops the base folder when the second part is rooted, so a full path
            // comes back unchanged.
            var rooted = Path.Combine(Path.GetTempPath(), "b.png");
            Assert.Equal(rooted, Helpers.ResolveImagePathParameter(rooted));
        }
    }
}

// Stand-ins for the base types that CheckControlType looks for by name.
namespace System.Windows.Forms
{
    public class Control { }
}

namespace System.Windows
{
    public class UIElement { }
}

namespace Tests
{
    public class FormsControl : System.Windows.Forms.Control { }
    public class WpfElement : System.Windows.UIElement { }
}
