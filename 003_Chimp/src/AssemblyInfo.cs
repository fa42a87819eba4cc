using System;
using System.Reflection;
using System.Runtime.InteropServices;

// General Information about an assembly is controlled through the following
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
[assembly: AssemblyTitle("Starknites I")]
[assembly: AssemblyDescription("A 30-month passion project by J. Blake. Starknites is my spaceopera role-playing cyberpunk boardgame. For a good 20 years I despaired of seeing it implemented as computer game, because it was too complicated. But with Chimpathy, I think it might just be possible.")]
[assembly: AssemblyCompany("Elbera Software")]
[assembly: AssemblyProduct("Starknites-I V1.0")]
[assembly: AssemblyCopyright("Copyright © Elbera Software ,2011, A Jordan Lee Blake Game")]
[assembly: AssemblyTrademark("Elbera Software")]

//The following GUID is for the ID of the typelib if this project is exposed to COM
[assembly: Guid("3fed05ec-e882-4380-9706-4b81195e9d50")]

// Version information for an assembly consists of the following four values:
//
//      Major Version
//      Minor Version 
//      Build Number
//      Revision
//
[assembly: AssemblyVersion("1.0.*")]

[assembly: AssemblyFileVersion("1.1.4,9,11,8")]
