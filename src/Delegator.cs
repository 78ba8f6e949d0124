/*
 * Static wrappers around Delegate.Combine and Delegate.Remove that add membership checks. Add
 * throws if an equal delegate is already in the invocation list, and Remove throws if it is not
 * there. The caller must assign the returned delegate back to its event field.
 */
using System;

namespace UITestingFramework
{
	/// <summary>
	/// Summary description for Delegator.
	/// </summary>
	public sealed class Delegator
	{
		private Delegator()
		{
		}

		public static Delegate Add( Delegate aEventDelegate, Delegate aNewDelegate )
		{
			if (aEventDelegate != null)
			{
				Delegate[] lDelegates = aEventDelegate.GetInvocationList();
				// Array.IndexOf relies on delegate equality, meaning the same target and the same
				// method.
				int lIndex = Array.IndexOf( lDelegates, aNewDelegate );
				if (lIndex != -1)
				{	
					// The message names the target's type, or the declaring type when the method
					// is static.
					throw new Exception( typeof(Delegator).FullName + string.Format( ".Add(): {0} already in delegate list.", (aNewDelegate.Target != null ? aNewDelegate.Target.GetType() : aNewDelegate.Method.DeclaringType).Name ) );
				}
			}
			return Delegate.Combine( aEventDelegate, aNewDelegate );
		}

		public static Delegate Remove( Delegate aEventDelegate, Delegate aNewDelegate )
		{
			// When aEventDelegate is null the check is skipped, and Delegate.Remove(null, x)
			// returns null.
			if (aEventDelegate != null)
			{
				Delegate[] lDelegates = aEventDelegate.GetInvocationList();
				int lIndex = Array.IndexOf( lDelegates, aNewDelegate );
				if (lIndex == -1)
				{	
					throw new Exception( typeof(Delegator).FullName + string.Format( ".Remove(): {0} not in delegate list.", (aNewDelegate.Target != null ? aNewDelegate.Target.GetType() : aNewDelegate.Method.DeclaringType).Name ) );
				}
			}
			return Delegate.Remove( aEventDelegate, aNewDelegate );
		}
	}
}
