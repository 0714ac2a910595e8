using System;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using GenericHelpers;

namespace LorviVio
{  
  /// <summary>
  /// base class for all graphs
  /// </summary>
  public abstract class Graph : GraphObject
  {
      #region private member data
      private GraphData data = new GraphData();
      private int languageID;
      private GraphBase gb;
      private TextLines textlines = new TextLines();
      private Rects rects = new Rects();
      private Lines lines = new Lines();
      #endregion
      
      // optional static data that may be shared between graphs

      /// <summary>	
      /// Only one font manager per application.  Statically instantiated here, to share between all Graphs.
      /// </summary>
      static public FontMgr Fonts = new FontMgr();

      #region  constructor(s)
      
      /// <summary>
      /// Constructor - required for both types
      /// </summary>
      /// <param name="languageID_">an intger representing one of the language codes</param>
      protected Graph(int languageID_)
      {
          this.languageID = languageID_;
          this.BaseUnload();
      }

      /// <summary>
      /// Constructor - optional for both types
      /// </summary>
      /// <param name="languageID_">an intger representing one of the language codes</param>
      /// <param name="openConn">an SqlConnection object that is already open, ready to use in queries</param>
      /// <param name="gb_">a GraphBase object that represents the data in the Graph_Graphs table</param>
      protected Graph(int languageID_, SqlConnection openConn, GraphBase gb_)
      {
          this.languageID = languageID_;
          this.gb = gb_;
          if (Id != 0)
          {
              this.SetExtent(null);
              this.data.Load(openConn, Id);
              this.textlines.Load(openConn, Id, languageID);
              this.rects.Load(openConn, Id);
              this.lines.Load(openConn, Id);
          }
      }
      #endregion

      #region methods - generally used
      /// <summary>
      /// Load stuff from the db for this base graph class
      /// </summary>
      /// <param name="openConn">an SqlConnection object that is already open, ready to use in queries</param>
      /// <param name="GraphName">the name of the graph that identifies it uniquely in the database</param>
      protected bool BaseLoad(SqlConnection openConn, string GraphName)
      {
          this.BaseUnload();
          if (this.BaseLoadGraph(openConn, GraphName) && this.Id != 0 && this.data.Load(openConn, this.Id) &&
              this.textlines.Load(openConn, this.Id, this.languageID) &&
              this.rects.Load(openConn, this.Id) &&
              this.lines.Load(openConn, this.Id))
          {
              return true;
          }
          else
          {
              this.BaseUnload();
              return false;
          }
      }

      /// <summary>
      /// Loads the GraphBase item
      /// </summary>
      /// <param name="openConn">an SqlConnection object that is already open, ready to use in queries</param>
      /// <param name="GraphName">the name of the graph that identifies it uniquely in the database</param>
      private bool BaseLoadGraph(SqlConnection openConn, string GraphName)
      {
          this.gb = new GraphBase(openConn, GraphName);
          if (gb.Id == 0)
          {
              return false;     // typically because the Name that was specified does not exist in the DB
          }
          this.SetExtent(null);
          return true;
      }

      /// <summary>
      /// just like the constructor (reset all the master objects)
      /// </summary>
      protected void BaseUnload()
      {
          this.gb = new GraphBase();
          this.textlines.Clear();
          this.rects.Clear();
          this.lines.Clear();
          this.data.ClearValues();
          this.SetExtent(null);
      }


      /// <summary>
      /// Save all of the graph's data to the database 
      /// </summary>
      public bool BaseSave(SqlConnection openConn)
      {
          if (!this.BaseSaveGraph(openConn))
          {
              return false;
          }
          if (!this.data.Save(openConn, this.Id))
          {
              return false;
          }
          if (!this.rects.Save(openConn, this.Id))
          {
              return false;
          }
          if (!this.lines.Save(openConn, this.Id))
          {
              return false;
          }
          return this.textlines.Save(openConn, this.Id);
      }

