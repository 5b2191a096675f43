using System;
using ZALRELIN.Device;
namespace Syromex.Library {
internal sealed class AsCollection {
internal static System.Collections.ICollection From (object value) {
return value as System.Collections.ICollection;
}
}
internal sealed class AsUnmanagedMemoryStream {
internal static System.IO.UnmanagedMemoryStream From (object value) {
return value as System.IO.UnmanagedMemoryStream;
}
}
internal sealed class DecimalLessThan {
internal static bool Compare (Decimal left, Decimal right) {
return left < right;
}
}
internal sealed class XmlEnumAttributeTypeHandle {
internal static RuntimeTypeHandle Get () {
return typeof (System.Xml.Serialization.XmlEnumAttribute).TypeHandle;
}
}
internal sealed class AsXmlDocument {
internal static System.Xml.XmlDocument From (object value) {
return value as System.Xml.XmlDocument;
}
}
internal sealed class AgkArrayLength {
internal static nuint Of (IAsyncTask[] array) {
return (nuint)array.Length;
}
}
internal sealed class StringTypeHandle {
internal static RuntimeTypeHandle Get () {
return typeof (string).TypeHandle;
}
}
internal sealed class AsFileInfo {
internal static System.IO.FileInfo From (object value) {
return value as System.IO.FileInfo;
}
}
internal sealed class FileSystemInfoArrayLength {
internal static nuint Of (System.IO.FileSystemInfo[] array) {
return (nuint)array.Length;
}
}
internal sealed class DescriptionAttributeTypeHandle {
internal static RuntimeTypeHandle Get () {
return typeof (System.ComponentModel.DescriptionAttribute).TypeHandle;
}
}
internal sealed class NSInt128BinaryEC {
internal static ZALRELIN.Serialization.NSInt128 Apply (ZALRELIN.Serialization.NSInt128 left, ZALRELIN.Serialization.NSInt128 right) {
return ZALRELIN.Serialization.NSInt128.EC (left, right);
}
}
internal sealed class DecimalNegate {
internal static Decimal Apply (Decimal value) {
return -value;
}
}
internal sealed class ToXmlEnumAttribute {
internal static System.Xml.Serialization.XmlEnumAttribute From (object value) {
return (System.Xml.Serialization.XmlEnumAttribute)value;
}
}
internal sealed class ToXmlDocument {
internal static System.Xml.XmlDocument From (object value) {
return (System.Xml.XmlDocument)value;
}
}
internal sealed class NewWaitHandleArray {
internal static System.Threading.WaitHandle[] Create (int length) {
return new System.Threading.WaitHandle[length];
}
}
internal sealed class KkkTypeHandle {
internal static System.RuntimeTypeHandle Get () {
return typeof (KKK).TypeHandle;
}
}
internal sealed class ToStringValue {
internal static string From (object value) {
return (string)value;
}
}
internal sealed class AsDirectoryInfo {
internal static System.IO.DirectoryInfo From (object value) {
return value as System.IO.DirectoryInfo;
}
}
internal sealed class AsDescriptionAttribute {
internal static System.ComponentModel.DescriptionAttribute From (object value) {
return value as System.ComponentModel.DescriptionAttribute;
}
}
internal sealed class AsXmlElement {
internal static System.Xml.XmlElement From (object value) {
return value as System.Xml.XmlElement;
}
}
internal sealed class NSInt128ToBoolean {
internal static bool Convert (ZALRELIN.Serialization.NSInt128 value) {
return (bool)value;
}
}
internal sealed class NSInt128BinaryAC {
internal static ZALRELIN.Serialization.NSInt128 Apply (ZALRELIN.Serialization.NSInt128 left, ZALRELIN.Serialization.NSInt128 right) {
return ZALRELIN.Serialization.NSInt128.AC (left, right);
}
}
internal sealed class AsZqk {
internal static ZQK From (object value) {
return value as ZQK;
}
}
internal sealed class ToXmlAttribute {
internal static System.Xml.XmlAttribute From (object value) {
return (System.Xml.XmlAttribute)value;
}
}
internal sealed class ToUsk {
internal static USK From (object value) {
return (USK)value;
}
}
internal sealed class ToKkk {
internal static KKK From (object value) {
return (KKK)value;
}
}
internal sealed class AsPropertyInfo {
internal static System.Reflection.PropertyInfo From (object value) {
return value as System.Reflection.PropertyInfo;
}
}
internal sealed class NewByteArray {
internal static byte[] Create (int length) {
return new byte[length];
}
}
internal sealed class DirectoryInfoArrayLength {
internal static nuint Of (System.IO.DirectoryInfo[] array) {
return (nuint)array.Length;
}
}
internal sealed class ToXmlElement {
internal static System.Xml.XmlElement From (object value) {
return (System.Xml.XmlElement)value;
}
}
internal sealed class ToXmlNode {
internal static System.Xml.XmlNode From (object value) {
return (System.Xml.XmlNode)value;
}
}
internal sealed class ByteTypeHandle {
internal static RuntimeTypeHandle Get () {
return typeof (byte).TypeHandle;
}
}
internal sealed class RqkTypeHandle {
internal static RuntimeTypeHandle Get () {
return typeof (RQK).TypeHandle;
}
}
internal sealed class AsXmlElementAttribute {
internal static System.Xml.Serialization.XmlElementAttribute From (object value) {
return value as System.Xml.Serialization.XmlElementAttribute;
}
}
internal sealed class IntPtrToInt32 {
internal static int Convert (IntPtr value) {
return (int)(System.IntPtr)value;
}
}
internal sealed class AsCgk {
internal static CGK From (object value) {
return value as CGK;
}
}
internal sealed class AsComObjectAlive {
internal static Syromex.COM.IComObjectAlive From (object value) {
return value as Syromex.COM.IComObjectAlive;
}
}
internal sealed class ByteArrayLength {
internal static nuint Of (byte[] array) {
return (nuint)array.Length;
}
}
internal sealed class AsHnk {
internal static HNK From (object value) {
return value as HNK;
}
}
internal sealed class NewInt32Array {
internal static int[] Create (int length) {
return new int[length];
}
}
internal sealed class AsTqk {
internal static TQK From (object value) {
return value as TQK;
}
}
internal sealed class CharTypeHandle {
internal static RuntimeTypeHandle Get () {
return typeof (char).TypeHandle;
}
}
internal sealed class TqkTypeHandle {
internal static RuntimeTypeHandle Get () {
return typeof (TQK).TypeHandle;
}
}
internal sealed class DefaultValueAttributeTypeHandle {
internal static RuntimeTypeHandle Get () {
return typeof (System.ComponentModel.DefaultValueAttribute).TypeHandle;
}
}
internal sealed class Int64ToIntPtr {
internal static nint Convert (long value) {
return (System.IntPtr)value;
}
}
internal sealed class AsItk {
internal static AsyncTask From (object value) {
return value as AsyncTask;
}
}
internal sealed class AsDisposable {
internal static System.IDisposable From (object value) {
return value as System.IDisposable;
}
}
internal sealed class ObjectTypeHandle {
internal static RuntimeTypeHandle Get () {
return typeof (object).TypeHandle;
}
}
internal sealed class PointerToIntPtr {
internal static unsafe nint Convert (void* value) {
return (System.IntPtr)value;
}
}
internal sealed class CharArrayLength {
internal static nuint Of (char[] array) {
return (nuint)array.Length;
}
}
internal sealed class NewBooleanArray {
internal static bool[] Create (int length) {
return new bool[length];
}
}
internal sealed class NSInt128PredicateUB {
internal static bool Apply (ZALRELIN.Serialization.NSInt128 left, ZALRELIN.Serialization.NSInt128 right) {
return ZALRELIN.Serialization.NSInt128.UB (left, right);
}
}
internal sealed class NSInt128ToChar {
internal static char Convert (ZALRELIN.Serialization.NSInt128 value) {
return (char)value;
}
}
internal sealed class YqkTypeHandle {
internal static RuntimeTypeHandle Get () {
return typeof (YQK).TypeHandle;
}
}
internal sealed class ToDefaultValueAttribute {
internal static System.ComponentModel.DefaultValueAttribute From (object value) {
return (System.ComponentModel.DefaultValueAttribute)value;
}
}
internal sealed class DriveInfoArrayLength {
internal static nuint Of (System.IO.DriveInfo[] array) {
return (nuint)array.Length;
}
}
internal sealed class GgkArrayLength {
internal static nuint Of (ISchedulableAsyncTask[] array) {
return (nuint)array.Length;
}
}
internal sealed class ToTimer {
internal static System.Timers.Timer From (object value) {
return (System.Timers.Timer)value;
}
}
internal sealed class AsString {
internal static string From (object value) {
return value as string;
}
}
internal sealed class IntPtrToPointer {
internal static unsafe void* Convert (nint value) {
return (void*)(System.IntPtr)value;
}
}
internal sealed class DoubleTypeHandle {
internal static RuntimeTypeHandle Get () {
return typeof (double).TypeHandle;
}
}
internal sealed class BooleanArrayLength {
internal static nuint Of (bool[] array) {
return (nuint)array.Length;
}
}
internal sealed class NewUInt32Array {
internal static uint[] Create (int length) {
return new uint[length];
}
}
internal sealed class NSInt128ShiftRB {
internal static ZALRELIN.Serialization.NSInt128 Apply (ZALRELIN.Serialization.NSInt128 value, int count) {
return ZALRELIN.Serialization.NSInt128.RB (value, count);
}
}
internal sealed class DecimalTypeHandle {
internal static RuntimeTypeHandle Get () {
return typeof (Decimal).TypeHandle;
}
}
internal sealed class NSInt128TypeHandle {
internal static RuntimeTypeHandle Get () {
return typeof (ZALRELIN.Serialization.NSInt128).TypeHandle;
}
}
internal sealed class XmlArrayItemAttributeTypeHandle {
internal static RuntimeTypeHandle Get () {
return typeof (System.Xml.Serialization.XmlArrayItemAttribute).TypeHandle;
}
}
internal sealed class HrkArrayLength {
internal static nuint Of (PRK.HRK[] array) {
return (nuint)array.Length;
}
}
internal sealed class ToAsyncTaskStepEventHandler {
internal static ZALRELIN.Device.IAsyncTaskStepEventHandler From (object value) {
return (ZALRELIN.Device.IAsyncTaskStepEventHandler)value;
}
}
internal sealed class AsNgk {
internal static NGK From (object value) {
return value as NGK;
}
}
internal sealed class GuidNotEqual {
internal static bool Compare (Guid left, Guid right) {
return left != right;
}
}
internal sealed class AsConvertible {
internal static IConvertible From (object value) {
return value as IConvertible;
}
}
internal sealed class StatStgReset {
internal static void Clear (ref System.Runtime.InteropServices.ComTypes.STATSTG value) {
value = default (System.Runtime.InteropServices.ComTypes.STATSTG);
}
}
internal sealed class SingleTypeHandle {
internal static RuntimeTypeHandle Get () {
return typeof (float).TypeHandle;
}
}
internal sealed class SafeHandleZeroOrMinusOneIsInvalidTypeHandle {
internal static RuntimeTypeHandle Get () {
return typeof (Microsoft.Win32.SafeHandles.SafeHandleZeroOrMinusOneIsInvalid).TypeHandle;
}
}
internal sealed class UInt32ArrayLength {
internal static nuint Of (uint[] array) {
return (nuint)array.Length;
}
}
internal sealed class NSInt128Reset {
internal static void Clear (ref ZALRELIN.Serialization.NSInt128 value) {
value = default (ZALRELIN.Serialization.NSInt128);
}
}
internal sealed class NSInt128ToDecimal {
internal static Decimal Convert (ZALRELIN.Serialization.NSInt128 value) {
return (Decimal)value;
}
}
internal sealed class ToXmlArrayItemAttribute {
internal static System.Xml.Serialization.XmlArrayItemAttribute From (object value) {
return (System.Xml.Serialization.XmlArrayItemAttribute)value;
}
}
internal sealed class WokReset {
internal static void Clear (ref WOK value) {
value = default (WOK);
}
}
internal sealed class ToAsyncTaskCompletedEventHandler {
internal static ZALRELIN.Device.IAsyncTaskCompletedEventHandler From (object value) {
return (ZALRELIN.Device.IAsyncTaskCompletedEventHandler)value;
}
}
internal sealed class IntPtrTypeHandle {
internal static RuntimeTypeHandle Get () {
return typeof (nint).TypeHandle;
}
}
internal sealed class AsDeserializationCallback {
internal static System.Runtime.Serialization.IDeserializationCallback From (object value) {
return value as System.Runtime.Serialization.IDeserializationCallback;
}
}
internal sealed class BooleanTypeHandle {
internal static RuntimeTypeHandle Get () {
return typeof (bool).TypeHandle;
}
}
internal sealed class NSInt128ShiftSB {
internal static ZALRELIN.Serialization.NSInt128 Apply (ZALRELIN.Serialization.NSInt128 value, int count) {
return ZALRELIN.Serialization.NSInt128.SB (value, count);
}
}
internal sealed class NSInt128ToDouble {
internal static double Convert (ZALRELIN.Serialization.NSInt128 value) {
return (double)value;
}
}
internal sealed class AsYqk {
internal static YQK From (object value) {
return value as YQK;
}
}
internal sealed class TypeConverterAttributeTypeHandle {
internal static RuntimeTypeHandle Get () {
return typeof (System.ComponentModel.TypeConverterAttribute).TypeHandle;
}
}
internal sealed class ToProgressChangedEventHandler {
internal static System.ComponentModel.ProgressChangedEventHandler From (object value) {
return (System.ComponentModel.ProgressChangedEventHandler)value;
}
}
internal sealed class ToDeviceProgressChangedEventHandler {
internal static ZALRELIN.Device.IProgressChangedEventHandler From (object value) {
return (ZALRELIN.Device.IProgressChangedEventHandler)value;
}
}
internal sealed class ToItk {
internal static AsyncTask From (object value) {
return (AsyncTask)value;
}
}
internal sealed class StringArrayLength {
internal static nuint Of (string[] array) {
return (nuint)array.Length;
}
}
internal sealed class ToDataRow {
internal static System.Data.DataRow From (object value) {
return (System.Data.DataRow)value;
}
}
internal sealed class ServiceContainerTypeHandle {
internal static RuntimeTypeHandle Get () {
return typeof (System.ComponentModel.Design.IServiceContainer).TypeHandle;
}
}
internal sealed class NewUInt64Array {
internal static ulong[] Create (int length) {
return new ulong[length];
}
}
internal sealed class Int16TypeHandle {
internal static RuntimeTypeHandle Get () {
return typeof (Int16).TypeHandle;
}
}
internal sealed class AsEnumerable {
internal static System.Collections.IEnumerable From (object value) {
return value as System.Collections.IEnumerable;
}
}
internal sealed class ToTypeConverterAttribute {
internal static System.ComponentModel.TypeConverterAttribute From (object value) {
return (System.ComponentModel.TypeConverterAttribute)value;
}
}
internal sealed class AsTrk {
internal static TRK From (object value) {
return value as TRK;
}
}
internal sealed class NewCharArray {
internal static char[] Create (int length) {
return new char[length];
}
}
internal sealed class AsSil {
internal static SIL From (object value) {
return value as SIL;
}
}
internal sealed class ToServiceContainer {
internal static System.ComponentModel.Design.IServiceContainer From (object value) {
return (System.ComponentModel.Design.IServiceContainer)value;
}
}
internal sealed class RegistryKeyTypeHandle {
internal static RuntimeTypeHandle Get () {
return typeof (Microsoft.Win32.RegistryKey).TypeHandle;
}
}
internal sealed class ToTqk {
internal static TQK From (object value) {
return (TQK)value;
}
}
internal sealed class NSInt128BinaryUB {
internal static ZALRELIN.Serialization.NSInt128 Apply (ZALRELIN.Serialization.NSInt128 left, ZALRELIN.Serialization.NSInt128 right) {
return ZALRELIN.Serialization.NSInt128.UB (left, right);
}
}
internal sealed class NSInt128ToInt16 {
internal static short Convert (ZALRELIN.Serialization.NSInt128 value) {
return (short)value;
}
}
internal sealed class ToEnumerable {
internal static System.Collections.IEnumerable From (object value) {
return (System.Collections.IEnumerable)value;
}
}
internal sealed class ToTypeConverter {
internal static System.ComponentModel.TypeConverter From (object value) {
return (System.ComponentModel.TypeConverter)value;
}
}
internal sealed class ToAjl {
internal static AJL From (object value) {
return (AJL)value;
}
}
internal sealed class AsKhk {
internal static KHK From (object value) {
return value as KHK;
}
}
internal sealed class ToKmn {
internal static KMN From (object value) {
return (KMN)value;
}
}
internal sealed class AsTil {
internal static TIL From (object value) {
return value as TIL;
}
}
internal sealed class TypeArrayLength {
internal static nuint Of (Type[] array) {
return (nuint)array.Length;
}
}
internal sealed class ToRegistryKey {
internal static Microsoft.Win32.RegistryKey From (object value) {
return (Microsoft.Win32.RegistryKey)value;
}
}
internal sealed class KeyValuePairArrayLength {
internal static nuint Of (System.Collections.Generic.KeyValuePair<string, object>[] array) {
return (nuint)array.Length;
}
}
internal sealed class NSInt128BinaryTB {
internal static ZALRELIN.Serialization.NSInt128 Apply (ZALRELIN.Serialization.NSInt128 left, ZALRELIN.Serialization.NSInt128 right) {
return ZALRELIN.Serialization.NSInt128.TB (left, right);
}
}
internal sealed class Int32TypeHandle {
internal static RuntimeTypeHandle Get () {
return typeof (int).TypeHandle;
}
}
internal sealed class XmlElementAttributeTypeHandle {
internal static RuntimeTypeHandle Get () {
return typeof (System.Xml.Serialization.XmlElementAttribute).TypeHandle;
}
}
internal sealed class AsList {
internal static System.Collections.IList From (object value) {
return value as System.Collections.IList;
}
}
internal sealed class ToYil {
internal static YIL From (object value) {
return (YIL)value;
}
}
internal sealed class ToEventHandler {
internal static EventHandler From (object value) {
return (EventHandler)value;
}
}
internal sealed class GuidEqual {
internal static bool Compare (Guid left, Guid right) {
return left == right;
}
}
internal sealed class NewSQLiteParameterArray {
internal static System.Data.SQLite.SQLiteParameter[] Create (int length) {
return new System.Data.SQLite.SQLiteParameter[length];
}
}
internal sealed class AsServiceCreatorCallback {
internal static System.ComponentModel.Design.ServiceCreatorCallback From (object value) {
return value as System.ComponentModel.Design.ServiceCreatorCallback;
}
}
internal sealed class ToSafeHandle {
internal static System.Runtime.InteropServices.SafeHandle From (object value) {
return (System.Runtime.InteropServices.SafeHandle)value;
}
}
internal sealed class ToRqk {
internal static RQK From (object value) {
return (RQK)value;
}
}
internal sealed class NSInt128UnaryRB {
internal static ZALRELIN.Serialization.NSInt128 Apply (ZALRELIN.Serialization.NSInt128 value) {
return ZALRELIN.Serialization.NSInt128.RB (value);
}
}
internal sealed class NSInt128ToInt32 {
internal static int Convert (ZALRELIN.Serialization.NSInt128 value) {
return (int)value;
}
}
internal sealed class ToXmlElementAttribute {
internal static System.Xml.Serialization.XmlElementAttribute From (object value) {
return (System.Xml.Serialization.XmlElementAttribute)value;
}
}
internal sealed class EnumerableTypeHandle {
internal static RuntimeTypeHandle Get () {
return typeof (System.Collections.IEnumerable).TypeHandle;
}
}
internal sealed class AsBnk {
internal static BNK From (object value) {
return value as BNK;
}
}
internal sealed class ToThreadExceptionEventHandler {
internal static System.Threading.ThreadExceptionEventHandler From (object value) {
return (System.Threading.ThreadExceptionEventHandler)value;
}
}
internal sealed class NewTypeArray {
internal static System.Type[] Create (int length) {
return new System.Type[length];
}
}
internal sealed class StringNotEqual {
internal static bool Compare (string left, string right) {
return left != right;
}
}
internal sealed class ToServiceCreatorCallback {
internal static System.ComponentModel.Design.ServiceCreatorCallback From (object value) {
return (System.ComponentModel.Design.ServiceCreatorCallback)value;
}
}
internal sealed class IntPtrEqual {
internal static bool Compare (IntPtr left, nint right) {
return left == right;
}
}
internal sealed class Int64TypeHandle {
internal static RuntimeTypeHandle Get () {
return typeof (long).TypeHandle;
}
}
internal sealed class XmlArrayAttributeTypeHandle {
internal static RuntimeTypeHandle Get () {
return typeof (System.Xml.Serialization.XmlArrayAttribute).TypeHandle;
}
}
internal sealed class AsRqk {
internal static RQK From (object value) {
return value as RQK;
}
}
internal sealed class AsIjl {
internal static IJL From (object value) {
return value as IJL;
}
}
internal sealed class TimeSpanAdd {
internal static TimeSpan Apply (TimeSpan left, TimeSpan right) {
return left + right;
}
}
internal sealed class AssemblyInformationalVersionAttributeTypeHandle {
internal static RuntimeTypeHandle Get () {
return typeof (System.Reflection.AssemblyInformationalVersionAttribute).TypeHandle;
}
}
internal sealed class NewObjectArray {
internal static object[] Create (int length) {
return new object[length];
}
}
}
