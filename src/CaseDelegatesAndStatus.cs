/*
 * Declares five void delegates that each take one Case, and a serializable CaseStatus enumeration.
 */
#region Using Directives

using System;

#endregion

namespace UITestingFramework
{
	public delegate void CaseVerifiedDelegate(Case aCase);

	public delegate void CaseClosedDelegate(Case aCase);

	public delegate void CaseSetupDelegate(Case aCase);

	public delegate void CaseCompletedDelegate(Case aCase);

	public delegate void CaseStatusChangedDelegate(Case aCase);

	[Serializable]
	public enum CaseStatus
	{
		/// <summary>
		/// As value 0, NoMaster is the default of an unassigned CaseStatus.
		/// </summary>
		NoMaster,
		NoVerify,
		Passed,
		Failed
	}
} // namespace UITestingFramework
