/*
 * Failing log entry written when the two compared objects have different runtime types. Its
 * summary names both types, for example "String does not match Int32". Only the summary is
 * serialized.
 */
using System;
using System.Runtime.Serialization;

namespace UITestingFramework
{
	/// <summary>
	/// Summary description for TypeMismatchEntry.
	/// </summary>
	[Serializable] public class TypeMismatchEntry: MatchEntry, ISerializable
	{	
		public TypeMismatchEntry( object aOwner, Type aType1, Type aType2 )
			: base( aOwner )
		{	
			SetStatus( MatchEntryStatus.Fail );
			SetSummary( string.Format( "{0} does not match {1}", aType1.Name, aType2.Name ) );
		}

		protected TypeMismatchEntry( SerializationInfo aInfo, StreamingContext aContext )
			: base( aInfo, aContext )
		{
		}

		public override void GetObjectData( SerializationInfo aInfo, StreamingContext aContext )
		{	
			base.GetObjectData( aInfo, aContext );
		}
	}
}
