/*
 * Write-only Formatter that dumps an object graph as indented text for people to read. Serialize
 * walks the graph recursively through WriteObject. Primitives and strings become name = value
 * lines. Other objects become a type-name line followed by a braced block indented two spaces per
 * level, filled from GetObjectData, from the items of an enumerable, or from the serializable
 * fields, checked in that order. The base class's ObjectIDGenerator marks each reference object on
 * its first visit, so later references to it, including cycles, print nothing. Deserialize returns
 * null, and the empty Write overrides and the Binder, Context and SurrogateSelector properties
 * play no part in the output.
 */
namespace UITestingFramework
{
   using System;
   using System.Collections;
   using System.IO;
   using System.Reflection;
   using System.Runtime.Serialization;

   public class PlainTextFormatter : Formatter
   {
      private StreamWriter _Writer;
      private string _Tabs;
      private SerializationBinder _Binder;
      private StreamingContext _Context;
      private ISurrogateSelector _ISurrogateSelector;

      public override object Deserialize(Stream serializationStream)
      {
         return null;
      }

      public override void Serialize(Stream serializationStream, object graph)
      {
         // The writer is flushed but never closed, so the caller's stream stays open;
         // ObjectPersistence.Write closes its own file stream.
         _Writer = new StreamWriter(serializationStream);
         _Tabs = "";

         try
         {
            WriteObject("", graph);
         }
         catch (System.Security.SecurityException se)
         {
            // Security exceptions are logged to the console and passed on, so the caller knows
            // the output is partial.
            Console.WriteLine("SecurityException : " + se.Message);
            throw;
         }
         finally
         {
            _Writer.Flush();
         }
      }

      private void WriteObject(string aName, object aObject)
      {
         // A null value, whether top-level or a member, produces no line at all, not even its
         // name.
         if (aObject == null)
         {
            return;
         }

         // A primitive or string reached here, e.g. as a collection item, is a value, not a block.
         if (aObject.GetType().IsPrimitive || aObject is string)
         {
            // Example: the value 3 passed with name Count prints "Count = 3" at the current
            // indent, and as an unnamed collection item it prints just "3".
            _Writer.WriteLine(_Tabs + (aName.Length > 0 ? aName + " = " : "") + aObject);
            return;
         }

         // Is a Reference
         if (aObject != null)
         {
            bool firstTime;
            // The generator comes from the Formatter base class and lives as long as this
            // instance, so a second Serialize call on the same formatter also skips objects
            // written by the first.
            m_idGenerator.GetId(aObject, out firstTime);
            if (!firstTime)
            {
               return;
            }
         }

         // Branch order matters. Strings are enumerable but were handled above, and a type that is
         // both ISerializable and enumerable is written from GetObjectData, not from its items.
         if (aObject is ISerializable)
         {
            StartWritingObject(aName, aObject);

            // A fresh converter and a default context are built here; the Context property is not
            // used.
            SerializationInfo info = new SerializationInfo(aObject.GetType(), new FormatterConverter());
            StreamingContext context = new StreamingContext();
            ISerializable ser = (ISerializable)aObject;
            ser.GetObjectData(info, context);

            SerializationInfoEnumerator infoEnumerator = info.GetEnumerator();
            while (infoEnumerator.MoveNext())
            {
               SerializationEntry entry = infoEnumerator.Current;

               // Matches on the entry's type name, so only that type decides whether the value is
               // printed inline or walked as a block.
               if (entry.ObjectType.IsPrimitive || entry.ObjectType.Name == "String")
               {
                  _Writer.WriteLine(_Tabs + string.Format("{0} = {1}", entry.Name, entry.Value));
               }
               else
               {
                  WriteObject(entry.Name, entry.Value);
               }
            }

            EndWritingObject();
         }
         else if (aObject is IEnumerable)
         {
            // Items are written without names, so each appears as a bare value or an unnamed
            // block.
            StartWritingObject(aName, aObject);

            IEnumerator it = ((IEnumerable)aObject).GetEnumerator();
            while (it.MoveNext())
            {
               WriteObject("", it.Current);
            }

            EndWritingObject();
         }
         else if (aObject.GetType().IsSerializable)
         {
            // An object that is neither ISerializable, enumerable nor marked serializable prints
            // nothing, although it has already been recorded as visited.
            StartWritingObject(aName, aObject);

            // GetSerializableMembers returns the instance fields, public or not, that aren't
            // marked NonSerialized; the MemberType check keeps only fields.
            System.Reflection.MemberInfo[] mi = FormatterServices.GetSerializableMembers(aObject.GetType());
            foreach (MemberInfo m in mi)
            {
               if (m.MemberType == MemberTypes.Field)
               {
                  FieldInfo fi = (FieldInfo)m;
                  if (fi.FieldType.IsPrimitive || fi.FieldType.Name == "String")
                  {
                     _Writer.WriteLine(_Tabs + string.Format("{0} = {1}", fi.Name, fi.GetValue(aObject)));
                  }
                  else
                  {
                     WriteObject(fi.Name, fi.GetValue(aObject));
                  }
               }
            }

            EndWritingObject();
         }
      }

