/*
 * Declares a parameterless void delegate named CaseFilterFilteredDelegate.
 */
#region Using Directives


#endregion

namespace UITestingFramework
{
	public delegate void CaseFilterFilteredDelegate();
} // namespace UITestingFramework
