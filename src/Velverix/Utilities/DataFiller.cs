/*
 * Copies values between an object's public instance fields and properties and a Dictionary<string,
 * object> of the kind MiniJSON produces, using reflection and matching each member by name as a
 * key. Fill walks the members and converts each matching value by the member's declared type:
 * enums come from a number or a name, lists go through FillList, non-sealed concrete classes are
 * created and filled recursively, and anything else goes through Convert.ChangeType. ToDictionary
 * goes the other way through ClassToDictionary and ListToDictionary, writing enums as names and,
 * on request, nested classes and lists as JSON strings. Fill also accepts JSON strings for nested
 * classes and lists, so output made with that flag can be fed back in. DoesClassMatchData only
 * compares member names with keys, and it is the only place that consults IgnoreAttribute.
 * Conversion failures caught by the try blocks are written to the console rather than thrown.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System;
using Velverix.Utilities.MiniJSON;
using UnityEngine;

namespace Velverix.Utilities
{
    /// <summary>
    /// Holds no state: every method is static, and the nested types carry the per-member data.
    /// </summary>
    public class DataFiller
    {
        /// <summary>
        /// Marks a member that DoesClassMatchData leaves out of its comparison; Fill and
        /// ToDictionary still read and write such members.
        /// </summary>
        public class IgnoreAttribute : System.Attribute
        {
        }

        /// <summary>
        /// Wraps either a FieldInfo or a PropertyInfo so callers can read, write and type a member
        /// without checking which kind it is. If neither is set, each accessor logs an error and
        /// returns null or does nothing.
        /// </summary>
        public class DataInfo
        {
            private FieldInfo fieldInfo;
            private PropertyInfo propertyInfo;

            public DataInfo()
            {
            }

            /// <summary>
            /// The setter tries FieldInfo first, then PropertyInfo; any other MemberInfo, such as a
            /// MethodInfo, leaves both null and is only logged.
            /// </summary>
            public MemberInfo Info
            {
                set
                {
                    fieldInfo = value as FieldInfo;
                    if(fieldInfo == null)
                        propertyInfo = value as PropertyInfo;

                    if(fieldInfo == null && propertyInfo == null)
                        Debug.LogError("Unknown member info type!");
                }

                get
                {
                    if(fieldInfo != null)
                        return fieldInfo;

                    if(propertyInfo != null)
                        return propertyInfo;

                    Debug.LogError("(Velverix) No info set!");
                    return null;
                }
            }

            /// <summary>
            /// This is the declared type of the member, not the runtime type of its current value,
            /// and FillClass and ClassToDictionary choose their conversion branch from it.
            /// </summary>
            public Type Type
            {
                get
                {
                    if(fieldInfo != null)
                        return fieldInfo.FieldType;

                    if(propertyInfo != null)
                        return propertyInfo.PropertyType;

                    Debug.LogError ("(Velverix) No info set!");
                    return null;
                }
            }

            public FieldInfo Field
            {
                get
                {
                    return fieldInfo;
                }
            }

            public PropertyInfo Property
            {
                get
                {
                    return propertyInfo;
                }
            }

            /// <summary>
            /// The index is passed only to an indexed property, and fields ignore it; no caller in
            /// this class passes one.
            /// </summary>
            public void SetValue(object obj, object value, object[] index = null)
            {
                if(fieldInfo != null)
                    fieldInfo.SetValue(obj, value);
                else if(propertyInfo != null)
                    propertyInfo.SetValue(obj, value, index);
                else
                    Debug.LogError ("(Velverix) No info set!");
            }

            /// <summary>
            /// FillClass uses this to find an existing list to reuse, and ClassToDictionary uses it
            /// to read every member.
            /// </summary>
            public object GetValue(object obj, object[] index = null)
            {
                if(fieldInfo != null)
                    return fieldInfo.GetValue(obj);
                
                if(propertyInfo != null)
                    return propertyInfo.GetValue(obj, index);

                Debug.LogError ("(Velverix) No info set!");
                return null;
            }
        }

        /// <summary>
        /// Returns true only when the non-ignored member names and the keys form the same set, and
        /// values are never inspected. Member names are removed from a copy of dataSource, so the
        /// caller's dictionary is unchanged. For example, members a and b against keys a and c: b
        /// is missing, so the result is false, and c is then logged as not in the class.
        /// </summary>
        public static bool DoesClassMatchData (object classObject, Dictionary<string, object> dataSource)
        {
            List<DataInfo> dataInfo = GetDataInfo(classObject);
            var data = new Dictionary<string, object> (dataSource);
            
            // Ignored members are dropped before matching, so a key for one of them stays in data
            // and counts as an extra key.
            dataInfo.RemoveAll (DoSkipMember);
            
            var match = true;
            
            foreach(DataInfo info in dataInfo)
            {
                if(data.Remove(info.Info.Name) == false)
                {
                    match = false;
                    Debug.LogWarning("Data did not contain: " + info.Info.Name);
                }
            }
            
            // Leftover keys only change the result when every member was found, but they are
            // logged in either case below.
            if(match)
                match = data.Count == 0;
            
            foreach(var pair in data)
            {
                Debug.LogWarning ("Class did not contain: " + pair.Key);
            }
            
            return match;
        }

        /// <summary>
        /// Serves as the RemoveAll predicate; it returns true when the member carries
        /// IgnoreAttribute.
        /// </summary>
        private static bool DoSkipMember (DataInfo info)
        {
            object[] attributes = info.Info.GetCustomAttributes(true);
            foreach(var attribute in attributes)
            {
                if(attribute is IgnoreAttribute)
                {
                    return true;
                }
            }
            
            return false;
        }
        
        /// <summary>
        /// Static fields are filtered out, but properties are not, so static and read-only public
        /// properties are included. The list holds fields first, then properties, both taken from
        /// the runtime type of classObject.
        /// </summary>
        private static List<DataInfo> GetDataInfo (object classObject)
        {
            List<DataInfo> dataInfo = new List<DataInfo>();
            Type t = classObject.GetType();
            FieldInfo[] fieldInfo = t.GetFields();
            foreach(var info in fieldInfo)
                if(info.IsStatic == false)
                    dataInfo.Add(new DataInfo{Info = info});
            
            PropertyInfo[] properties = t.GetProperties();
            foreach(var info in properties)
                dataInfo.Add(new DataInfo{Info = info});

            return dataInfo;
        }

        /// <summary>
        /// Sets public data members and properties of class object, from a
        /// Dictionary object. A Dictionary object is easy to create from a JSON with MiniJSON (Json.Deserialize()).
        /// Dictionary object will be used directly if not in JSON format (still needs to be correct data though).
        /// 
        /// Supported data members and properties:
        /// * int
        /// * bool
        /// * string
        /// * float
        /// * double?
        /// * char?
        /// * Enum
        /// 
        /// Enum is filled by giving an int or it's name as a string in the data Dictionary.
        /// </summary>
        public static bool Fill (object classObject, Dictionary<string, object> data)
        {
            // The same typeof(IList) is passed down through every nesting level to decide which
            // members are treated as lists. Whenever this returns, the result is true, so failures
            // show only in the console output.
            return FillClass(classObject, data, typeof(IList));
        }

        /// <summary>
        /// Members with no matching key are left untouched, so their defaults or earlier values
        /// survive. Branch order matters: a List&lt;T&gt; is also a non-sealed concrete class, so
        /// the list test must come before the class test, and string is sealed, so it falls through
        /// to Convert.ChangeType.
        /// </summary>
        private static bool FillClass (object classObject, Dictionary<string, object> data, Type iListType)
        {
            List<DataInfo> dataInfo = GetDataInfo(classObject);
            
            for(int i = 0; i < dataInfo.Count; i++)
            {
                DataInfo info = dataInfo[i];
                
                if(data.ContainsKey(info.Info.Name))
                {
                    Type classType = info.Type;
                    object dataValue = data[info.Info.Name];
                    
                    // A JSON 2 becomes enum value 2 even when no enum member has it, because
                    // Enum.ToObject does not check. A name such as "red" fails Convert.ToInt32 and
                    // is then parsed by name without regard to case. A value that fails both ways
                    // leaves the member unchanged.
                    if(classType.IsEnum)
                    {
                        try
                        {
                            dataValue = Enum.ToObject(classType, Convert.ToInt32(dataValue));
                            info.SetValue(classObject, dataValue);
                        }
                        catch
                        {
                            try
                            {
                                dataValue = Enum.Parse(classType, Convert.ToString(dataValue), true);
                                info.SetValue(classObject, dataValue);
                            }
                            catch
                            {
                                Console.WriteLine("Failed to convert value to enum: " + info.Info.Name);
                            }
                        }
                        continue;
                    }
                    else if(iListType.IsAssignableFrom(classType))
                    {
                        // The destination is either a list or we need to try to deserialize it.
                        System.Collections.IList sourceList = dataValue as System.Collections.IList;
                        
                        // Create list object if it doesn't exist
                        object destinationObject = info.GetValue(classObject);
                        // An existing list instance is reused rather than replaced, and FillList
                        // clears it before adding, so other references to that list see the new
                        // contents.
                        if(destinationObject == null)
                        {
                            // Create instance. An array or interface type has no parameterless
                            // constructor, and a property may have no setter: the member is then
                            // logged and skipped.
                            try
                            {
                                destinationObject = Activator.CreateInstance(info.Type);
                                info.SetValue(classObject, destinationObject);
                            }
                            catch(Exception e)
                            {
                                Console.WriteLine("Failed to create list type: " + classType + ", message: " + e.Message);
                                continue;
                            }
                        }
                        
                        // The source may be a deserialized list or a JSON string, which is what
                        // ToDictionary writes when subClassAndListToJson is set. Any other value
                        // leaves sourceList null, and FillList then returns false without touching
                        // the existing list.
                        if(sourceList == null)
                        {
                            string sourceString = dataValue as string;
                            // Try to deserialize the string
                            if(sourceString != null)
                                sourceList = Json.Deserialize(sourceString) as System.Collections.IList;
                        }
                        
                        // Fill list.
                        System.Collections.IList destinationList = destinationObject as System.Collections.IList;
                        
                        if(FillList(ref sourceList, ref destinationList, iListType) == false)
                            continue;
                    }
                    else if(classType.IsClass && classType.IsAbstract == false && classType.IsSealed == false)
                    {
                        // Unlike the list branch, a new instance always replaces the member's
                        // current value, so anything in the old object that the data does not set
                        // is lost. The class needs a public parameterless constructor; otherwise
                        // CreateInstance throws and the old value stays.
                        try
                        {
                            object classValue = Activator.CreateInstance(classType);

                            Dictionary<string, object> subData = dataValue as Dictionary<string, object>;

                            if(subData == null)
                            {
                                string sourceSubData = dataValue as string;

                                if(sourceSubData != null)
                                    subData = Json.Deserialize(sourceSubData) as Dictionary<string, object>;
                            }

                            FillClass(classValue, subData, iListType);
                            // The member is assigned only after the nested fill, so if that fill
                            // throws, the member keeps its old value.
                            info.SetValue(classObject, classValue);
                        }
                        catch(Exception e)
                        {
                            Console.WriteLine("Failed to create class type: " + classType + ", message: " + e.Message);
                        }
                        

                    }
                    else
                    {
                        try
                        {
                            // For example, a MiniJSON long 5 becomes an int 5, and a double 2.5
                            // stored into an int becomes 2, because Convert rounds to even. A
                            // value that cannot be converted throws, is logged, and leaves the
                            // member unchanged.
                            info.SetValue(classObject, Convert.ChangeType(dataValue, classType));
                        }
                        catch(Exception e)
                        {
                            Console.WriteLine("Failed to set value of field: " + classType.Name + ", message: " + e.Message);
                        }
                    }
                }
            }
            
            return true;
        }

        /// <summary>
        /// The source and destination are passed by ref but are not reassigned here. A null source
        /// or destination, or a fixed-size destination such as an array, returns false before
        /// anything is cleared.
        /// </summary>
        private static bool FillList (ref System.Collections.IList source, ref System.Collections.IList destination, Type iListType)
        {
            if(source == null)
                return false;

            if(destination == null || destination.IsFixedSize)
                return false;

            // A skipped item sets success to false, but the loop carries on. An exception outside
            // the per-item handlers instead stops the loop and returns false, leaving only the
            // items added so far.
            bool success = true;
            
            try
            {
                // Clearing first makes the list hold exactly the converted source items; an empty
                // source leaves it empty.
                destination.Clear();
                
                for(int i = 0; i < source.Count; i++)
                {
                    object currentObject = source[i];
                    
                    // The item type comes from the list's runtime generic argument. A non-generic
                    // list has none, so indexing [0] throws and the outer catch returns false.
                    Type classType = destination.GetType().GetGenericArguments()[0];
                    
                    if(classType.IsClass && classType.IsSealed == false && classType.IsAbstract == false)
                    {
                        try
                        {
                            // The new object is added before it is filled, so it stays in the
                            // list, possibly only partly filled, even if the nested fill throws.
                            object classValue = Activator.CreateInstance(classType);
                            destination.Add(classValue);

                            Dictionary<string, object> subData = currentObject as Dictionary<string, object>;
                            
                            if(subData == null)
                            {
                                string sourceSubData = currentObject as string;
                                
                                if(sourceSubData != null)
                                    subData = Json.Deserialize(sourceSubData) as Dictionary<string, object>;
                            }

                            FillClass(classValue, subData, iListType);
                        }
                        catch(Exception e)
                        {
                            Console.WriteLine("Failed to create class type: " + classType + " in list, message: " + e.Message);
                            success = false;
                        }
                        
                        continue;
                    }
                    // Unlike an enum member in FillClass, an item that fails both conversions
                    // makes the overall result false.
                    if(classType.IsEnum)
                    {
                        // Try converting from int first
                        try
                        {
                            object enumValue = Enum.ToObject(classType, Convert.ToInt32(currentObject));
                            destination.Add(enumValue);
                            continue;
                        }
                        catch
                        {
                            // Try converting from string if int fail
                            try
                            {
                                object enumValue = Enum.Parse(classType, Convert.ToString(currentObject), true);
                                destination.Add(enumValue);
                                continue;
                            }
                            catch(Exception e)
                            {
                                Console.WriteLine("Failed to convert value to enum: " + classType + ", message: " + e.Message);
                                success = false;
                                // The item is skipped, and the other items are still filled.
                                continue;
                            }
                        }
                    }
                    
                    // Uses generic conversion from .NET fall back, for example a JSON long to an int item
                    destination.Add(Convert.ChangeType(currentObject, classType));
                }   
            }
            catch(Exception e)
            {
                Console.WriteLine("Failed to fill list! message: " + e.Message);
                return false;
            }

            return success;
        }

        /// <summary>
        /// A new dictionary is assigned to data before any member is read, so even on a false
        /// result it holds every member that could be written. With subClassAndListToJson set, each
        /// nested level is serialized separately, so deeper levels end up as JSON strings inside
        /// JSON strings, and Fill reads either form back.
        /// </summary>
        public static bool ToDictionary (object classObject, out Dictionary<string, object> data, bool subClassAndListToJson = false)
        {
            data = null;
            
            return ClassToDictionary (ref data, classObject, subClassAndListToJson);
        }
        
        /// <summary>
        /// Builds the member list the same way GetDataInfo does and does not skip IgnoreAttribute
        /// members. A member whose value is null is left out of the dictionary and makes the result
        /// false, while the other members are still written.
        /// </summary>
        private static bool ClassToDictionary(ref Dictionary<string, object> data, object classObject, bool subClassAndListToJson)
        {
            List<DataInfo> dataInfo = new List<DataInfo>();
            Type t = classObject.GetType();
            FieldInfo[] fieldInfo = t.GetFields();
            foreach (var info in fieldInfo)
                if (info.IsStatic == false)
                    dataInfo.Add(new DataInfo { Info = info });
             
            PropertyInfo[] properties = t.GetProperties();
            foreach(var info in properties)
                dataInfo.Add(new DataInfo { Info = info });
            
            bool success = true;
            // This is assigned through ref, so a recursive call hands its dictionary back to the
            // caller's subClassData.
            data = new Dictionary<string, object>();
            
                for (int i = 0; i < dataInfo.Count; i++)
                {
                    DataInfo info = dataInfo[i];
                    object value = info.GetValue(classObject);
                    Type classType = info.Type;
                    
                    if (value == null)
                    {
                        Console.WriteLine("No value in field! fieldName:" + info.Info.Name);
                        success = false;
                        continue;
                    }
                    else if (classType.IsEnum)
                    {
                        // Color.Red is written as "Red", which Fill reads back by name. An
                        // undefined value 5 is written as "5", which Fill's Convert.ToInt32 path
                        // reads back.
                        try
                        {
                            data.Add(info.Info.Name, value.ToString());
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("Failed to write enum to Dictionary<string, object>. Field:" + info.Info.Name + ", message: " + e.Message);
                            success = false;
                        }
                    }
                    // If list or sub-class, write as json (if subClassAndListToJson flag is set), otherwise as a Dictionary/List object.
                    else if (typeof(System.Collections.IList).IsAssignableFrom(classType))
                    {
                        System.Collections.IList list = value as System.Collections.IList;
                        List<object> destinationList = new List<object>();
                        // If the list conversion reports a failure, the whole key is left out
                        // rather than written as a partial list.
                        if(ListToDictionary(ref list, destinationList, subClassAndListToJson))
                        {
                            if (subClassAndListToJson)
                                data.Add(info.Info.Name, Json.Serialize(destinationList));
                            else
                                data.Add(info.Info.Name, destinationList);
                        }
                        else
                        {
                            Console.WriteLine("Failed to write list to Dictionary<string, object>. Field:" + classType.Name);
                            success = false;
                        }
                    }
                    else if (classType.IsClass && classType.IsSealed == false && classType.IsAbstract == false)
                    {    
                        // The recursion uses the same flag, so nested levels are written the same
                        // way. If it reports any failure, the key is omitted even though
                        // subClassData holds the members it did write. Strings and other sealed
                        // classes skip this branch and are stored as the object itself.
                        Dictionary<string, object> subClassData = null;
                        if(ClassToDictionary(ref subClassData, value, subClassAndListToJson))
                        {
                            if (subClassAndListToJson)
                                data.Add(info.Info.Name, Json.Serialize(subClassData));
                            else
                                data.Add(info.Info.Name, subClassData);
                        }
                        else
                        {
                            Console.WriteLine("Failed to write class to Dictionary<string, object>. Field:" + classType.Name);
                            success = false;
                        }
                    }
                    else
                        data.Add(info.Info.Name, value);
                }
            
            return success;
        }

        /// <summary>
        /// Each item is converted by its runtime type rather than the list's element type, so an
        /// item of a derived class is written with its own members. A class item that fails is left
        /// out, which shortens the list and sets the result to false. Enum items become names, and
        /// everything else, including strings and numbers, is copied as it is.
        /// </summary>
        private static bool ListToDictionary (ref System.Collections.IList list, List<object> destinationList, bool subClassAndListToJson)
        {
            bool success = true;
            for (int i = 0; i < list.Count; i++)
            {
                object value = list[i];
                // A null item has no runtime type, so it is added as it is.
                if (value == null)
                {
                    destinationList.Add(null);
                    continue;
                }
                Type classType = value.GetType();
                if (classType.IsClass && classType.IsSealed == false && classType.IsAbstract == false)
                {
                    Dictionary<string, object> subClassData = null;
                    if(ClassToDictionary(ref subClassData, value, subClassAndListToJson))
                    {
                        if (subClassAndListToJson)
                            destinationList.Add(Json.Serialize(subClassData));
                        else
                            destinationList.Add(subClassData);
                    }
                    else
                        success = false;
                }
                else if (classType.IsEnum)
                {
                    try
                    {
                        destinationList.Add(value.ToString());
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("Failed to write enum to list. Field:" + classType.Name + ", message: " + e.Message);
                        success = false;
                    }
                }
                else
                    destinationList.Add(value);
            }
            return success;
        }
    }
}
