/*
 * List of matchboxes with lookup by exact ObjectType, where the first match wins. Find and the
 * Type indexer return null when nothing matches. Add and Remove check membership with Contains.
 */
using System;
using System.Collections;

namespace UITestingFramework
{
	/// <summary>
	/// Summary description for MatchboxCollection.
	/// </summary>
	public class MatchboxCollection: CollectionBase
	{	
		public void Add( Matchbox aMatchbox )
		{
			if (InnerList.Contains( aMatchbox ))
			{	throw new Exception( GetType().FullName + string.Format( ".Add(): {0} is already in collection", aMatchbox ) );
			}
			InnerList.Add( aMatchbox );
		}

		public int IndexOf( Type aObjectType )
		{
			int lIndex = -1;
			int i = 0;
			// Linear scan that stops at the first box whose type equals aObjectType.
			while (i < Count &&  lIndex == -1)
			{	if (this[ i ].ObjectType == aObjectType)
					lIndex = i;
				else
					i ++;
			}
			return lIndex;
		}

		public Matchbox Find( Type aObjectType )
		{
			int lIndex = IndexOf( aObjectType );
			return (lIndex != -1) ? this[ lIndex ] : null;
		}

		public void Remove( Matchbox aMatchbox )
		{
			if (!InnerList.Contains( aMatchbox ))
			{	throw new Exception( GetType().FullName + string.Format( ".Remove(): {0} not in collection", aMatchbox ) );
			}
			InnerList.Remove( aMatchbox );
		}

		public Matchbox this[ Type aObjectType ]
		{
			get { return Find( aObjectType ); }
		}

		public Matchbox this[ int aIndex ]
		{
			get { return (Matchbox)InnerList[ aIndex ]; }
		}
	}
}
