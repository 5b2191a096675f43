#define TRACE

namespace Syromex.Library
{
	using System;
	using System.Collections;
	using System.Reflection;
	using System.Runtime.Serialization;
	using System.Diagnostics;
	using System.Xml;
	using System.Xml.Serialization;
	using System.ComponentModel;

	/// <summary>
	/// Handles serializing and deserializing objects to XML format
	/// </summary>
	public sealed class XmlSerializer
	{
		/// <summary>
		/// Creates a new instance of <see cref="XmlSerializer"/>
		/// </summary>
		public XmlSerializer() {}

		public object Deserialize( XmlElement root, Type t )
		{
			object obj = CreateObject( t );
			Deserialize( root, obj, t );
			return obj;
		}

		public void Deserialize( XmlElement root, object obj )
		{
			Type objType = obj.GetType();
			Deserialize( root, obj, objType );
		}

		public void Deserialize( XmlElement root, object obj, Type objType )
		{
			// Deserializing all fields and properties.
			FieldInfo[] fInfo = objType.GetFields( BindingFlags.Instance | BindingFlags.Public );
			PropertyInfo[] pInfo = objType.GetProperties( BindingFlags.Instance | BindingFlags.Public );

			DeserializeMembers( root, obj, fInfo );
			DeserializeMembers( root, obj, pInfo );

			// Checking if object supports IDeserializationCallback and call OnDeserialization event
			IDeserializationCallback iObj = obj as IDeserializationCallback;
			
			if ( iObj != null )
				iObj.OnDeserialization( root );
		}

		/// <summary>
		/// Gets the type from a member
		/// </summary>
		/// <param name="me">Member to extract the <see cref="Type"/> from</param>
		/// <returns><see cref="Type"/> of the member</returns>
		private Type GetMemberType( MemberInfo me )
		{
			FieldInfo field = me as FieldInfo;

			if ( field != null )
				return field.FieldType;

			PropertyInfo prop = me as PropertyInfo;

			if ( prop != null )
				return prop.PropertyType;

			return null;
		}

		/// <summary>
		/// Gets the attributes from a <see cref="MemberInfo"/> Object
		/// </summary>
		/// <param name="me"><see cref="MemberInfo"/> object from which to retrieve the attributes</param>
		/// <param name="inherit">true to check the inheritance chain</param>
		/// <returns>Array of attribute objects</returns>
		private object[] GetMemberAttributes( MemberInfo me, bool inherit )
		{
			try
			{
				return me.GetCustomAttributes(inherit);
			}
			catch (Exception ex)
			{ 
				Trace.WriteLine( ex );
				return new object[0];
			}
		}

		/// <summary>
		/// Deserializes all fields or properties
		/// </summary>
		/// <param name="root"><see cref="XmlElement"/> Node with Root</param>
		/// <param name="obj">Object to set the members on</param>
		/// <param name="mi"><see cref="MemberInfo"/> array</param>
		/// <remarks>
		/// The XmlAttribute, XmlText and XmlIgnore attributes are supported
		/// </remarks>
		private void DeserializeMembers( XmlElement root, object obj, MemberInfo[] mi )
		{
			foreach (MemberInfo m in mi) 
			{
				Type mt = GetMemberType( m );

				if (mt.IsArray) 
				{
					DeserializeArray( root, obj, m, mt );
					continue;
				}

				object[] attribs = GetMemberAttributes( m, true );

				if (attribs.Length == 0) 
				{
					DeserializeElement( root, obj, m, mt );
					continue;
				}

				bool complexType = true;

				foreach ( Attribute attrib in attribs )
				{
					if ( attrib as XmlAttributeAttribute != null )
					{
						XmlAttributeAttribute xAttribute = attrib as XmlAttributeAttribute;
						
						string xName = xAttribute.AttributeName;
						if (   string.IsNullOrEmpty( xName ) )
							   xName = m.Name;

						if ( root.HasAttribute( xName ) )
							SetMember( m, obj, root.GetAttribute( xName ) );

						complexType = false;
						break;
					}
					else if ( attrib as XmlTextAttribute != null )
					{
						if ( ! string.IsNullOrEmpty( root.InnerText ) )
							SetMember( m, obj, root.InnerText );
						
						complexType = false;
						break;
					}
					else if ( attrib as XmlIgnoreAttribute != null )
					{
						complexType = false;
						break;
					}
				}

				if (complexType) 
				{
					DeserializeElement( root, obj, m, mt );
				}
			}
		}