      /// <summary>
      /// Update the aggregate graph attributes
      /// </summary>
      public bool BaseSaveGraph(SqlConnection openConn)
      {
          SqlCommand selectCMD = new SqlCommand();
          selectCMD.CommandText = "spGraph_SaveGraph";
          selectCMD.CommandType = CommandType.StoredProcedure;
          selectCMD.Connection = openConn;
          SqlParameter parmId = selectCMD.Parameters.Add(new SqlParameter("@id", SqlDbType.Int));
          parmId.Value = this.Id;
          parmId = selectCMD.Parameters.Add(new SqlParameter("@name", SqlDbType.VarChar));
          parmId.Value = this.Name;
          parmId = selectCMD.Parameters.Add(new SqlParameter("@type", SqlDbType.Int));
          parmId.Value = (int)this.GraphType;
          parmId = selectCMD.Parameters.Add(new SqlParameter("@width", SqlDbType.Int));
          parmId.Value = this.Width;
          parmId = selectCMD.Parameters.Add(new SqlParameter("@height", SqlDbType.Int));
          parmId.Value = this.Height;
          parmId = selectCMD.Parameters.Add(new SqlParameter("@back_color", SqlDbType.Int));
          parmId.Value = this.Background.ToArgb();
          parmId = selectCMD.Parameters.Add(new SqlParameter("@sproc", SqlDbType.VarChar));
          parmId.Value = this.StoredProcedure;
          parmId = selectCMD.Parameters.Add(new SqlParameter("@sproc_test_params", SqlDbType.VarChar));
          parmId.Value = this.StoredProcedureTestParams;
          parmId = selectCMD.Parameters.Add(new SqlParameter("@comment", SqlDbType.VarChar));
          parmId.Value = this.Comment;
          parmId = selectCMD.Parameters.Add(new SqlParameter("@result", SqlDbType.Int));
          parmId.Direction = ParameterDirection.Output;
          parmId.Value = this.Id;

          

          try
          {
              selectCMD.ExecuteNonQuery();
              int result = (int)parmId.Value;
              if (result != 0)
              {
                  this.NewId = result;
              }
              return result != 0;
          }
          catch (Exception)
          {
          }
          return false;
      }

      #endregion
      #region methods - subclass-only use, but generally used widely
      /// <summary>
      /// fills the graph items in with data from the sql server store proc
      /// </summary>
      /// <param name="g">the graphics object used for measuring</param>
      protected void BaseFill(System.Drawing.Graphics g)
      {
          this.textlines.Fill(g, Items);
      }

      /// <summary>
      /// removes all data from the graph object
      /// </summary>
      protected void BaseUnfill()
      {
          this.textlines.Unfill();
      }


      public override void SetExtent(Graphics g)
      {
          this.extent = new RectangleF(0, 0, this.Width, this.Height);
      }

      public void BaseRender1(Graphics g)
      {
          // first, fill the whole drawing space with the 'background color'
          SolidBrush backBrush = new SolidBrush(Background);
          g.FillRectangle(backBrush, 0, 0, Width, Height);
          
          this.rects.Render(g);
          this.lines.Render(g);
      }

      public void BaseRender2(Graphics g)
      {
          this.textlines.Render(g);
      }

      public void BaseExport(StreamWriter sr)
      {
          this.BaseExportGraph(sr);
          this.data.Export(sr, Name);
          this.rects.Export(sr, Name);
          this.lines.Export(sr, Name);
          this.textlines.Export(sr, Name);
      }

      private void BaseExportGraph(StreamWriter sr)
      {
          sr.WriteLine("-- Graph_Graphs");
          sr.WriteLine("");
          sr.WriteLine("IF NOT EXISTS (SELECT NULL FROM Graph_Graphs WHERE [name] = " + gh.SqlQuotify(this.Name) + ")");
          sr.WriteLine("BEGIN");
          sr.WriteLine("INSERT Graph_Graphs ([name], type, width, height, back_color, sproc, sproc_test_params, comment)");
          sr.Write("SELECT ");
          sr.Write(gh.SqlQuotify(this.Name) + ", ");
          sr.Write(((int)this.GraphType).ToString() + ", ");
          sr.Write(this.Width.ToString() + ", ");
          sr.Write(this.Height.ToString() + ", ");
          sr.Write(this.Background.ToArgb().ToString() + ", ");
          sr.Write(gh.SqlQuotify(this.StoredProcedure) + ", ");
          sr.Write(gh.SqlQuotify(this.StoredProcedureTestParams) + ", ");
          sr.Write(gh.SqlQuotify(this.Comment));
          sr.WriteLine("");
          sr.WriteLine("END");
          sr.WriteLine("GO");
          sr.WriteLine("");
      }
      #endregion

      #region properties
      protected int NewId
      {
          set { this.gb.Id = value; }
      }

      public int LanguageID
      {
          get
          {
              return this.languageID;
          }
      }

