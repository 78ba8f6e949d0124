/*
 * Holds icon mappers and throws when the same mapper is added twice.
 */
using System;

namespace UITestingFramework {
	public class CaseIconMapperCollection : System.Collections.CollectionBase {
		public void Add(CaseIconMapper aCaseIconMapper) {
			if (InnerList.Contains(aCaseIconMapper)) {
				throw(new Exception(this.GetType().FullName + String.Format(".Add(): {0} already in collection.", aCaseIconMapper.GetType().Name)));
			}

			InnerList.Add(aCaseIconMapper);
		}
	}
}
