namespace Syromex.Library {
public static class StringUtils {
public static string ToUpper (this string text) {
if (text != null) {
return text.ToUpper ();
}
return text;
}
public static string ToLower (this string text) {
if (text != null) {
return text.ToLower ();
}
return text;
}
public static bool IsBlank (this string text) {
if (text != null) {
int index = 0;
while (index < text.Length) {
if (!char.IsWhiteSpace (text[index])) {
return false;
}
index++;
}
}
return true;
}
public static string Join (string separator, params object[] values) {
if (values == null) {
throw new System.ArgumentNullException (StringTable.Get (17376));
}
if (values.Length == 0 || values[0] == null) {
return string.Empty;
}
if (separator == null) {
separator = string.Empty;
}
System.Text.StringBuilder builder = new System.Text.StringBuilder ();
string item = values[0].ToString ();
if (item != null) {
builder.Append (item);
}
for (int index = 1; index < values.Length; index++) {
builder.Append (separator);
if (values[index] != null) {
item = values[index].ToString ();
if (item != null) {
builder.Append (item);
}
}
}
return builder.ToString ();
}
public static string Join<T> (string separator, System.Collections.Generic.IEnumerable<T> values) {
if (values == null) {
throw new System.ArgumentNullException (StringTable.Get (17376));
}
if (separator == null) {
separator = string.Empty;
}
string result;
using (System.Collections.Generic.IEnumerator<T> enumerator = values.GetEnumerator ()) {
if (!enumerator.MoveNext ()) {
result = string.Empty;
}
else {
System.Text.StringBuilder builder = new System.Text.StringBuilder ();
if ((object)enumerator.Current != null) {
T first = enumerator.Current;
string firstText = first.ToString ();
if (firstText != null) {
builder.Append (firstText);
}
}
while (enumerator.MoveNext ()) {
builder.Append (separator);
if ((object)enumerator.Current != null) {
string nextText = enumerator.Current.ToString ();
if (nextText != null) {
builder.Append (nextText);
}
}
}
result = builder.ToString ();
}
}
return result;
}
public static unsafe string FromUtf8Pointer (System.IntPtr pointer) {
if (pointer != System.IntPtr.Zero) {
byte* start = (byte*)pointer.ToPointer ();
byte* end = start;
while (*end != 0) {
++end;
}
int length = (int)(end - start);
return new string ((sbyte*)start, 0, length, System.Text.Encoding.UTF8);
}
return null;
}
public static bool Contains (char value, char[] chars) {
int index = 0;
while (index < chars.Length) {
if (value == chars[index]) {
return true;
}
index++;
}
return false;
}
public static bool ArraysEqual (string[] first, string[] second) {
bool sameLength;
if (first != null && second != null) {
sameLength = first.Length == second.Length;
}
else {
sameLength = false;
}
bool equal = sameLength;
if (equal) {
for (int index = 0; index < first.Length; index++) {
string left = first[index];
string right = second[index];
equal &= string.Equals (left, right);
}
}
return equal;
}
public static string ExpandNewLines (this string text) {
return StringUtils.ReplaceWithNewLine (text, StringTable.Get (17389));
}
public static string ReplaceWithNewLine (this string text, string marker) {
if (!string.IsNullOrEmpty (text)) {
return text.Replace (marker, System.Environment.NewLine);
}
return text;
}
public static string TakeVisibleChars (this string text, int maxCount) {
if (text != null) {
System.Text.StringBuilder builder = new System.Text.StringBuilder (text.Length);
int index = 0;
int taken = 0;
while (index < text.Length && taken < maxCount) {
if (!char.IsControl (text, index)) {
builder.Append (text, index, 1);
taken++;
}
index++;
}
return builder.ToString ();
}
return string.Empty;
}
public static bool IsEastAsianCulture () {
bool isEastAsian = false;
int lcid = System.Globalization.CultureInfo.CurrentCulture.LCID;
switch (lcid) {
case 1028:
case 1041:
case 1042:
case 1066:
case 1105:
case 2052:
case 3076:
case 4100:
case 5124:
case 66577:
case 66578:
case 133124:
case 197636:
isEastAsian = true;
break;
}
return isEastAsian;
}
public static bool ContainsEastAsianChars (this string text) {
if (text != null) {
int index = 0;
while (index < text.Length) {
char current = text[index];
if (current >= 2048 && current <= 40891 || current >= 44032 && current <= 55295) {
return true;
}
index++;
}
}
return false;
}
public static bool ContainsIdeographs (this string text) {
if (text != null) {
int index = 0;
while (index < text.Length) {
char current = text[index];
if (current >= 19968 && current <= 40891) {
return true;
}
index++;
}
}
return false;
}
public static bool ContainsAsianSymbols (this string text) {
if (text != null) {
int index = 0;
while (index < text.Length) {
char current = text[index];
if (current >= 2048 && current < 19968) {
return true;
}
index++;
}
}
return false;
}
public static bool ContainsHangul (this string text) {
if (text != null) {
int index = 0;
while (index < text.Length) {
char current = text[index];
if (current >= 44032 && current <= 55295) {
return true;
}
index++;
}
}
return false;
}
public static void ToArray (this string text, out char[] result) {
if (text != null) {
result = text.ToCharArray ();
}
else {
result = null;
}
}
public static void ToArray (this string text, out int[] result) {
if (text != null) {
result = new int[text.Length];
for (int index = 0; index < text.Length; index++) {
result[index] = text[index];
}
}
else {
result = null;
}
}
public static void ToArray (this string text, out string result) {
result = text;
}
public static byte[] ToBytes (this string text) {
return System.Text.Encoding.UTF8.GetBytes(text);
}
public static string XmlEscape (string text) {
string escaped;
if (!string.IsNullOrEmpty (text)) {
using (System.IO.StringWriter writer = new System.IO.StringWriter ()) {
System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings ();
settings.ConformanceLevel = System.Xml.ConformanceLevel.Fragment;
using (System.Xml.XmlWriter xmlWriter = System.Xml.XmlWriter.Create (writer, settings)) {
xmlWriter.WriteString (text);
}
escaped = writer.ToString ();
}
}
else {
return text;
}
return escaped;
}
public static string XmlUnescape (string text) {
if (!string.IsNullOrEmpty (text)) {
using (System.IO.StringReader reader = new System.IO.StringReader (text)) {
System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings ();
settings.ConformanceLevel = System.Xml.ConformanceLevel.Fragment;
using (System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create (reader, settings)) {
xmlReader.Read ();
return xmlReader.Value;
}
}
}
return text;
}
}
}
