/*
 * Global static table that maps an interface or class type to a stick class. The static
 * constructor creates the table and registers two default pairs before any other member runs.
 * CreateMatchbox builds a new matchbox for a type, adding a fresh stick instance for each
 * registration whose key the type implements or equals, in registration order. Register and
 * UnRegister edit the table, and only matchboxes created afterwards see the change.
 */
using System;
using System.Collections;

namespace UITestingFramework
{
	/// <summary>
	/// Summary description for MatchboxRegistry.
	/// </summary>
	public sealed class MatchboxRegistry
	{
		private MatchboxRegistry()
		{
		}

		static MatchboxRegistry()
		{
			// The table has to exist before the Register calls below add to it.
			_MatchSticks = new MatchStickRegistrationCollection();
			Register( typeof(IText), typeof(TextMatchStick) );
			Register( typeof(ICaseEventLogEntryCollection), typeof(CaseEventLogEntryCollectionMatchStick) );
		}

		/// <summary>
		/// A pair must be unique as a whole: one interface may map to several stick classes, and
		/// one stick class may serve several keys.
		/// </summary>
		public static void Register( Type aInterfacePropertyType, Type aMatchStickClass )
		{
			if (aInterfacePropertyType == null)
				throw new Exception( typeof(MatchboxRegistry).FullName + ".Register: aInterfacePropertyType is null." );
			if (aMatchStickClass == null)
				throw new Exception( typeof(MatchboxRegistry).FullName + ".Register: aMatchStickClass is null." );
			MatchStickRegistration lRegistration = new MatchStickRegistration( aInterfacePropertyType, aMatchStickClass );
			_MatchSticks.Add( lRegistration );
		}

		public static void UnRegister( Type aInterfacePropertyType, Type aMatchStickClass )
		{
			if (aInterfacePropertyType == null)
				throw new Exception( typeof(MatchboxRegistry).FullName + ".UnRegister: aInterfacePropertyType is null" );
			if (aMatchStickClass == null)
				throw new Exception( typeof(MatchboxRegistry).FullName + ".UnRegister: aMatchStickClass is null" );
			// Only the exact pair of interface type and stick class is matched.
			int lIndex = _MatchSticks.IndexOf( aInterfacePropertyType, aMatchStickClass );
			if (lIndex == -1)
				throw new Exception( typeof(MatchboxRegistry).FullName + string.Format( ".UnRegister: MatchStick cannot be found: {0}", aMatchStickClass.Name ) );
			_MatchSticks.RemoveAt( lIndex );
		}

		public static Matchbox CreateMatchbox( Type aType )
		{
			Matchbox lMatchbox = new Matchbox( aType );
			Type[] lInterfaceTypes = aType.GetInterfaces();
			ArrayList lInterfaces = new ArrayList( lInterfaceTypes );
			lInterfaces.Add( aType );
			// Sticks are added in registration order, which is the order Matchbox runs them.
			foreach (MatchStickRegistration lRegistration in _MatchSticks)
			{	
				if (lInterfaces.IndexOf( lRegistration.InterfacePropertyType ) != -1)
				{	MatchStick lStick = (MatchStick)Activator.CreateInstance( lRegistration.MatchStickClass );
					lMatchbox.Sticks.Add( lStick );
				}
			}
			return lMatchbox;
		}

		static private MatchStickRegistrationCollection _MatchSticks;

		/// <summary>
		/// Immutable pair of a key type and the stick class built for it.
		/// </summary>
		private class MatchStickRegistration
		{	private Type _InterfacePropertyType;
			private Type _MatchStickClass;

			public MatchStickRegistration( Type aInterfacePropertyType, Type aMatchStickClass )
			{	
				_InterfacePropertyType = aInterfacePropertyType;
				_MatchStickClass = aMatchStickClass;
			}

			public Type InterfacePropertyType { get { return _InterfacePropertyType; } }
			public Type MatchStickClass { get { return _MatchStickClass; } }
		}

		/// <summary>
		/// Ordered table of registrations; Add rejects a duplicate pair.
		/// </summary>
		private class MatchStickRegistrationCollection: CollectionBase
		{	public void Add( MatchStickRegistration aMatchStickRegistration )
			{	
				int lIndex = IndexOf( aMatchStickRegistration.InterfacePropertyType, aMatchStickRegistration.MatchStickClass );
				if (lIndex != -1)
					throw new Exception( GetType().FullName + string.Format( ".Add(): {0} is already registered to {1}", aMatchStickRegistration.InterfacePropertyType.Name, aMatchStickRegistration.MatchStickClass.Name ) );
				InnerList.Add( aMatchStickRegistration );
			}
			public void Remove( MatchStickRegistration aMatchStickRegistration )
			{	
				if (!InnerList.Contains( aMatchStickRegistration ))
					throw new Exception( GetType().FullName + string.Format( ".Remove(): {0} is not registered to {1}", aMatchStickRegistration.InterfacePropertyType.Name, aMatchStickRegistration.MatchStickClass.Name ) );
				InnerList.Remove( aMatchStickRegistration );
			}
			/// <summary>
			/// Returns the index of the first registration with both types equal, or -1.
			/// </summary>
			public int IndexOf( Type aInterfacePropertyType, Type aMatchStickClass )
			{	
				MatchStickRegistration lMatchStickRegistration = null;
				MatchStickRegistration lRegistration;
				int lIndex = 0;
				while (lMatchStickRegistration == null && lIndex < Count)
				{	
					lRegistration = this[ lIndex ];
					if (lRegistration.InterfacePropertyType==aInterfacePropertyType && lRegistration.MatchStickClass==aMatchStickClass)
						lMatchStickRegistration = lRegistration;
					else
						lIndex ++;
				};
				if (lMatchStickRegistration != null)
					return lIndex;
				else
					return -1;
			}

			/// <summary>
			/// Returns the first registration for the key type, whatever its stick class, or -1.
			/// </summary>
			public int IndexOf( Type aInterfacePropertyType )
			{	
				MatchStickRegistration lMatchStickRegistration = null;
				MatchStickRegistration lRegistration;
				int lIndex = 0;
				while (lMatchStickRegistration == null && lIndex < Count)
				{	
					lRegistration = this[ lIndex ];
					if (lRegistration.InterfacePropertyType == aInterfacePropertyType)
						lMatchStickRegistration = lRegistration;
					else
						lIndex ++;
				};
				if (lMatchStickRegistration != null)
					return lIndex;
				else
					return -1;
			}

			public MatchStickRegistration this[ int aIndex ]
			{
				get { return (MatchStickRegistration)InnerList[ aIndex ]; }
			}

			/// <summary>
			/// Returns the stick class of the first registration for the key type, and throws when
			/// there is none.
			/// </summary>
			public Type this[ Type aInterfacePropertyType ]
			{
				get
				{	int lIndex = IndexOf( aInterfacePropertyType );
					if (lIndex == -1)
						throw new Exception( string.Format( typeof(MatchboxRegistry).FullName + ".get[aMatchStickType]: MatchStick already registered: {0}", aInterfacePropertyType.Name ) );
					return ((MatchStickRegistration)InnerList[ lIndex ]).MatchStickClass;
				}
			}
		}
	}
}