      public int Id
      {
          get { return this.gb.Id; }
      }
      public string Name
      {
          get { return this.gb.Name; }
          set { this.gb.Name = value; }
      }
      public GraphType GraphType
      {
          get { return this.gb.GraphType; }
          set { this.gb.GraphType = value; }
      }

      public int Width
      {
          get { return this.gb.Size.Width; }
          set { this.gb.Width = value; this.SetExtent(null); }
      }

      public int Height
      {
          get { return this.gb.Size.Height; }
          set { this.gb.Height = value; this.SetExtent(null); }
      }

      public Color Background
      {
          get { return this.gb.BackColor; }
          set { this.gb.BackColor = value; }
      }

      public string StoredProcedure
      {
          get { return this.gb.StoredProcedure; }
          set { this.gb.StoredProcedure = value; }
      }

      public string StoredProcedureTestParams
      {
          get { return this.gb.StoredProcedureTestParams; }
          set { this.gb.StoredProcedureTestParams = value; }
      }

      public string Comment
      {
          get {return this.gb.Comment;}
          set {this.gb.Comment = value;}
      }

      public TextLines BaseText
      {
          get {return this.textlines;}
          set {this.textlines = value;}
      }

      public Rects Rects
      {
          get { return this.rects; }
          set { this.rects = value; }
      }

      public Lines Lines
      {
          get { return this.lines; }
          set { this.lines = value; }
      }

      /// <summary>
      /// will look through the list of graph data and return true if the name is formally included in our graph
      /// </summary>
      public bool IsValidDataName(string name)
      {
          return this.data.ContainsKey(name);
      }

      public GraphData Items
      {
          get { return data; }
          set { data = value; }
      }

      public string this[string name]
      {
          get { return this.data[name].Value; }
      }
      #endregion

      #region methods that require overriding by subclasses
      /// <summary>
      /// Load/prepare for rendering
      /// </summary>
      /// <param name="openConn">an SqlConnection object that is already open, ready to use in queries</param>
      /// <param name="GraphName">the name of the graph that identifies it uniquely in the database</param>
      public abstract void Load(SqlConnection openConn, string GraphName);

      /// <summary>
      /// just like the constructor - wipe out all the master objects
      /// </summary>
      public abstract void Unload();

      /// <summary>
      /// Save to the database
      /// </summary>
      /// <param name="openConn">an SqlConnection object that is already open, ready to use in queries</param>
      /// <returns>false when a part of the graph could not be saved</returns>
      public abstract bool Save(SqlConnection openConn);

      /// <summary>
      /// run the sproc with the supplied args - populate the Data objects
      /// </summary>
      /// <param name="openConn">an SqlConnection object that is already open, ready to use in queries</param> 
      /// <param name="paramString">comma-separated params represented as a string (sql compatible)
      /// (EmployeeID, LineNumber, TimeStatus, RunYear, RunWeek) OR
      /// (@EmployeeID = 64, @LineNumber = NULL, @TimeStatus = 8, @RunYear = 2005, & @RunWeek = 41)</param> 
      public abstract void Fill(SqlConnection openConn, string paramString);

      /// <summary>
      /// sets all the objects' data back to a nice starting point
      /// </summary>
      public abstract void Unfill();

      /// <summary>
      /// Render the graph to a bitmap
      /// </summary>
      public abstract Bitmap Render();

      /// <summary>
      /// outputs the graph as an SQL script to the stream provided.
      /// </summary>
      /// <param name="sr">destination stream</param>
      /// <param name="DeleteTargetFirst">should we delete the table entry, if it already exists</param>
      public abstract void Export(StreamWriter sr, bool DeleteTargetFirst);
      #endregion
  }
  

  /// <summary>
  /// a pie chart
  /// </summary>
  public class PieChart : Graph
  {
      #region private member data
      /// <summary>
      /// the pie portion of the graph - there is only one of these.</summary>
      private Pie pie;
      #endregion

      #region constructor(s)
      /// <summary>
      /// Constructor - required for both types
      /// </summary>
      /// <param name="LanguageId">an intger representing one of the language codes</param>      
      public PieChart(int LanguageId) : base(LanguageId)
      {
          this.GraphType = LorviVio.GraphType.PieChart;
          this.pie = new Pie(this);
      }

