/*
 * Static entry points that build a matchbox for the first object's runtime type through the
 * registry and run it; that run wraps the result in start and complete log entries. In every
 * overload aObject1 must be non-null. The filtered overload places its type in a static field for
 * the length of the call, and Matchbox reads that field to skip property-value sticks of other
 * types.
 */
using System;

namespace UITestingFramework
{
	/// <summary>
	/// Summary description for MatchMaker.
	/// </summary>
	public sealed class MatchMaker
	{
		private MatchMaker()
		{
		}

		/// <summary>
		/// Uses a throwaway log that is then discarded, and passes aObject1 as the owner.
		/// </summary>
		public static bool Match( object aObject1, object aObject2 )
		{	MatchLog lMatchLog = new MatchLog();
			Matchbox lMatchbox = MatchboxRegistry.CreateMatchbox( aObject1.GetType() );
			return lMatchbox.Matches( aObject1, aObject1, aObject2, lMatchLog );
		}

		public static bool Match( object aOwner, object aObject1, object aObject2, MatchLog aMatchLog )
		{	
			Matchbox lMatchbox = MatchboxRegistry.CreateMatchbox( aObject1.GetType() );
			return lMatchbox.Matches( aOwner, aObject1, aObject2, aMatchLog );
		}

		public static bool Match( string aPropertyName, object aObject1, object aObject2, MatchLog aMatchLog)
		{	
			Matchbox lMatchbox = MatchboxRegistry.CreateMatchbox( aObject1.GetType() );
			return lMatchbox.Matches( aPropertyName, aObject1, aObject2, aMatchLog );
		}

		public static bool Match( object aObject1, object aObject2, MatchLog aMatchLog, Type aPropertyValueTypeFilter )
			{
			// The field is static, so all callers share it, and a nested filtered call clears it
			// when it returns. The finally block resets it to null even if matching throws.
			_PropertyValueTypeFilter = aPropertyValueTypeFilter;
			try
			{
				Matchbox lMatchbox = MatchboxRegistry.CreateMatchbox( aObject1.GetType() );
				return lMatchbox.Matches( aObject1, aObject1, aObject2, aMatchLog );
			}
			finally
			{
				_PropertyValueTypeFilter = null;
			}
			}

		public static Type PropertyValueTypeFilter { get { return _PropertyValueTypeFilter; } }

		static private Type _PropertyValueTypeFilter;
	}
}
