namespace LorviVio
{
	using System.Collections;

	/// <summary>
	/// A collection of text objects with typographic, and location information.
	/// </summary>
	public class TextElements : CollectionBase
	{
		/// <summary>
		/// Owning line, passed to each new element so it can reach the shared font.
		/// </summary>
		private TextLine parent;

		public TextElements (TextLine parent_)
		{
			parent = parent_;
		}


		public int Add (string text)
		{
			TextElement te = new TextElement (parent);
			te.Text = text;
			return this.List.Add (te);
		}


		public int Add (TextElement cobj)
		{
			return List.Add (cobj);
		}

		
		public void Remove (int index)
		{
			List.RemoveAt (index);
		}


		/// <summary>
		/// Copies every element and reattaches the copies to the new parent.
		/// </summary>
		public TextElements Clone (TextLine parent_)
		{
			TextElements tel = new TextElements (parent_);
			TextElement te;
			foreach (TextElement i in this)
			{
				te = new TextElement (i, parent_);
				tel.Add (te);
			}
			return tel;
		}


		/// <summary>
		/// Indexer property for easy manipulation of elements
		/// of this Collection.
		/// </summary>
		public TextElement this[int index]
		{
			get
			{
				return (TextElement) List[index];
			}
			set
			{
				List[index] = value;
			}
		}



	}
}
