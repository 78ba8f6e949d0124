/*
 * Tests use the matching engine on small state classes that implement IText and
 * ICaseEventLogEntryCollection. The registry builds a Matchbox holding the sticks registered for
 * each interface a type implements. MatchMaker.Match writes an opening and a closing entry around
 * nested value entries and stops at the first failure. An optional type argument limits the run to
 * sticks of that property value type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UITestingFramework;
using Xunit;

/// <summary>
/// The matching engine as a library caller uses it, with the sticks the framework registers.
/// </summary>
public class MatchingTests
{
   private class TextState : IText
   {
      private string _Text;

      public TextState(string aText)
      {
         _Text = aText;
      }

      public string Text
      {
         get { return _Text; }
      }
   }

   /// <summary>
   /// Adds one event log entry per given line, on top of the text.
   /// </summary>
   private class LogState : TextState, ICaseEventLogEntryCollection
   {
      private CaseEventLogEntryCollection _Entries = new CaseEventLogEntryCollection();

      public LogState(string aText, params string[] aLines)
         : base(aText)
      {
         foreach (string lLine in aLines)
         {
            _Entries.Add(new CaseEventLogEntry(lLine));
         }
      }

      public CaseEventLogEntryCollection Entries
      {
         get { return _Entries; }
      }
   }

   /// <summary>
   /// Collects each entry the MatchLog reports, in order, to compare against the log itself.
   /// </summary>
   private class Listener : IMatchLogEntryAdded
   {
      public List<MatchEntry> Entries = new List<MatchEntry>();

      public void Added(MatchEntry aMatchEntry)
      {
         Entries.Add(aMatchEntry);
      }
   }

   /// <summary>
   /// Always logs one value entry and returns true; it serves as an extra stick registered on a
   /// concrete type.
   /// </summary>
   private class CountingStick : PropertyValueMatchStick
   {
      protected override bool InternalMatches()
      {
         MatchLog.ValueMatch(GetName(), Object1, Object2, 1, 1, PropertyValueType);
         return true;
      }

      public override Type PropertyValueType
      {
         get { return typeof(int); }
      }
   }

   /// <summary>
   /// Renders each entry as indent spaces, status and summary. For example, an indent-1 failure
   /// renders as " Fail Text: Hello does not match Bye".
   /// </summary>
   private static string[] Lines(MatchLog aLog)
   {
      return aLog.Entries.Cast<MatchEntry>().Select(aEntry => new string(' ', aEntry.Indent) + aEntry.Status + " " + aEntry.Summary).ToArray();
   }

   [Fact]
   public void RegistryBuildsBoxesFromRegisteredSticks()
   {
      // TextState gets one TextMatchStick; LogState gets the text stick and then the event log
      // stick, in that order. Registering a stick that IText already has throws.
      Assert.IsType<TextMatchStick>(MatchboxRegistry.CreateMatchbox(typeof(TextState)).Sticks.Cast<MatchStick>().Single());
      Assert.Equal(new[] { typeof(TextMatchStick), typeof(CaseEventLogEntryCollectionMatchStick) },
         MatchboxRegistry.CreateMatchbox(typeof(LogState)).Sticks.Cast<MatchStick>().Select(aStick => aStick.GetType()));
      Assert.Throws<Exception>(() => MatchboxRegistry.Register(typeof(IText), typeof(TextMatchStick)));

      // The registry is global, so UnRegister runs in finally to keep a failed assertion from
      // leaking the extra stick into other tests.
      MatchboxRegistry.Register(typeof(TextState), typeof(CountingStick));
      try
      {
         Assert.Equal(2, MatchboxRegistry.CreateMatchbox(typeof(TextState)).Sticks.Count);
         // LogState, derived from TextState, must still hold exactly one TextMatchStick.
         Assert.Single(MatchboxRegistry.CreateMatchbox(typeof(LogState)).Sticks.Cast<MatchStick>(), aStick => aStick is TextMatchStick);
      }
      finally
      {
         MatchboxRegistry.UnRegister(typeof(TextState), typeof(CountingStick));
      }
      Assert.Single(MatchboxRegistry.CreateMatchbox(typeof(TextState)).Sticks.Cast<MatchStick>());
      Assert.Throws<Exception>(() => MatchboxRegistry.UnRegister(typeof(TextState), typeof(CountingStick)));
      Assert.Throws<Exception>(() => MatchboxRegistry.Register(null, typeof(CountingStick)));
   }

   [Fact]
   public void MatchLogsNestedValuesAndStopsAtFirstFailure()
   {
      object lOwner = new object();
      MatchLog lLog = new MatchLog();
      Listener lListener = new Listener();
      lLog.IMatchLogEntryAdded = lListener;

      // A plain object owner brackets the run as "Object". The text failure stops matching before
      // the event log stick runs, so no log entries appear. The listener received the same
      // entries.
      Assert.False(MatchMaker.Match(lOwner, new LogState("Hello", "Opened"), new LogState("Bye", "Closed"), lLog));
      Assert.Equal(new[] { "Pass Object", " Fail Text: Hello does not match Bye", "Pass Object" }, Lines(lLog));
      Assert.Equal(lLog.Entries.Cast<MatchEntry>(), lListener.Entries);

      lLog = new MatchLog();
      Assert.True(MatchMaker.Match("State", new TextState("Hello"), new TextState("Hello"), lLog));
      Assert.Equal(new[] { "Pass State", " Pass Text: Hello", "Pass State" }, Lines(lLog));

      lLog = new MatchLog();
      // Objects of different types fail at once, with one entry naming both types.
      Assert.False(MatchMaker.Match(lOwner, new TextState("Hello"), new LogState("Hello"), lLog));
      Assert.Equal(" Fail TextState does not match LogState", Lines(lLog)[1]);

      // Without a log, Match only returns the result.
      Assert.True(MatchMaker.Match(new TextState("Hello"), new TextState("Hello")));
      Assert.False(MatchMaker.Match(new TextState("Hello"), new TextState("Bye")));
   }

   [Fact]
   public void DifferingEventLogLineIsLoggedAsFailInsideItsBracket()
   {
      MatchLog lLog = new MatchLog();
      LogState lLive = new LogState("Same", "Opened", "Typed Hello");
      // Each event log entry gets its own opening and closing line. The failing text line sits
      // inside the second entry's bracket, while every bracket line still reads Pass.
      Assert.False(MatchMaker.Match(lLive, lLive, new LogState("Same", "Opened", "Typed Bye"), lLog));
      string[] lLines = Lines(lLog);
      Assert.Equal(new[]
      {
         "Pass LogState",
         " Pass Text: Same",
         " Pass CaseEventLog",
         "  Pass CaseEventLogEntry",
         "   Pass Text: Opened",
         "  Pass CaseEventLogEntry",
         "  Pass CaseEventLogEntry",
         "   Fail Text: Typed Hello does not match Typed Bye",
         "  Pass CaseEventLogEntry",
         " Pass CaseEventLog",
         "Pass LogState",
      }, lLines);

      // Marking the IText value of the second log entry highlights only entry 7, its failing text
      // line.
      lLog.MarkPropertyValues(lLive, lLive.Entries[1], typeof(IText));
      Assert.Equal(new[] { 7 }, Enumerable.Range(0, lLines.Length).Where(i => lLog.Entries[i].Highlight));
   }

   [Fact]
   public void PropertyValueTypeFilterRunsOnlySticksOfThatType()
   {
      LogState lLive = new LogState("Hello", "Opened");
      LogState lMaster = new LogState("Bye", "Opened");
      MatchLog lLog = new MatchLog();
      // Limited to event log sticks, the differing text is never compared, so the match passes.
      // The filter is null again after the call.
      Assert.True(MatchMaker.Match(lLive, lMaster, lLog, typeof(ICaseEventLogEntryCollection)));
      Assert.DoesNotContain(lLog.Entries.Cast<MatchEntry>(), aEntry => aEntry.Summary.StartsWith("Text: Hello"));
      Assert.Null(MatchMaker.PropertyValueTypeFilter);
      Assert.False(MatchMaker.Match(lLive, lMaster, new MatchLog(), typeof(IText)));
   }
}
