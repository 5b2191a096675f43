/*
 * Maps objects to and from a tree of keyed TQK nodes and RQK lists by reflection over public
 * instance fields and properties, steered by System.Xml.Serialization attributes and
 * DefaultValueAttribute. Reading creates the target with its parameterless constructor, walks
 * fields before properties, resolves each key from XmlElement, XmlArray or XmlAttribute names with
 * the member name as fallback, and hands values to SetMemberValue, which converts them through
 * ConvertValue; nested maps and lists recurse through ReadNestedValue, ReadArray and
 * ReadCollection back into I. Writing goes through Z and the Write helpers, which turn scalars
 * into entries, enumerables into RQK lists and other objects into child TQK nodes. A second
 * writing path takes a reference object and emits only members whose values differ from it, while
 * members marked as key fields are written even when equal. Enum values travel as their XmlEnum
 * names, translated by I(Type, object) on reading and BB on writing.
 */
namespace Syromex.Library
{
	using System;
	using System.Xml.Serialization;
	using System.Collections;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Diagnostics;
	using System.Data;
	using System.Data.SQLite;
	using System.ComponentModel;
	using System.Reflection;
	using System.Runtime.Serialization;
	using ICSharpCode.SharpZipLib.Zip;

	public sealed partial class ARK
	{
		public ARK()
		{
		} 

		// ***
		// *** The SERIALIZATION section of code
		// ***

		public object I(VQK element, Type type)
		{
			// Fills at most one member of the new instance: the public member tagged with
			// XmlArrayAttribute, taken from the element's Z content; every other member keeps its
			// constructor value.
			object result = CreateInstance(type);

			FieldInfo[] fieldArr = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
			PropertyInfo[] propertyArr = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);

			MemberInfo csMemberInfo = null;

			foreach (FieldInfo fieldInfo in fieldArr)
			{
				object[] attributeArr = fieldInfo.GetCustomAttributes(typeof(XmlArrayAttribute), true);
				if (attributeArr.Length > 0)
				{
					csMemberInfo = fieldInfo;
					break;
				}
			}

			// A property carrying XmlArrayAttribute replaces a field found by the loop above, so
			// when both exist the property is the one filled.
			foreach(PropertyInfo propertyInfo in propertyArr)
			{
				object[] attributeArr = propertyInfo.GetCustomAttributes(typeof(XmlArrayAttribute), true);
				if (attributeArr.Length > 0)
				{
					csMemberInfo = propertyInfo;
					break;
				}
			}

			// ***
			// *** Sub-elements
			// ***
			object content = element.Z;
			// An RQK list is read as an array, with an empty name so ReadArray takes the item name
			// and type from XmlArrayItemAttribute; a TQK node is read as one nested object; any
			// other content leaves dnValue null and the member untouched.
			if (content != null && csMemberInfo != null)
			{
				object dnValue = null;
				if (content is RQK)
					dnValue = ReadArray((RQK)content, csMemberInfo, GetMemberType(csMemberInfo), string.Empty);
				else if (content is TQK)
					dnValue = I((TQK)content, GetMemberType(csMemberInfo));

				if (dnValue != null)
					SetMemberValue(csMemberInfo, result, dnValue);
			}

			return result;
		}

		/// <summary>
		/// Requires a public parameterless constructor, because CreateInstance goes through
		/// Activator; its exception is not caught here.
		/// </summary>
		public object I(TQK kv, Type type)
		{
			object instance = CreateInstance(type);
			I(kv, instance, type);
			return instance;
		}

		/// <summary>
		/// Uses the runtime type, so members declared only on a derived class are also read.
		/// </summary>
		public void I(TQK kv, object instance)
		{
			I(kv, instance, instance.GetType());
		}

		/// <summary>
		/// Fields are read before properties, so a property setter can rely on fields already being
		/// assigned from the same node.
		/// </summary>
		public void I(TQK kv, object instance, Type type)
		{
			FieldInfo[] fieldInfoArr = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
			PropertyInfo[] propertyInfoArr = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);

			ReadMembers(kv, instance, fieldInfoArr);
			ReadMembers(kv, instance, propertyInfoArr);

