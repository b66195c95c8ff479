using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using NormeTra.UaBase;

// General Information about an assembly is controlled through the following 
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
[assembly: AssemblyTitle("NormeTra.UaClient")]
[assembly: AssemblyDescription(AssemblyDescription.UaDotNetSdk)]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany(AssemblyCompany.NormeTra)]
[assembly: AssemblyProduct(AssemblyProduct.UaDotNetSdk)]
[assembly: AssemblyCopyright(AssemblyCopyright.NormeTra)]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

// Setting ComVisible to false makes the types in this assembly not visible 
// to COM components.  If you need to access a type in this assembly from 
// COM, set the ComVisible attribute to true on that type.
[assembly: ComVisible(false)]

// The following GUID is for the ID of the typelib if this project is exposed to COM
[assembly: Guid("08aff620-bd9d-424d-8e26-3b1b4fcf635a")]

// Version information for an assembly consists of the following four values:
//
//      Major Version
//      Minor Version 
//      Build Number
//      Revision
//
[assembly: AssemblyVersion("2.0.0.0")]
[assembly: AssemblyFileVersion("2.0.0.0")]

[assembly: UaProduct(AssemblyProduct.UaDotNetSdk, AssemblyVersion.UaDotNetSdk, 160)]