		/// <summary>
		/// Performs automatic XML deserialization on the specified type, using the specified enumeration value
		/// rather than the XmlEnum attributes for resolution.  This is useful because XmlEnum attribute values
		/// are resolved on serialization and NOT deserialization.
		/// </summary>
		/// <param name="enumType">Enumeration type to resolve the value against</param>
		/// <param name="xmlValue">Value read from the XML</param>
		/// <returns>The matching enumeration value, or <paramref name="xmlValue"/> when no XmlEnum name matches</returns>
		public object Deserialize( Type enumType, object xmlValue )
		{
			// Verify that the specified enum type has the specified value field 
			FieldInfo[] fieldInfos = enumType.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.GetField);
			FieldInfo fieldInfo;
			for (int index = 0; index < fieldInfos.Length; index++)
			{
				fieldInfo = fieldInfos[index];

				XmlEnumAttribute xmlAttrib = (XmlEnumAttribute)Attribute.GetCustomAttribute(fieldInfo, typeof(XmlEnumAttribute), true); 

				if (xmlAttrib != null)
				{
					// Compare the value attribute
					if (String.Compare(xmlAttrib.Name, xmlValue.ToString(), true) == 0)
					{
						return enumType.InvokeMember(fieldInfo.Name, BindingFlags.GetField, null, xmlValue, null);
					}
				}
			}

			return xmlValue;
		}

		private void SetMember( MemberInfo me, object obj, object val )
		{
			FieldInfo fi = me as FieldInfo;

			if ( fi != null )
			{
				try
				{
					if (val as string != null)
					{
						// Byte arrays are stored as base64 encoded text
						if (fi.FieldType.IsArray)
						{
							if (fi.FieldType == typeof (System.Byte[]))
							{
								val = Convert.FromBase64String( val.ToString() );
							}
						}
					}

					if (fi.FieldType.IsEnum && val as string != null)
					{
						val = Enum.Parse(fi.FieldType, val.ToString());
					}
					else if (!fi.FieldType.IsGenericType)
					{
						val = Convert.ChangeType( val, fi.FieldType );
					}
					else if (Nullable.GetUnderlyingType( fi.FieldType ) != null && val != null)
					{
						val = Convert.ChangeType( val, Nullable.GetUnderlyingType( fi.FieldType ) );
					}

					fi.SetValue( obj, val );

				}
				catch( Exception ex )
				{
					Trace.WriteLine( String.Format( "Failed to cast '{0}' into {1}", obj.GetType().FullName, me.Name ) + ex.Message );
				}
			}
			else
			{
				PropertyInfo pi = me as PropertyInfo;

				if ( pi != null )
				{
					try
					{
						if (val as string != null)
						{
							// Byte arrays are stored as base64 encoded text
							if (pi.PropertyType.IsArray)
							{
								if (pi.PropertyType == typeof (System.Byte[]))
								{
									val = Convert.FromBase64String( val.ToString() );
								}
							}
						}

						if (pi.PropertyType.IsEnum && val as string != null)
						{
							val = Enum.Parse(pi.PropertyType, val.ToString());
						}
						else if (!pi.PropertyType.IsGenericType)
						{
							val = Convert.ChangeType( val, pi.PropertyType );
						}
						else if (Nullable.GetUnderlyingType( pi.PropertyType ) != null && val != null)
						{
							val = Convert.ChangeType( val, Nullable.GetUnderlyingType( pi.PropertyType ) );
						}

						pi.SetValue( obj, val, null );
					}
					catch( Exception ex )
					{
						Trace.WriteLine( String.Format( "Failed to cast '{0}' into {1}", obj.GetType().FullName, me.Name ) + ex.Message );
					}
				}
			}
		}

		private void DeserializeArray( XmlElement root, object obj, MemberInfo mi, Type t )
		{
			string xName = string.Empty;

			XmlElementAttribute eAttrib = (XmlElementAttribute)Attribute.GetCustomAttribute( mi, typeof( XmlElementAttribute ), true );
            
            if ( eAttrib != null )
                xName = eAttrib.ElementName;
            
            else
            {   
                XmlArrayAttribute aAttrib = (XmlArrayAttribute)Attribute.GetCustomAttribute( mi, typeof( XmlArrayAttribute ), true );
                
                if ( aAttrib != null )
                    xName = aAttrib.ElementName;
            }

			if ( string.IsNullOrEmpty( xName ) )
				xName = mi.Name;

			XmlElement elem;
            
            if ( eAttrib != null )
                elem = root;
            else
			{
				// Get Matching Node
				elem = GetMatchingChild( root, xName );

				xName = string.Empty;
			}

			if ( elem != null )
			{
				object val = null;

				val = t == typeof( byte[] ) ? elem.InnerText : DeserializeArrayItems( elem, mi, t, xName );

				SetMember( mi, obj, val );
			}
		}

