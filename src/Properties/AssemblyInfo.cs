using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// General Information about an assembly is controlled through the following
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
[assembly: AssemblyTitle("IRSTConfig")]
// Utility.ToolName reads the description: it names the logon task of earlier versions.
[assembly: AssemblyDescription("IRSTConfig")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("")]
[assembly: AssemblyProduct("IRSTConfig")]
[assembly: AssemblyCopyright("")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

// Setting ComVisible to false makes the types in this assembly not visible
// to COM components.
[assembly: ComVisible(false)]

// Utility.AssemblyGuid names the single-instance mutex and the window messages with this GUID.
[assembly: Guid("5a619e5a-eb1d-4207-b7a7-e8a963767f4a")]

[assembly: AssemblyVersion("3.8.0.0")]
[assembly: AssemblyFileVersion("3.8.0.0")]

[assembly: InternalsVisibleTo("IRSTConfig.Tests")]
