namespace Syromex.Library {
public static class XmlUtils {
public static string GetChildText (this System.Xml.XmlElement element, string name) {
return XmlUtils.GetChildText (element, name, string.Empty);
}
public static string GetChildText (this System.Xml.XmlElement element, string name, string defaultValue) {
foreach (System.Xml.XmlNode node in element.ChildNodes) {
if (node.NodeType == System.Xml.XmlNodeType.Element) {
if (string.Equals (node.Name, name, System.StringComparison.CurrentCultureIgnoreCase)) {
return node.InnerText;
}
}
}
return defaultValue;
}
public static object GetChildValue (this System.Xml.XmlElement element, string name, object defaultValue) {
foreach (System.Xml.XmlNode node in element.ChildNodes) {
if (node.NodeType == System.Xml.XmlNodeType.Element) {
if (string.Equals (node.Name, name, System.StringComparison.CurrentCultureIgnoreCase)) {
return node.InnerText;
}
}
}
return defaultValue;
}
public static void SetChildValue (this System.Xml.XmlElement element, string name, int value) {
XmlUtils.SetChildText (element, name, value.ToString ((System.IFormatProvider)System.Globalization.CultureInfo.CurrentCulture));
}
public static void SetChildText (this System.Xml.XmlElement element, string name, string value) {
System.Xml.XmlNode node = XmlUtils.GetOrCreateChild (element, name);
if (node != null) {
node.InnerText = value;
}
}
public static void SetChildValue (this System.Xml.XmlElement element, string name, object value) {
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
public static void RemoveChild (this System.Xml.XmlElement element, string name) {
System.Xml.XmlNode node = XmlUtils.FindChild (element, name);
if (node != null) {
element.RemoveChild (node);
}
}
public static System.Xml.XmlNode FindChild (this System.Xml.XmlElement element, string name) {
foreach (System.Xml.XmlNode node in element.ChildNodes) {
if (string.Equals (node.Name, name, System.StringComparison.CurrentCultureIgnoreCase)) {
return node;
}
}
return null;
}
public static System.Xml.XmlElement GetOrCreateChild (this System.Xml.XmlElement element, string name) {
System.Xml.XmlNode node = XmlUtils.FindChild (element, name);
if (node == null) {
node = element.OwnerDocument.CreateElement (name);
element.AppendChild (node);
}
return node as System.Xml.XmlElement;
}
public static System.Xml.XmlElement AddChild (this System.Xml.XmlElement element, string name) {
System.Xml.XmlElement child = element.OwnerDocument.CreateElement (name);
element.AppendChild ((System.Xml.XmlNode)child);
return child;
}
}
}
