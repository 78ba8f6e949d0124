/*
 * Records a comparison as a flat list of entries, each tagged with a nesting depth. Start writes
 * its entry and then raises the depth; Complete lowers the depth and then writes its entry. A
 * paired call therefore puts its start and end entries at the same indent, with the entries in
 * between one level deeper. Each Add stamps the current depth and then notifies the optional
 * listener. MarkPropertyValues later scans the list to highlight one entry.
 */
using System;
using System.Runtime.Serialization;

namespace UITestingFramework
{
	/// <summary>
	/// Summary description for MatchLog.
	/// </summary>
	[Serializable] public class MatchLog: ISerializable
	{
		private MatchEntryCollection _Entries;
		private IMatchLogEntryAdded _IMatchLogEntryAdded;
		/// <summary>
		/// Neither the depth nor the listener is serialized, so a deserialized log starts at depth
		/// 0 with no listener.
		/// </summary>
		private int _Indent;
		public MatchLog()
		{
			_Entries = new MatchEntryCollection();
			_Indent = 0;
		}

		public void Add( MatchEntry aEntry )
		{	
			// Trace: Start at depth 0 gives its entry indent 0 and moves the depth to 1; a
			// ValueMatch then gets indent 1; Complete drops the depth to 0 before its entry is
			// stamped 0.
			aEntry.Indent = _Indent;
			_Entries.Add( aEntry );
			// The listener runs after the entry is stored, so it can already see the entry in
			// Entries.
			if (_IMatchLogEntryAdded != null)
				_IMatchLogEntryAdded.Added( aEntry );
		}

		public void Complete( object aOwner, object aObject1, object aObject2 )
		{	
			// Nothing clamps the depth, so a Complete without a matching Start takes it below
			// zero.
			_Indent --;
			MatchEntry lEntry = new CompleteEntry( aOwner, aObject1, aObject2 );
			Add( lEntry );
		}

		public void Complete( string aPropertyName, object aOwner )
		{	
			_Indent --;
			MatchEntry lEntry = new CompleteEntry( aPropertyName, aOwner );
			Add( lEntry );
		}

		public void Start( object aOwner, object aObject1, object aObject2 )
		{	
			MatchEntry lEntry = new StartEntry( aOwner, aObject1, aObject2 );
			Add( lEntry );
			_Indent ++;
		}

		public void Start( string aPropertyName, object aOwner )
		{	
			MatchEntry lEntry = new StartEntry( aPropertyName, aOwner );
			Add( lEntry );
			_Indent ++;
		}

		public void TypeMismatch( object aOwner, Type aType1, Type aType2 )
		{
			MatchEntry lEntry = new TypeMismatchEntry( aOwner, aType1, aType2 );
			Add( lEntry );
		}

		public void ValueMatch( string aPropertyName, object aObject1, object aObject2, object aValue1, object aValue2, Type aPropertyValueType )
		{
			// ValueEntry uses aObject1 as the entry's owner.
			MatchEntry lEntry = new ValueEntry( aObject1, aObject2, aValue1, aValue2, MatchEntryStatus.Pass, aPropertyName, aPropertyValueType );
			Add( lEntry );
		}

		public void ValueMismatch( string aPropertyName, object aObject1, object aObject2, object aValue1, object aValue2, Type aPropertyValueType )
		{
			MatchEntry lEntry = new ValueEntry( aObject1, aObject2, aValue1, aValue2, MatchEntryStatus.Fail, aPropertyName, aPropertyValueType );
			Add( lEntry );
		}

		public MatchEntryCollection Entries { get { return _Entries; } }
		public IMatchLogEntryAdded IMatchLogEntryAdded 
		{	get { return _IMatchLogEntryAdded; }
			set { _IMatchLogEntryAdded = value; }
		}

		/// <summary>
		/// Walks the entries in order, comparing owners by reference. Once it has seen one entry
		/// owned by aOwner and one owned by aEmbeddedObject (in either order, or as the same
		/// entry), it highlights the first entry from that point on whose PropertyValueType equals
		/// the given type, then stops. A null type does nothing. Example: for [Start owned by A,
		/// Start owned by B, Value of type T] with A, B and T, the third entry is highlighted.
		/// </summary>
		public void MarkPropertyValues( object aOwner, object aEmbeddedObject, Type aPropertyValueType )
		{	if (aPropertyValueType != null)
			{
				int i = 0;
				bool lFound = false;
				bool lSawOwner = false;
				bool lSawEmbedded = false;
				while (!lFound && i < _Entries.Count)
				{	
					MatchEntry lEntry = _Entries[ i ];
					if (lEntry.Owner == aOwner)
						lSawOwner = true;
					if (lEntry.Owner == aEmbeddedObject)
						lSawEmbedded = true;
					if (lSawOwner)
					{	 
						if (lSawEmbedded)
						{	
							if (lEntry.PropertyValueType == aPropertyValueType)
							{	lEntry.Highlight = true;
								lFound = true;
							}
						}
					}
					i ++;
				}
			}
		}

		//---------------- Implement ISerializable ----------------
		//---------------------------------------------------------
		protected MatchLog( SerializationInfo aInfo, StreamingContext aContext )
		{	_Entries = (MatchEntryCollection)aInfo.GetValue( "_Entries", typeof(MatchEntryCollection) );
		}

		public virtual void GetObjectData( SerializationInfo aInfo, StreamingContext aContext )
		{	aInfo.AddValue( "_Entries", _Entries );
		}
	}
}
