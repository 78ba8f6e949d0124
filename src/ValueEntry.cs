/*
 * Log entry for one compared property value. It records both objects, both values, the value type
 * that MarkPropertyValues searches for, and a pass or fail status. The first object serves as the
 * owner.
 */
using System;
using System.Runtime.Serialization;

namespace UITestingFramework
{
	/// <summary>
	/// Summary description for ValueEntry.
	/// </summary>
	[Serializable] public class ValueEntry: MatchEntry, ISerializable
	{	
		private object _Object1;
		private object _Object2;

		private object _Value1;
		private object _Value2;

		public ValueEntry( object aOwner )
			: base( aOwner )
		{
		}

		public ValueEntry( object aObject1, object aObject2, object aValue1, object aValue2, MatchEntryStatus aStatus, string aPropertyName, Type aPropertyValueType )
			: base( aObject1 )
		{	
			_Object1 = aObject1;
			_Object2 = aObject2;
			
			_Value1 = aValue1;
			_Value2 = aValue2;

			PropertyValueType = aPropertyValueType;

			SetStatus( aStatus );
			// A non-empty name gets ": " appended. For example, "Width" with values 10 and 12 that
			// fail gives "Width: 10 does not match 12", and a pass with an empty name gives just
			// "10".
			string lName = aPropertyName != string.Empty
					? aPropertyName + ": "
					: aPropertyName;
			// A passing summary shows only the first value. Because the name becomes part of the
			// format string, any brace in it is parsed as format syntax.
			if (aStatus == MatchEntryStatus.Pass)
				SetSummary( string.Format( lName + "{0}", aValue1 ) );
			else
				SetSummary( string.Format( lName + "{0} does not match {1}", aValue1, aValue2 ) );
		}

		/// <summary>
		/// Returns this entry's type name cut at the first "MatchStick", or the whole name when
		/// that text is absent.
		/// </summary>
		protected string GetValueName()
		{	// Strip Suffix
			string lName = this.GetType().Name;
			int i = lName.IndexOf( "MatchStick" );
			if (i != -1)
				lName = lName.Substring( 0, i );
			return lName;
		}

		public object Object1 { get { return _Object1; } }
		public object Object2 { get  { return _Object2; } }

		public object Value1 { get { return _Value1; } }
		public object Value2 { get { return _Value2; } }

		/// <summary>
		/// Only the summary is restored; objects, values and the value type are null afterwards.
		/// </summary>
		protected ValueEntry( SerializationInfo aInfo, StreamingContext aContext )
			: base( aInfo, aContext )
		{
		}

		public override void GetObjectData( SerializationInfo aInfo, StreamingContext aContext )
		{	
			base.GetObjectData( aInfo, aContext );
		}
	}
}
