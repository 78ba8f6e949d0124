/*
 * Keeps a list of attributes in which each exact runtime type may appear at most once. Entries are
 * identified by their type, not by reference or value. Add and Insert refuse a second instance of
 * a type that is already present. Lookups by string compare only the simple type name, and Sort
 * orders entries by that name through AttributeSorter.
 */
using System;
using System.Collections;

namespace UITestingFramework
{
	/// <summary>
	/// Summary description for AttributeCollection.
	/// </summary>
	public class AttributeCollection: CollectionBase
	{
		public AttributeCollection() : base()
		{
		}

		/// <summary>
		/// Every element goes through Add, so an array that holds two instances of one type throws
		/// on the second of them.
		/// </summary>
		public AttributeCollection( Attribute[] aAttributes ) : base()
		{
			foreach (Attribute a in aAttributes)
				Add( a );
		}

		public Attribute this[ int aIndex ] 
		{ 
			get	
			{	
				return (Attribute)InnerList[ aIndex ]; 
			} 
		}

		/// <summary>
		/// Returns null when no entry's type name matches, rather than throwing.
		/// </summary>
		public Attribute this[ string aAttributeName ] 
		{ 
			get	
			{	
				return this.Find( aAttributeName ); 
			} 
		}

		public void Add( Attribute aAttribute )
		{
			// The duplicate test compares GetType(), so two distinct objects of the same class
			// count as a duplicate even if their contents differ.
			int lIndex = IndexOf( aAttribute );
			if (lIndex != -1)
			{	
				throw new Exception( GetType().FullName + string.Format( ".Add(): {0} already in collection.", aAttribute.GetType().Name ) );
			}
			InnerList.Add( aAttribute );
		}

		public bool Contains( Attribute aAttribute )
		{
			return IndexOf( aAttribute ) != -1;
		}

		public int IndexOf( Attribute aAttribute )
		{
			int lIndex = -1;
			int i = 0;
			// Linear scan that stops at the first exact type match; an instance of a subclass does
			// not match its base type.
			while (lIndex == -1 && i < Count)
			{	Attribute lAttribute = this[ i ];
				if (lAttribute.GetType() == aAttribute.GetType())
				 	lIndex = i;
				 else
					i++;
			}
			return lIndex;
		}

		public int IndexOf( string aAttributeName )
		{
			int lIndex = -1;
			int i = 0;
			while (lIndex == -1 && i < Count)
			{	Attribute lAttribute = this[ i ];
				// Compares only the simple Name and ignores the namespace, so "Foo" matches the
				// first entry whose class is named Foo, whatever namespace it is in.
				if (lAttribute.GetType().Name == aAttributeName)
				 	lIndex = i;
				 else
					i++;
			}
			return lIndex;
		}

		public void Insert( int aIndex, Attribute aAttribute )
		{
			// Uses the same one-per-type rule as Add; aIndex goes to ArrayList.Insert, which
			// throws unless it lies between 0 and Count.
			int lIndex = IndexOf( aAttribute );
			if (lIndex != -1)
			{	
				throw new Exception( GetType().FullName + string.Format( ".Insert(): {0} already in collection.", aAttribute.GetType().Name ) );
			}
			InnerList.Insert( aIndex, aAttribute );
		}

		public Attribute Find( Attribute aAttribute )
		{
			int lIndex = IndexOf( aAttribute );
			return (lIndex != -1) ? this[ lIndex ] : null;
		}

		public Attribute Find( string aAttributeName )
		{
			int lIndex = IndexOf( aAttributeName );
			return (lIndex != -1) ? this[ lIndex ] : null;
		}

		public void Remove( Attribute aAttribute )
		{
			// Removes the stored entry of the same type, which may be a different object from the
			// argument.
			int lIndex = IndexOf( aAttribute );
			if (lIndex == -1)
			{	
				throw new Exception( GetType().FullName + string.Format( ".Remove(): {0} not in collection.", aAttribute.GetType().Name ) );
			}
			InnerList.RemoveAt( lIndex );
		}

		public void Sort()
		{
			InnerList.Sort( new AttributeSorter() );
		}
	}
}
