/*
 * Fixed Guids, one for each kind of scanner account. Any of them can be passed to the identifier
 * overload of AccountManager.Create in place of a new random Guid. Being static readonly, each is
 * built once when the class is first used.
 */
namespace LandaTor
{
	using System;

	/// <summary>
	/// The fixed unique identifiers of the scanner accounts the console creates.
	/// </summary>
	public class Configuration
	{
		public static readonly Guid UniqueIdentifier_FOUNDSTONE_FOUNDSCAN	= new Guid("6f1c2d6e-3a0b-4e51-9d1a-0f5b3c1e2a01");
		public static readonly Guid UniqueIdentifier_HARRIS_STAT			= new Guid("6f1c2d6e-3a0b-4e51-9d1a-0f5b3c1e2a02");
		public static readonly Guid UniqueIdentifier_EEYE_RETINA			= new Guid("6f1c2d6e-3a0b-4e51-9d1a-0f5b3c1e2a03");
		public static readonly Guid UniqueIdentifier_QUALYS_QUALGUARD		= new Guid("6f1c2d6e-3a0b-4e51-9d1a-0f5b3c1e2a04");
		public static readonly Guid UniqueIdentifier_ISS_IS70				= new Guid("6f1c2d6e-3a0b-4e51-9d1a-0f5b3c1e2a05");
		public static readonly Guid UniqueIdentifier_NESSUS				= new Guid("6f1c2d6e-3a0b-4e51-9d1a-0f5b3c1e2a06");
	}
}