      /// <summary>
      /// Constructor - optional for both types
      /// </summary>
      /// <param name="LanguageId">an intger representing one of the language codes</param>
      /// <param name="openConn">an SqlConnection object that is already open, ready to use in queries</param>
      /// <param name="gb">a GraphBase object that represents the data in the Graph_Graphs table</param>
      public PieChart(int LanguageId, SqlConnection openConn, GraphBase gb) : base(LanguageId, openConn, gb)
      {
          this.pie = new Pie(this);
          if (this.Id != 0)
          {
              this.pie.Load(openConn);
          }
      }
      #endregion

      #region properties
      public Pie Pie
      {
          get { return this.pie; }
      }
      #endregion

      #region methods
      public override void Load(SqlConnection openConn, string GraphName)
      {
          // get general info on the graph 
          this.BaseLoad(openConn, GraphName);
          if (this.Id != 0)
          {
              this.pie.Load(openConn);
          }
      }


      /// <summary>
      /// just like the constructor - wipe out all the master objects
      /// </summary>
      public override void Unload()
      {
          this.BaseUnload();
          this.pie.Unload();
      }

      /// <summary>
      /// Save all of the graph's data to the database 
      /// </summary>
      /// <param name="openConn">an SqlConnection object that is already open, ready to use in queries</param>
      public override bool Save(SqlConnection openConn)
      {
          if (!this.BaseSave(openConn))
          {
              return false;
          }
          return this.pie.Save(openConn);
      }

      
      /// <summary>
      /// fill the graph with data - same as building the dynamic object
      /// </summary>
      /// <param name="openConn">an SqlConnection object that is already open, ready to use in queries</param>
      /// <param name="paramString">comma-separated params represented as a string (sql compatible)
      /// (EmployeeID, LineNumber, TimeStatus, RunYear, RunWeek) OR
      /// (@EmployeeID = 64, @LineNumber = NULL, @TimeStatus = 8, @RunYear = 2005, & @RunWeek = 41)</param>
      public override void Fill(SqlConnection openConn, string paramString)
      {
          // Fill the graph differently depending on the paramString
          bool ok = paramString == null ? this.FauxFill(openConn) : this.RealFill(openConn, paramString);

          // Regardless of real/faux fill, we still do the same next step.
          if (ok)
          {
              // make a bitmap with the specified dimensions, make the graphics object for the 'canvas'
              //  then fill the text lines and the pie
              Bitmap b = new Bitmap((int)this.extent.Width, (int)this.extent.Height);
              Graphics g = Graphics.FromImage(b);

              this.BaseFill(g);
              this.pie.Fill(g);
          }
      }

      /// <summary>
      /// real fill, as opposed to a faux fill (testing)
      /// </summary>
      /// <param name="openConn">an SqlConnection object that is already open, ready to use in queries</param>
      /// <param name="paramString">comma-separated params represented as a string (sql compatible)
      /// (EmployeeID, LineNumber, TimeStatus, RunYear, RunWeek) OR
      /// (@EmployeeID = 64, @LineNumber = NULL, @TimeStatus = 8, @RunYear = 2005, & @RunWeek = 41)</param>
      private bool RealFill(SqlConnection openConn, string paramString)
      {
          // fill the data - read from DB etc.
          return this.Items.Fill(openConn, this.StoredProcedure, paramString);
      }

      /// <summary>
      /// faux fill just copies the test data values into each GraphDatum, instead of reading from the sproc
      /// </summary>
      /// <param name="openConn">an SqlConnection object that is already open, ready to use in queries</param>
      private bool FauxFill(SqlConnection openConn)
      {
          this.Items.Unfill();
          return true;
      }
      
      /// <summary>
      /// sets all the objects' data back to a nice starting point
      /// </summary>
      public override void Unfill()
      {
          this.BaseUnfill();
          this.pie.Unfill();
      }

      
      /// <summary>
      /// Render the graph to a bitmap
      /// </summary>
      public override Bitmap Render()
      {
          Bitmap b = new Bitmap(this.Width, this.Height);
          Graphics g = Graphics.FromImage(b);
          this.Render(g);
          return b;
      }


      /// <summary>
      /// Render the graph onto the supplied graphics object
      /// </summary>
      public override void Render(Graphics g)
      {
          this.BaseRender1(g);
          this.pie.Render(g);
          this.BaseRender2(g);
      }

