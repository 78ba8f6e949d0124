/*
 * Serialization binder that resolves a saved type by its assembly's simple name alone, ignoring
 * version, culture and key, so a type still binds after its assembly's version changes. Each
 * BindToType call rescans the assemblies already loaded in the current AppDomain. None are loaded
 * on demand, and a missing assembly or type throws.
 */
namespace UITestingFramework
{
   using System;
   using System.Reflection;
   using System.Runtime.Serialization;

   public class WeakNameSerializationBinder : SerializationBinder
   {
      /// <summary>
      /// Static arrays rebuilt on every lookup and shared by all instances.
      /// </summary>
      private static Assembly[] _Assemblies;
      private static string[] _AssemblyNames;

      private void GetAssemblies()
      {
         _Assemblies = AppDomain.CurrentDomain.GetAssemblies();
         _AssemblyNames = new string[_Assemblies.Length];
         int i = 0;
         foreach (Assembly a in _Assemblies)
         {
            _AssemblyNames[i] = StripOffAssemblyName(a.FullName);
            i++;
         }
      }

      static WeakNameSerializationBinder()
      {
      }

      /// <summary>
      /// Keeps the text before the first comma, so "Cases, Culture=neutral" becomes "Cases". A name
      /// without a comma throws, since IndexOf returns -1.
      /// </summary>
      private static string StripOffAssemblyName(string aFullAssemblyName)
      {
         int i = aFullAssemblyName.IndexOf(",");
         return aFullAssemblyName.Substring(0, i);
      }

      private Assembly FindAssembly(string aAssemblyName)
      {
         GetAssemblies();
         int i = 0;
         Assembly result = null;
         // The first loaded assembly with that simple name wins.
         while (result == null && i < _AssemblyNames.Length)
         {
            if (_AssemblyNames[i] == aAssemblyName)
            {
               result = _Assemblies[i];
            }
            else
            {
               i++;
            }
         }
         return result;
      }

      public override Type BindToType(string aAssemblyName, string aTypeName)
      {
         string strippedAssemblyName = StripOffAssemblyName(aAssemblyName);
         Assembly assembly = FindAssembly(strippedAssemblyName);
         if (assembly == null)
         {
            throw new Exception(this.GetType().FullName + ".BindToType(): " + string.Format("Cannot find assembly for {0}", aTypeName));
         }

         Type type = assembly.GetType(aTypeName);
         if (type == null)
         {
            throw new Exception(this.GetType().FullName + ".BindToType(): " + string.Format("Cannot type {0} in assembly {1}", aTypeName, aAssemblyName));
         }

         return type;
      }
   }
}
