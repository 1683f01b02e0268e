using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
// General Information about an assembly is controlled through the following 
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.

[assembly: AssemblyTitle("CALNETEC.Common")]
[assembly: AssemblyDescription("CALNETEC.Common")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("CALNETEC GmbH")]
[assembly: AssemblyProduct("CALNETEC.Common")]
[assembly: AssemblyCopyright("Copyright © CALNETEC GmbH 2005-2025")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]		

// Setting ComVisible to false makes the types in this assembly not visible 
// to COM components.  If you need to access a type in this assembly from 
// COM, set the ComVisible attribute to true on that type.

[assembly: ComVisible(false)]

// The following GUID is for the ID of the typelib if this project is exposed to COM

[assembly: Guid("a16eefc8-5683-4f1d-b71f-c157b1260064")]

// Version information for an assembly consists of the following four values:
//
//      Major Version
//      Minor Version 
//      Build Number
//      Revision
//
    [assembly: AssemblyVersion("2.481.9202.22452")]