		private void DeserializeElement( XmlElement root, object obj, MemberInfo mi, Type t )
		{
			string xName = string.Empty;

			XmlElementAttribute eAttrib = (XmlElementAttribute)Attribute.GetCustomAttribute( mi, typeof( XmlElementAttribute ), true );

			if ( eAttrib != null )
				xName = eAttrib.ElementName;

			if ( string.IsNullOrEmpty( xName ) )
				xName = mi.Name;

			XmlNode node = GetMatchingNode( root, xName );
			XmlElement elem = node as XmlElement;

			if ( elem != null )
			{
				object val = GetXmlValue( elem, mi, t );

				SetMember( mi, obj, val );
			}
			else if ( node != null )
			{
				SetMember( mi, obj, node.InnerText );
			}
			else if ( IsInterfaceOf( t, typeof( ICollection ) ) )
			{
				DeserializeCollectionMember( root, obj, mi, t );
			}
		}

		/// <summary>
		/// Deserializes a collection held by a member, adding the items to the existing collection instance
		/// </summary>
		/// <param name="root"><see cref="XmlElement"/> node currently being deserialized</param>
		/// <param name="obj"><see cref="Object"/> being deserialized to</param>
		/// <param name="mi"><see cref="MemberInfo"/> defining the collection</param>
		/// <param name="t"><see cref="Type"/> of the collection</param>
		private void DeserializeCollectionMember( XmlElement root, object obj, MemberInfo mi, Type t )
		{
			string xName = mi.Name;

			XmlArrayAttribute aAttrib = (XmlArrayAttribute)Attribute.GetCustomAttribute( mi, typeof( XmlArrayAttribute ), true );

			if ( aAttrib != null )
				xName = aAttrib.ElementName;

			IList list = GetObjectFromMember( mi, obj ) as IList;

			XmlElement elem = GetMatchingNode( root, xName ) as XmlElement;

			if ( elem != null )
			{
				object val = DeserializeCollection( elem, mi, t, list );

				SetMember( mi, obj, val );
			}
		}

		/// <summary>
		/// Reads the value of a member from its XML element
		/// </summary>
		/// <param name="elem"><see cref="XmlElement"/> holding the value</param>
		/// <param name="mi"><see cref="MemberInfo"/> of the member being read</param>
		/// <param name="t"><see cref="Type"/> of the member</param>
		/// <returns>The value read from the element</returns>
		private object GetXmlValue( XmlElement elem, MemberInfo mi, Type t )
		{
			object val = null;

			if ( t.IsNested && !t.IsEnum )
				val = Deserialize( elem, t );
			else if ( t.IsEnum )
				val = Deserialize( t, elem.InnerText );
			else if ( t.IsValueType )
				val = elem.InnerText;
			else if ( t.IsPrimitive || t == typeof( string ) )
				val = elem.InnerText;
			else if ( IsInterfaceOf( t, typeof( ICollection ) ) )
				val = DeserializeCollection( elem, mi, t, null );
			else
				val = Deserialize( elem, t );

			return val;
		}

		/// <summary>
		/// Reads a single array or collection item from its XML element
		/// </summary>
		/// <param name="elem"><see cref="XmlElement"/> holding the item</param>
		/// <param name="t"><see cref="Type"/> of the item</param>
		/// <returns>The value read from the element</returns>
		private object DeserializeValue( XmlElement elem, Type t )
		{
			object val = null;

			if ( t.IsEnum )
				val = Deserialize( t, elem.InnerText );
			else if ( !t.IsNested && t.IsValueType )
				val = Convert.ChangeType( elem.InnerText, t );
			else if ( t.IsPrimitive || t == typeof( string ) )
				val = elem.InnerText;
			else
				val = Deserialize( elem, t );

			return val;
		}

		/// <summary>
		/// Finds the first child element whose name matches, ignoring case
		/// </summary>
		private XmlElement GetMatchingChild( XmlElement root, string name )
		{
			foreach ( XmlNode node in root.ChildNodes )
			{
				XmlElement elem = node as XmlElement;

				if ( elem != null )
				{
					if ( string.Compare( node.Name, name, true ) == 0 )
						return elem;
				}
			}

			return null;
		}

		/// <summary>
		/// Finds the first child node whose name matches, ignoring case
		/// </summary>
		private XmlNode GetMatchingNode( XmlElement root, string name )
		{
			foreach ( XmlNode node in root.ChildNodes )
			{
				if ( string.Compare( node.Name, name, true ) == 0 )
					return node;
			}

			return null;
		}

		/// <summary>
		/// Checks the specified type to see if it exposes a specific interface
		/// </summary>
		/// <param name="type"><see cref="Type"/> to check interfaces on</param>
		/// <param name="interfaceType"><see cref="Type"/>Interface type to look for</param>
		/// <returns><b>true</b> if the type exposes the interface</returns>
		private bool IsInterfaceOf( Type type, Type interfaceType )
		{
			// Get all the interfaces for the type
			Type[] interfaceTypes = type.GetInterfaces();

			foreach ( Type iType in interfaceTypes )
			{
				if ( iType == interfaceType )
					return true;
			}

			return false;
		}

