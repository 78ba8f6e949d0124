/*
 * Orders objects by their simple runtime type name, using string.CompareTo, which is
 * culture-sensitive; AttributeCollection.Sort uses it.
 */
using System;
using System.Collections;

namespace UITestingFramework
{
	/// <summary>
	/// Summary description for AttributeSorter.
	/// </summary>
	public class AttributeSorter : IComparer
	{	public int Compare( object aAttribute1, object aAttribute2 )
		{	
			return aAttribute1.GetType().Name.CompareTo( aAttribute2.GetType().Name );
		}
	}
}
