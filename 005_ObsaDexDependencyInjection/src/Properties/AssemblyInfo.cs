using System.Reflection;
using ObsaDex.DependencyInjection.Properties;

[assembly: AssemblyCompany(VersionConstants.CompanyName)]
[assembly: AssemblyProduct(VersionConstants.ProductName)]
[assembly: AssemblyVersion(VersionConstants.CurrentVersion)]
[assembly: AssemblyFileVersion(VersionConstants.CurrentVersion)]
