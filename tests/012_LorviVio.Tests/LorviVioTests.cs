/*
 * Tests the chart library against a database holding a sample pie chart. SetUp fixes the thread
 * culture to invariant and opens a connection that each test passes into the library. A chart is
 * looked up by name through GraphBase, wrapped in a PieChart, filled either from its stored
 * procedure or from per-item test data, and rendered to a bitmap whose pixels are sampled. The
 * other tests cover the caption template parser, parameter validation, group access, font styles,
 * and saving, reloading and exporting a chart.
 */
using System;
using System.Data.SqlClient;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using LorviVio;
using NUnit.Framework;

namespace LorviVio.Tests
{
	// Needs the database stand-in with db/012_LorviVio.sql loaded (sample chart 'Deployment Status').
	[TestFixture]
	public class LorviVioTests
	{
		const string ConnStr = "Data Source=127.0.0.1;Initial Catalog=PLUS;User ID=plus;Password=plus";
		SqlConnection conn;

		[SetUp]
		public void Open()
		{
			// Captions such as '(70%)' and 'F: 25.00' depend on the number format, so the culture
			// is pinned before any chart code runs.
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			conn = new SqlConnection(ConnStr);
			conn.Open();
		}

		[TearDown]
		public void Close()
		{
			conn.Close();
		}

		PieChart OpenChart(string name)
		{
			GraphBase gb = new GraphBase(conn, name);
			Assert.AreEqual(GraphType.PieChart, gb.GraphType);
			return new PieChart(1033, conn, gb);
		}

		static bool Near(Color a, Color b)
		{
			// Colours count as equal when each channel differs by less than 8, so small shading
			// differences in the rendered image still pass.
			return Math.Abs(a.R - b.R) < 8 && Math.Abs(a.G - b.G) < 8 && Math.Abs(a.B - b.B) < 8;
		}

		[Test]
		public void ChartByNameIsFilledFromItsProcedureAndRendered()
		{
			PieChart pc = OpenChart("Deployment Status");
			// Passing a parameter string fills the items from the chart's stored procedure rather
			// than from test data.
			pc.Fill(conn, "@GroupID=1");
			Bitmap b = pc.Render();

			Assert.AreEqual(new Size(392, 256), b.Size);
			Assert.AreEqual(60, pc.Pie.Total);
			Assert.AreEqual("Servers: 60 computers", pc.BaseText[0].Text[0].Text);
			Slice done = pc.Pie.Slices[0];
			// 42 of the total 60 is 70%, which appears as the slice's second caption line.
			Assert.AreEqual(42, done.Value);
			Assert.AreEqual("Done 42", done.TextInfo.Text[0].Text);
			Assert.AreEqual("(70%)", done.TextInfo.Text[1].Text);
			// The pixel 3 px right of and below the slice centroid is sampled to check that the
			// slice was painted in its own colour.
			Assert.IsTrue(Near(done.SliceColor, b.GetPixel(done.Centroid.X + 3, done.Centroid.Y + 3)), "slice colour");
			Assert.IsTrue(Near(Color.FromArgb(70, 130, 180), b.GetPixel(100, 33)), "second copy of the rule");
			Assert.IsTrue(Near(Color.FromArgb(128, 128, 128), b.GetPixel(2, 100)), "frame");
			// Done (the biggest slice) is labelled left of the pie, the other two right of it.
			Assert.IsTrue(done.TextInfo.Origin.X < pc.Pie.Left && pc.Pie.Slices[2].TextInfo.Origin.X > pc.Pie.Left + pc.Pie.Width);
		}

		/// <summary>
		/// The 30-second timeout fails the test if filling or rendering with a zero total never
		/// returns.
		/// </summary>
		[Test, Timeout(30000)]
		public void ZeroTotalDrawsTheEmptyPie()
		{
			PieChart pc = OpenChart("Deployment Status");
			// With null parameters Fill uses these TestData values, so a non-zero item under a
			// zero Total is the case under test.
			pc.Items["Done"].TestData = "5";
			pc.Items["Total"].TestData = "0";
			pc.Fill(conn, null);
			Bitmap b = pc.Render();
			Assert.AreEqual(0, pc.Pie.Total);
			// At zero total the centre area of the bitmap is painted in the pie's EmptyColor.
			Assert.IsTrue(Near(pc.Pie.EmptyColor, b.GetPixel(196, 140)));
		}

