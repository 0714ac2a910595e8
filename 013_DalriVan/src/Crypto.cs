using System;

namespace DalriVan
{
	/// <summary>
	/// Summary description for Crypto.
	/// </summary>
	public class Crypto
	{
		public Crypto()
		{
		}
	}
}