			// The callback runs only after every member has been assigned, and receives the source
			// node as its sender argument.
			IDeserializationCallback callback = instance as IDeserializationCallback;
			if ( callback != null )
				callback.OnDeserialization(kv);
		}

		/// <summary>
		/// Returns null for member kinds other than fields and properties.
		/// </summary>
		private Type GetMemberType(MemberInfo mi)
		{
			FieldInfo fieldInfo = mi as FieldInfo;
			if (fieldInfo != null)
				return fieldInfo.FieldType;

			PropertyInfo propertyInfo = mi as PropertyInfo;
			if (propertyInfo != null)
				return propertyInfo.PropertyType;

			return null;
		}

		/// <summary>
		/// For each member the route is: arrays go to ReadArrayMember before attributes are
		/// examined; members without custom attributes are read by name; otherwise the first
		/// recognised serialization attribute decides.
		/// </summary>
		private void ReadMembers(TQK kv, object instance, MemberInfo[] members)
		{
			// ***
			// *** Deserialize the members
			// ***
			foreach(MemberInfo csMemberInfo in members)
			{
				Type fieldType = GetMemberType(csMemberInfo);

				// ***
				// *** Are we array
				// ***
				if (fieldType.IsArray)
				{
					ReadArrayMember(kv, instance, csMemberInfo, fieldType);
					continue;
				}

				// GetAttributes returns every custom attribute, or an empty array when reading
				// them fails, in which case the member is read as if unattributed.
				object[] attributeArr = GetAttributes(csMemberInfo, true);
				if (attributeArr.Length == 0)
				{
					ReadMember(kv, instance, csMemberInfo, fieldType);
					continue;
				}

				// Stays true when the member only carries attributes unrelated to serialization,
				// such as DefaultValueAttribute, so it is still read by name below.
				bool fctApply = true;
				foreach(System.Attribute a in attributeArr)
				{
					XmlAttributeAttribute mn = a as XmlAttributeAttribute;
					if (mn != null)
					{
						// ***
						// *** Search in current element for attribute
						// ***
						string attribName = mn.AttributeName;
						if ( string.IsNullOrEmpty(attribName) )
							attribName = csMemberInfo.Name;

						object iValue;
						// A missing key leaves the member at its constructor value; the found
						// value is assigned directly, without the descent into nested nodes that
						// ReadMember does.
						if (kv.TryGetValue(attribName, out iValue))
						{
							SetMemberValue(csMemberInfo, instance, iValue);
						}

						fctApply = false;
						break;
					}

					// ***
					// *** Element handling
					// ***
					XmlElementAttribute cb = a as XmlElementAttribute;
					if (cb != null)
					{
						// ***
						// *** Search in current element for element
						// ***
						string elementName = cb.ElementName;
						if (string.IsNullOrEmpty(elementName))
							elementName = csMemberInfo.Name;

						object iValue;
						if (kv.TryGetValue(elementName, out iValue))
						{
							SetMemberValue(csMemberInfo, instance, iValue);
						}

						fctApply = false;
						break;
					}

					// XmlText and XmlIgnore members are skipped when reading.
					if ( a is XmlTextAttribute )
					{
						fctApply = false;
						break;
					}

					if ( a is XmlIgnoreAttribute )
					{
						fctApply = false;
						break;
					}
				}

				if (fctApply)
				{
					ReadMember(kv, instance, csMemberInfo, fieldType);
				}
			}
		}

		/// <summary>
		/// Maps an XmlEnum name back to an enum value by case-insensitive comparison; for a field
		/// Red tagged [XmlEnum("r")], the input "R" returns Red. Values matching no XmlEnum name
		/// come back unchanged, so ConvertValue can still parse a member name or a number.
		/// </summary>
		public object I(Type enumType, object value)
		{
			FieldInfo[] fieldArr = enumType.GetFields( BindingFlags.Public | BindingFlags.Static | BindingFlags.GetField );

			foreach (FieldInfo fieldInfo in fieldArr)
			{
				XmlEnumAttribute enumAttr = Attribute.GetCustomAttribute(fieldInfo, typeof(XmlEnumAttribute), true) as XmlEnumAttribute;
				if ( enumAttr != null )
				{
					if ( string.Compare(enumAttr.Name, value.ToString(), true) == 0 )
						return enumType.InvokeMember(fieldInfo.Name, BindingFlags.GetField, null, value, null);
				}
			}

			return value;
		}

		// ***
		// *** Converts stored values to the type of the member
		// *** in the class.
		// ***
		private object ConvertValue(Type fieldType, object dnValue)
		{
			// ***
			// *** Byte arrays are stored as base64
			// ***
			if (dnValue is string && fieldType.IsArray && fieldType == typeof(byte[]))
				return Convert.FromBase64String((string)dnValue);

			// ***
			// *** Check enumeration
			// ***
			if (fieldType.IsEnum)
			{
				// A string such as "green" is parsed case-insensitively by member name; a number
				// such as 2 goes through Convert.ToInt32 and Enum.ToObject.
				dnValue = I(fieldType, dnValue);
				if (dnValue is string)
					dnValue = Enum.Parse( fieldType, (string)dnValue, true );
				else
					dnValue = Enum.ToObject( fieldType, Convert.ToInt32(dnValue) );
			}
			else if ( fieldType.IsAnsiClass && fieldType.IsValueType && !fieldType.IsPrimitive )
			{
				// ***
				// *** Look for the TypeConverterAttribute of the object..
				// ***
				object[] attrib = fieldType.GetCustomAttributes(typeof(TypeConverterAttribute), true);
				// Non-primitive value types with a TypeConverter, such as Color, are converted
				// with the invariant culture; Color text has semicolons turned into commas first,
				// so "255;0;0" becomes "255,0,0" before parsing.
				if ( attrib.Length > 0 )
				{
					if ( fieldType == typeof(Color) && dnValue is string )
						dnValue = ((string)dnValue).Replace(';', ',');

					TypeConverterAttribute typeConverter = (TypeConverterAttribute)attrib[0];
					TypeConverter tconv = (TypeConverter)Activator.CreateInstance(Type.GetType(typeConverter.ConverterTypeName));

					// ***
					// *** Convert to special type
					// ***
					dnValue = Convert.ChangeType(tconv.ConvertFrom(null, System.Globalization.CultureInfo.InvariantCulture, dnValue), fieldType);
				}
				else if ( !fieldType.IsInterface && fieldType.IsGenericType && fieldType.GetGenericTypeDefinition().Equals(typeof(System.Nullable<>)) )
				{
					// Nullable<T> is converted to T; the boxed T is assignable to the Nullable<T>
					// member.
					Type tUnderlyingType = fieldType.GetGenericArguments()[0];
					dnValue = Convert.ChangeType(dnValue, tUnderlyingType);
				}
				else
					dnValue = Convert.ChangeType(dnValue, fieldType);
			}
			else if ( !fieldType.IsGenericType )
				dnValue = Convert.ChangeType(dnValue, fieldType);

			// Generic reference types pass through unchanged; a non-generic value that already has
			// the member's type comes back from Convert.ChangeType as is.
			return dnValue;
		}

		/// <summary>
		/// Converts the value to the member's declared type and assigns it; any failure, including
		/// a conversion failure, is written to Trace with the type and member name, and the member
		/// keeps its previous value.
		/// </summary>
		private void SetMemberValue(System.Reflection.MemberInfo csMemberInfo, object instance, object iValue)
		{
			// ***
			// *** Take fieldinfo or propertyinfo
			// ***
			FieldInfo fieldInfo = csMemberInfo as FieldInfo;
			if (fieldInfo != null)
			{
				try
				{
					iValue = ConvertValue(fieldInfo.FieldType, iValue);
					fieldInfo.SetValue(instance, iValue);
				}
				catch(Exception e)
				{
					Trace.WriteLine(string.Concat(string.Format(StringTable.Get(1245),
						instance.GetType().FullName,
						csMemberInfo.Name), e.Message));
				}
								
				return;
			}

			// ***
			// *** Try propertyinfo
			// ***
			PropertyInfo propertyInfo = csMemberInfo as PropertyInfo;
			if (propertyInfo != null)
			{
				try
				{
					iValue = ConvertValue(propertyInfo.PropertyType, iValue);
					propertyInfo.SetValue(instance, iValue, null);
				}
				catch(Exception e)
				{
					Trace.WriteLine(string.Concat(string.Format(StringTable.Get(1245),
						instance.GetType().FullName,
						csMemberInfo.Name), e.Message));
				}
				return;
			}
		}

		/// <summary>
		/// The key comes from XmlElementAttribute, then XmlArrayAttribute, then the member name,
		/// and is looked up case-insensitively through FindValue.
		/// </summary>
		private void ReadArrayMember(TQK kv, object instance, System.Reflection.MemberInfo member, Type fieldType)
		{
			string elementName = string.Empty;
			XmlElementAttribute b = System.Attribute.GetCustomAttribute(member, typeof(XmlElementAttribute), true) as XmlElementAttribute;
			if (b != null)
				elementName = b.ElementName;
			else
			{
				XmlArrayAttribute a = System.Attribute.GetCustomAttribute(member, typeof(XmlArrayAttribute), true) as XmlArrayAttribute;
				if (a != null)
					elementName = a.ElementName;
			}

			if (string.IsNullOrEmpty(elementName))
				elementName = member.Name;

			object value = FindValue(kv, elementName);
			RQK list = value as RQK;
			// Cleared so that ReadArray takes the item name and item type from
			// XmlArrayItemAttribute instead of reusing the member's key.
			elementName = string.Empty;
			if (list != null)
			{
				object dnValue = ReadArray(list, member, fieldType, elementName);
				SetMemberValue(member, instance, dnValue);
			}
			else if (value is string)
			{
				// ***
				// *** Took in base64 data
				// ***
				SetMemberValue(member, instance, Convert.FromBase64String((string)value));
			}
			else if (value != null)
			{
				// Any other non-null value is assigned as is, and ConvertValue adapts it to the
				// array type where it can.
				SetMemberValue(member, instance, value);
			}
		}

		/// <summary>
		/// Unlike ReadArrayMember, only XmlElementAttribute is consulted for the key before falling
		/// back to the member name.
		/// </summary>
		private void ReadMember(TQK kv, object instance, System.Reflection.MemberInfo member, Type fieldType)
		{
			string elementName = string.Empty;
			XmlElementAttribute b = System.Attribute.GetCustomAttribute(member, typeof(XmlElementAttribute), true) as XmlElementAttribute;
			if (b != null)
				elementName = b.ElementName;
			if (string.IsNullOrEmpty(elementName))
				elementName = member.Name;

			object value = FindValue(kv, elementName);

			// Child nodes and lists are turned into objects by ReadNestedValue; scalars go
			// straight to SetMemberValue for conversion.
			TQK nestedKv = value as TQK;
			if (nestedKv != null)
			{
				object csFieldInfoValue = ReadNestedValue(nestedKv, member, fieldType);
				SetMemberValue(member, instance, csFieldInfoValue);
			}
			else if (value is RQK)
			{
				object listValue = ReadNestedValue(value, member, fieldType);
				SetMemberValue(member, instance, listValue);
			}
			else if (value != null)
			{
				SetMemberValue(member, instance, value);
			}
		}

		/// <summary>
		/// The order of checks matters: nested types are built from a node first, then enums, value
		/// types, primitives and strings pass through, IList types are filled from a list, and any
		/// other class is built only when the value is a node.
		/// </summary>
		private object ReadNestedValue(object value, System.Reflection.MemberInfo member, Type fieldType)
		{
			object result = null;
			if (fieldType.IsNested)
				result = I((TQK)value, fieldType);
			else if (fieldType.IsEnum)
				result = I(fieldType, value.ToString());
			else if (fieldType.IsValueType)
				result = value;
			else if (fieldType.IsPrimitive || fieldType == typeof(string))
				result = value;
			else if (ImplementsInterface(fieldType, typeof(IList)))
				result = ReadCollection((RQK)value, member, fieldType);
			else
			{
				TQK nestedKv = value as TQK;
				if (nestedKv != null)
					result = I(nestedKv, fieldType);
			}

			return result;
		}

		/// <summary>
		/// Same routing for array items, except that nested value types fall to the last branch and
		/// are built from a node; items that are neither matched nor nodes become null.
		/// </summary>
		private object ReadItemValue(object value, Type itemType)
		{
			object result = null;
			if (itemType.IsEnum)
				result = I(itemType, value);
			else if (!itemType.IsNested && itemType.IsValueType)
				result = value;
			else if (itemType.IsPrimitive || itemType == typeof(string))
				result = value;
			else
			{
				TQK itemKv = value as TQK;
				if (itemKv != null)
					result = I(itemKv, itemType);
			}

			return result;
		}

		/// <summary>
		/// Linear scan with case-insensitive key comparison; the first match wins, and a stored
		/// null looks the same as a missing key.
		/// </summary>
		private object FindValue(TQK kv, string name)
		{
			foreach (KeyValuePair<string, object> p in kv)
			{
				if (string.Compare(p.Key, name, true) == 0)
					return p.Value;
			}

			return null;
		}

		/// <summary>
		/// Checks for the exact interface type among those the type implements.
		/// </summary>
		private bool ImplementsInterface(Type type, Type interfaceType)
		{
			foreach (Type implemented in type.GetInterfaces())
			{
				if (implemented == interfaceType)
					return true;
			}

			return false;
		}

		/// <summary>
		/// The element type comes from the array type unless XmlArrayItemAttribute names a Type.
		/// Each list entry becomes one element: nodes through ReadItemValue, scalars through
		/// Convert.ChangeType, so a list of longs [1, 2] read into an int[] member yields {1, 2}.
		/// </summary>
		private object ReadArray(RQK list, System.Reflection.MemberInfo member, Type arrayType, string elementName)
		{
			Type entryContent = arrayType.GetElementType();
			if (string.IsNullOrEmpty(elementName))
			{
				XmlArrayItemAttribute internalArrayItemAttribute = Attribute.GetCustomAttribute(member, typeof(XmlArrayItemAttribute), true) as XmlArrayItemAttribute;
				if (internalArrayItemAttribute != null)
				{
					elementName = internalArrayItemAttribute.ElementName;
					if (internalArrayItemAttribute.Type != null)
						entryContent = internalArrayItemAttribute.Type;
				}
				else
					elementName = entryContent.Name;
			}

			ArrayList items = new ArrayList();
			foreach (object item in list)
			{
				TQK itemKv = item as TQK;
				if (itemKv != null)
					items.Add(ReadItemValue(itemKv, entryContent));
				else
					items.Add(Convert.ChangeType(item, entryContent));
			}

			// ToArray with the element type yields a typed array rather than object[], so it can
			// be assigned to the member.
			return items.ToArray(entryContent);
		}

		/// <summary>
		/// The collection is made with its parameterless constructor. With XmlArrayItemAttribute
		/// and a one-argument add method found by name, only node entries are built as the
		/// attribute's Type and added; other entries are skipped.
		/// </summary>
		private object ReadCollection(RQK list, System.Reflection.MemberInfo member, Type collectionType)
		{
			IEnumerable collection = (IEnumerable)CreateInstance(collectionType);
			MethodInfo addMethod = collectionType.GetMethod(StringTable.Get(15506), new Type[] { typeof(object) });

			XmlArrayItemAttribute internalArrayItemAttribute = Attribute.GetCustomAttribute(member, typeof(XmlArrayItemAttribute), true) as XmlArrayItemAttribute;
			if (internalArrayItemAttribute != null && addMethod != null)
			{
				string elementName = internalArrayItemAttribute.ElementName;
				Type itemType = internalArrayItemAttribute.Type;
				foreach (object item in list)
				{
					if (string.IsNullOrEmpty(elementName))
					{
						XmlRootAttribute internalRoot = Attribute.GetCustomAttribute(itemType, typeof(XmlRootAttribute), true) as XmlRootAttribute;
						if (internalRoot != null)
							elementName = internalRoot.ElementName;
					}

					if (item is TQK)
					{
						object itemValue = I((TQK)item, itemType);
						addMethod.Invoke(collection, new object[] { itemValue });
					}
				}

				return collection;
			}

			IList target = collection as IList;
			// Fallback path: the item type is taken from a public property indexed by one int, and
			// entries are added through IList, building nodes and adding scalars as they are.
			PropertyInfo indexer = collectionType.GetProperty(StringTable.Get(15513), new Type[] { typeof(int) });
			if (target != null && indexer != null)
			{
				Type itemType = indexer.PropertyType;
				foreach (object item in list)
				{
					if (item is TQK)
						target.Add(I((TQK)item, itemType));
					else
						target.Add(item);
				}
			}

			// When neither path applies, the collection is returned empty.
			return collection;
		}

		// ***
		// *** Used to create new instances of an object.
		// ***
		private object CreateInstance(Type type)
		{
			// Throws when the type has no public parameterless constructor; callers do not catch
			// it.
			return Activator.CreateInstance(type);
		}

		/// <summary>
		/// Members whose value equals their DefaultValueAttribute are omitted entirely; value must
		/// be non-null because its runtime type is read first.
		/// </summary>
		private void WriteMember(TQK kv, object instance, System.Reflection.MemberInfo member, object value)
		{
			Type entryType = value.GetType();
			if (IsDefaultValue(member, entryType, value))
				return;

			// ***
			// *** Check for element name
			// ***
			string elementName = string.Empty;
			XmlElementAttribute b = Attribute.GetCustomAttribute(member, typeof(XmlElementAttribute), true) as XmlElementAttribute;
			if ( b != null )
				elementName = b.ElementName;
			else
			{
				XmlArrayAttribute a = Attribute.GetCustomAttribute(member, typeof(XmlArrayAttribute), true) as XmlArrayAttribute;
				if (a != null)
					elementName = a.ElementName;
			}

			if (string.IsNullOrEmpty(elementName))
				elementName = member.Name;

			// ***
			// *** Byte arrays are kept whole
			// ***
			if (entryType.IsArray && b != null && !(value is byte[]))
			{
				// Arrays are split into items by WriteArray only when XmlElementAttribute is
				// present; byte arrays are always stored whole through WriteValue.
				WriteArray(kv, member, (Array)value, elementName);
				return;
			}

			WriteValue(kv, member, elementName, entryType, value);
		}

		/// <summary>
		/// Byte arrays are stored raw. Top-level enums, strings and other non-nested value types
		/// become entries; other enumerables become RQK lists; any remaining object becomes a child
		/// node filled by Z.
		/// </summary>
		private void WriteValue(TQK kv, System.Reflection.MemberInfo member, string elementName, Type entryType, object value)
		{
			if (value is byte[])
			{
				kv.Add(elementName, value);
				return;
			}

			// *** 
			// *** Special handling of some types.
			// ***
			if (!entryType.IsNested && (entryType.IsPrimitive || value is string || entryType.IsValueType))
			{
				if (entryType.IsEnum)
				{
					// Enums are stored as their ToString name, which ConvertValue parses back on
					// reading.
					kv.I(elementName, value.ToString());
				}
				else if (value is IEnumerable && entryType.IsValueType)
				{
					RQK rootVw = new RQK();
					kv.Add(elementName, rootVw);
					WriteCollection(rootVw, member, (IEnumerable)value);
				}
				else if (entryType.IsAnsiClass && entryType.IsValueType && !entryType.IsPrimitive)
				{
					object[] attrib = entryType.GetCustomAttributes(typeof(TypeConverterAttribute), true);
					if ( attrib.Length > 0 )
					{
						TypeConverterAttribute typeConverter = (TypeConverterAttribute)attrib[0];
						TypeConverter tconv = (TypeConverter)Activator.CreateInstance(Type.GetType(typeConverter.ConverterTypeName));
						// The TypeConverter text uses the invariant culture, mirroring the parsing
						// in ConvertValue.
						kv.I(elementName, tconv.ConvertToString(null, System.Globalization.CultureInfo.InvariantCulture, value));
					}
					else
						kv.Add(elementName, value);
				}
				else
				{
					kv.Add(elementName, value);
				}
			}
			else if (value is IEnumerable)
			{
				RQK rootVw = new RQK();
				kv.Add(elementName, rootVw);
				WriteCollection(rootVw, member, (IEnumerable)value);
			}
			else
			{
				// Nested types skip the scalar branch above, so even a nested struct is written as
				// a child node; ReadNestedValue mirrors this by building nested types from a node.
				TQK myKV = new TQK();
				kv.Add(elementName, myKV);
				Z(myKV, value);
			}
		}

		/// <summary>
		/// When the name is empty, it and the item type come from XmlArrayItemAttribute, else the
		/// element type's name.
		/// </summary>
		private void WriteArray(TQK kv, System.Reflection.MemberInfo member, System.Array entryArray, string elementName)
		{
			Type entryContent = entryArray.GetType().GetElementType();
			if (string.IsNullOrEmpty(elementName))
			{
				// ***
				// *** Sets the element name..
				// ***
				XmlArrayItemAttribute internalArrayItemAttribute = Attribute.GetCustomAttribute(member, typeof(XmlArrayItemAttribute), true) as XmlArrayItemAttribute;
				if (internalArrayItemAttribute != null)
				{
					elementName = internalArrayItemAttribute.ElementName;
					if (internalArrayItemAttribute.Type != null)
						entryContent = internalArrayItemAttribute.Type;
				}
				else
					elementName = entryContent.Name;
			}

			// If the array's type reports IsSerializable, the whole array is handed to WriteValue;
			// otherwise each element is written separately under the same name.
			if (entryArray.GetType().IsSerializable)
			{
				WriteValue(kv, member, elementName, entryContent, entryArray);
			}
			else
			{
				foreach(object myObject in entryArray)
				{
					WriteValue(kv, member, elementName, entryContent, myObject);
				}
			}
		}

		/// <summary>
		/// Class instances other than strings are added as child nodes filled by Z; strings,
		/// primitives and other value types are added to the list as they are.
		/// </summary>
		private void WriteCollection(RQK kv, System.Reflection.MemberInfo member, System.Collections.IEnumerable items)
		{
			string elementName = string.Empty;
			XmlArrayItemAttribute internalArrayItemAttribute = Attribute.GetCustomAttribute(member, typeof(XmlArrayItemAttribute), true) as XmlArrayItemAttribute;
			if (internalArrayItemAttribute != null)
				elementName = internalArrayItemAttribute.ElementName;

			foreach(object myObject in items)
			{
				Type eType = myObject.GetType();

				if (string.IsNullOrEmpty(elementName))
				{
					XmlRootAttribute internalRoot = Attribute.GetCustomAttribute(eType, typeof(XmlRootAttribute), true) as XmlRootAttribute;
					if (internalRoot != null)
						elementName = internalRoot.ElementName;
				}

				if (string.IsNullOrEmpty(elementName))
					elementName = eType.Name;

				// ***
				// *** Treated strings different...
				// ***
				if (eType.IsClass && !eType.IsPrimitive && !(myObject is string))
				{
					TQK myKV = new TQK();
					kv.Add(myKV);
					Z(myKV, myObject);
				}
				else
					kv.Add(myObject);
			}
		}

		// ***
		// *** Used to determine if we shall skip member
		// ***
		private bool IsDefaultValue(System.Reflection.MemberInfo member, Type fieldType, object omEntryItem1)
		{
			// ***
			// *** Find default attribute
			// ***
			DefaultValueAttribute defAttrib = System.Attribute.GetCustomAttribute(member, typeof(DefaultValueAttribute), true) as DefaultValueAttribute;

			// The default is converted to the member's type before comparing, so [DefaultValue(0)]
			// on a long member turns int 0 into 0L and matches 0L. If conversion throws, or the
			// type is a value type with a null default, the raw default is compared instead;
			// without the attribute a value is never treated as default.
			if (defAttrib != null)
			{
				try
				{
					// Convert to the value type
					if (!fieldType.IsValueType || defAttrib.Value != null)
					{
						object convValue = Convert.ChangeType(defAttrib.Value, fieldType);
						return object.Equals(omEntryItem1, convValue);
					}
				}
				catch (Exception)
				{
				}

				// Silently return out when we can't compare value.
				return object.Equals(omEntryItem1, defAttrib.Value);
			}

			// ***
			// *** Use not if attribute does not exist
			// ***
			return false;
		}

		/// <summary>
		/// Exceptions are traced through Tracer and replaced by an empty array, so callers treat
		/// the member as unattributed.
		/// </summary>
		private object[] GetAttributes(MemberInfo memberInfo, bool inherits)
		{
			try
			{
				return memberInfo.GetCustomAttributes(inherits);
			}
			catch (Exception e)
			{
				Tracer.TraceException(e);
				// ***
				// *** Just return an empty object array
				// ***
				return new object[]{};
			}
		}

		/// <summary>
		/// Adds a child node under the type's XmlRoot name, or its class name (a class Foo without
		/// XmlRoot gives the key "Foo"), fills it and returns the child rather than kv.
		/// </summary>
		public TQK aau(TQK kv, object instance)
		{
			string elementName;

			XmlRootAttribute internalRoot = System.Attribute.GetCustomAttribute(instance.GetType(), typeof(XmlRootAttribute), true) as XmlRootAttribute;
			if (internalRoot != null)
				elementName = internalRoot.ElementName;
			else
				elementName = instance.GetType().Name;

			TQK myKV = new TQK();
			kv.Add(elementName, myKV);
			Z(myKV, instance);
			return myKV;
		}

		public void Z(TQK kv, object instance)
		{
			Type type = instance.GetType();
			Z(kv, type, instance);
		}

		/// <summary>
		/// An instance implementing ZQK writes into kv through DB before its public fields and then
		/// properties are written.
		/// </summary>
		public void Z(TQK kv, Type type, object instance)
		{
			ZQK s = instance as ZQK;
			if (s != null)
				s.DB(kv);

			FieldInfo[] fieldInfoArr = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
			PropertyInfo[] propertyInfoArr = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);

			Z(kv, instance, (MemberInfo[])fieldInfoArr);
			Z(kv, instance, (MemberInfo[])propertyInfoArr);
		}

		// ***
		// *** Used by the serialize procedures generating the element name to use in xml..
		// ***
		public object BB(Type enumType, object value)
		{
			// Retrieve the enum descriptors
			FieldInfo[] fieldArr = enumType.GetFields( BindingFlags.Public | BindingFlags.Static | BindingFlags.GetField );

			// Reverse of I(Type, object): the first enum field equal to the value decides; its
			// XmlEnum name is returned, or, without one, the loop stops and the value is returned
			// unchanged, as it also is for a value matching no field.
			foreach (FieldInfo fieldInfo in fieldArr)
			{
				object objValue = enumType.InvokeMember(fieldInfo.Name, BindingFlags.GetField, null, value, null);
				if ( objValue.Equals(value) )
				{
					XmlEnumAttribute enumAttr = Attribute.GetCustomAttribute(fieldInfo, typeof(XmlEnumAttribute), true) as XmlEnumAttribute;
					if ( enumAttr != null )
						return enumAttr.Name;
					break;
				}
			}

			return value;
		}

		/// <summary>
		/// Enums come back as XmlEnum names through BB; generic-typed members and byte arrays come
		/// back as read; others are passed through Convert.ChangeType to the declared type. Any
		/// exception, such as reading an instance member from a null object, is traced and null is
		/// returned.
		/// </summary>
		private object GetMemberValue(System.Reflection.MemberInfo member, object instance)
		{
			FieldInfo fieldInfo = member as FieldInfo;
			// ***
			// *** FieldInfo
			// ***
			if (fieldInfo != null)
			{
				try
				{
					object value = fieldInfo.GetValue(instance);

					if ( fieldInfo.FieldType.IsEnum )
						return BB( fieldInfo.FieldType, value );
					else if (fieldInfo.FieldType.IsGenericType)
					{
						return value;
					}
					else if ( value is byte[] )
						return value;
					else
						return Convert.ChangeType( value, fieldInfo.FieldType );
				}
				catch(Exception e)
				{
					Trace.WriteLine(e.Message);
				}
			}
			else
			{
				// ***
				// *** May be other type : property
				// ***
				PropertyInfo propertyInfo = member as PropertyInfo;
				if (propertyInfo != null)
				{
					try
					{
						object value = propertyInfo.GetValue(instance, null);
						if (propertyInfo.PropertyType.IsEnum)
						{
							return BB(propertyInfo.PropertyType, value);
						}
						else if (propertyInfo.PropertyType.IsGenericType)
						{
							return value;
						}
						else if ( value is byte[] )
							return value;
						else
							return Convert.ChangeType( value, propertyInfo.PropertyType );
					}
					catch(Exception e)
					{
						Trace.WriteLine(e.Message);
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Finds the child node under the root name, creating it when missing, so repeated calls
		/// for the same type add to one node.
		/// </summary>
		public void I(TQK kv, Type type, object instance, object reference)
		{
			string elementName;

			XmlRootAttribute internalRoot = System.Attribute.GetCustomAttribute(type, typeof(XmlRootAttribute), true) as XmlRootAttribute;
			if (internalRoot != null)
				elementName = internalRoot.ElementName;
			else
				elementName = type.Name;

			object entryValue;
			if (!kv.TryGetValue(elementName, out entryValue))
			{
				entryValue = new TQK();
				kv.Add(elementName, entryValue);
			}

			Z((TQK)entryValue, type, instance, reference);
		}

		/// <summary>
		/// Fields are compared before properties, each against the same member of the reference
		/// object.
		/// </summary>
		public void Z(TQK kv, Type type, object instance, object reference)
		{
			FieldInfo[] fieldInfoArr = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
			PropertyInfo[] propertyInfoArr = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);

			WriteChangedMembers(kv,
				instance,
				reference,
				fieldInfoArr);
		
			WriteChangedMembers(kv,
				instance,
				reference,
				propertyInfoArr);
		}

		/// <summary>
		/// Members whose instance value is null are skipped; with a null reference every reference
		/// value reads as null, so all non-null members count as changed.
		/// </summary>
		private void WriteChangedMembers(TQK kv, object instance, object reference, MemberInfo[] members)
		{
			foreach(MemberInfo csMemberInfo in members)
			{
				object omEntryItem1 = GetMemberValue(csMemberInfo, instance);
				object omEntryItem2 = GetMemberValue(csMemberInfo, reference);

				// A null instance value is never written, even when the reference has a value.
				if (omEntryItem1 == null)
					continue;

				// ***
				// *** If this one exist equal, then continue
				// ***
				if (IsUnchanged(csMemberInfo, omEntryItem1, omEntryItem2))
					continue;

				Type entryType = omEntryItem1.GetType();

				// ***
				// *** Array handling
				// ***
				if (entryType.IsArray)
				{
					WriteChangedMember(kv, instance, csMemberInfo, omEntryItem1, omEntryItem2);
					continue;
				}

				// ***
				// *** Check everything
				// ***
				object[] attribs = GetAttributes(csMemberInfo, true);
				if (attribs.Length == 0)
				{
					WriteChangedMember(kv, instance, csMemberInfo, omEntryItem1, omEntryItem2);
					continue;
				}

				bool fctApply = true;
				foreach(System.Attribute a in attribs)
				{
					// XmlAttribute members are set through the indexer, replacing any entry with
					// that name, unless they equal their DefaultValueAttribute.
					XmlAttributeAttribute mn = a as XmlAttributeAttribute;
					if (mn != null)
					{
						string attribName = mn.AttributeName;
						if ( string.IsNullOrEmpty(attribName) )
							attribName = csMemberInfo.Name;

						if (!IsDefaultValue(csMemberInfo, entryType, omEntryItem1))
							kv[attribName] = omEntryItem1;

						fctApply = false;
						break;
					}

					if (a is XmlTextAttribute)
					{
						// XmlText members are stored under the member name, not an element name.
						kv[csMemberInfo.Name] = omEntryItem1;
						fctApply = false;
						break;
					}

					if ( a is XmlIgnoreAttribute )
					{
						fctApply = false;
						break;
					}
				}

				// ***
				// *** Untouched by our special handling here, use default..
				// ***
				if (fctApply)
				{
					WriteChangedMember(kv, instance, csMemberInfo, omEntryItem1, omEntryItem2);
				}
			}
		}

		/// <summary>
		/// Members whose KeyFieldAttribute has Key true are never treated as unchanged, so they
		/// appear in every difference node. Otherwise values match by reference or by Equals: two
		/// separately boxed ints of 5 count as unchanged.
		/// </summary>
		private bool IsUnchanged(System.Reflection.MemberInfo member, object value, object reference)
		{
			KeyFieldAttribute key = Attribute.GetCustomAttribute(member, typeof(KeyFieldAttribute), true) as KeyFieldAttribute;
			bool isKey = key != null && key.Key;

			if (!isKey)
			{
				if (value == reference)
				{
					return true;
				}

				if (value != null)
				{
					return value.Equals(reference);
				}

				if (reference != null)
				{
					return reference.Equals(value);
				}
			}

			return false;
		}

		/// <summary>
		/// Arrays with XmlElementAttribute are written whole by WriteArray, without comparing their
		/// items to the reference.
		/// </summary>
		private void WriteChangedMember(TQK kv, object instance, System.Reflection.MemberInfo member, object omEntryItem1, object omEntryItem2)
		{
			Type entryType = omEntryItem1.GetType();
			if (IsUnchanged(member, omEntryItem1, omEntryItem2))
				return;

			// ***
			// *** Search for element name
			// ***
			string elementName = string.Empty;
			XmlElementAttribute b = Attribute.GetCustomAttribute(member, typeof(XmlElementAttribute), true) as XmlElementAttribute;
			if ( b != null )
			{
				elementName = b.ElementName;
			}
			else
			{
				XmlArrayAttribute a = Attribute.GetCustomAttribute(member, typeof(XmlArrayAttribute), true) as XmlArrayAttribute;
				if (a != null)
					elementName = a.ElementName;
			}

			if (string.IsNullOrEmpty(elementName))
				elementName = member.Name;

			if (entryType.IsArray && b != null)
			{
				WriteArray(kv, member, (Array)omEntryItem1, elementName);
			}
			else
				WriteChangedValue(kv, elementName, member, entryType, omEntryItem1, omEntryItem2);
		}

		/// <summary>
		/// Unlike WriteValue, scalars have no byte-array or TypeConverter handling; nested objects
		/// recurse with the reference's member value, so only their differing members are written.
		/// </summary>
		private void WriteChangedValue(TQK kv, string elementName, System.Reflection.MemberInfo member, Type entryType, object value, object reference)
		{
			// ***
			// *** Special handling of some types.
			// ***
			if (!entryType.IsNested && (entryType.IsPrimitive || entryType.Equals(typeof(string)) || entryType.IsValueType))
			{
				if (entryType.IsEnum)
				{
					kv.I(elementName, value.ToString());
				}
				else
				{
					kv.Add(elementName, value);
				}
			}
			else if (value is IEnumerable)
			{
				RQK rootVw = new RQK();
				kv.Add(elementName, rootVw);
				WriteCollection(rootVw, member, (IEnumerable)value);
			}
			else
			{
				TQK rootKV = new TQK();
				kv.Add(elementName, rootKV);
				WriteChangedObject(rootKV, member, entryType, value, reference);
			}
		}

		private void WriteChangedObject(TQK kv, System.Reflection.MemberInfo member, Type type, object value, object reference)
		{
			Z(kv, type, value, reference);
		}

		/// <summary>
		/// Fully serializes both objects, then keeps the top-level entries that differ.
		/// </summary>
		public TQK I(object instance, object reference)
		{
			TQK instanceKV = new TQK();
			Z(instanceKV, instance);
			TQK referenceKV = new TQK();
			Z(referenceKV, reference);
			return GetDifferences(instanceKV, referenceKV);
		}

		/// <summary>
		/// Walks the reference's entries, looks up the same key in kv with kv.AB(p.Key, null), and
		/// adds the reference-side value when object.Equals reports a difference; keys present only
		/// in kv are not reported.
		/// </summary>
		private TQK GetDifferences(TQK kv, TQK other)
		{
			TQK myKV = new TQK();
			foreach(KeyValuePair<string, object> p in other)
			{
				object value = kv.AB(p.Key, null);
				// ***
				// *** If the value are NOT equal..
				// ***
				if (!object.Equals(p.Value, value))
					myKV.Add(p.Key, p.Value);
			}

			return myKV;
		}
	}
}