		/// <summary>
		/// Reads the items of an array from the child elements of an XML element
		/// </summary>
		/// <param name="root"><see cref="XmlElement"/> holding the items</param>
		/// <param name="mi"><see cref="MemberInfo"/> defining the array</param>
		/// <param name="t"><see cref="Type"/> of the array</param>
		/// <param name="elementName">Name of the item elements, or empty to take it from the attributes</param>
		/// <returns>The array read from the element</returns>
		private object DeserializeArrayItems( XmlElement root, MemberInfo mi, Type t, string elementName )
		{
			Type itemType = t.GetElementType();

			if ( string.IsNullOrEmpty( elementName ) )
			{
				XmlArrayItemAttribute iAttrib = (XmlArrayItemAttribute)Attribute.GetCustomAttribute( mi, typeof( XmlArrayItemAttribute ), true );

				if ( iAttrib != null )
				{
					elementName = iAttrib.ElementName;
					if ( iAttrib.Type != null )
						itemType = iAttrib.Type;
				}
				else
				{
					elementName = itemType.Name;
				}
			}

			ArrayList items = new ArrayList();

			foreach ( XmlNode node in root.ChildNodes )
			{
				XmlElement elem = node as XmlElement;

				if ( elem != null )
				{
					if ( XmlHelper.EqualsIgnoreCase( elem.Name, elementName ) )
					{
						object item = DeserializeValue( elem, itemType );
						items.Add( item );
					}
				}
			}

			return items.ToArray( itemType );
		}

		/// <summary>
		/// Deserializes a collection type which supports the <see cref="System.Collections.IList"/> interface
		/// </summary>
		/// <param name="rootNode"><see cref="XmlElement"/> node currently being deserialized</param>
		/// <param name="mi"><see cref="MemberInfo"/> type defining the <see cref="System.Collections.IList"/> being deserialized</param>
		/// <param name="t"><see cref="Type"/> type of object being deserialized</param>
		/// <param name="list"><see cref="IList"/> interface of object to deserialize data into</param>
		/// <returns>An <see cref="IList"/> object deserialized from the <see cref="XmlElement"/> node provided</returns>
		private object DeserializeCollection( XmlElement rootNode, MemberInfo mi, Type t, IList list )
		{
			if ( list == null )
				list = (IList)CreateObject( t );

			XmlArrayItemAttribute iAttrib = (XmlArrayItemAttribute)Attribute.GetCustomAttribute( mi, typeof( XmlArrayItemAttribute ), true );

			// Without the attribute the items are named as SerializeCollection names them
			if ( iAttrib == null )
				iAttrib = new XmlArrayItemAttribute();

			if ( iAttrib != null )
			{
				string xName = iAttrib.ElementName;
                
                Type customType = iAttrib.Type;
				if ( customType == null )
					customType = this.GetCollectionType( t );
                
                if ( string.IsNullOrEmpty( xName ) )
                {
                    XmlRootAttribute rAttrib = (XmlRootAttribute)Attribute.GetCustomAttribute( customType, typeof( XmlRootAttribute ), true );
                    if ( rAttrib!= null )
                    {
                       xName = rAttrib.ElementName;
                    }
                }
				
				if ( string.IsNullOrEmpty( xName ) )
					xName = customType.Name;

				foreach ( XmlNode eNode in rootNode.ChildNodes )
				{
					if ( eNode.NodeType == XmlNodeType.Element )
					{
						if ( XmlHelper.EqualsIgnoreCase( xName, eNode.Name ) )
						{
							XmlElement eChild = (XmlElement)eNode;
							object dataObj = DeserializeValue( eChild, customType );
                            			list.Add( dataObj );
						}
					}
				}
			}

			return list;
		}

		/// <summary>
		/// Gets the item type of a collection type
		/// </summary>
		/// <param name="t"><see cref="Type"/> of the collection</param>
		/// <returns>The item type for the <see cref="ICollection"/> type</returns>
		private Type GetCollectionType( Type t )
		{
			Type indexerType = typeof( Object );
			// Get array from so we can get the content type
			MemberInfo[] indexerInfo = t.GetMember( "Add", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance );

			foreach( MemberInfo me in indexerInfo )
			{
				if ( ( me.MemberType & MemberTypes.Method ) == MemberTypes.Method )
				{
					MethodInfo meInfo = me as MethodInfo;
					
					ParameterInfo[] paramInfo = meInfo.GetParameters();
					if ( paramInfo.Length == 1 )
					{
						Type collType = paramInfo[0].ParameterType;

						if ( collType != typeof( Object ) )
							indexerType = collType;
					}
				}
			}

			return indexerType;
		}

