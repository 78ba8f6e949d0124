/*
 * Serializable log entry holding one summary string, which ToString and IText.Text both return.
 * The summary is settable, so CaseEventLog.UpdateCurrentSummary can change an entry in place, and
 * it is serialized under the key "_Summary".
 */
namespace UITestingFramework
{
   using System;
   using System.Runtime.Serialization;

   [Serializable()]
      public class CaseEventLogEntry : IText, ISerializable
   {
      private string _Summary;

      public CaseEventLogEntry(string aSummary)
      {
         _Summary = aSummary;
      }

      public override string ToString()
      {
         return _Summary;
      }

      public string Summary
      {
         get
         {
            return _Summary;
         }
         set
         {
            _Summary = value;
         }
      }
      #region ISerializable Members

      /// <summary>
      /// Reads the same key that GetObjectData writes; renaming either side breaks loading of saved
      /// logs.
      /// </summary>
      protected CaseEventLogEntry(SerializationInfo aInfo,
         StreamingContext aContext)
      {
         _Summary = (string)aInfo.GetValue("_Summary", typeof(string));
      }

      public void GetObjectData(SerializationInfo aInfo,
         StreamingContext aContext)
      {
         aInfo.AddValue("_Summary", _Summary);
      }
      #endregion

      #region IText Members
      string IText.Text
      {
         get
         {
            return _Summary;
         }
      }
      #endregion
   }
}
