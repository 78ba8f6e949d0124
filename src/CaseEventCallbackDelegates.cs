/*
 * Declares two void delegates over a CaseEventLogEntry; the second also takes an int.
 */
namespace UITestingFramework
{
	public delegate void CaseEventLogEntryAddedDelegate (CaseEventLogEntry aEntry);
	public delegate void CaseEventLogEntryChangedDelegate (CaseEventLogEntry aEntry, int aIndex);
}
