using System.Reflection;

// This build's version, which Application.ProductVersion gives (About, the update check, the user guide's address).
[assembly: AssemblyVersion("1.0.0.0")]