		/// <summary>
		/// Creates an instance of a custom object
		/// </summary>
		/// <param name="t"><see cref="Type"/> that defines the created object</param>
		/// <returns>An instance of the <see cref="Type"/> object</returns>
		private object CreateObject( Type t  )
		{
			return Activator.CreateInstance( t );
		}

		/// <summary>
		/// Performs serialization on a field or property of the object being serialized
		/// </summary>
		/// <param name="rootNode"><see cref="XmlElement"/> object to write the serialized data to</param>
		/// <param name="obj"><see cref="Object"/> being serialized</param>
		/// <param name="mi"><see cref="MemberInfo"/> referring to the field or property on the Object<paramref name="obj"/></param>
		/// <param name="serializedData"><see cref="Object"/> referering to the data to serialize</param>
		private void SerializeObject( XmlElement rootNode, object obj, MemberInfo mi, object serializedData )
		{
			Type dataType = serializedData.GetType();

			if ( ! IsDefaultValue( mi, dataType, serializedData ) )
			{
				string xName = string.Empty;

				XmlElementAttribute eAttrib = (XmlElementAttribute)Attribute.GetCustomAttribute( mi, typeof( XmlElementAttribute), true );
				if ( eAttrib != null )
					xName = eAttrib.ElementName;
				else
				{
					XmlArrayAttribute aAttrib = (XmlArrayAttribute)Attribute.GetCustomAttribute( mi, typeof(XmlArrayAttribute), true );
					if ( aAttrib != null )
						xName = aAttrib.ElementName;
				}

				if ( string.IsNullOrEmpty( xName ) )
					xName = mi.Name;
			
				if ( dataType.IsArray && eAttrib != null )
				{
					SerializeArray( rootNode, mi, (Array)serializedData, xName );
				}
				else
				{
					XmlElement newChild = rootNode.OwnerDocument.CreateElement( xName );
					rootNode.AppendChild( newChild );
	
					SerializeArray( newChild, mi, dataType, serializedData );
				}
			}
		}

		/// <summary>
		/// Performs serialization on an expanded XML element
		/// </summary>
		/// <param name="newChild"><see cref="XmlElement"/> object to write the serialized data to</param>
		/// <param name="mi"><see cref="MemberInfo"/> referring to the field or property being serialized</param>
		/// <param name="dataType"><see cref="Type"/> referering to the type to serialize</param>
		/// <param name="serializedData"><see cref="Object"/> data to serialize</param>
		private void SerializeArray( XmlElement newChild, MemberInfo mi, Type dataType, object serializedData )
		{
			if ( !dataType.IsNested && ( dataType.IsPrimitive || serializedData as string != null || dataType.IsValueType ) )
			{ 
				// Primitive Data (string, int, datetime, etc)
				newChild.InnerText = serializedData.ToString();
			}
			else
			{
				if ( serializedData as ICollection != null )
				{
					this.SerializeCollection( newChild, mi, (ICollection)serializedData );
				}
				else
				{ 
					// Complex Data
					Serialize( newChild, serializedData );
				}
			}
		}

		/// <summary>
		/// Performs serialization on an expanded XML element using wrapped array
		/// </summary>
		/// <param name="rootNode"><see cref="XmlElement"/> object to write the serialized data to</param>
		/// <param name="mi"><see cref="MemberInfo"/> referring to the field or property being serialized</param>
		/// <param name="serializedData"><see cref="Array"/> data to serialize</param>
		/// <param name="elementName">Name of the item elements, or empty to take it from the attributes</param>
		private void SerializeArray( XmlElement rootNode, MemberInfo mi, Array serializedData, string elementName )
		{
			Type dataType = serializedData.GetType().GetElementType();

			if ( string.IsNullOrEmpty( elementName ) )
			{
				XmlArrayItemAttribute iAttrib = (XmlArrayItemAttribute)Attribute.GetCustomAttribute( mi, typeof(XmlArrayItemAttribute), true );
				if ( iAttrib != null )
				{
					elementName = iAttrib.ElementName;
					if ( iAttrib.Type != null )
						dataType = iAttrib.Type;
				}
				else
				{
					elementName = dataType.Name;
				}
			}

			foreach( object o in serializedData )
			{
				XmlElement newChild = rootNode.OwnerDocument.CreateElement( elementName );
				rootNode.AppendChild( newChild );
	
				SerializeArray( newChild, mi, dataType, o );
			}
		}

