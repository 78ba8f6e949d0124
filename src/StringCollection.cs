/*
 * Ordered list of strings, duplicates allowed, that can be built from any number of initial
 * values. Besides add, insert and remove, it supports copying, cloning, moving a string to a new
 * position and comparing two collections element by element.
 */
namespace UITestingFramework
{
   using System;
   using System.Collections;

   public class StringCollection : CollectionBase
   {
      public StringCollection()
      {
      }

      public StringCollection(params string[] aValues)
      {
         foreach (string s in aValues)
         {
            this.Add(s);
         }
      }

      public void Add(string aString)
      {
         this.InnerList.Add(aString);
      }

      /// <summary>
      /// Removes only the first equal string and does nothing when none matches.
      /// </summary>
      public void Remove(string aString)
      {
         this.InnerList.Remove(aString);
      }

      public StringCollection Clone()
      {
         StringCollection sc = new StringCollection();
         sc.Copy(this);
         return sc;
      }

      public bool Contains(string aString)
      {
         return (this.InnerList.Contains(aString));
      }

      public int IndexOf(string aString)
      {
         return (this.InnerList.IndexOf(aString));
      }

      /// <summary>
      /// Clears this collection before copying, so calling Copy with itself as the source leaves it
      /// empty.
      /// </summary>
      public void Copy(StringCollection aSource)
      {
         this.InnerList.Clear();
         foreach (string s in aSource)
         {
            this.Add(s);
         }
      }

      public void Move(string aString, int aMoveToIndex)
      {
         // With zero or one string, Move returns without checking its arguments. Otherwise the
         // index is checked against the current count, then the first match is removed and
         // reinserted: in [a, b, c], Move("a", 2) gives [b, c, a] and Move("c", 0) gives [c, a,
         // b].
         if (this.Count > 1)
         {
            int from = this.IndexOf(aString);
            if (from == -1)
            {
               throw new Exception(this.GetType().FullName + ".Move() String not found in collection");
            }
            if (aMoveToIndex < 0 || aMoveToIndex >= this.Count)
            {
               throw new Exception(this.GetType().FullName + string.Format(".Move() {0} move to index is not valid", aMoveToIndex));
            }
            this.InnerList.RemoveAt(from);
            this.InnerList.Insert(aMoveToIndex, aString);
         }
      }

      public void Insert(int aIndex, string aString)
      {
         this.InnerList.Insert(aIndex, aString);
      }

      /// <summary>
      /// Compares the counts, then the strings pairwise by value in order, stopping at the first
      /// difference; this overload does not replace object.Equals.
      /// </summary>
      public bool Equals(StringCollection aStrings)
      {
         bool result;
         result = (this.Count == aStrings.Count);
         int i = 0;
         while (result && i < this.Count)
         {
            if (this[i] != aStrings[i])
            {
               result = false;
            }
            else
            {
               i++;
            }
         }
         return result;
      }

      public string Last
      {
         get
         {
            // Throws ArgumentOutOfRangeException on an empty collection.
            return this[this.Count - 1];
         }
      }

      public string this[int aIndex]
      {
         get
         {
            return (String)this.InnerList[aIndex];
         }
      }
   }
}
