/*
 * Ordered list of sticks in which Add rejects a stick already present and Remove rejects one that
 * is absent, both tested with ArrayList.Contains. Matchbox runs the sticks in the order they were
 * added.
 */
using System;
using System.Collections;

namespace UITestingFramework
{
	/// <summary>
	/// Summary description for MatchStickCollection.
	/// </summary>
	public class MatchStickCollection: CollectionBase
	{
		public MatchStickCollection()
		{
		}

		public void Add( MatchStick aEntry )
		{
			if (InnerList.Contains( aEntry ))
			{	throw new Exception( GetType().FullName + string.Format( ".Add(): {0} is already in collection", aEntry ) );
			}
			InnerList.Add( aEntry );
		}

		public void Remove( MatchStick aEntry )
		{	
			if (!InnerList.Contains( aEntry ))
			{	throw new Exception( GetType().FullName + string.Format( ".Remove(): {0} not in collection", aEntry ) );
			}
			InnerList.Remove( aEntry );
		}
		
		public MatchStick this[ int aIndex ]
		{
			get { return (MatchStick)InnerList[ aIndex ]; }
		}
	}
}
