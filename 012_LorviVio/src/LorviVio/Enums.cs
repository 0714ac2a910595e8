namespace LorviVio
{
	/// <summary>
	/// What type of graph is this?
	/// </summary>
	public enum GraphType : int
	{
		Unknown,
		PieChart,
		BarChart,
		// the names 003's chart page (FenteMexImage) uses
		Pie = PieChart,
		Bar = BarChart
	}


	/// <summary>
	/// What is the desired horizontal alignment?
	/// </summary>
	public enum Halign : int
	{
		/// <summary>
		/// auto is treated as center when a string format is built.
		/// </summary>
		auto,
		left,
		center,
		right
	}


	/// <summary>
	/// What is the desired vertical alignment?
	/// </summary>
	public enum Valign : int
	{
		auto,
		upper,
		middle,
		lower
	}
}
