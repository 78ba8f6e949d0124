/*
 * Abstract comparison unit. Each Matches overload stores the objects, the log and the optional
 * filter in fields, then calls the subclass's InternalMatches, which reads them through the public
 * properties. The fields are cleared afterwards and the result is returned. Because this state
 * lives in instance fields, one stick must not serve two comparisons at the same time.
 */
using System;

namespace UITestingFramework
{
	/// <summary>
	/// Summary description for MatchStick.
	/// </summary>
	public abstract class MatchStick
	{	private object _Object1;
		private object _Object2;
		private MatchLog _MatchLog;
		private Type _PropertyValueTypeFilter;

		/// <summary>
		/// Cuts the class name at the first "MatchStick": TextMatchStick becomes "Text", and a name
		/// without that text is returned whole.
		/// </summary>
		protected string GetName()
		{	
			string lName = this.GetType().Name;
			int i = lName.IndexOf( "MatchStick" );
			if (i != -1)
				lName = lName.Substring( 0, i );
			return lName;
		}

		/// <summary>
		/// In this overload the MatchLog property is null while InternalMatches runs.
		/// </summary>
		public bool Matches( object aObject1, object aObject2 )
		{
			_Object1 = aObject1;
			_Object2 = aObject2;
			bool lIsMatch = InternalMatches();
			_Object1 = null;
			_Object2 = null;
			return lIsMatch;
		}

		public bool Matches( object aObject1, object aObject2, MatchLog aMatchLog )
		{
			_Object1 = aObject1;
			_Object2 = aObject2;
			_MatchLog = aMatchLog;
			bool lIsMatch = InternalMatches();
			_Object1 = null;
			_Object2 = null;
			_MatchLog = null;
			return lIsMatch;
		}

		public bool Matches( object aObject1, object aObject2, MatchLog aMatchLog, Type aPropertyValueTypeFilter )
		{
			_Object1 = aObject1;
			_Object2 = aObject2;
			_MatchLog = aMatchLog;
			_PropertyValueTypeFilter = aPropertyValueTypeFilter;
			bool lIsMatch = InternalMatches();
			_Object1 = null;
			_Object2 = null;
			_MatchLog = null;
			_PropertyValueTypeFilter = null;
			return lIsMatch;
		}

		protected abstract bool InternalMatches();

		public object Object1 { get { return _Object1; } }
		public object Object2 { get  { return _Object2; } }
		public MatchLog MatchLog { get { return _MatchLog; } }
		/// <summary>
		/// This is separate from MatchMaker's static filter; Matchbox calls the three-argument
		/// overload, so it is null when a stick runs under a matchbox.
		/// </summary>
		public Type PropertyValueTypeFilter { get { return _PropertyValueTypeFilter; } }
	}
}
