namespace Infragistics.WebUI.Design
{
	using System;
	using System.ComponentModel;
	using System.Resources;
	using System.Globalization;
    
	/// <summary>
	/// Lazily created singleton holding the resource manager for designer strings.
	/// </summary>
	sealed class SR
	{
		static SR				loader = null;
		ResourceManager			resources = null;
		
		SR()
		{
            const string baseName = "Infragistics.WebUI.WebSchedule.strings";
			resources = new ResourceManager( baseName, GetType().Assembly);
		}

		/// <summary>
		/// Double-checked locking: the outer test avoids locking after creation, the inner test
		/// keeps two threads from each creating a loader.
		/// </summary>
		private static SR GetLoader()
		{
			if (loader == null)
			{
				Type temp = typeof(SR);
				System.Threading.Monitor.Enter(temp);
				try 
				{
					if (loader == null)
						loader = new SR();
				}
				finally 
				{
					System.Threading.Monitor.Exit(temp);
				}
			}
			return loader;
		}

		/// <summary>
		///   Returns the string value for the specified string
		///   resource name. (null is returned if the resource name
		///   is not found.)
		/// </summary>
		public static string GetString(string name)
		{
			return GetString(null, name);
		}
		/// <summary>
		///   Format the specified string resource. (Note: The
		///   function will first fetch the string resource and then
		///   call String::Format on the resource.)
		/// </summary>
		public static string GetString(string name, params object[] args)
		{
			return GetString(null, name, args);
		}
		/// <summary>
		///   Retrieve the specified resource string using the
		///   specified CultureInfo.
		/// </summary>
		public static string GetString(CultureInfo culture, string name)
		{
			return GetString(culture, name, null);
		}
		/// <summary>
		///   Format the specified resource string using the
		///   specified culture and string formatting arguments.
		/// </summary>
		public static string GetString(CultureInfo culture, string name, params object[] args)
		{
			SR resourceLoader = GetLoader();
			if (resourceLoader == null)
				return null;
			string resource = resourceLoader.resources.GetString(name, culture);
			if ((args != null) && (args.Length > 0))
				return string.Format(resource, args);
			else
				return resource;
		}
	}
	
	/// <summary>
	/// Class LocalizedCategoryAttribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	sealed class LocalizedCategoryAttribute : CategoryAttribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="LocalizedCategoryAttribute"/> class.
		/// </summary>
		/// <param name="category">The category.</param>
		public LocalizedCategoryAttribute(string category)
			: base(category)
		{ 
		}

		/// <summary>
		/// Retrieves the localized version of the category correspondent to the provided value.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		protected override string GetLocalizedString(string value)
		{
			// The category text passed in is used as a resource key.
			return SR.GetString(value);
		}
	}
	
	/// <summary>
	/// Class LocalizedDescriptionAttribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	sealed class LocalizedDescriptionAttribute : DescriptionAttribute
	{
		/// <summary>
		/// Field loaded.
		/// </summary>
		bool loaded = false;

		/// <summary>
		/// Initializes a new instance of the <see cref="LocalizedDescriptionAttribute"/> class.
		/// </summary>
		/// <param name="description">The description.</param>
		public LocalizedDescriptionAttribute( string description ) : base( description)
		{
		}

		/// <summary>
		/// Gets the description stored in this attribute.
		/// </summary>
		/// <value>The description.</value>
		public override string Description
		{
		    get
			{
				// The key is resolved once and replaced by the localized text, so later calls
				// return the stored value.
				if(!loaded)
				{
					loaded = true;
					DescriptionValue = SR.GetString( base.Description);
				}
				return base.Description;
			}
		}
	}
}
