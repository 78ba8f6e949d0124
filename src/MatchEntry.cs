/*
 * Base record for one step of a comparison. It holds an owner, summary text, pass/fail status,
 * indent depth, highlight flag and an optional property value type. Subclasses set the status and
 * summary through the protected setters from within their constructors. Serialization writes and
 * reads only the summary, so every other field is back at its default after a round trip.
 */
using System;
using System.Runtime.Serialization;

namespace UITestingFramework
{
	/// <summary>
	/// Summary description for MatchEntry.
	/// </summary>
	[Serializable] public class MatchEntry: ISerializable
	{	
		private object _Owner;
		private string _Summary;
		private MatchEntryStatus _Status;
		/// <summary>
		/// Set by MatchLog.Add from the log's current nesting depth.
		/// </summary>
		private int _Indent;
		private bool _Highlight;

		/// <summary>
		/// Set for value entries; MatchLog.MarkPropertyValues compares it to choose which entry to
		/// highlight.
		/// </summary>
		private Type _PropertyValueType;

		public MatchEntry( object aOwner )
		{
			_Owner = aOwner;
			// An entry passes unless its constructor or a subclass sets another status.
			_Status = MatchEntryStatus.Pass;
		}

		public MatchEntry( object aOwner, string aSummary )
			: this( aOwner )
		{	_Summary = aSummary;
		}


		public MatchEntry( object aOwner, string aSummary, MatchEntryStatus aStatus )
			: this( aOwner, aSummary )
		{	_Status = aStatus;
		}

		protected void SetStatus( MatchEntryStatus aStatus ) { _Status = aStatus; }
		protected void SetSummary( string aSummary ) { _Summary = aSummary; }
		/// <summary>
		/// Error messages in MatchEntryCollection format entries through this method, so they show
		/// the summary.
		/// </summary>
		public override string ToString() { return _Summary; }

		public bool Highlight 
		{ 
			get { return _Highlight; } 
			set { _Highlight = value; }
		}

		public Type PropertyValueType 
		{ 
			get { return _PropertyValueType; } 
			set{ _PropertyValueType = value; }
		}

		public int Indent
		{	get { return _Indent; }
			set { _Indent = value; }
		}
		
		public object Owner { get { return _Owner; } }
		public string Summary { get { return _Summary; } }
		public MatchEntryStatus Status { get { return _Status; } }

		protected MatchEntry( SerializationInfo aInfo, StreamingContext aContext )
		{	_Summary = (string)aInfo.GetValue( "_Summary", typeof(string) );
		}

		public virtual void GetObjectData( SerializationInfo aInfo, StreamingContext aContext )
		{	aInfo.AddValue( "_Summary", _Summary );
		}
	}
}
