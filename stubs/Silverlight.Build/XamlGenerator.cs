// Stand-in for the Silverlight SDK's markup compile: for each .xaml with an x:Class, the partial
// class with an internal field for each x:Name'd element and InitializeComponent(), which loads
// the embedded .xaml and sets each field from FindName.
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Microsoft.CodeAnalysis;

namespace Silverlight.Build
{
    [Generator]
    public class XamlGenerator : IIncrementalGenerator
    {
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        private static readonly string[] DefaultNamespaces = { "System.Windows.Controls.", "System.Windows.Media.Animation.", "System.Windows." };

        public void Initialize(IncrementalGeneratorInitializationContext context)
        {
            var xamls = context.AdditionalTextsProvider.Where(file => file.Path.EndsWith(".xaml"));
            context.RegisterSourceOutput(xamls.Combine(context.CompilationProvider), (output, pair) => Generate(output, pair.Left, pair.Right));
        }

        private static void Generate(SourceProductionContext output, AdditionalText file, Compilation compilation)
        {
            XElement root = XElement.Parse(file.GetText().ToString());
            string className = (string)root.Attribute(X + "Class");
            if (className == null) return;
            var fields = root.Descendants().Where(e => e.Attribute(X + "Name") != null)
                .Select(e => new { Name = e.Attribute(X + "Name").Value, Type = TypeOf(e, compilation) }).ToList();
            int dot = className.LastIndexOf('.');
            StringBuilder code = new StringBuilder();
            code.AppendLine("namespace " + className.Substring(0, dot) + " {");
            code.AppendLine("partial class " + className.Substring(dot + 1) + " {");
            foreach (var field in fields) code.AppendLine("internal " + field.Type + " " + field.Name + ";");
            code.AppendLine("private bool _contentLoaded;");
            code.AppendLine("public void InitializeComponent() {");
            code.AppendLine("if (_contentLoaded) return;");
            code.AppendLine("_contentLoaded = true;");
            // The resource path takes the .xaml's file name alone, so a file in a subfolder loses
            // its folder here, unlike the SDK's markup compile, which keeps the project-relative
            // path.
            code.AppendLine("global::System.Windows.Application.LoadComponent(this, new global::System.Uri(\"/" + compilation.AssemblyName
                + ";component/" + Path.GetFileName(file.Path) + "\", global::System.UriKind.Relative));");
            foreach (var field in fields) code.AppendLine("this." + field.Name + " = (" + field.Type + ")this.FindName(\"" + field.Name + "\");");
            code.AppendLine("}");
            code.AppendLine("}");
            code.AppendLine("}");
            output.AddSource(className + ".g.cs", code.ToString());
        }

        // clr-namespace:NS elements are NS.Name; the rest are found in Silverlight's own namespaces.
        private static string TypeOf(XElement element, Compilation compilation)
        {
            string ns = element.Name.NamespaceName;
            if (ns.StartsWith("clr-namespace:")) return "global::" + ns.Substring(14) + "." + element.Name.LocalName;
            return "global::" + DefaultNamespaces.Select(n => n + element.Name.LocalName).First(n => compilation.GetTypeByMetadataName(n) != null);
        }
    }
}
