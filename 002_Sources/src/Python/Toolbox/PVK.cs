namespace A {
[TNK]
public static class XmlUtils {
[TNK]
public static string GetChildText (System.Xml.XmlElement element, string name) {
return XmlUtils.GetChildText (element, name, string.Empty);
}
[TNK]
public static string GetChildText (System.Xml.XmlElement element, string name, string defaultValue) {
foreach (System.Xml.XmlNode node in element.ChildNodes) {
if (node.NodeType == System.Xml.XmlNodeType.Element) {
if (string.Equals (node.Name, name, System.StringComparison.CurrentCultureIgnoreCase)) {
return node.InnerText;
}
}
}
return defaultValue;
}
[TNK]
public static object GetChildValue (System.Xml.XmlElement element, string name, object defaultValue) {
foreach (System.Xml.XmlNode node in element.ChildNodes) {
if (node.NodeType == System.Xml.XmlNodeType.Element) {
if (string.Equals (node.Name, name, System.StringComparison.CurrentCultureIgnoreCase)) {
return node.InnerText;
}
}
}
return defaultValue;
}
[TNK]
public static void SetChildValue (System.Xml.XmlElement element, string name, int value) {
XmlUtils.SetChildText (element, name, value.ToString ((System.IFormatProvider)System.Globalization.CultureInfo.CurrentCulture));
}
[TNK]
public static void SetChildText (System.Xml.XmlElement element, string name, string value) {
System.Xml.XmlNode node = XmlUtils.GetOrCreateChild (element, name);
if (node != null) {
node.InnerText = value;
}
}
[TNK]
public static void SetChildValue (System.Xml.XmlElement element, string name, object value) {
System.Xml.XmlNode node = XmlUtils.GetOrCreateChild (element, name);
if (node != null) {
if (value != null) {
node.InnerText = value.ToString ();
}
else {
node.InnerText = string.Empty;
}
}
}
[TNK]
public static void RemoveChild (System.Xml.XmlElement element, string name) {
System.Xml.XmlNode node = XmlUtils.FindChild (element, name);
if (node != null) {
element.RemoveChild (node);
}
}
[TNK]
public static System.Xml.XmlNode FindChild (System.Xml.XmlElement element, string name) {
foreach (System.Xml.XmlNode node in element.ChildNodes) {
if (string.Equals (node.Name, name, System.StringComparison.CurrentCultureIgnoreCase)) {
return node;
}
}
return null;
}
[TNK]
public static System.Xml.XmlElement GetOrCreateChild (System.Xml.XmlElement element, string name) {
System.Xml.XmlNode node = XmlUtils.FindChild (element, name);
if (node == null) {
node = element.OwnerDocument.CreateElement (name);
element.AppendChild (node);
}
return node as System.Xml.XmlElement;
}
[TNK]
public static System.Xml.XmlElement AddChild (System.Xml.XmlElement element, string name) {
System.Xml.XmlElement child = element.OwnerDocument.CreateElement (name);
element.AppendChild ((System.Xml.XmlNode)child);
return child;
}
}
}
