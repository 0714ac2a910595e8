using System;
using System.ComponentModel;

namespace Infragistics.WebUI.Shared
{
	public enum ProductType
	{
		Dll
	}

	/// <summary>
	/// Names the component whose licence is checked and the products that licence it.
	/// </summary>
	public abstract class UltraLicenseAttributeBase : Attribute
	{
		protected UltraLicenseAttributeBase(string componentName)
		{
		}

		public abstract UltraProductInfoBase[] LicensedWithProducts { get; }
	}

	public abstract class UltraProductInfoBase
	{
		/// <summary>
		/// True if the licence key is one issued for this product.
		/// </summary>
		public abstract bool IsValidKey(string key);
	}

	public class UltraProductInfo : UltraProductInfoBase
	{
		public UltraProductInfo(string productName, string productKey, string productId, Guid productGuid, bool licensed, ProductType productType, int majorVersion, int minorVersion)
		{
		}

		/// <summary>
		/// The product's key scheme is not available here, so no key is accepted.
		/// </summary>
		public override bool IsValidKey(string key)
		{
			return false;
		}
	}

	public class UltraLicense : License
	{
		private string key;

		public UltraLicense(string key)
		{
			this.key = key;
		}

		public override string LicenseKey { get { return key; } }

		public override void Dispose()
		{
		}
	}

	public interface IUltraLicensedComponent
	{
		UltraLicense License { get; }
	}

	/// <summary>
	/// Grants a licence only for a saved licence key (the licences compiled into the calling
	/// application) that one of the component's products accepts.
	/// </summary>
	public class UltraLicenseProvider : LicenseProvider
	{
		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			UltraLicenseAttributeBase attribute = (UltraLicenseAttributeBase)Attribute.GetCustomAttribute(type, typeof(UltraLicenseAttributeBase));
			string key = context == null ? null : context.GetSavedLicenseKey(type, null);
			if (attribute != null && key != null)
			{
				foreach (UltraProductInfoBase product in attribute.LicensedWithProducts)
				{
					if (product.IsValidKey(key))
						return new UltraLicense(key);
				}
			}
			if (allowExceptions)
				throw new LicenseException(type, instance, "No valid licence key was found for " + type.FullName + ".");
			return null;
		}
	}
}