      /// <summary>
      /// outputs the graph as an SQL script to the stream provided.
      /// </summary>
      /// <param name="sr">destination stream</param>
      /// <param name="DeleteTargetFirst">should we delete the table entry, if it already exists</param>
      public override void Export(StreamWriter sr, bool DeleteTargetFirst)
      {
          sr.WriteLine("-- Piechart Graph: " + this.Name);
          sr.WriteLine("");
          if (DeleteTargetFirst)
          {
              sr.WriteLine("DELETE FROM Graph_Graphs WHERE [name] = " + gh.SqlQuotify(this.Name));
              sr.WriteLine("GO");
              sr.WriteLine("");
          }
          this.BaseExport(sr);
          this.pie.Export(sr);
      }
      #endregion
  }

  public class GraphData
  {

      #region inner class DataHolder
      public class DataHolder : NameObjectCollectionBase
      {
          public DataHolder()
          {
          }

          public GraphDatum this[string name]
          {
              get { return (GraphDatum)this.BaseGet(name); }
              set { this.BaseSet(name, value); }
          }

          public GraphDatum this[int index]
          {
              get { return (GraphDatum)this.BaseGet(index); }
              set { this.BaseSet(index, value); }
          }

          public GraphDatum GetById(int id)
          {
              int count = this.Count;
              for (int i = 0; i < count; i++ )
              {
                  if (this[i].Id == id)
                  {
                      return this[i];
                  }
              }
              return null;
          }

          public GraphDatum GetByIdent(int ident)
          {
              int count = this.Count;
              for (int i = 0; i < count; i++ )
              {
                  if (this[i].Ident == ident)
                  {
                      return this[i];
                  }
              }
              return null;
          }

          public bool ContainsKey(string name)
          {
              int count = this.Keys.Count;
              for (int i = 0; i < count; i++)
              {
                  if (this.Keys.Get(i) == name)
                  {
                      return true;
                  }
              }
              return false;
          }
      
          public void Clear()
          {
              this.BaseClear();
          }

          public int Add(GraphDatum datum)
          {
              int result = this.Count;
              this.BaseAdd(datum.Name, datum);
              return result;
          }
      }
      #endregion

      #region inner class Enumerator
      public class Enumerator
      {
          private int index;
          private GraphData data;

          public Enumerator(GraphData data_)
          {
              this.data = data_;
              this.index = -1;
          }

          public bool MoveNext()
          {
              this.index++;
              return (this.index < this.data.Count);
          }

          public GraphDatum Current
          {
              get { return this.data[this.index]; }
          }
      }
      #endregion
      
      private DataHolder data = new DataHolder();

      public GraphData()
      {
      }

      #region methods
      /// <summary>
      /// Implementing simple iterator
      /// </summary>
      public GraphData.Enumerator GetEnumerator()
      {
          return new GraphData.Enumerator(this);
      }
      
      public int Add(GraphDatum datum)
      {
          return this.data.Add(datum);
      }



      public GraphData Clone()
      {
          GraphData clone = new GraphData();
          GraphDatum gd;
          foreach (GraphDatum datum in this)
          {
              gd = new GraphDatum(datum);
              clone.Add(gd);
          }
          return clone;
      }

      public bool Load(SqlConnection openConn, int gid)
      {
          SqlDataReader selectResult = null;

          this.data.Clear();

          try
          {
              SqlCommand selectCMD = new SqlCommand();
              selectCMD.CommandText = "spGraph_GetColumnsByGraphId";
              selectCMD.CommandType = CommandType.StoredProcedure;
              selectCMD.Connection = openConn;
              selectCMD.Parameters.Add(new SqlParameter("@id", SqlDbType.Int));
              selectCMD.Parameters["@id"].Value = gid;

              selectResult = selectCMD.ExecuteReader();
              while (selectResult.Read())
              {

                  int id = selectResult.GetInt32(selectResult.GetOrdinal("cid"));
                  string name = selectResult.GetString(selectResult.GetOrdinal("col_name"));
                  int ident = selectResult.GetInt32(selectResult.GetOrdinal("ident"));
                  string testVal = selectResult.GetString(selectResult.GetOrdinal("test_data"));
                  GraphDatum datum = new GraphDatum(id, name, ident, testVal);
                  this.Add(datum);
              }

              return true;
          }
          catch
          {
          }
          finally
          {
              if (selectResult != null && selectResult.IsClosed == false)
              {
                  selectResult.Close();
              }
          }
          return false;
      }

      public void Unload()
      {
          this.data.Clear();
      }

