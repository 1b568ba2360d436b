// Stand-in for the SQLiteNetExtensions package (not served here): reads and writes the rows that a
// [ManyToOne] or [OneToMany] property refers to, by the [ForeignKey] columns, one level deep.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace SQLiteNetExtensions.Extensions
{
    public static class ReadOperations
    {
        /// <summary>
        /// The row with its related rows; their own relations are not read, as the app asks.
        /// </summary>
        public static T GetWithChildren<T>(this SQLiteConnection conn, object pk, bool recursive = false) where T : new()
        {
            T element = conn.Get<T>(pk);
            conn.GetChildren(element);
            return element;
        }

        public static List<T> GetAllWithChildren<T>(this SQLiteConnection conn) where T : new()
        {
            List<T> elements = conn.Table<T>().ToList();
            foreach (T element in elements)
            {
                conn.GetChildren(element);
            }
            return elements;
        }

        static void GetChildren(this SQLiteConnection conn, object element)
        {
            Type type = element.GetType();
            foreach (PropertyInfo property in type.GetProperties())
            {
                if (property.IsDefined(typeof(ManyToOneAttribute)))
                {
                    object key = Relations.ForeignKey(type, property.PropertyType).GetValue(element);
                    property.SetValue(element, conn.Find(key, conn.GetMapping(property.PropertyType)));
                }
                else if (property.IsDefined(typeof(OneToManyAttribute)))
                {
                    Type childType = property.PropertyType.GetGenericArguments()[0];
                    TableMapping childMapping = conn.GetMapping(childType);
                    string column = childMapping.FindColumnWithPropertyName(Relations.ForeignKey(childType, type).Name).Name;
                    object key = conn.GetMapping(type).PK.GetValue(element);
                    IList children = (IList)Activator.CreateInstance(property.PropertyType);
                    foreach (object child in conn.Query(childMapping, "select * from \"" + childMapping.TableName + "\" where \"" + column + "\" = ?", key))
                    {
                        children.Add(child);
                    }
                    property.SetValue(element, children);
                }
            }
        }
    }

    public static class WriteOperations
    {
        /// <summary>
        /// Updates the element, takes each [ManyToOne] object's key into its foreign key first, and
        /// points each [OneToMany] child at the element.
        /// </summary>
        public static void UpdateWithChildren(this SQLiteConnection conn, object element)
        {
            Type type = element.GetType();
            object key = conn.GetMapping(type).PK.GetValue(element);
            foreach (PropertyInfo property in type.GetProperties())
            {
                object related = property.GetValue(element);
                if (related != null && property.IsDefined(typeof(ManyToOneAttribute)))
                {
                    Relations.ForeignKey(type, property.PropertyType).SetValue(element, conn.GetMapping(property.PropertyType).PK.GetValue(related));
                }
            }
            conn.Update(element);
            foreach (PropertyInfo property in type.GetProperties())
            {
                if (property.GetValue(element) is IEnumerable children && property.IsDefined(typeof(OneToManyAttribute)))
                {
                    foreach (object child in children)
                    {
                        Relations.ForeignKey(child.GetType(), type).SetValue(child, key);
                        conn.Update(child);
                    }
                }
            }
        }
    }

    static class Relations
    {
        /// <summary>The property of owner marked [ForeignKey(typeof(foreignType))].</summary>
        public static PropertyInfo ForeignKey(Type owner, Type foreignType)
        {
            return owner.GetProperties().First(p => p.GetCustomAttribute<ForeignKeyAttribute>()?.ForeignType == foreignType);
        }
    }
}
