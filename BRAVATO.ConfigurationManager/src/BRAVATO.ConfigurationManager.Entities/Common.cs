/*
 * Reflection and Json.NET helpers that turn objects into single-row DataTables, merge tables into
 * one row, and copy properties between objects. TtypeToDataTable builds columns from an object's
 * public instance properties. It maps nullable types through Getproperty and can serialize values
 * through GetConvertedValue. The merge methods first build the union of all columns, then fill one
 * shared value array from every source row and add that array as the only row. CopyProperties
 * copies by property name and recurses into nested reference types, creating new destination
 * instances for them.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;

namespace BRAVATO.ConfigurationManager.Entities
{
    public class Common
    {
        /// <summary>
        /// converting any T type to datatable for performing any row operations
        /// Eg: Converting Nested class also
        /// </summary>
        public static DataTable TtypeToDataTable<T>(T Ttype, List<string> ColumnstobeExcluded = null, Dictionary<string, string> ValueConvert = null, List<string> CustomTypes = null, Dictionary<string, string> RenameColumns = null)
        {

            // A null input is replaced by a new instance so the row still gets default values;
            // this needs T to have a public parameterless constructor.
            if (Ttype == null)
            {
                Ttype = (T)Activator.CreateInstance(typeof(T));
            }
            DataTable dt = new DataTable(typeof(T).Name);

            // Columns and values below both walk this same array, so the value at index i always
            // lands in the column made from property i.
            PropertyInfo[] Getproperties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (PropertyInfo item in Getproperties)
            {
                string columnname = item.Name;
                if (RenameColumns != null)
                {
                    // Renames match the property name case-insensitively; if two keys match, the
                    // last one in the dictionary wins.
                    foreach (KeyValuePair<string, string> arg in RenameColumns)
                    {
                        if (arg.Key.ToLower() == item.Name.ToLower())
                        {
                            columnname = arg.Value;
                        }
                    }
                }
                // Properties whose type name is listed in CustomTypes get a string column, so a
                // value that ValueConvert has turned into JSON text fits the column.
                if (CustomTypes != null && CustomTypes.Contains(item.PropertyType.Name))
                {
                    dt.Columns.Add(columnname, typeof(string));
                }
                else
                {
                    // For a Nullable property the type name is "Nullable`1", so the underlying
                    // type is read from the full name; e.g. DateTime? has a full name containing
                    // "DateTime" and gets a DateTime column.
                    dt.Columns.Add(columnname, item.PropertyType.Name.Contains("Nullable") ? Getproperty(item.PropertyType.FullName) : item.PropertyType);
                }
            }
            object[] values = new object[Getproperties.Length];

            for (int i = 0; i < Getproperties.Length; i++)
            {
                values[i] = Getproperties[i].GetValue(Ttype, null);
                if (ValueConvert != null)
                {
                    foreach (KeyValuePair<string, string> arg in ValueConvert)
                    {
                        // ValueConvert keys are matched against the original property name, not
                        // the renamed column name, and without regard to case.
                        if (arg.Key.ToLower() == Getproperties[i].Name.ToLower())
                        {
                            values[i] = GetConvertedValue(values[i], arg.Value);
                        }
                    }
                }
            }
            // The table always holds exactly one row.
            dt.Rows.Add(values);
            // Exclusion runs after the row is added and looks columns up by their final names, so
            // a renamed property must be excluded by its new name.
            if (ColumnstobeExcluded != null)
            {
                foreach (var arg in ColumnstobeExcluded)
                {
                    if (dt.Columns.Contains(arg))
                    {
                        dt.Columns.Remove(arg);
                    }
                }
            }
            return dt;
        }
        /// <summary>
        /// converting any T type as object contains serializable values, eg: converting complex values like nested class to string or DateTime to string
        /// </summary>
        public static string GetConvertedValue(object Value, string ValueType)
        {
            if (Value == null)
            {
                return null;
            }
            // Any ValueType other than serializeobject, in any casing, yields an empty string
            // rather than the original value.
            string ConvertedValue = "";
            if (ValueType.ToLower() == "serializeobject")
            {
                ConvertedValue = JsonConvert.SerializeObject(Value);
            }
            return ConvertedValue;
        }
        public static T GetDeserializeobject<T>(string Jsonstring)
        {

            return JsonConvert.DeserializeObject<T>(Jsonstring);
        }

        public static Type Getproperty(string propname)
        {

            // Substring checks run in order and the first hit wins; a full name matching none of
            // them, such as one for Nullable<Int32>, falls through to int.
            Type ctype = typeof(int);
            if (propname.Contains("DateTime"))
            {
                ctype = typeof(DateTime);
            }
            else if (propname.Contains("Boolean"))
            {
                ctype = typeof(bool);
            }
            else if (propname.Contains("Int16"))
            {
                ctype = typeof(short);
            }
            else if (propname.Contains("Int64"))
            {
                ctype = typeof(long);
            }
            else if (propname.Contains("Decimal"))
            {
                ctype = typeof(decimal);
            }
            else if (propname.Contains("Guid"))
            {
                ctype = typeof(Guid);
            }
            return ctype;
        }

        public static DataTable MergeDataTables(DataTable dt1, DataTable dt2)
        {
            // Clone copies the schema only; merging in a row-less clone of dt2 adds dt2's extra
            // columns, giving the union of both column sets.
            DataTable dt3 = dt1.Clone();
            dt3.Merge(dt2.Clone());

            //Adding rows to the new table
            object[] objArr = new object[dt3.Columns.Count];
            if (dt1.Rows.Count > 0)
            {
                foreach (DataRow dr in dt1.Rows)
                {
                    foreach (DataColumn dc in dt1.Columns)
                    {
                        // objArr is shared across all rows and both tables, so each later row
                        // overwrites the same slots; where both tables have a column, dt2's value,
                        // written last, is kept. Values are stored as their ToString text.
                        objArr[dt3.Columns.IndexOf(dc.ColumnName)] = dr[dc].ToString();
                    }
                }
            }
            if (dt2.Rows.Count > 0)
            {
                foreach (DataRow dr in dt2.Rows)
                {
                    foreach (DataColumn dc in dt2.Columns)
                    {
                        objArr[dt3.Columns.IndexOf(dc.ColumnName)] = dr[dc].ToString();
                    }
                }
            }

            // Only this one combined row is added, however many rows the inputs hold.
            dt3.Rows.Add(objArr);
            return dt3;
        }

        public static DataTable MergeDataSettoTable(DataSet DS)
        {
            DataTable dt1 = new DataTable();
            if (DS?.Tables != null && DS.Tables.Count > 0)
            {
                foreach (DataTable tbl in DS.Tables)
                {
                    // Merge copies rows as well as schema; here it serves only to collect the
                    // union of all columns.
                    dt1.Merge(tbl);
                }
            }
            // Cloning drops the merged rows and keeps the combined column set.
            dt1 = dt1.Clone();
            //Adding rows to the new table
            object[] objArr = new object[dt1.Columns.Count];
            if (DS?.Tables != null && DS.Tables.Count > 0)
            {
                foreach (DataTable tbl in DS.Tables)
                {
                    if (tbl.Rows.Count > 0)
                    {
                        foreach (DataRow dr in tbl.Rows)
                        {
                            foreach (DataColumn dc in tbl.Columns)
                            {
                                // As in MergeDataTables, one shared array is filled, so a column
                                // present in several tables keeps the value from the last row that
                                // has it.
                                objArr[dt1.Columns.IndexOf(dc.ColumnName)] = dr[dc].ToString();
                            }
                        }
                    }
                }
            }
            dt1.Rows.Add(objArr);
            return dt1;
        }


        public static void CopyProperties(object source, object destination,
                                                          IList<string> propertiesToOmit = null)
        {
            int count = 1;

            CopyPropertiesRecursive(source, destination, propertiesToOmit, ref count);
        }
        private static void CopyPropertiesRecursive(object source, object destination,
                                                              IList<string> propertiesToOmmit, ref int count)
        {
            Type targetType = destination.GetType();
            Type sourceType = null;
            if (source != null)
                sourceType = source.GetType();

            PropertyInfo[] fieldArray = targetType.GetProperties();
            // The default omit list applies only when the caller passes null; a caller-supplied
            // list replaces it, and the same list is applied at every nesting level.
            if (propertiesToOmmit == null)
                propertiesToOmmit = new List<string>() { "ExtensionData" };

            foreach (PropertyInfo pi in Array.FindAll<PropertyInfo>(fieldArray,
                                           delegate (PropertyInfo pi) { return !propertiesToOmmit.Contains(pi.Name); }))
            {

                Type t = pi.PropertyType;
                // If the source is null or lacks the property, the destination gets the type's
                // default: a zeroed value type or null.
                object value = t.IsValueType ? Activator.CreateInstance(t) : null;

                // get the source property
                PropertyInfo sourcePi = null;
                if (source != null)
                {
                    sourcePi = sourceType.GetProperty(pi.Name);

                    if (sourcePi != null)
                        value = sourcePi.GetValue(source, null);
                    else
                        Console.WriteLine("\tsource does not contain property " + pi.Name);
                }

                // recursion
                if (!t.ToString().StartsWith("System") && !(t.IsArray) && !t.IsValueType)
                {
                    // Types whose full name starts with System, arrays and value types are
                    // assigned directly by SetValue. Any other class is rebuilt as a new instance
                    // and filled recursively.
                    Console.WriteLine("\tRecursion on: " + pi.Name);
                    // The nested type needs a public parameterless constructor; otherwise
                    // GetConstructor returns null and the Invoke call throws. A null source value
                    // still yields a new, default-filled nested object.
                    object defaultValue = t.GetConstructor(Type.EmptyTypes).Invoke(null);
                    pi.SetValue(destination, defaultValue, null);
                    CopyPropertiesRecursive(value, defaultValue, propertiesToOmmit, ref count);
                }
                else
                {
                    // simple property assignment
                    pi.SetValue(destination, value, null);

                    count++;
                }

            }

        }

        private static object DeepCopyArray(Type sourceType, Type destinationType,
                                                         object sourceValue, object sourceParent, object destinationParent)
        {
            if (sourceValue == null || sourceType == null || sourceParent == null || destinationParent == null)
                return null;

            using (var ms = new MemoryStream(2048))
            {

                var ser = new DataContractSerializer(sourceType);

                // Serialize the source array using typeof the source 
                ser.WriteObject(ms, sourceValue);

                ser = new DataContractSerializer(destinationType);

                // deserialize using the target array
                string xml = Encoding.UTF8.GetString(ms.ToArray());

                //deal with special case of byte[] - replace the type name
                string input = sourceType.Name.Replace("[]", "");
                string output = destinationType.Name.Replace("[]", "");
                xml = xml.Replace(input, output);

                //take care of the namespace incase they are unique per class.
                input = GetDataContractNamespace(sourceParent);
                output = GetDataContractNamespace(destinationParent);
                xml = xml.Replace(input, output);

                using (var ms2 = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
                {
                    ms2.Position = 0;
                    return ser.ReadObject(ms2);
                }
            }
        }

        private static string GetDataContractNamespace(object instance)
        {
            if (instance == null)
                throw new ArgumentNullException("instance");

            var attribute = instance
                .GetType()
                .GetCustomAttributes(true)
                .Single(o => o.GetType() == typeof(DataContractAttribute))
                as DataContractAttribute;

            return attribute.Namespace;
        }
    }
}
