/*
 * Tests round-trip objects through ObjectPersistence in Soap and Binary formats. They check that
 * PlainText writes an indented field tree that reads back as null. They also check IsSerializable,
 * and that a CaseEventLog still raises its events after being loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UITestingFramework;
using Xunit;

/// <summary>
/// ObjectPersistence and the case event log that the masters carry.
/// </summary>
public class PersistenceTests
{
   private static string[] Summaries(CaseEventLog aLog)
   {
      return aLog.Entries.Cast<CaseEventLogEntry>().Select(aEntry => aEntry.Summary).ToArray();
   }

   [Theory]
   [InlineData(PersistenceFormat.Soap)]
   [InlineData(PersistenceFormat.Binary)]
   public void WriteAndReadGiveBackTheObject(PersistenceFormat aFormat)
   {
      CaseEventLog lLog = new CaseEventLog();
      lLog.Entries.Add(new CaseEventLogEntry("Opened"));
      lLog.Entries.Add(new CaseEventLogEntry("Typed Hello"));
      // A new temp file per run, so the format theories do not share output.
      string lFileName = Path.GetTempFileName();
      ObjectPersistence.Write(lLog, lFileName, aFormat);
      Assert.Equal(new[] { "Opened", "Typed Hello" }, Summaries((CaseEventLog)ObjectPersistence.Read(lFileName, aFormat)));
   }

   [Fact]
   public void PlainTextIsWrittenAsTreeAndReadsBackAsNothing()
   {
      CaseEventLog lLog = new CaseEventLog();
      lLog.Entries.Add(new CaseEventLogEntry("Opened"));
      string lFileName = Path.GetTempFileName();
      ObjectPersistence.Write(lLog, lFileName, PersistenceFormat.PlainText);
      // Expected layout: the type name, then braces with two spaces of indent per level. Each
      // field appears as "name = type" followed by its own block, and leaf values as "name =
      // value".
      Assert.Equal(new[]
      {
         "UITestingFramework.CaseEventLog",
         "{",
         "  _Entries = UITestingFramework.CaseEventLogEntryCollection",
         "  {",
         "    _InnerList = System.Collections.ArrayList",
         "    {",
         "      UITestingFramework.CaseEventLogEntry",
         "      {",
         "        _Summary = Opened",
         "      }",
         "    }",
         "  }",
         "}",
      }, File.ReadAllLines(lFileName));
      // PlainText is output only; reading it gives null.
      Assert.Null(ObjectPersistence.Read(lFileName, PersistenceFormat.PlainText));

      // Strings and numbers in a collection are written as values.
      ObjectPersistence.Write(new System.Collections.ArrayList { "Hello", 5 }, lFileName, PersistenceFormat.PlainText);
      // Collection items carry no field name, so strings and numbers appear bare.
      Assert.Equal(new[] { "System.Collections.ArrayList", "{", "  Hello", "  5", "}" }, File.ReadAllLines(lFileName));
      Assert.True(ObjectPersistence.IsSerializable(lLog));
      // A Matchbox is not serializable, so the check returns false.
      Assert.False(ObjectPersistence.IsSerializable(new Matchbox(typeof(CaseEventLog))));
   }

   [Theory]
   [InlineData(false)]
   [InlineData(true)]
   public void EventLogRaisesEntryAddedAndEntryChangedAlsoAfterLoad(bool aLoad)
   {
      CaseEventLog lLog = new CaseEventLog();
      lLog.Entries.Add(new CaseEventLogEntry("Opened"));
      if (aLoad)
      {
         MemoryStream lStream = new MemoryStream();
         ObjectPersistence.Write(lLog, lStream, PersistenceFormat.Binary);
         // The stream must be rewound, otherwise reading starts at its end.
         lStream.Position = 0;
         lLog = (CaseEventLog)ObjectPersistence.Read(lStream, PersistenceFormat.Binary);
      }
      List<string> lEvents = new List<string>();
      // Handlers are attached after the optional load, so a deserialized log must still raise both
      // events.
      lLog.EntryAdded += delegate(CaseEventLogEntry aEntry) { lEvents.Add("Added " + aEntry); };
      lLog.EntryChanged += delegate(CaseEventLogEntry aEntry, int aIndex) { lEvents.Add("Changed " + aIndex + " " + aEntry); };

      lLog.Entries.Add(new CaseEventLogEntry("Typed"));
      // Changes the summary of the last entry and reports it with its index, here 1.
      lLog.UpdateCurrentSummary("Typed Hello");
      Assert.Equal(new[] { "Added Typed", "Changed 1 Typed Hello" }, lEvents);
      Assert.Equal(new[] { "Opened", "Typed Hello" }, Summaries(lLog));
   }
}
