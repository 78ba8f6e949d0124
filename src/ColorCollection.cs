/*
 * Serializable list of colors that allows duplicates. GetObjectData writes the inner ArrayList
 * under a single key. The deserialization constructor only parks that list in _StreamedInnerList,
 * and OnDeserialization later copies its colors into the live list.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Runtime.Serialization;

namespace UITestingFramework
{
	/// <summary>
	/// Summary description for ColorCollection.
	/// </summary>
	[Serializable] public class ColorCollection: CollectionBase, ISerializable, IDeserializationCallback 
	{
		public ColorCollection() { }
		public Color this[ int aIndex ] { get { return (Color)InnerList[ aIndex ]; } }

		public void Add( Color aColor ){ InnerList.Add( aColor ); }
		/// <summary>
		/// ArrayList.Remove drops the first equal Color and does nothing when none is present.
		/// </summary>
		public void Remove( Color aColor ) { InnerList.Remove( aColor ); }

		/// <summary>
		/// Holds the streamed list only between the deserialization constructor and
		/// OnDeserialization; at all other times it is null.
		/// </summary>
		private ArrayList _StreamedInnerList;

		//---------------- Implement ISerializable ----------------
		//---------------------------------------------------------
		protected ColorCollection( SerializationInfo aInfo, StreamingContext aContext )
		{
			_StreamedInnerList = (ArrayList)aInfo.GetValue( "_StreamedInnerList", typeof(ArrayList) );
		}
		void ISerializable.GetObjectData( SerializationInfo aInfo, StreamingContext aContext )
		{
			aInfo.AddValue( "_StreamedInnerList", InnerList );
		}
		/// <summary>
		/// Runs after the whole object graph has been deserialized, so the parked ArrayList is
		/// complete when it is copied here.
		/// </summary>
		void IDeserializationCallback.OnDeserialization( object aSender )
		{
			foreach (Color lColor in _StreamedInnerList)
				Add( lColor );
			_StreamedInnerList = null;
		}
	}
}
