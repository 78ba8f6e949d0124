/*
 * Typed list of log entries. Add raises Added for each new entry and rejects one already present,
 * while Remove raises nothing. The collection serializes its inner list under the key
 * "_InnerList". On load it holds that list aside until the deserialization callback, which pushes
 * each entry back through Add.
 */
namespace UITestingFramework
{
   using System;
   using System.Collections;
   using System.Runtime.Serialization;

   [Serializable()]
      public class CaseEventLogEntryCollection : CollectionBase, ISerializable,
      IDeserializationCallback
   {
      /// <summary>
      /// Holds the loaded list only between the deserialization constructor and OnDeserialization,
      /// which sets it back to null.
      /// </summary>
      ArrayList _StreamedInnerList;
      #region delegates
      CaseEventLogEntryAddedDelegate _AddedDelegate;
      #endregion

      /// <summary>
      /// Needed because declaring the protected deserialization constructor removes the implicit
      /// public one that CaseEventLog calls.
      /// </summary>
      public CaseEventLogEntryCollection()
      {
      }

      public void Add(CaseEventLogEntry aEntry)
      {
         // Contains uses Equals, and CaseEventLogEntry keeps reference equality, so two distinct
         // entries with the same summary are both accepted.
         if (this.InnerList.Contains(aEntry))
         {
            throw new Exception(this.GetType().FullName + string.Format(".Add(): {0} is already in collection", aEntry));
         }
         this.InnerList.Add(aEntry);
         TriggerAdded(aEntry);
      }

      public void Remove(CaseEventLogEntry aEntry)
      {
         if (!this.InnerList.Contains(aEntry))
         {
            throw new Exception(this.GetType().FullName + string.Format(".Remove(): {0} not in collection", aEntry));
         }
         this.InnerList.Remove(aEntry);
      }

      public CaseEventLogEntry this[int aIndex]
      {
         get
         {
            return (CaseEventLogEntry)this.InnerList[aIndex];
         }
      }

      private void TriggerAdded(CaseEventLogEntry aEntry)
      {
         if (_AddedDelegate != null)
         {
            _AddedDelegate(aEntry);
         }
      }
      public event CaseEventLogEntryAddedDelegate Added
      {
         add
         {
            _AddedDelegate = (CaseEventLogEntryAddedDelegate)UITestingFramework.Delegator.Add(_AddedDelegate, value);
         }
         remove
         {
            _AddedDelegate = (CaseEventLogEntryAddedDelegate)UITestingFramework.Delegator.Remove(_AddedDelegate, value);
         }
      }

      #region Serialization code
      void IDeserializationCallback.OnDeserialization(object aSender)
      {
         foreach (object o in _StreamedInnerList)
         {
            CaseEventLogEntry cele = (CaseEventLogEntry)o;
            // Going through Add raises Added for each restored entry and throws on a repeated
            // entry.
            Add(cele);
         }
         _StreamedInnerList = null;
      }

      protected CaseEventLogEntryCollection(SerializationInfo aInfo,
         StreamingContext aContext)
      {
         // Entries in this list may not be fully deserialized yet when the constructor runs, so
         // they are only stored here and added later in OnDeserialization.
         _StreamedInnerList = (ArrayList)aInfo.GetValue("_InnerList",
            typeof(ArrayList));
      }

      public void GetObjectData(SerializationInfo aInfo,
         StreamingContext aContext)
      {
         aInfo.AddValue("_InnerList", this.InnerList);
      }
      #endregion
   }
}