		[Test]
		public void TestDataFillAndUnknownChart()
		{
			PieChart pc = OpenChart("Deployment Status");
			pc.Fill(conn, null);
			// With null parameters the sample's test data is used, giving a total of 100 instead
			// of the procedure's 60.
			Assert.AreEqual(100, pc.Pie.Total);
			Assert.AreEqual("Test group: 100 computers", pc.BaseText[0].Text[0].Text);
			// An unknown chart name gives Id 0, and a PieChart built from it has no slices instead
			// of failing.
			Assert.AreEqual(0, new GraphBase(conn, "No such chart").Id);
			Assert.AreEqual(0, new PieChart(1033, conn, new GraphBase(conn, "No such chart")).Pie.SliceCount);
		}

		[Test]
		public void CaptionTemplates()
		{
			GraphData data = new GraphData();
			data.Add(new GraphDatum("Name", 99, ""));
			data.Add(new GraphDatum("A", 1, ""));
			data.Add(new GraphDatum("Total", 0, ""));
			// Unfill clears the values, and each item is then set by name as text.
			data.Unfill();
			data["Name"].Value = "x";
			data["A"].Value = "25";
			data["Total"].Value = "100";
			TextElements te = new TextElements(new TextLine(1033, false));
			Parser p = new Parser(data, te);
			p.V1 = 25;
			p.V2 = 200;
			// In the template, \1 and \2 insert V1 and V2, and \%1 gives V1 as a percentage of V2
			// (25 of 200 gives 12.5). \^Name; inserts an item's value, \f2 evaluates an expression
			// over item values to two decimals up to the ';' (25*100/100 gives 25.00), and \f
			// without a digit gives no decimals ((25+5)*2 gives 60). \n starts a new text element.
			p.Parse("Val \\1 of \\2 = \\%1%\\nName: \\^Name;\\nF: \\f2A*100/Total ;\\n\\f(A+5)*2;\\\\\\q\\n\\f2+3;");
			string[] want = { "Val 25 of 200 = 12.5%", "Name: x", "F: 25.00", "60\\q", "-53045.00" };
			Assert.AreEqual(want.Length, te.Count);
			for (int i = 0; i < want.Length; i++)
				Assert.AreEqual(want[i], te[i].Text);
		}

		[Test]
		public void ParameterValidator()
		{
			GraphData d = new GraphData();
			// The result is the leading part of the input that passes: spaces around '=' are kept
			// and quoted strings with doubled quotes pass. Scanning stops at NULL, ';', a minus
			// sign or a '.', so '@a=1.5,@b=2' keeps '@a=1'. Input that doesn't start with an
			// @name, or whose first value fails, gives an empty string.
			Assert.AreEqual("@GroupID=5,@X='a''b'", d.ValidatedParams("@GroupID=5,@X='a''b'"));
			Assert.AreEqual("@EmployeeID = 64", d.ValidatedParams("@EmployeeID = 64, @LineNumber = NULL, @TimeStatus = 8"));
			Assert.AreEqual("@a=1", d.ValidatedParams("@a=1; drop table x"));
			Assert.AreEqual("", d.ValidatedParams("64, 5"));
			Assert.AreEqual("", d.ValidatedParams("@a=-1"));
			Assert.AreEqual("@a=1", d.ValidatedParams("@a=1.5,@b=2"));
		}

		[Test]
		public void GroupAccess()
		{
			string contact = Guid.NewGuid().ToString();
			// The random contact gets group 7 only, so group 8 and a contact that isn't a GUID
			// must both be denied.
			SqlCommand cmd = new SqlCommand("INSERT INTO US_ContactGroups (Contact_ID, Group_ID) VALUES (@c, 7)", conn);
			cmd.Parameters.AddWithValue("@c", contact);
			cmd.ExecuteNonQuery();

			Assert.IsTrue(LorviVio.Security.hasGroupAccess(conn, contact, 7));
			Assert.IsFalse(LorviVio.Security.hasGroupAccess(conn, contact, 8));
			Assert.IsFalse(LorviVio.Security.hasGroupAccess(conn, "not-a-guid", 7));
		}

		[Test]
		public void FontStylesByIdAndName()
		{
			// Styles are looked up by name or by id. The lookup by id returns the same object,
			// GetExistingFont returns null for an unknown name, and an unknown id falls back to an
			// Arial style.
			LorviVio.FontStyle title = Graph.Fonts.GetFont(conn, "Title");
			Assert.AreEqual(2, title.Id);
			Assert.IsTrue(title.Bold);
			Assert.AreEqual(11f, title.Points);
			Assert.AreEqual(Color.FromArgb(70, 130, 180).ToArgb(), title.FontColor.ToArgb());
			Assert.AreSame(title, Graph.Fonts.GetFont(conn, 2));
			Assert.AreEqual("Label", Graph.Fonts.GetFont(conn, 1).StyleName);
			Assert.IsNull(Graph.Fonts.GetExistingFont(conn, "No such style"));
			Assert.AreEqual("Arial", Graph.Fonts.GetFont(conn, 999).FontName);
			LorviVio.FontStyle twin = new LorviVio.FontStyle();
			twin.StyleName = "Title";
			// Saving a second style under an existing name fails and leaves its Id at 0.
			Assert.IsFalse(twin.Save(conn), "a second style named Title");
			Assert.AreEqual(0, twin.Id);
		}