      public bool Save(SqlConnection openConn, int gid)
      {
          foreach (GraphDatum datum in this)
          {
              if (!datum.Save(openConn, gid))
              {
                  return false;
              }
          }
          return true;
      }

      public bool Fill(SqlConnection openConn, string sproc, string paramString)
      {
          SqlDataReader selectResult = null;

          // wipe out the old values, in preparation for filling them in
          this.ClearValues();

          try
          {
              SqlCommand selectCMD = new SqlCommand();

              selectCMD.CommandText = "exec " + sproc;
              selectCMD.CommandType = CommandType.Text;

              selectCMD.Connection = openConn;

              if (paramString.Length > 0)
              {
                  selectCMD.CommandText += ' ' + this.ValidatedParams(paramString);
              }


              selectResult = selectCMD.ExecuteReader();

              // we only expect 1 row here
              if (selectResult.Read())
              {
                  foreach (GraphDatum datum in this)
                  {
                      datum.Value = selectResult.GetValue(selectResult.GetOrdinal(datum.Name)).ToString();
                  }
                  return true;
              }
              else
              {
                  System.Diagnostics.Trace.WriteLine("Read Data Error:  Nothing returned from '" + sproc + "'.\r\nParam string was: '" + paramString + "'.");
              }
          }
          catch (Exception excep)
          {
              string s = "Read Data Error: " + excep.ToString() + "\r\n" +
                    "    For stored procedure '" + sproc + "'.\r\n" +
                    "    Param string was: '" + paramString + "'.";
              System.Diagnostics.Trace.WriteLine(s);
          }
          finally
          {
              if (selectResult != null && selectResult.IsClosed == false)
              {
                  selectResult.Close();
              }
          }
          // if we did not actually fill the values, set the identified ones to zero
          foreach (GraphDatum datum in this)
          {
              if (datum.Ident > 0)
              {
                  datum.Value = "0";    // 0 will work for blank shots, etc, when number is expected
              }
          }
          return true;
      } // of Fill()

      /// <summary>
      /// Use a method from another class to sniff out any SQL DML injection.
      /// </summary>
      public string ValidatedParams(string pin)
      {
          ParmValidator pv = new ParmValidator();
          bool ok = pv.Validate(pin);
          if (!ok)
          {
              return pv.ValidPart;  // ValidPart may be an empty string
          }
          return pin;   // the original param string is fine
      }


      public void Unfill()
      {
          foreach (GraphDatum datum in this)
          {
              datum.Unfill();
          }
      }

      public void Export(StreamWriter sr, string GraphName)
      {
          foreach (GraphDatum datum in this)
          {
              datum.Export(sr, GraphName);
          }
      }

      /// <summary>
      /// Is the specified string one of the data names the Graph has (represented by the GraphDatum objects)
      /// </summary>
      /// <returns>true if the name is one of the valid GraphDatum names in this object</returns>
      public bool ContainsKey(string name)
      {
          return this.data.ContainsKey(name);
      }

      public void ClearValues()
      {
          foreach (GraphDatum datum in this)
          {
              datum.Value = "";
          }
      }
      #endregion

      #region properties
      public int Count
      {
          get 
          {
              return this.data.Count;
          }
      }

      public GraphDatum this[string name]
      {
          get { return this.data[name]; }
          set { this.data[name] = value; }
      }

      public GraphDatum this[int index]
      {
          get { return this.data[index]; }
          set { this.data[index] = value; }
      }

      public GraphDatum GetById(int id)
      {
          return this.data.GetById(id);
      }

      public GraphDatum GetByIdent(int ident)
      {
          return this.data.GetByIdent(ident);
      }
      #endregion
  }

  public class GraphDatum
  {
      private int id;
      private int ident;
      private string name;
      private string data;
      private string test_data;

      public GraphDatum()
      {
          this.id = 0;
      }
      
      public GraphDatum(string name_, int ident_, string test_value)
      {
          this.id = 0;
          this.name = name_;
          this.ident = ident_;
          this.test_data = test_value;
      }

      public GraphDatum(int id_, string name_, int ident_, string test_value)
      {
          this.id = id_;
          this.name = name_;
          this.ident = ident_;
          this.test_data = test_value;
      }

      public GraphDatum(GraphDatum datum)
      {
          this.id = datum.id;
          this.name = datum.name;
          this.ident = datum.ident;
          this.data = datum.data;
          this.test_data = datum.test_data;
      }

