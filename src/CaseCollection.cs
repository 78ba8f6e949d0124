/*
 * Typed list of Case objects. Add throws on a case already present and Remove throws on a missing
 * one. Sort orders the cases by their IComparable implementation, which compares type names.
 */
namespace UITestingFramework
{
   using System;
   using System.Collections;

   public class CaseCollection : CollectionBase
   {
      public void Add(Case aCase)
      {
         if (this.InnerList.Contains(aCase))
         {
            throw new Exception(this.GetType().FullName + string.Format(".Add(): {0} already in collection.", aCase.GetType().Name));
         }
         this.InnerList.Add(aCase);
      }

      public void Remove(Case aCase)
      {
         if (!this.InnerList.Contains(aCase))
         {
            throw new Exception(this.GetType().FullName + string.Format(".Remove(): {0} not in collection.", aCase.GetType().Name));
         }
         this.InnerList.Remove(aCase);
      }

      public void Sort()
      {
         this.InnerList.Sort();
      }

      public int IndexOf(Case aCase)
      {
         return (this.InnerList.IndexOf(aCase));
      }

      public void Insert(int aIndex, Case aCase)
      {
         // Unlike Add, no duplicate check runs here.
         this.InnerList.Insert(aIndex, aCase);
      }

      public Case this[int aIndex]
      {
         get
         {
            return (Case)this.InnerList[aIndex];
         }
      }
   }
}
