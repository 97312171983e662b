/*
 * Property attribute holding a display name, an optional tooltip and a horizontal space. The
 * name-only constructor passes a space of zero.
 */
using UnityEngine;

namespace I2
{	
	public class RenameAttribute : PropertyAttribute
	{
		public readonly string Name;
		public readonly string Tooltip;
		public readonly int HorizSpace;

		//rename and add horizontal space
		public RenameAttribute( int hspace, string name, string tooltip = null)
		{
			Name = name;
			Tooltip = tooltip;
			HorizSpace = hspace;
		}
		
		//just rename
		public RenameAttribute( string name, string tooltip = null) : this(0 ,name, tooltip)
		{
		}

	}
}
