/*
 * Serializable log of CaseEventLogEntry items. The log listens to its collection's Added event and
 * re-raises each addition as EntryAdded. UpdateCurrentSummary rewrites the newest entry and raises
 * EntryChanged with that entry's index. Only the entry collection is serialized; subscribers to
 * either event are not, so they must attach again to a loaded log.
 */
namespace UITestingFramework
{
   using System;
   using System.Runtime.Serialization;

   [Serializable()]
      public class CaseEventLog : ISerializable
   {
      /// <summary>
      /// Created in both constructors and never replaced, so the Added hook set up there stays
      /// valid.
      /// </summary>
      private CaseEventLogEntryCollection _Entries;

      //properties
      public CaseEventLogEntryCollection Entries
      {
         get
         {
            return _Entries;
         }
      }

      //delegates
      private CaseEventLogEntryAddedDelegate _AddedDelegate;

      public event CaseEventLogEntryAddedDelegate EntryAdded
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
      private CaseEventLogEntryChangedDelegate _ChangedDelegate;

      //construction
      public CaseEventLog()
      {
         _Entries = new CaseEventLogEntryCollection();
         // Ties the collection's Added event to this log's EntryAdded; the deserialization
         // constructor does the same for a loaded log.
         _Entries.Added += new CaseEventLogEntryAddedDelegate(this.EntryAddedHandler);
      }

      private void EntryAddedHandler(CaseEventLogEntry aEntry)
      {
         TriggerEntryAdded(aEntry);
      }

      /// <summary>
      /// Targets the last entry: with three entries, the entry at index 2 changes and EntryChanged
      /// receives 2. On an empty log the index -1 makes the indexer throw
      /// ArgumentOutOfRangeException.
      /// </summary>
      public void UpdateCurrentSummary(string aNewSummary)
      {
         CaseEventLogEntry cele = _Entries[_Entries.Count - 1];
         cele.Summary = aNewSummary;
         TriggerEntryChanged(cele, _Entries.Count - 1);
      }

      private void TriggerEntryAdded(CaseEventLogEntry aEntry)
      {
         if (_AddedDelegate != null)
         {
            _AddedDelegate(aEntry);
         }
      }
      public event CaseEventLogEntryChangedDelegate EntryChanged
      {
         add
         {
            _ChangedDelegate = (CaseEventLogEntryChangedDelegate)UITestingFramework.Delegator.Add(_ChangedDelegate, value);
         }
         remove
         {
            _ChangedDelegate = (CaseEventLogEntryChangedDelegate)UITestingFramework.Delegator.Remove(_ChangedDelegate, value);
         }
      }

      private void TriggerEntryChanged(CaseEventLogEntry aEntry, int aIndex)
      {
         if (_ChangedDelegate != null)
         {
            _ChangedDelegate(aEntry, aIndex);
         }
      }
      #region ISerializable Members

      protected CaseEventLog(SerializationInfo aInfo, StreamingContext aContext)
      {
         _Entries = (CaseEventLogEntryCollection)aInfo.GetValue("_Entries",
            typeof(CaseEventLogEntryCollection));
         // Hooked here, before the collection's deserialization callback re-adds the loaded
         // entries once the graph is built.
         _Entries.Added += new CaseEventLogEntryAddedDelegate(this.EntryAddedHandler);
      }
      public void GetObjectData(SerializationInfo aInfo,
         StreamingContext aContext)
      {
         aInfo.AddValue("_Entries", _Entries);
      }
      #endregion
   }
}
