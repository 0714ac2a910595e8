/*
 * Class-level licensing attribute for this assembly's components. It passes a component name to
 * the shared base class and reports, through LicensedWithProducts, the one suite product it can be
 * licensed with.
 */
using System;
using Infragistics.WebUI.Shared;

namespace Infragistics.WebUI.WebSchedule
{
   #region UltraLicenseAttribute

   [AttributeUsage(AttributeTargets.Class)]
   internal sealed class UltraLicenseAttribute : Infragistics.WebUI.Shared.UltraLicenseAttributeBase
   {
      internal UltraLicenseAttribute(string componentName)
         : base(componentName)
      {
      }

      /// <summary>
      /// Returns the shared static array itself, so every instance and caller sees the same single
      /// entry.
      /// </summary>
      public override Infragistics.WebUI.Shared.UltraProductInfoBase[] LicensedWithProducts { get { return products; } }

      private static Infragistics.WebUI.Shared.UltraProductInfoBase[] products =
         new Infragistics.WebUI.Shared.UltraProductInfoBase[]
         {		new UltraProductInfo( "NetAdvantage Suite"
                                    , "Infragistics.NET.Advantage"
                                    , "8408"
                                    , new Guid( "{2353EDA0-6995-4113-807F-9EB2D7E31649}" )
                                    , true
                                    , ProductType.Dll
                                    , 3
                                    , 3 )
         };
   }

   #endregion
}
