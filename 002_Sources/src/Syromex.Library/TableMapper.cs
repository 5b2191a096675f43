using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Reflection;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Data;

namespace Syromex.Library
{
	// ---------------------------------------------------------------------------
	//  Description:    Design with a class-mapping-table method
	//
	public sealed class TableMapper
	{
		internal readonly DataTable table;
		internal readonly Type mappedType;
		internal readonly FieldInfo[] fields;
		internal readonly PropertyInfo[] properties;
		internal readonly Dictionary<MemberInfo, DataColumn> columnMap = new Dictionary<MemberInfo, DataColumn>();

		public TableMapper(Type type, DataTable table)
		{
			this.table = table;
			mappedType = type;
			FieldInfo[] typeFields = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
			PropertyInfo[] typeProperties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
			MapColumns(table, typeFields);
			MapColumns(table, typeProperties);
		}

		public List<T> ToList<T>()
		{
			ConstructorInfo constructor = mappedType.GetConstructor(Type.EmptyTypes);
			List<T> list = new List<T>(table.Rows.Count);
			foreach (DataRow row in table.Rows)
			{
				T item = (T)constructor.Invoke(null);
				Fill(row, item);
				list.Add(item);
			}
			return list;
		}

		public object ToObject(DataRow row)
		{
			object target = CreateInstance(mappedType);
			Fill(row, target);
			return target;
		}

		private object CreateInstance(Type type)
		{
			return Activator.CreateInstance(type);
		}

		private void Fill(DataRow row, object target)
		{
			foreach (KeyValuePair<MemberInfo, DataColumn> pair in columnMap)
			{
				object value = row[pair.Value];
				if (value != null && !(value is DBNull))
				{
					SetMemberValue(pair.Key, target, value);
				}
			}

			IDeserializationCallback callback = target as IDeserializationCallback;
			if (callback != null)
			{
				callback.OnDeserialization(row);
			}
		}

		private void SetMemberValue(MemberInfo member, object target, object value)
		{
			FieldInfo field = member as FieldInfo;
			if (field != null)
			{
				try
				{
					field.SetValue(target, ConvertValue(member, field.FieldType, target, value));
				}
				catch (Exception ex)
				{
					Trace.WriteLine(string.Concat(string.Format(StringTable.Get(1245), target.GetType().FullName, member.Name), ex.Message));
				}
			}
			else
			{
				PropertyInfo property = member as PropertyInfo;
				if (property != null)
				{
					try
					{
						property.SetValue(target, ConvertValue(member, property.PropertyType, target, value), null);
					}
					catch (Exception ex)
					{
						Trace.WriteLine(string.Concat(string.Format(StringTable.Get(1245), target.GetType().FullName, member.Name), ex.Message));
					}
				}
			}
		}

		private object ConvertValue(MemberInfo member, Type targetType, object target, object value)
		{
			if (targetType == typeof(object))
			{
				return value;
			}

			if (value is string && targetType.IsArray && targetType == typeof(byte[]))
			{
				value = Convert.FromBase64String((string)value);
				return value;
			}

			if (targetType.IsEnum)
			{
				if (value is string)
				{
					value = Enum.Parse(targetType, (string)value, true);
				}
				else
				{
					value = Enum.ToObject(targetType, value);
				}
			}
			else if (!targetType.IsGenericType)
			{
				if (value is IConvertible)
				{
					value = Convert.ChangeType(value, targetType);
				}
				else if (targetType == typeof(string))
				{
					if (value is byte[])
					{
						value = Encoding.UTF8.GetString((byte[])value);
					}
				}
			}
			return value;
		}

		public DataTable ToDataTable<T>(IList<T> items)
		{
			foreach (T item in items)
			{
				DataRow row = table.NewRow();
				FillRow(mappedType, fields, properties, item, row);
				table.Rows.Add(row);
			}
			return table;
		}

		internal void FillRow(Type type, FieldInfo[] typeFields, PropertyInfo[] typeProperties, object item, DataRow row)
		{
			foreach (KeyValuePair<MemberInfo, DataColumn> pair in columnMap)
			{
				FieldInfo field = pair.Key as FieldInfo;
				if (field != null)
				{
					if (pair.Value.DataType == typeof(byte[]) && field.FieldType == typeof(string))
					{
						string text = (string)field.GetValue(item);
						if (text != null)
						{
							row[pair.Value] = Encoding.UTF8.GetBytes(text);
						}
					}
					else
					{
						row[pair.Value] = field.GetValue(item);
					}
				}
				else
				{
					PropertyInfo property = pair.Key as PropertyInfo;
					if (property != null)
					{
						row[pair.Value] = property.GetValue(item, null);
					}
				}
			}
		}

		private void MapColumn(DataTable dataTable, MemberInfo member)
		{
			NonSerializedAttribute nonSerialized = Attribute.GetCustomAttribute(member, typeof(NonSerializedAttribute), true) as NonSerializedAttribute;
			if (nonSerialized == null)
			{
				XmlAttributeAttribute xmlAttribute = Attribute.GetCustomAttribute(member, typeof(XmlAttributeAttribute), true) as XmlAttributeAttribute;
				string name;
				if (xmlAttribute != null)
				{
					name = xmlAttribute.AttributeName;
				}
				else
				{
					name = member.Name;
				}
				DataColumn column = dataTable.Columns[name];
				if (column != null)
				{
					columnMap.Add(member, column);
				}
			}
		}

		private void AddColumn(DataTable dataTable, MemberInfo member, Type columnType)
		{
			NonSerializedAttribute nonSerialized = Attribute.GetCustomAttribute(member, typeof(NonSerializedAttribute), true) as NonSerializedAttribute;
			if (nonSerialized == null)
			{
				XmlAttributeAttribute xmlAttribute = Attribute.GetCustomAttribute(member, typeof(XmlAttributeAttribute), true) as XmlAttributeAttribute;
				string name;
				if (xmlAttribute != null)
				{
					name = xmlAttribute.AttributeName;
				}
				else
				{
					name = member.Name;
				}
				DataColumn column = dataTable.Columns[name];
				if (column == null)
				{
					column = dataTable.Columns.Add(name, columnType);
				}
				columnMap.Add(member, column);
			}
		}

		private void MapColumns(DataTable dataTable, FieldInfo[] typeFields)
		{
			for (int i = 0; i < typeFields.Length; i++)
			{
				MapColumn(dataTable, typeFields[i]);
			}
		}

		private void MapColumns(DataTable dataTable, PropertyInfo[] typeProperties)
		{
			for (int i = 0; i < typeProperties.Length; i++)
			{
				MapColumn(dataTable, typeProperties[i]);
			}
		}

		private void AddColumns(DataTable dataTable, FieldInfo[] typeFields)
		{
			for (int i = 0; i < typeFields.Length; i++)
			{
				FieldInfo field = typeFields[i];
				AddColumn(dataTable, field, field.FieldType);
			}
		}

		private void AddColumns(DataTable dataTable, PropertyInfo[] typeProperties)
		{
			for (int i = 0; i < typeProperties.Length; i++)
			{
				PropertyInfo property = typeProperties[i];
				AddColumn(dataTable, property, property.PropertyType);
			}
		}
	} // class TableMapper
} // namespace Syromex.Library
