// Stand-in for Mono's Visual Basic compiler (vbnc), which Debian no longer ships. Mono's
// VBCodeProvider runs "vbnc /quiet /target:library /out:<dll> /r:<reference>... <source>.vb"; this
// program takes those options and compiles the sources with the Roslyn Visual Basic compiler,
// writing errors in the "file(line,column) : error BCnnnn: message" form VBCodeProvider reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.VisualBasic;

namespace Vbnc
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            string output = null;
            OutputKind kind = OutputKind.ConsoleApplication;
            List<string> references = new List<string>();
            List<string> sources = new List<string>();
            // An argument that names an existing file is taken as a source before any option test.
            // Arguments that are neither files nor /out:, /target: or /r: (for instance /quiet)
            // are dropped without notice.
            foreach (string arg in args)
            {
                if (File.Exists(arg))
                {
                    sources.Add(arg);
                }
                else if (arg.StartsWith("/out:", StringComparison.OrdinalIgnoreCase))
                {
                    // "/out:" is five characters long; quotes around the path are removed, so
                    // /out:"a b.dll" gives a b.dll.
                    output = arg.Substring(5).Trim('"');
                }
                else if (arg.StartsWith("/target:", StringComparison.OrdinalIgnoreCase))
                {
                    // "/target:" is eight characters long; any value other than library, such as
                    // exe or winexe, gives a console application.
                    kind = arg.Substring(8).ToLowerInvariant() == "library" ? OutputKind.DynamicallyLinkedLibrary : OutputKind.ConsoleApplication;
                }
                else if (arg.StartsWith("/r:", StringComparison.OrdinalIgnoreCase))
                {
                    // One /r: may list several names separated by commas: /r:"x.dll","y.dll"
                    // splits into two names, and each has its quotes trimmed.
                    references.AddRange(arg.Substring(3).Split(',').Select(reference => reference.Trim('"')));
                }
            }

            List<MetadataReference> metadata = new List<MetadataReference>();
            // The three base assemblies always come first; Distinct ignores case, so a
            // /r:system.dll repeated by the caller is loaded only once.
            foreach (string reference in new[] { "mscorlib.dll", "System.dll", "Microsoft.VisualBasic.dll" }.Concat(references).Distinct(StringComparer.OrdinalIgnoreCase))
            {
                string path = ResolveReference(reference);
                if (path == null)
                {
                    // The first reference that cannot be found ends the run with exit code 1,
                    // before any parsing or output file is created.
                    Console.WriteLine("vbnc : error BC2017: could not find library '" + reference + "'");
                    return 1;
                }
                metadata.Add(MetadataReference.CreateFromFile(path));
            }

            // The assembly name is the output's file name without extension, for example
            // /out:/tmp/q.dll gives q. Passing path: source lets diagnostics report the source
            // file.
            VisualBasicCompilation compilation = VisualBasicCompilation.Create(
                Path.GetFileNameWithoutExtension(output),
                sources.Select(source => VisualBasicSyntaxTree.ParseText(File.ReadAllText(source), path: source)),
                metadata,
                new VisualBasicCompilationOptions(kind));
            using (FileStream stream = File.Create(output))
            {
                var result = compilation.Emit(stream);
                // Only warnings and errors are printed; hidden and informational diagnostics are
                // skipped.
                foreach (Diagnostic diagnostic in result.Diagnostics.Where(item => item.Severity >= DiagnosticSeverity.Warning))
                {
                    FileLinePositionSpan span = diagnostic.Location.GetLineSpan();
                    string position = span.Path != null ? span.Path + "(" + (span.StartLinePosition.Line + 1) + "," + (span.StartLinePosition.Character + 1) + ") : " : "vbnc : ";
                    Console.WriteLine(position + (diagnostic.Severity == DiagnosticSeverity.Error ? "error " : "warning ") + diagnostic.Id + ": " + diagnostic.GetMessage());
                }

                if (!result.Success)
                {
                    // The stream is still open inside the using block, so it is closed before the
                    // file is deleted; a failed build leaves no output file and returns 1.
                    stream.Close();
                    File.Delete(output);
                    return 1;
                }
            }

            // Success returns 0 even when warnings were printed.
            return 0;
        }

        /// <summary>
        /// Finds a referenced assembly: a path, or a name in the framework directory of the
        /// running runtime (or its Facades), compared without case.
        /// </summary>
        private static string ResolveReference(string reference)
        {
            // An existing path wins and is returned as a full path.
            if (File.Exists(reference))
            {
                return Path.GetFullPath(reference);
            }

            // The framework directory is the folder of the assembly that defines object.
            string framework = Path.GetDirectoryName(typeof(object).Assembly.Location);
            // Only the file name is compared, so /x/System.Xml.dll is still found by name when /x
            // does not exist.
            string name = Path.GetFileName(reference);
            // Directories are searched in this order: current directory, framework, Facades; the
            // first match wins.
            foreach (string directory in new[] { Directory.GetCurrentDirectory(), framework, Path.Combine(framework, "Facades") })
            {
                if (!Directory.Exists(directory))
                {
                    continue;
                }
                string match = Directory.GetFiles(directory, "*.dll").FirstOrDefault(file => string.Equals(Path.GetFileName(file), name, StringComparison.OrdinalIgnoreCase));
                if (match != null)
                {
                    return match;
                }
            }

            // A null result makes Main report BC2017 and stop.
            return null;
        }
    }
}
