using System;

namespace Autodesk.Map.IM.Plot.Api
{
	/// <summary>
	/// Represents style sheets available to plot styles. 
	/// </summary>
	public class PltStyleSheet : IEquatable<PltStyleSheet>
	{
		private string styleSheetName;

		/// <summary>
		/// The name is stored as given, with no null check; a null name makes Equals and
		/// GetHashCode throw.
		/// </summary>
		internal PltStyleSheet(string name)
		{
			styleSheetName = name;
		}

		/// <summary>
		/// The normalized style sheet name, including .stb extension. 
		/// </summary>
		public string Name
		{
			get
			{
				return styleSheetName;
			}
		}

		/// <summary>
		/// Returns the style sheet name. The ToString implementation is intended to provide a string value that can be 
		/// displayed to users. 
		/// </summary>
		public override string ToString()
		{
			return styleSheetName;
		}

		/// <summary>
		/// Reports equivalency of reference objects. Includes null test. 
		/// </summary>
		public virtual bool Equals(PltStyleSheet other)
		{
			if (null != other)
			{
				//equivalent if same object or same names 
				if (other == this || other.styleSheetName.Equals(styleSheetName))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Increases ease of use allowing the object to match possibly un-cast object. 
		/// </summary>
		public override bool Equals(object other)
		{
			return Equals(other as PltStyleSheet);
		}

		/// <summary>
		/// Custom hash code implementation for the class. Name must normalized before hash code is 
		/// requested. 
		/// </summary>
		/// <returns><inheritDoc/></returns>
		public override int GetHashCode()
		{
			// Two sheets that are equal by name hash alike, so a null name throws here just as it
			// does in Equals.
			return styleSheetName.GetHashCode();
		}
	}
}
