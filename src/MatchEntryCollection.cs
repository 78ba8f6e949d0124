/*
 * Ordered list of log entries. It rejects adding an entry already present and removing one that is
 * absent. InnerList.Contains uses Equals, and because the entry classes shown do not override it,
 * this means reference identity. Serialization uses the same deferred pattern as ColorCollection,
 * under the key "_InnerList".
 */
using System;
using System.Collections;
using System.Runtime.Serialization;

namespace UITestingFramework
{
	/// <summary>
	/// Summary description for MatchEntryCollection.
	/// </summary>
	[Serializable] public class MatchEntryCollection: CollectionBase, ISerializable, IDeserializationCallback
	{	
		public MatchEntryCollection()
		{
		}

		public void Add( MatchEntry aEntry )
		{
			if (InnerList.Contains( aEntry ))
			{	throw new Exception( GetType().FullName + string.Format( ".Add(): {0} is already in collection", aEntry ) );
			}
			InnerList.Add( aEntry );
		}

		public void Remove( MatchEntry aEntry )
		{	
			if (!InnerList.Contains( aEntry ))
			{	throw new Exception( GetType().FullName + string.Format( ".Remove(): {0} not in collection", aEntry ) );
			}
			InnerList.Remove( aEntry );
		}
		
		public MatchEntry this[ int aIndex ]
		{
			get { return (MatchEntry)InnerList[ aIndex ]; }
		}

		/// <summary>
		/// Non-null only between the deserialization constructor and OnDeserialization.
		/// </summary>
		private ArrayList _StreamedInnerList;

		//---------------- Implement ISerializable ----------------
		//---------------------------------------------------------
		void IDeserializationCallback.OnDeserialization( object aSender )
		{
			// Each entry is re-added through Add, so a stream that holds the same entry object
			// twice throws here.
			foreach (MatchEntry lEntry in _StreamedInnerList)
				Add( lEntry );
			_StreamedInnerList = null;
		}
		protected MatchEntryCollection( SerializationInfo aInfo, StreamingContext aContext )
		{
			_StreamedInnerList = (ArrayList)aInfo.GetValue( "_InnerList", typeof(ArrayList) );
		}
		public virtual void GetObjectData( SerializationInfo aInfo, StreamingContext aContext )
		{
			aInfo.AddValue( "_InnerList", InnerList );
		}
	}
}
