namespace Syromex.Library { 
	using System; 
	using System.Xml; 


	public static class XmlHelper {

  public static Boolean EqualsIgnoreCase(String first, String second) { return String.Compare(first, second, true) == 0; }

  public static Int32 ParseInt(String text, Int32 defaultValue) {
   Int32 value = defaultValue;

   if(!String.IsNullOrEmpty(text)) {
    Char first = text[0];

    if(text.Length >= 3 && first == '0' && (text[1] == 'X' || text[1] == 'x')) { if(!Int32.TryParse(text.Substring(2), System.Globalization.NumberStyles.HexNumber, null, out value)) value = defaultValue; }
    else if(first == '$') { if(!Int32.TryParse(text.Substring(1), System.Globalization.NumberStyles.HexNumber, null, out value)) value = defaultValue; }
    else {
     if(!Int32.TryParse(text, out value)) value = defaultValue;
    }
   }

   return value;
  }

  public static String GetAttribute(XmlElement element, String name) {
   XmlAttribute attribute;
   foreach(Object item in element.Attributes) {
    attribute = (XmlAttribute)item;
    if(XmlHelper.EqualsIgnoreCase(attribute.Name, name)) return attribute.Value;
   }

   return null;
  }

  public static String GetAttribute(XmlElement element, String name, String alternateName) {
	 String value = XmlHelper.GetAttribute(element, name);
   if(String.IsNullOrEmpty(value)) value = XmlHelper.GetAttribute(element, alternateName);

   return value;
  }

  public static void SetAttribute(XmlElement element, String name, String value) { element.SetAttribute(name, value); }
  public static XmlNode FindChild(XmlNode parent, String name) {
   XmlNode child;
   foreach(Object item in parent.ChildNodes) {
    child = (XmlNode)item;

    if(XmlHelper.EqualsIgnoreCase(child.Name, name))

     return child;

   }
   return null;
  }

  public static XmlElement GetOrCreateChild(XmlNode parent, String name) {
   XmlNode child = XmlHelper.FindChild(parent, name);
   if(child == null) child = CreateChild(parent, name);
   return child as XmlElement;
  }

  public static XmlElement CreateChild(XmlNode parent, String name) {
   XmlElement child;
   if(parent as XmlDocument != null) child = ((XmlDocument)parent).CreateElement(name);
   else {
    child = parent.OwnerDocument.CreateElement(name);
   }

   parent.AppendChild(child);
   return child;
  }

  public static String GetChildText(XmlNode parent, String name) {
   XmlNode child;
   foreach(Object item in parent.ChildNodes) {
    child = (XmlNode)item;
    if(child.NodeType == XmlNodeType.Element && XmlHelper.EqualsIgnoreCase(child.Name, name))

     return child.InnerText;

   }


   return String.Empty;
  }

  public static void SetChildText(XmlElement element, String name, String text) {
   XmlNode child = XmlHelper.GetOrCreateChild(element, name);
   if(child != null) child.InnerText = text;
  }

  public static void CopyAttributes(XmlDocument document, XmlNode source, XmlNode target) {
   Int32 count = source.Attributes.Count;

   for(Int32 index = 0; index < count; index++) {
    if(source.Attributes[index].Specified) {
     target.Attributes.SetNamedItem(document.ImportNode(source.Attributes[index], true));

    }


   }


  }

  public static void CopyChildren(XmlDocument document, XmlNode source, XmlNode target, Boolean deep) {
   for(XmlNode child = source.FirstChild; child != null; child = child.NextSibling) {
    target.AppendChild(XmlHelper.CloneNode(document, child, deep));
   }
  }

  static XmlNode CloneNode(XmlDocument document, XmlNode node, Boolean deep) {
   return XmlHelper.ImportNode(document, node, node.Prefix, node.LocalName, node.NamespaceURI, true);
  }

  public static XmlNode ImportNode(XmlDocument document, XmlNode node, String prefix, String localName, String namespaceUri, Boolean deep) {
   XmlNode result = null;
   if(node == null) throw new InvalidOperationException(StringTable.Get(15920));
   XmlNodeType nodeType = node.NodeType;
   switch(nodeType) {
   case XmlNodeType.Element:
    result = document.CreateElement(prefix, localName, namespaceUri);
    XmlHelper.CopyAttributes(document, node, result);
    if(deep) XmlHelper.CopyChildren(document, node, result, deep);
    return result;
   case XmlNodeType.Attribute:
    result = document.CreateAttribute(prefix, localName, namespaceUri);
    XmlHelper.CopyChildren(document, node, result, true);

    return result;
   case XmlNodeType.Text:

    return document.CreateTextNode(node.Value);
   case XmlNodeType.CDATA:

    return document.CreateCDataSection(node.Value);
   case XmlNodeType.EntityReference:
    return document.CreateEntityReference(node.Name);
   case XmlNodeType.ProcessingInstruction:
    return document.CreateProcessingInstruction(node.Name, node.Value);
   case XmlNodeType.Comment:

    return document.CreateComment(node.Value);
   case XmlNodeType.DocumentType:
    XmlDocumentType documentType = (XmlDocumentType)node;

    return document.CreateDocumentType(documentType.Name, documentType.PublicId, documentType.SystemId, documentType.InternalSubset);
   case XmlNodeType.DocumentFragment:
    result = document.CreateDocumentFragment();
    if(deep) XmlHelper.CopyChildren(document, node, result, deep);
    return result;
   case XmlNodeType.Whitespace:

    return document.CreateWhitespace(node.Value);
   case XmlNodeType.SignificantWhitespace:
    return document.CreateSignificantWhitespace(node.Value);
   case XmlNodeType.XmlDeclaration:
    XmlDeclaration declaration = (XmlDeclaration)node;

    return document.CreateXmlDeclaration(declaration.Version, declaration.Encoding, declaration.Standalone);
   default:
    throw new InvalidOperationException(String.Format(System.Globalization.CultureInfo.InvariantCulture, StringTable.Get(15973), node.NodeType.ToString()));
   }
  }
 }
}
