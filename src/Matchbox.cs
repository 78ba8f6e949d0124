/*
 * Runs the sticks registered for one object type against a pair of objects. Matches keeps the pair
 * and the log in fields, logs a start entry, runs InternalMatches, logs a complete entry, then
 * clears the fields. InternalMatches fails with a type mismatch entry when the runtime types
 * differ. Otherwise it runs the sticks in order until one fails.
 */
using System;

namespace UITestingFramework
{
	/// <summary>
	/// Summary description for Matchbox.
	/// </summary>
	public class Matchbox
	{	private Type _ObjectType;
		private object _Object1;
		private object _Object2;
		private MatchLog _MatchLog;
		private MatchStickCollection _Sticks;
		public Matchbox( Type aObjectType )
		{
			_ObjectType = aObjectType;
			_Sticks = new MatchStickCollection();
		}

		public object Object1 { get { return _Object1; } }
		public object Object2 { get { return _Object2; } }
		public MatchStickCollection Sticks { get { return _Sticks; } }

		public Type ObjectType { get { return _ObjectType; } }

		private bool InternalMatches()
		{
			bool lResult = true;
			// Runtime types must be identical, so a subclass compared with its base class counts
			// as a mismatch; _Object2 must be non-null.
			if (_Object1.GetType() != _Object2.GetType())
			{ 	_MatchLog.TypeMismatch( _Object1, _Object1.GetType(), _Object2.GetType() );
				lResult = false;
			}
			else
			{
				for (int i = 0; lResult && i < _Sticks.Count; i++)
				{	MatchStick lStick = _Sticks[ i ];
					// While a global filter is set, property-value sticks of other types are
					// skipped and leave lResult unchanged, and all other sticks still run.
					// Example: with filter T and sticks [Text, value stick of U, value stick of
					// T], Text runs, U is skipped and T runs.
					if (MatchMaker.PropertyValueTypeFilter != null
						&& lStick is PropertyValueMatchStick)
					{	PropertyValueMatchStick lPropValueStick = (PropertyValueMatchStick)lStick;
						if (lPropValueStick.PropertyValueType == MatchMaker.PropertyValueTypeFilter)
							lResult = lStick.Matches( _Object1, _Object2, _MatchLog );
					}
					else
						lResult = lStick.Matches( _Object1, _Object2, _MatchLog );
				}
			}
			return lResult;
		}

		/// <summary>
		/// aOwner is used only to label the log entries.
		/// </summary>
		public bool Matches( object aOwner, object aObject1, object aObject2, MatchLog aMatchLog )
		{	_Object1 = aObject1;
			_Object2 = aObject2;
			_MatchLog = aMatchLog;
			_MatchLog.Start( aOwner, _Object1, _Object2 );
			bool lIsMatch = InternalMatches();
			// The complete entry is logged on a failed match as well, which keeps the log's indent
			// balanced.
			_MatchLog.Complete( aOwner, _Object1, _Object2 );
			_Object1 = null;
			_Object2 = null;
			_MatchLog = null;
			return lIsMatch;
		}

		public bool Matches( string aPropertyName, object aObject1, object aObject2, MatchLog aMatchLog )
		{	_Object1 = aObject1;
			_Object2 = aObject2;
			_MatchLog = aMatchLog;
			_MatchLog.Start( aPropertyName, _Object1 );
			bool lIsMatch = InternalMatches();
			_MatchLog.Complete( aPropertyName, _Object1 );
			_Object1 = null;
			_Object2 = null;
			_MatchLog = null;
			return lIsMatch;
		}
	}
}