      public void Unfill()
      {
          this.data = test_data;
      }

      
      public bool Save(SqlConnection openConn, int gid)
      {
          SqlCommand selectCMD = new SqlCommand();
          selectCMD.CommandText = "spGraph_SaveColumn";
          selectCMD.CommandType = CommandType.StoredProcedure;
          selectCMD.Connection = openConn;
          SqlParameter parmId = selectCMD.Parameters.Add(new SqlParameter("@id", SqlDbType.Int));
          parmId.Value = this.id;
          parmId = selectCMD.Parameters.Add(new SqlParameter("@gid", SqlDbType.Int));
          parmId.Value = gid;
          parmId = selectCMD.Parameters.Add(new SqlParameter("@col_name", SqlDbType.VarChar));
          parmId.Value = this.name;
          parmId = selectCMD.Parameters.Add(new SqlParameter("@ident", SqlDbType.Int));
          parmId.Value = this.ident;
          parmId = selectCMD.Parameters.Add(new SqlParameter("@test_data", SqlDbType.VarChar));
          parmId.Value = this.test_data;
          parmId = selectCMD.Parameters.Add(new SqlParameter("@result", SqlDbType.Int));
          parmId.Direction = ParameterDirection.Output;
          parmId.Value = this.Id;

          try
          {
              selectCMD.ExecuteNonQuery();
              int result = (int)parmId.Value;
              if (result != 0)
              {
                  this.id = result;
              }
              return result != 0;
          }
          catch (Exception)
          {
          }
          return false;
      }

      public void Export(StreamWriter sr, string GraphName)
      {
          string dbGraphName = gh.SqlQuotify(GraphName);
          string columnName = gh.SqlQuotify(this.Name);

          sr.WriteLine("-- Graph_Columns");
          sr.WriteLine("");
          sr.WriteLine("IF NOT EXISTS (SELECT NULL FROM Graph_Columns gc JOIN Graph_Graphs gg on gg.gid = gc.gid WHERE gg.[name] = " + dbGraphName + " AND gc.[col_name] = " + columnName + ")");
          sr.WriteLine("BEGIN");
          sr.WriteLine("INSERT Graph_Columns (gid, [col_name], ident, test_data)");
          sr.Write("SELECT gid, ");
          sr.Write(columnName + ", ");
          sr.Write(this.Ident.ToString() + ", ");
          sr.Write(gh.SqlQuotify(this.TestData) + " ");
          sr.Write("FROM Graph_Graphs WHERE [name] = " + dbGraphName);
          sr.WriteLine("");
          sr.WriteLine("END");
          sr.WriteLine("GO");
          sr.WriteLine("");
      }

      public override string ToString()
      {
          return this.name;
      }

      public string ViewDatum()
      {
          string s = "\tID:         " + this.id +
              "\r\n\tIdent:      " + this.ident +
              "\r\n\tName:       '" + this.name +
              "'\r\n\tValue:      '" + this.data +
              "'\r\n\tTest Value: '" + this.test_data + "'\r\n";
          return s;
      }
      #region properties
      public int Id
      {
          get { return this.id; }
          set { this.id = value; }
      }
      public int Ident
      {
          get { return this.ident; }
          set { this.ident = value; }
      }
      public string Name
      {
          get { return this.name; }
          set { this.name = value; }
      }
      public string Value
      {
          get { return this.data; }
          set { this.data = value; }
      }

      public int nValue
      {
          get
          {
              try
              {
                  return Convert.ToInt32(this.data);
              }
              catch (System.OverflowException)
              {
                  System.Diagnostics.Trace.Write("Number too large for this GraphDatum:\r\n" + this.ViewDatum());
              }
              catch (System.FormatException)
              {
                  System.Diagnostics.Trace.Write("This GraphDatum was expected to be numeric:\r\n" + this.ViewDatum());
              }
              return 0;
          }

          set
          {
              this.data = value.ToString();
          }
      }

      public string TestData
      {
          get { return this.test_data; }
          set { this.test_data = value; }
      }

      public int nTestData
      {
          get
          {
              try
              {
                  return Convert.ToInt32(this.test_data);
              }
              catch 
              {
              }
              return 0;
          }

          set
          {
              this.test_data = value.ToString();
          }
              
      }
      #endregion
  }

