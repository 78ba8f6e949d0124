/*
 * Static helper that saves an object graph to a file or stream and loads it back, in SOAP, binary
 * or plain-text format. Each call builds a new formatter. Reads also install a binder created from
 * SerializationBinderClass, while writes use the formatter's default type naming. The plain-text
 * format is write-only, because its formatter's Deserialize returns null.
 */
namespace UITestingFramework
{
   using System;
   using System.IO;
   using System.Reflection;
   using System.Runtime.Serialization;
   using System.Runtime.Serialization.Formatters.Binary;
   using System.Runtime.Serialization.Formatters.Soap;

   public sealed class ObjectPersistence
   {
      /// <summary>
      /// Set to null to read with the formatter's own type binding. Any other type must derive from
      /// SerializationBinder and have a public parameterless constructor.
      /// </summary>
      public static Type SerializationBinderClass = typeof(WeakNameSerializationBinder);

      private ObjectPersistence()
      {
      }

      private static IFormatter CreateFormatter(PersistenceFormat aFormat)
      {
         switch (aFormat)
         {
            case PersistenceFormat.Soap:
               return new SoapFormatter();
            case PersistenceFormat.Binary:
               return new BinaryFormatter();
            case PersistenceFormat.PlainText:
               return new PlainTextFormatter();
            default:
               throw new Exception("Unknown persistance format.");
         }
      }

      /// <summary>
      /// Checks only the type's Serializable flag, not whether its fields can be serialized; a null
      /// argument throws on GetType.
      /// </summary>
      public static bool IsSerializable(object aObject)
      {
         TypeAttributes ta = aObject.GetType().Attributes;
         return ((ta & TypeAttributes.Serializable) == TypeAttributes.Serializable);
      }

      public static object Read(string aFileName, PersistenceFormat aFormat)
      {
         object result = null;
         // Only the empty string is rejected here; a null name reaches FileStream, which throws
         // its own exception.
         if (aFileName == "")
         {
            throw new FileLoadException("FileName not specified.");
         }
         else
         {
            using (Stream s = new FileStream(aFileName, FileMode.Open, FileAccess.Read))
            {
               result = Read(s, aFormat);
            }
         }
         return result;
      }

      public static object Read(Stream aStream, PersistenceFormat aFormat)
      {
         object result = null;
         IFormatter formatter = CreateFormatter(aFormat);
         if (SerializationBinderClass != null)
         {
            formatter.Binder = (SerializationBinder)Activator.CreateInstance(SerializationBinderClass);
         }
         // An empty stream yields null instead of a deserialization error; reading Length needs a
         // seekable stream.
         if (aStream.Length > 0)
         {
            result = formatter.Deserialize(aStream);
         }
         return result;
      }

      public static void Write(object aObject, string aFileName, PersistenceFormat aFormat)
      {
         if (aFileName == "")
         {
            throw new FileLoadException("FileName not specified.");
         }
         else
         {
            // FileMode.Create overwrites an existing file.
            using (Stream s = new FileStream(aFileName, FileMode.Create))
            {
               Write(aObject, s, aFormat);
            }
         }
      }

      public static void Write(object aObject, Stream aStream, PersistenceFormat aFormat)
      {
         IFormatter formatter = CreateFormatter(aFormat);
         formatter.Serialize(aStream, aObject);
      }
   }
}