		/// <summary>
		/// Performs serialization on an expanded XML element using wrapped collections
		/// </summary>
		/// <param name="rootNode"><see cref="XmlElement"/> object to write the serialized items to</param>
		/// <param name="mi"><see cref="MemberInfo"/> referring to the member that holds the collection</param>
		/// <param name="serializedData"><see cref="IEnumerable"/> containing the items</param>
		private void SerializeCollection( XmlElement rootNode, MemberInfo mi, IEnumerable serializedData )
		{
			string xName = string.Empty;

			XmlArrayItemAttribute iAttrib = (XmlArrayItemAttribute)Attribute.GetCustomAttribute( mi, typeof(XmlArrayItemAttribute), true );

			if ( iAttrib != null )
			{
				xName = iAttrib.ElementName;
			}
			
			foreach( object o in serializedData )
			{
				string customName = string.Empty;

				Type dataType = o.GetType();

				if ( string.IsNullOrEmpty( xName ) )
				{
					XmlRootAttribute aRootAttrib = (XmlRootAttribute)Attribute.GetCustomAttribute( dataType, typeof(XmlRootAttribute), true );
				
					if ( aRootAttrib != null )
						customName = aRootAttrib.ElementName;
				}
				else
					customName = xName;

				if ( string.IsNullOrEmpty( customName ) )
					customName = dataType.Name;

				XmlElement newChild = rootNode.OwnerDocument.CreateElement( customName );
				rootNode.AppendChild( newChild );

				SerializeArray( newChild, mi, dataType, o );
			}
		}

		/// <summary>
		/// Determines if the member holds its default value, based on the member's <see cref="DefaultValueAttribute"/>
		/// </summary>
		/// <param name="mi"><see cref="MemberInfo"/> to check for defaults</param>
		/// <param name="dataType"><see cref="Type"/> of the object being evaluated</param>
		/// <param name="serializedData"><see cref="Object"/> containing the <b>dataType</b> value to evaluate</param>
		/// <returns><b>true</b> if the data at the member is its default value</returns>
		private bool IsDefaultValue( MemberInfo mi, Type dataType, object serializedData )
		{
			DefaultValueAttribute defaultValue = (DefaultValueAttribute)Attribute.GetCustomAttribute( mi, typeof(DefaultValueAttribute), true );

			if ( defaultValue != null )
			{
				try
				{
					object defValue = Convert.ChangeType( defaultValue.Value, dataType );
					
					return serializedData.Equals( defValue );
				}
				catch( Exception )
				{
					// Ignore and compare against the unconverted default value
				}
				
				return serializedData.Equals( defaultValue.Value );
			}

			return false;
		}

		/// <summary>
		/// Performs Serialization on a Child
		/// </summary>
		/// <param name="root"><see cref="XmlElement"/> Node with Root</param>
		/// <param name="obj">Object to serialize</param>
		/// <param name="mi"><see cref="MemberInfo"/> array</param>
		private void Serialize( XmlElement root, object obj, MemberInfo[] mi )
		{
			foreach (MemberInfo m in mi) 
			{
				object obj1 = GetObjectFromMember( m, obj );

				if ( obj1 == null ) 
					continue;

				Type t1 = obj1.GetType();

				if (t1.IsArray && obj1 != null) 
				{
					SerializeObject( root, obj, m, obj1 );
					continue;
				}
			
				object[] attribs = GetMemberAttributes( m, true );

				if (attribs.Length == 0) 
				{
					SerializeObject( root, obj, m, obj1 );
					continue;
				}

				bool complexType = true;
                
				foreach ( Attribute attrib in attribs )
				{
					if ( attrib as XmlAttributeAttribute != null )
					{
						XmlAttributeAttribute xAttribute = attrib as XmlAttributeAttribute;
						
						string xName = xAttribute.AttributeName;

						if ( string.IsNullOrEmpty( xName ) )
							xName = m.Name;

						if ( ! IsDefaultValue( m, t1, obj1 ) )
							root.SetAttribute( xName, obj1.ToString() );
						
						complexType = false;
						break;
					}
					else if ( attrib as XmlTextAttribute != null )
					{
						if ( ! IsDefaultValue( m, t1, obj1 ) )
							root.InnerText = obj1.ToString();
					
						complexType = false;
						break;
					}
					else if ( attrib as XmlIgnoreAttribute != null )
					{
						complexType = false;
						break;
					}
				}

				if (complexType) 
				{
					SerializeObject( root, obj, m, obj1 );
				}
			}
		}

