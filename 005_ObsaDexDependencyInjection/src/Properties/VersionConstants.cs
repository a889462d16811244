/*
 * Holds compile-time string constants naming the company, the product and its current version.
 */
namespace ObsaDex.DependencyInjection.Properties
{
   internal class VersionConstants
   {
      public const string CompanyName = "ObsaDex Corporation";
      public const string ProductName = "ObsaDex.DependencyInjection.DryIoc";
      public const string CurrentVersion = "1.0.0.13375";
   }
}
