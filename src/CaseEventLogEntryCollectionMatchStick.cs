/*
 * Compares the event log entry collections of Object1 and Object2, both read through
 * ICaseEventLogEntryCollection. Unequal counts log one failing entry with both counts. Otherwise
 * the entries at each index are paired and handed to MatchMaker.Match between Start and Complete
 * markers in MatchLog.
 */
namespace UITestingFramework {
  using System;

  public class CaseEventLogEntryCollectionMatchStick : PropertyValueMatchStick {
    #region Methods
    protected override bool InternalMatches() {
      CaseEventLogEntryCollection lEntries1 = ((ICaseEventLogEntryCollection)Object1).Entries;
      CaseEventLogEntryCollection lEntries2 = ((ICaseEventLogEntryCollection)Object2).Entries;
      bool lResult = (lEntries1.Count == lEntries2.Count);
      if (lResult) {
        MatchLog.Start("CaseEventLog", Object1);
        // The loop ends at the first pair that fails, so later pairs go unmatched. With two empty
        // collections the result stays true and only the two markers are logged.
        for (int lCounter = 0; lResult && (lCounter < lEntries2.Count); lCounter++) {
          CaseEventLogEntry lEntry1 = lEntries1[lCounter];
          CaseEventLogEntry lEntry2 = lEntries2[lCounter];
          lResult = MatchMaker.Match(lEntry1, lEntry1, lEntry2, MatchLog);
        }
        MatchLog.Complete("CaseEventLog", Object1);
      } else {
        MatchLog.Add(new MatchEntry(Object1, GetName() + string.Format(": count {0} does not equal count {1}", lEntries1.Count, lEntries2.Count), MatchEntryStatus.Fail));
      }
      return lResult;
    }
    #endregion

    #region Override
    public override Type PropertyValueType {
      get {
        return typeof(ICaseEventLogEntryCollection);
      }
    }
    #endregion
  }
}
