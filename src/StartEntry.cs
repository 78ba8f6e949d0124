/*
 * Log entry that opens a nested comparison; MatchLog.Start writes it before the depth rises. Its
 * summary is the owner's IGetMatchName name, otherwise the owner's type name, or the given
 * property name. Only the summary is serialized.
 */
using System;
using System.Runtime.Serialization;

namespace UITestingFramework
{
	/// <summary>
	/// Summary description for StartEntry.
	/// </summary>
	[Serializable] public class StartEntry: MatchEntry, ISerializable
	{	private object _Object1;
		private object _Object2;

		public StartEntry( object aOwner, object aObject1, object aObject2 )
			: base( aOwner )
		{
			string lSummary = string.Empty;
			if (aOwner is IGetMatchName)
				lSummary = ((IGetMatchName)aOwner).Name;
			else
				lSummary = aOwner.GetType().Name;
			SetSummary( lSummary );
			_Object1 = aObject1;
			_Object2 = aObject2;
		}

		/// <summary>
		/// In the property-name form, Object1 and Object2 stay null.
		/// </summary>
		public StartEntry( string aPropertyName, object aOwner )
			: base( aOwner )
		{
			SetSummary( string.Format( "{0}", aPropertyName ) );
		}

		public object Object1 { get { return _Object1; } }
		public object Object2 { get  { return _Object2; } }

		/// <summary>
		/// Restores only the summary; the compared objects and the owner come back null.
		/// </summary>
		protected StartEntry( SerializationInfo aInfo, StreamingContext aContext )
			: base( aInfo, aContext )
		{
		}

		public override void GetObjectData( SerializationInfo aInfo, StreamingContext aContext )
		{	
			base.GetObjectData( aInfo, aContext );
		}
	}
}
