using System;
using System.Xml;
using System.Reflection;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;

namespace Infragistics.WebUI.WebSchedule.Util
{
	/// <summary>
	/// Parses a Xml node to get control properties setting
	/// initial state of an internet control 
	/// </summary>
	public class ClientStateXmlParser
	{
		/// <summary>
		/// Processes xml data to set control state.
		/// </summary>
		/// <param name="control">control to set client state</param>
		/// <param name="node">xml node to parse</param>
		/// <param name="currentObj">object of WebControl</param>
		public static void ProcessXmlData(WebControl control, XmlNode node, object currentObj)
		{
			// Property names are matched case-sensitively by default.
			ProcessXmlData(control, node, currentObj, false);
		}
	
		/// <summary>
		/// Processes xml data to set control state.
		/// </summary>
		/// <param name="control">control to set client state</param>
		/// <param name="node">xml node to parse</param>
		/// <param name="currentObj">object of WebControl</param>
		/// <param name="ignoreCase">true to ignore case</param>
		public static void ProcessXmlData(WebControl control, XmlNode node, object currentObj, bool ignoreCase)
		{
			// A null node or target is a no-op. This also ends recursion when a nested property
			// returns null.
			if(node == null || currentObj == null)
				return;

			object val = null;
			// check if array
			if (currentObj is System.Array)
			{
				Array currentObjArray = (Array)currentObj;

				foreach(XmlNode currentNode in node.ChildNodes)
				{
					// Child elements without both Index and Value are skipped.
					if(currentNode != null && currentNode.Attributes != null && currentNode.Attributes["Index"] != null && currentNode.Attributes["Value"] != null)
					{
						// get the index and value
						int arrIndex = Convert.ToInt32(currentNode.Attributes["Index"].Value);
						val = HttpUtility.UrlDecode(currentNode.Attributes["Value"].Value);
						
						// check if the array is of tyoe that can use type converter 
						TypeConverter converter = TypeDescriptor.GetConverter(currentObjArray.GetType().GetElementType());

						// convert the type and set the value in array
						if(converter != null && converter.CanConvertFrom(typeof(string)))
							val = converter.ConvertFromString((string)val);
						
						currentObjArray.SetValue(val,arrIndex);
					}
				}
			}
			else
			{
				// process the attributes to set the typeconverter supported proeprties only
				foreach(XmlAttribute xmlAttribute in node.Attributes)
				{
					PropertyDescriptor pd = TypeDescriptor.GetProperties(currentObj).Find(xmlAttribute.Name, ignoreCase);
					if(pd != null)
					{
						val = HttpUtility.UrlDecode(xmlAttribute.Value);
						// bail if typeconverter doesn't exist
						
						if(pd.Converter.CanConvertFrom(typeof(string)) || pd.PropertyType == typeof(object))
						{
							if(pd.PropertyType != typeof(object))
								val = pd.Converter.ConvertFromString((string)val);

							// call the actual event to set the state change by delegation
							bool writeState = false;
							Attribute linkedSetProperty = pd.Attributes[typeof(LinkedEventAttribute)];
							if(linkedSetProperty != null)
							{
								// The attribute names a public method on the control that takes
								// the value and returns true when it has applied the change
								// itself. In that case the property is not set directly.
								MethodInfo methodInfo = control.GetType().GetMethod(((LinkedEventAttribute)linkedSetProperty).EventName);
								writeState = (bool)methodInfo.Invoke(control, new object[] {val});
							}
							
							if(!writeState)
								pd.SetValue(currentObj,val);
						}
					}
				}

				// go recursivly thru the child nodes
				foreach(XmlNode currentNode in node.ChildNodes)
				{
					// A child element fills the property's current value in place, so that
					// property must already return an instance.
					PropertyDescriptor pd = TypeDescriptor.GetProperties(currentObj).Find(currentNode.Name, ignoreCase);
					if(pd != null)
						ProcessXmlData(control,currentNode, pd.GetValue(currentObj));
				}
			}
		}   
	}

	/// <summary>
	/// linked event attributes used to tie properties to methods
	/// </summary>	
	[AttributeUsage(AttributeTargets.Property, Inherited=false, AllowMultiple=true)]
	internal sealed class LinkedEventAttribute : Attribute
	{
		internal string eventName;
		internal LinkedEventAttribute(string eventName)
		{
			this.eventName = eventName;		
		}
	
		/// <summary>
		///  gets the event of the attribute.
		/// </summary>
		internal string EventName
		{
			get { return eventName; }
		}
	}
}
