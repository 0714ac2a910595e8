namespace GenericHelpers
{
	/// <summary>
	/// Coordinate system quadrant enumeration
	/// </summary>
	public enum Quadrant : int {I, II, III, IV}
}