		/// <summary>
		/// Serializes an Object to a new child of the supplied <see cref="XmlElement"/> Node
		/// </summary>
		/// <param name="parent">Parent <see cref="XmlElement"/></param>
		/// <param name="objectData">Object to serialize</param>
		/// <returns>Returns created Element</returns>
		/// <remarks>
        /// Attribute Support: XmlAttrib, XmlElement, XmlText and XmlIgnore
        /// </remarks>
        public XmlElement SerializeChild( XmlElement parent, object objectData )
		{
			string xName;

			XmlRootAttribute rAttrib = (XmlRootAttribute)Attribute.GetCustomAttribute( objectData.GetType(), typeof(XmlRootAttribute), true );
			if ( rAttrib != null )
				xName = rAttrib.ElementName;
			else
				xName = objectData.GetType().Name;

			XmlElement newChild = XmlUtils.AddChild( parent, xName );

			Serialize( newChild, objectData );

			return newChild;
		}
		
		/// <summary>
		/// Serializes an Object to the supplied <see cref="XmlElement"/> Node
		/// </summary>
		/// <param name="root">Root <see cref="XmlElement"/></param>
		/// <param name="objectData">Object to serialize</param>
		public void Serialize( XmlElement root, object objectData )
		{
			Type t = objectData.GetType();

			FieldInfo[] fInfo = t.GetFields( BindingFlags.Instance | BindingFlags.Public );
			PropertyInfo[] pInfo = t.GetProperties( BindingFlags.Instance | BindingFlags.Public );

			Serialize( root, objectData, (MemberInfo[])fInfo );
			Serialize( root, objectData, (MemberInfo[])pInfo );
		}

		/// <summary>
		/// Performs automatic XML serialization on the specified type, using the specified enumeration value
		/// rather than the XmlEnum attributes for resolution.  This is useful because XmlEnum attribute values
		/// are resolved on serialization and NOT deserialization.
		/// </summary>
		/// <param name="enumType">Enumeration type to resolve the value against</param>
		/// <param name="serializedValue">Value to serialize</param>
		/// <returns>The XmlEnum name of the value, or <paramref name="serializedValue"/> when there is none</returns>
		public object Serialize( Type enumType, object serializedValue )
		{
			// Verify that the specified enum type has the specified value field 
			FieldInfo[] fieldInfos = enumType.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.GetField);
			FieldInfo fieldInfo;
			for (int index = 0; index < fieldInfos.Length; index++)
			{
				fieldInfo = fieldInfos[index];
				
				object value = enumType.InvokeMember( fieldInfo.Name, BindingFlags.GetField, null, serializedValue, null); 

				if ( value.Equals( serializedValue ) )
				{
					XmlEnumAttribute xmlAttrib = (XmlEnumAttribute)Attribute.GetCustomAttribute(fieldInfo, typeof(XmlEnumAttribute), true); 
						
					if ( xmlAttrib != null )
					{
						return xmlAttrib.Name;
					}

					break;
				}
			}


