/*
 * List of Type objects. Add rejects duplicates and Remove rejects absent types. Sort orders the
 * types by short type name through the collection's own IComparer, and Clone re-adds each type to
 * a new collection.
 */
namespace UITestingFramework
{
   using System;
   using System.Collections;

   public class TypeCollection : CollectionBase, IComparer
   {
      public void Add(Type aType)
      {
         if (this.InnerList.Contains(aType))
         {
            throw new Exception(this.GetType().FullName + string.Format(".Add(): {0} already in collection.", aType.Name));
         }
         this.InnerList.Add(aType);
      }

      public bool Contains(Type aType)
      {
         return (this.InnerList.Contains(aType));
      }

      public int IndexOf(Type aType)
      {
         return (this.InnerList.IndexOf(aType));
      }

      public void Remove(Type aType)
      {
         if (!this.InnerList.Contains(aType))
         {
            throw new Exception(this.GetType().FullName + string.Format(".Remove(): {0} not in collection.", aType.Name));
         }
         this.InnerList.Remove(aType);
      }

      public void Sort()
      {
         // Only Name is compared, so types with the same name in different namespaces compare
         // equal, and their order after Sort is not fixed.
         this.InnerList.Sort(this);
      }

      /// <summary>
      /// Insert skips the duplicate check, so a later Clone throws when it re-adds a duplicate
      /// inserted this way.
      /// </summary>
      public void Insert(int aIndex, Type aType)
      {
         this.InnerList.Insert(aIndex, aType);
      }

      public TypeCollection Clone()
      {
         TypeCollection result = new TypeCollection();
         foreach (Type t in this)
         {
            result.Add(t);
         }
         return result;
      }

      public Type this[int aIndex]
      {
         get
         {
            return (Type)this.InnerList[aIndex];
         }
      }
      #region IComparer Members
      int IComparer.Compare(object aType1, object aType2)
      {
         Type t1 = (Type)aType1;
         Type t2 = (Type)aType2;
         return t1.Name.CompareTo(t2.Name);
      }
      #endregion
   }
}
