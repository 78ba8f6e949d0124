/*
 * Declares ten small contracts: six expose one read-only property, one a read/write batch flag,
 * and three a single void method such as a case-selected callback.
 */
using System.Windows.Forms;

namespace UITestingFramework
{
	public interface ICaseEventLog
	{
		CaseEventLog EventLog
		{
			get;
	     }
	} 

	public interface ICaseEventLogEntryCollection
	{
        CaseEventLogEntryCollection Entries
		{
			get;
		}
	} 

	public interface ICaseSelected
	{
	    void CaseSelected (Case aCase);
	}

    public interface IMatchLogEntryAdded
    {
		void Added(MatchEntry aMatchEntry);
    }

	#region IGetMatchName

	public interface IGetMatchName
	{
		string Name
		{
			get;
		}
	}

	#endregion

	#region IControlTypeName

	/// <summary>
	/// Has the same member shape as IGetMatchName, so one class can satisfy both with a single
	/// public Name property.
	/// </summary>
	public interface IControlTypeName
	{
		string Name
		{
			get;
		}
	}

	#endregion

	#region IColorCollection

	public interface IColorCollection
	{
		ColorCollection Colors
		{
			get;
		}
	}

	#endregion

	#region IText

	public interface IText
	{
		string Text
		{
			get;
		}
	}

	#endregion

	#region IBatchMode

	public interface IBatchMode
	{
		bool BatchMode
		{
			get;
			set;
		}
	}

	#endregion

	#region IShutDown

	public interface IShutDown
	{
		void ShutDown ();
	}

	#endregion
} // namespace UITestingFramework