      /// <summary>
      /// Must be paired with EndWritingObject. For name Log and a CaseEventLog it writes "Log =
      /// UITestingFramework.CaseEventLog", then "{", and indents the following lines by two more
      /// spaces.
      /// </summary>
      private void StartWritingObject(string aName, object aObject)
      {
         if (aName.Length > 0)
         {
            _Writer.WriteLine(_Tabs + "{0} = {1}", aName, aObject.GetType().FullName);
         }
         else
         {
            _Writer.WriteLine(_Tabs + "{0}", aObject.GetType().FullName);
         }
         _Writer.WriteLine(_Tabs + "{");
         _Tabs += "  ";
      }

      private void EndWritingObject()
      {
         // Removes the two spaces that StartWritingObject added; an unpaired call on an empty
         // indent throws ArgumentOutOfRangeException.
         _Tabs = _Tabs.Substring(0, _Tabs.Length - 2);
         _Writer.WriteLine(_Tabs + "}");
      }

      /// <summary>
      /// Formatter declares these writers abstract; WriteObject does its own traversal and calls
      /// none of them, so they stay empty.
      /// </summary>
      protected override void WriteArray(object obj, string name, Type memberType)
      {
      }

      protected override void WriteBoolean(bool val, string name)
      {
      }

      protected override void WriteByte(byte val, string name)
      {
      }

      protected override void WriteChar(char val, string name)
      {
      }

      protected override void WriteDateTime(DateTime val, string name)
      {
      }

      protected override void WriteDecimal(decimal val, string name)
      {
      }

      protected override void WriteDouble(double val, string name)
      {
      }

      protected override void WriteInt16(short val, string name)
      {
      }

      protected override void WriteInt32(int val, string name)
      {
      }

      protected override void WriteInt64(long val, string name)
      {
      }

      protected override void WriteObjectRef(object obj, string name, Type memberType)
      {
      }

      protected override void WriteSByte(sbyte val, string name)
      {
      }

      protected override void WriteSingle(float val, string name)
      {
      }

      protected override void WriteTimeSpan(TimeSpan val, string name)
      {
      }

      protected override void WriteUInt16(ushort val, string name)
      {
      }

      protected override void WriteUInt32(uint val, string name)
      {
      }

      protected override void WriteUInt64(ulong val, string name)
      {
      }

      protected override void WriteValueType(object obj, string name, Type memberType)
      {
      }

      /// <summary>
      /// Stored to meet the IFormatter contract; ObjectPersistence.Read sets a binder here, but
      /// Deserialize ignores it.
      /// </summary>
      public override SerializationBinder Binder
      {
         get
         {
            return _Binder;
         }
         set
         {
            _Binder = value;
         }
      }

      public override StreamingContext Context
      {
         get
         {
            return _Context;
         }
         set
         {
            _Context = value;
         }
      }

      public override ISurrogateSelector SurrogateSelector
      {
         get
         {
            return _ISurrogateSelector;
         }
         set
         {
            _ISurrogateSelector = value;
         }
      }
   }
}
