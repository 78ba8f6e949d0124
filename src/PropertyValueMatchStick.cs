using System;

namespace UITestingFramework
{
	/// <summary>
	/// Summary description for PropertyValueMatchstick.
	/// </summary>
	public abstract class PropertyValueMatchStick: MatchStick
	{	
		/// <summary>
		/// Matchbox compares this with MatchMaker.PropertyValueTypeFilter to decide whether the
		/// stick runs.
		/// </summary>
		public abstract Type PropertyValueType { get; }
	}
}