		[Test]
		public void ChartSavedReadBackEditedAndExported()
		{
			string name = "Saved " + Guid.NewGuid().ToString("N");
			LorviVio.FontStyle label = Graph.Fonts.GetFont(conn, "Label");
			PieChart pc = new PieChart(1033);
			pc.Name = name;
			pc.StoredProcedure = "spGraph_SampleData";
			pc.Items.Add(new GraphDatum("Total", 0, "10"));
			pc.Items.Add(new GraphDatum("Done", 1, "4"));
			pc.Items.Add(new GraphDatum("Failed", 3, "6"));
			pc.Pie.GetTotalsDatum();
			// The width of 120 given here is read back after reload as an XRadius of 60.
			pc.Pie.SetBaseRect(new Point(150, 120), 120, 80);
			pc.Pie.AddSlice(pc.Items["Done"], Color.Green, label, "Done \\1");
			pc.Pie.AddSlice(pc.Items["Failed"], Color.Red, label, "Failed \\1").Explode = 6;
			pc.BaseText.Add(new TextLine(1033, new Point(150, 5), label, "Title", false));
			Rect r = new Rect();
			r.TheRect = new Rectangle(0, 0, 50, 20);
			// TheRect supplies the size and Origin the position, and after reload TheRect holds
			// both: (10,200) with size 50x20.
			r.Origin = new Point(10, 200);
			r.FillColor = Color.Blue;
			pc.Rects.Add(r);
			Line l = new Line();
			l.PA = new Point(1, 2);
			l.PB = new Point(3, 4);
			l.Repeat = 3;
			pc.Lines.Add(l);
			Assert.IsTrue(pc.Save(conn));
			Assert.AreNotEqual(0, pc.Id);
			PieChart twin = new PieChart(1033);
			twin.Name = name;
			// Chart names are unique, so saving a second chart under the same name fails.
			Assert.IsFalse(twin.Save(conn), "a second chart with the same name");

			PieChart back = new PieChart(1033);
			back.Load(conn, name);
			Assert.AreEqual(pc.Id, back.Id);
			Assert.AreEqual(2, back.Pie.SliceCount);
			Assert.AreEqual(6, back.Pie.Slices[1].Explode);
			Assert.AreEqual("Failed \\1", back.Pie.Slices[1].TextInfo.TextTemplate);
			Assert.AreEqual(new Rectangle(10, 200, 50, 20), back.Rects[0].TheRect);
			Assert.AreEqual(3, back.Lines[0].Repeat);
			Assert.AreEqual(60, back.Pie.XRadius);
			Assert.AreEqual("Title", back.BaseText[0].TextTemplate);

			// Items marked for deletion are removed on the next Save, so the reload finds no rects
			// or lines.
			back.Rects[0].MarkForDelete = true;
			back.Lines[0].MarkForDelete = true;
			back.Save(conn);
			back.Load(conn, name);
			Assert.AreEqual(0, back.Rects.Count + back.Lines.Count);

			StreamWriter sr = new StreamWriter(new MemoryStream());
			// The script goes to a memory stream, and after Flush the position is reset to 0 so
			// the reader sees all of it.
			back.Export(sr, true);
			sr.Flush();
			sr.BaseStream.Position = 0;
			string script = new StreamReader(sr.BaseStream).ReadToEnd();
			// The script deletes the chart by name, inserts slices by item ordinal (Failed was
			// added with ordinal 3) with the colour as an ARGB integer, and refers to fonts by
			// style name rather than by id.
			StringAssert.Contains("DELETE FROM Graph_Graphs WHERE [name] = '" + name + "'", script);
			StringAssert.Contains("INSERT Graph_Slices (gid, ordinal, explode, color)" + Environment.NewLine + "SELECT gid, 3, 6, " + Color.Red.ToArgb(), script);
			StringAssert.Contains("SELECT @@IDENTITY, 1033, fid , 0, 0, 0, 0, 'Failed \\1' FROM Graph_Fonts WHERE style_name = 'Label'", script);
		}
	}
}
