/*
 * Holds the stored definition of one graph and exposes it through plain get/set properties. The
 * parameterless constructor sets defaults. The constructor that takes a name runs it first and
 * then reads one row through a stored procedure, so a missing row, or one whose gid is 0, leaves
 * those defaults in place.
 */
using System.Drawing;
using System.Data.SqlClient;

namespace LorviVio
{
	public class GraphBase
	{
		/// <summary>
		/// Pixel size used until Load or a setter replaces it.
		/// </summary>
		public const int DefaultWidth = 392;
		public const int DefaultHeight = 256;

		private int gid;
		private string name;
		private GraphType type;
		private Size size;
		private Color back_color;
		private string sproc, sproc_test_params;
		private string comment;

		public Color DefaultBackground { get { return Color.White; } }

		public GraphBase()
		{
			gid = 0;
			name = "";
			type = GraphType.Unknown;
			size = new Size(DefaultWidth, DefaultHeight);
			back_color = DefaultBackground;
			sproc = "";
			sproc_test_params = "";
			comment = "";
		}

		/// <summary>
		/// Chaining to this() sets every default before Load overwrites only the fields of a found
		/// row.
		/// </summary>
		public GraphBase(SqlConnection openConn, string GraphName) : this()
		{
			Load(openConn, GraphName);
		}

		private void Load(SqlConnection openConn, string GraphName)
		{
			SqlCommand cmd = new SqlCommand();
			cmd.CommandText = "spGraph_GetGraphByName";
			cmd.CommandType = System.Data.CommandType.StoredProcedure;
			cmd.Connection = openConn;
			cmd.Parameters.Add(new SqlParameter("@name", System.Data.SqlDbType.NVarChar));
			cmd.Parameters["@name"].Value = GraphName;
			// There is no try block, so any error from the query propagates out of the constructor
			// to the caller.
			SqlDataReader dr = cmd.ExecuteReader();
			if (dr.Read())
			{
				gid = dr.GetInt32(dr.GetOrdinal("gid"));
				if (gid != 0)
				{
					// The name is taken from the argument and not from the row.
					name = GraphName;
					// The type column is read as a byte: 1 is a pie chart, 2 is a bar chart, and
					// any other value is Unknown.
					switch (dr.GetByte(dr.GetOrdinal("type")))
					{
						case 1:
							type = GraphType.PieChart;
							break;
						case 2:
							type = GraphType.BarChart;
							break;
						default:
							type = GraphType.Unknown;
							break;
					}
					size.Width = dr.GetInt32(dr.GetOrdinal("width"));
					size.Height = dr.GetInt32(dr.GetOrdinal("height"));
					back_color = Color.FromArgb(dr.GetInt32(dr.GetOrdinal("back_color")));
					sproc = dr.GetString(dr.GetOrdinal("sproc"));
					sproc_test_params = dr.GetString(dr.GetOrdinal("sproc_test_params"));
					comment = dr.GetString(dr.GetOrdinal("comment"));
				}
			}
			dr.Close();
		}

		public int Id
		{
			get
			{
				return gid;
			}
			set
			{
				gid = value;
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		public GraphType GraphType
		{
			get
			{
				return type;
			}
			set
			{
				type = value;
			}
		}

		public Size Size
		{
			get
			{
				return size;
			}
			set
			{
				size = value;
			}
		}

		public int Width
		{
			get
			{
				return size.Width;
			}
			set
			{
				// Assigning through the field works because size is a field; a Size taken from the
				// Size property is a copy, so changing its Width there would not reach this
				// object.
				size.Width = value;
			}
		}

		public int Height
		{
			get
			{
				return size.Height;
			}
			set
			{
				size.Height = value;
			}
		}

		public Color BackColor
		{
			get
			{
				return back_color;
			}
			set
			{
				back_color = value;
			}
		}

		public string StoredProcedure
		{
			get
			{
				return sproc;
			}
			set
			{
				sproc = value;
			}
		}

		public string StoredProcedureTestParams
		{
			get
			{
				return sproc_test_params;
			}
			set
			{
				sproc_test_params = value;
			}
		}

		public string Comment
		{
			get
			{
				return comment;
			}
			set
			{
				comment = value;
			}
		}
	}
}