			return serializedValue;
		}

		/// <summary>
		/// Gets the object from an Object Property or Field
		/// </summary>
		/// <param name="mi"><see cref="MemberInfo"/> to query for the Value</param>
		/// <param name="obj"><see cref="Object"/> to extract value from</param>
		/// <returns><see cref="Object"/> value</returns>
		private object GetObjectFromMember( MemberInfo mi, object obj )
		{
			FieldInfo fi = mi as FieldInfo;

			if ( fi != null )
			{
				try
				{
					object o = fi.GetValue( obj );

					if (fi.FieldType.IsEnum)
					{
						return Serialize( fi.FieldType, o );
					}
					else if (fi.FieldType.IsGenericType)
					{
						return o;
					}
					else if (o as System.Byte[] != null)
					{
						return Convert.ToBase64String( (System.Byte[])o );
					}

					return fi.FieldType.IsInstanceOfType( o ) ? o : Convert.ChangeType( o, fi.FieldType );
				} catch( Exception ex )
				{
					Trace.WriteLine( ex.Message );
				}
			}
			else
			{
				PropertyInfo pi = mi as PropertyInfo;
				if ( pi != null )
				{
					try
					{
						object o = pi.GetValue( obj, null );

						if (pi.PropertyType.IsEnum)
						{
							return Serialize( pi.PropertyType, o );
						}
						else if (pi.PropertyType.IsGenericType)
						{
							return o;
						}
						else if (o as System.Byte[] != null)
						{
							return Convert.ToBase64String( (System.Byte[])o );
						}
						
						return pi.PropertyType.IsInstanceOfType( o ) ? o : Convert.ChangeType( o, pi.PropertyType );
					} catch( Exception ex )
					{
						Trace.WriteLine( ex.Message );
					}
				}
			}
			return null;
		}

		public void SerializeChild( XmlElement parent, Type t, object objectData, object defaultData )
		{
			string xName;
			XmlRootAttribute rAttrib = (XmlRootAttribute)Attribute.GetCustomAttribute( t, typeof(XmlRootAttribute), true );
			if ( rAttrib != null )
				xName = rAttrib.ElementName;
			else
				xName = t.Name;

			XmlElement newChild = XmlUtils.AddChild( parent, xName );

			Serialize( newChild, t, objectData, defaultData );
		}

		public void Serialize( XmlElement newChild, Type t, object objectData, object defaultData )
		{
			FieldInfo[] fInfo = t.GetFields( BindingFlags.Instance | BindingFlags.Public );
			PropertyInfo[] pInfo = t.GetProperties( BindingFlags.Instance | BindingFlags.Public );

			SerializeObject( newChild, objectData, defaultData, (MemberInfo[])fInfo );
			SerializeObject( newChild, objectData,  defaultData, (MemberInfo[])pInfo );
		}

		private void SerializeObject( XmlElement root, object obj, object objDefault, MemberInfo[] mi )
		{
			foreach (MemberInfo m in mi) 
			{
				object obj1 = GetObjectFromMember( m, obj );

				object defaultObj = GetObjectFromMember( m, objDefault );

				if ( obj1 == null ) 
					continue;
				
				if ( IsKeyField( m, obj1, defaultObj ) )
					continue;

				Type t1 = obj1.GetType();

				if (t1.IsArray ) 
				{
					SerializeObject( root, obj, m, obj1, defaultObj );
					continue;
				}
			
				object[] attribs = GetMemberAttributes( m, true );

				if (attribs.Length == 0) 
				{
					SerializeObject( root, obj, m, obj1, defaultObj );
					continue;
				}

				bool complexType = true;
				foreach ( Attribute attrib in attribs )
				{
					if ( attrib as XmlAttributeAttribute != null )
					{
						XmlAttributeAttribute xAttribute = attrib as XmlAttributeAttribute;
						
						string xName = xAttribute.AttributeName;
						if ( string.IsNullOrEmpty( xName ) )
							xName = m.Name;

						if ( ! IsDefaultValue( m, t1, obj1 ) )
							root.SetAttribute( xName, obj1.ToString() );

						complexType = false;
						break;
					}
					else if ( attrib as XmlTextAttribute != null )
					{
						if ( ! IsDefaultValue( m, t1, obj1 ) )
							root.InnerText = obj1.ToString();

						complexType = false;
						break;
					}
					else if ( attrib as XmlIgnoreAttribute != null )
					{
						complexType = false;
						break;
					}
				}

				if (complexType) 
				{
					SerializeObject( root, obj, m, obj1, defaultObj );
				}
			}
		}


		private void SerializeObject( XmlElement root, object obj, MemberInfo mi, object serializedData, object defaultData )
		{
			Type dataType = serializedData.GetType();

			if ( ! IsKeyField( mi, serializedData, defaultData ) )
			{
				string xName = string.Empty;

				XmlElementAttribute eAttrib = (XmlElementAttribute)Attribute.GetCustomAttribute( mi, typeof( XmlElementAttribute), true );
				if ( eAttrib != null )
					xName = eAttrib.ElementName;
				else
				{
					XmlArrayAttribute aAttrib = (XmlArrayAttribute)Attribute.GetCustomAttribute( mi, typeof(XmlArrayAttribute), true );
					if ( aAttrib != null )
						xName = aAttrib.ElementName;
				}

				if ( string.IsNullOrEmpty( xName ) )
					xName = mi.Name;
			
				if ( dataType.IsArray && eAttrib != null )
				{
					SerializeArray( root, mi, (Array)serializedData, xName );
				}
				else
				{
					XmlElement newChild = root.OwnerDocument.CreateElement( xName );
					root.AppendChild( newChild );
	
					SerializeArray( newChild, mi, dataType, serializedData, defaultData );
				}
			}
		}


		private void SerializeArray( XmlElement newChild, MemberInfo mi, Type dataType, object serializedData, object defaultData )
		{
			if ( !dataType.IsNested && ( dataType.IsPrimitive || dataType == typeof( string ) || dataType.IsValueType ) )
			{ 
				// Primitive Data (string, int, datetime, etc)
				newChild.InnerText = serializedData.ToString();
			}
			else if ( serializedData as ICollection != null )
			{
				this.SerializeCollection( newChild, mi, (ICollection)serializedData );
			}
			else
			{
				// Complex Data
				Serialize( newChild, dataType, serializedData, defaultData );
			}
		}

		private bool IsKeyField( MemberInfo mi, object serializedData, object defaultData )
		{
			KeyFieldAttribute kAttrib = (KeyFieldAttribute)Attribute.GetCustomAttribute( mi, typeof(KeyFieldAttribute), true );
			bool key =  kAttrib != null && kAttrib.Key;
			if ( !key )
			{
				if ( serializedData == defaultData )
					return true;
				else if ( serializedData != null )
					return serializedData.Equals( defaultData );
				else if ( defaultData != null )
					return defaultData.Equals( serializedData );
			}
			return false;
		}

	}
}