  public class ParmValidator
  {
      private enum State : int { Initial, BeginIdentifier, IdentifierBody, Equals, BeginValue, GetNumber, GetString, GetQuote, GetCommaOrEnd, Bad }
      private State state_;
      private bool seek_;
      private int index_;
      private int checkpoint_;
      private string validpart_;

      public ParmValidator()
      {
          this.validpart_ = "";
      }

      public bool Validate(string s)
      {
          this.validpart_ = "";
          this.state_ = State.Initial;
          this.seek_ = true;
          this.checkpoint_ = 0;
          this.index_ = 0;

          while (index_ < s.Length)
          {
              char c = s[this.index_];
              char nextC = ((this.index_ + 1) < s.Length ? s[this.index_ + 1] : '\0');

              if (this.seek_)
              {
                  if (c != ' ' && c != '\t')
                  {
                      seek_ = false;
                      if (state_ == State.Initial)
                      {
                          state_ = State.BeginIdentifier;
                      }
                  }
              }

              if (!this.seek_)
              {
                  switch (state_)
                  {
                      case State.BeginIdentifier:
                          if (IsIdentStart(c))
                          {
                              if (IsIdentBody(nextC))
                              {
                                  state_ = State.IdentifierBody;
                              }
                              else
                              {
                                  state_ = State.Equals;
                                  this.seek_ = true;
                              }
                          }
                          else
                          {
                              this.state_ = State.Bad;
                          }
                          break;
                      case State.IdentifierBody:
                          if (!IsIdentBody(nextC))
                          {
                              state_ = State.Equals;
                              this.seek_ = true;
                          }
                          break;
                      case State.Equals:
                          this.state_ = (c == '=') ? State.BeginValue : State.Bad;
                          this.seek_ = true;
                          break;
                      case State.BeginValue:
                          if (IsDigit(c))
                          {
                              if (IsDigit(nextC))
                              {
                                  state_ = State.GetNumber;
                              }
                              else
                              {
                                  state_ = State.GetCommaOrEnd;
                                  seek_ = true;
                              }
                              
                          }
                          else if (c == '\'')
                          {
                              state_ = State.GetString;
                          }
                          else
                          {
                              state_ = State.Bad;
                          }
                          break;
                      case State.GetNumber:
                          if (!IsDigit(nextC))
                          {
                              state_ = State.GetCommaOrEnd;
                              seek_ = true;
                          }
                          break;
                      case State.GetString:
                          if (c == '\'')
                          {
                              if (nextC == '\'')
                              {
                                  state_ = State.GetQuote;
                              }
                              else
                              {
                                  state_ = State.GetCommaOrEnd;
                                  seek_ = true;
                              }
                          }
                          break;
                      case State.GetQuote:
                          state_ = State.GetString;
                          break;
                      case State.GetCommaOrEnd:
                          {
                              checkpoint_ = this.index_;
                              if (c == ',')
                              {
                                  this.state_ = State.BeginIdentifier;
                                  this.seek_ = true;
                              }
                              else
                              {
                                  this.state_ = State.Bad;
                              }
                              break;
                          }
                  }
              }
              // get out quick if we are bad
              if (state_ == State.Bad)
              {
                  break;
              }
              index_++;
          } // of while
          if ((state_ == State.GetCommaOrEnd) || (state_ == State.Initial))
          {
              validpart_ = s;  // the whole string was validated
              return true;
          }
          else
          {
              validpart_ = s.Substring(0, checkpoint_);
              return false;
          }
      } // of validate

      #region helpers
      private bool IsDigit(char c)
      {
          return ((c >= '0') && (c <= '9'));
      }

      private bool IsIdentStart(char c)
      {
          if ((c >= 'A') && (c <= 'Z'))
          {
              return true;
          }
          if ((c >= 'a') && (c <= 'z'))
          {
              return true;
          }
          if ((c == '_') || (c == '@'))
          {
              return true;
          }
          return false;
      }

      private bool IsIdentBody(char c)
      {
          if ((c >= 'A') && (c <= 'Z'))
          {
              return true;
          }
          if ((c >= 'a') && (c <= 'z'))
          {
              return true;
          }
          if (IsDigit(c))
          {
              return true;
          }
          if ((c == '_') || (c == '@') || (c == '$') || (c == '#'))
          {
              return true;
          }
          return false;
      }

      #endregion

      #region properties
      public string ValidPart
      {
          get { return this.validpart_; }
      }
      #endregion
  }
}
