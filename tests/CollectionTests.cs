/*
 * Checks that the typed collections and the Case.StatusChanged event throw on a duplicate add and
 * on removing an item they do not hold, and that StringCollection moves items and compares them by
 * order. Each check uses a fresh collection, so no test depends on another.
 */
using System;
using UITestingFramework;
using Xunit;

/// <summary>
/// The rules of the collections and of Delegator that the jobs rest on.
/// </summary>
public class CollectionTests
{
   /// <summary>
   /// Smallest concrete Case, using the base CaseState.
   /// </summary>
   private class LooseCase : Case
   {
      public override Type StateType
      {
         get { return typeof(CaseState); }
      }
   }

   [Fact]
   public void CollectionsAndDelegatorRefuseDuplicates()
   {
      Case lCase = new LooseCase();
      CaseCollection lCases = new CaseCollection();
      lCases.Add(lCase);
      Assert.Throws<Exception>(() => lCases.Add(lCase));
      lCases.Remove(lCase);
      Assert.Throws<Exception>(() => lCases.Remove(lCase));

      // Duplicates are judged by attribute type: a new FailedAttribute instance is refused where
      // one is already held.
      AttributeCollection lAttributes = new AttributeCollection(new Attribute[] { new FailedAttribute() });
      Assert.Throws<Exception>(() => lAttributes.Add(new FailedAttribute()));
      Assert.Throws<Exception>(() => lAttributes.Insert(0, new FailedAttribute()));
      Assert.Throws<Exception>(() => lAttributes.Remove(new AllAttribute()));

      TypeCollection lTypes = new TypeCollection();
      lTypes.Add(typeof(LooseCase));
      Assert.Throws<Exception>(() => lTypes.Add(typeof(LooseCase)));

      CaseEventLogEntry lEntry = new CaseEventLogEntry("Opened");
      CaseEventLogEntryCollection lEntries = new CaseEventLogEntryCollection();
      lEntries.Add(lEntry);
      Assert.Throws<Exception>(() => lEntries.Add(lEntry));

      MatchEntry lMatchEntry = new MatchEntry(lCase);
      MatchEntryCollection lMatchEntries = new MatchEntryCollection();
      lMatchEntries.Add(lMatchEntry);
      Assert.Throws<Exception>(() => lMatchEntries.Add(lMatchEntry));

      // The same delegate cannot be subscribed twice. After it is removed, adding a different
      // delegate does not make the first one removable again.
      CaseStatusChangedDelegate lHandler = delegate(Case aCase) { };
      lCase.StatusChanged += lHandler;
      Assert.Throws<Exception>(() => lCase.StatusChanged += lHandler);
      lCase.StatusChanged -= lHandler;
      lCase.StatusChanged += delegate(Case aCase) { };
      Assert.Throws<Exception>(() => lCase.StatusChanged -= lHandler);
   }

   [Fact]
   public void StringCollectionMovesAndComparesInOrder()
   {
      StringCollection lStrings = new StringCollection("a", "b", "c");
      // Moves the item to the given index: [a, b, c] becomes [b, c, a]. Equals needs the same
      // length and order. Index 3, equal to the count, throws, as does an item that is absent.
      lStrings.Move("a", 2);
      Assert.True(lStrings.Equals(new StringCollection("b", "c", "a")));
      Assert.False(lStrings.Equals(new StringCollection("a", "b", "c")));
      Assert.False(lStrings.Equals(new StringCollection("b", "c")));
      Assert.Throws<Exception>(() => lStrings.Move("x", 0));
      Assert.Throws<Exception>(() => lStrings.Move("a", 3));
   }
}
